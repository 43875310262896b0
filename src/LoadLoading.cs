using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLoading : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("Loading");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
