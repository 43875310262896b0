/*
 * Text buttons for the potion panel. A click sends btn_no to PotionSys.changePot, and highlight
 * shows the chosen button in red at size 30 with its underline, or black at size 20 without it.
 */
using UnityEngine;

public class PotionBtns : MonoBehaviour {

	public int btn_no;
	private GameObject underline;
	private TextMesh mytm;
	private PotionSys PS;

	// Use this for initialization
	void Awake () {
		// The underline is taken to be the second TextMesh found under this object.
		underline = GetComponentsInChildren<TextMesh> () [1].gameObject;
		mytm = GetComponent<TextMesh> ();
		PS = GetComponentInParent<PotionSys> ();
	}
	
	void Start () {
		switch (btn_no)
		{
		case 0:
		case 1:
			break;
		default:
			underline.SetActive (false);
			break;
		}
	}

	void Update () {
		
	}

	private void OnMouseDown() {
		PS.changePot (btn_no);
	}

	public void highlight(bool b){		// case0 is denied
		if (btn_no == 0) {
			return;
		}
		if (b) {
			underline.SetActive (true);
			mytm.color = new Vector4 (1, 0, 0, 1);
			mytm.fontSize = 30;
		} else {
			underline.SetActive (false);
			mytm.color = new Vector4 (0, 0, 0, 1);
			mytm.fontSize = 20;
		}
	}
}
