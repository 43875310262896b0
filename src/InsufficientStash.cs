/*
 * Shows a hint that hides itself after maxtime seconds or on a left click, but clicks are ignored
 * for its first 0.1 seconds on screen.
 */
using UnityEngine;

public class InsufficientStash : MonoBehaviour {

	public float maxtime = 3f, ISTimer;
	private bool enableClose;

	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0) && enableClose) {
			closeHint ();
		}

		ISTimer += Time.deltaTime;
		if (ISTimer >= 0.1f) {
			enableClose = true;
		}

		if (ISTimer >= maxtime) {
			closeHint ();
		}
	}

	void closeHint(){
		ISTimer = 0;
		enableClose = false;
		gameObject.SetActive (false);
	}
}
