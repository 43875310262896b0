using UnityEngine;

/// <summary>
/// The evolve effect. Active at load so WanderMode can find it in Awake; WanderMode shows and hides it.
/// </summary>
public class EvolveSys : MonoBehaviour {

	void Start () {
		gameObject.SetActive (false);
	}
}
