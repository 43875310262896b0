using UnityEngine;

public class TimeResetPopout : MonoBehaviour {
	// Others
	private UIController UIC;
	private ConversationSys CS;

	void Awake() {
		// Some Instances Setting
		UIC = FindObjectOfType<UIController> ();
		CS = FindObjectOfType<ConversationSys> ();
	}

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// This function will be called whenever TimeResetBtn was clicked
	public void TimeResetBtnClicked(int _btn_no) {
		// For Choice One: 先回家去
		if (_btn_no == 1) {
			UIC.ShowEnding ();
			UIC.setGirlMonsVisible (false);
		}
		// For Choice Two: 先修改時間
		else {
			UIC.setGirlMonsVisible (true);
			// Turn the follow-up button back on so the time can be changed.
			UIC.getFU ().FollowUpBtn.GetComponent<UnityEngine.UI.Button> ().enabled = true;
		}
		gameObject.SetActive (false);
		// Menu buttons come back whichever choice was made.
		CS.enableMenuButtons (true);
	}
}
