/*
 * Counts elapsed time on TM while the Loading scene is active and survives scene changes. Once
 * another scene is active, it hides itself after one second.
 */
using UnityEngine;
using System.Collections;

public class LoadingCountdown : MonoBehaviour {
    public float lct;
    bool hideb = false;

    public TextMesh TM;	

    void Start () {
        DontDestroyOnLoad (this.gameObject);
    }

    void FixedUpdate () {
        if (Application.loadedLevelName == "Loading") {
            // Inside FixedUpdate deltaTime is the fixed step; "f2" shows two decimals, so 1.5
            // displays as "1.50".
            lct += Time.deltaTime;
            TM.text = lct.ToString ("f2");
        } else {
            // hideb makes sure the hiding coroutine starts only once.
            if (!hideb) {
                StartCoroutine ( "HideSelf" );
                hideb = true;

            }
        }

    }

    IEnumerator HideSelf () {
        yield return new WaitForSeconds(1);

        this.gameObject.SetActive (false);
    }
}
