using UnityEngine;

/// <summary>
/// Holds the one action the back key runs; each screen replaces it with its own.
/// </summary>
public class EscapeListener : MonoBehaviour {

	public delegate void EscFunc();

	private EscFunc escFunc;

	// trail is only for the log: who set the action and what it runs.
	public void setDel(string[] trail, EscFunc f){
		print ("EscListener: " + string.Join (" > ", trail));
		escFunc = f;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape) && escFunc != null) {
			escFunc ();
		}
	}
}
