using UnityEngine;

/// <summary>
/// Script for Time Reset Choice Button
/// </summary>
public class TimeResetBtn : MonoBehaviour {
	// Given Variable
	public int Btn_no;
	[HideInInspector] public TimeResetPopout TRP;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Btn_no 1 ends the day; any other number returns to changing time.
	/// </summary>
	void OnMouseDown() {
		TRP.TimeResetBtnClicked (Btn_no);
	}
}
