using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The follow-up button left after the phase-5 ending; it opens the TimeResetPopout.
/// </summary>
public class FollowUp : MonoBehaviour {

	public GameObject FollowUpBtn;

	private TimeResetPopout TRP;
	private UIController UIC;

	void Awake () {
		TRP = FindObjectOfType<TimeResetPopout> ();
		UIC = FindObjectOfType<UIController> ();
	}

	void Start () {
		// ENDINGPROCESS 1: the first ending was seen and a follow-up is pending.
		setEnableShowingBtn (PlayerPrefs.GetInt ("ENDINGPROCESS") == 1);
	}

	public void setEnableShowingBtn(bool b){
		FollowUpBtn.SetActive (b);
	}

	// TimeResetPopout.TimeResetBtnClicked undoes these.
	public void ShowFollowUpWindow(string from){
		print ("ShowFollowUpWindow from " + from);
		setEnableShowingBtn (true);
		TRP.gameObject.SetActive (true);
		FollowUpBtn.GetComponent<Button> ().enabled = false;
		UIC.setGirlMonsVisible (false);
		UIC.enableMenuButtons (false);
	}
}
