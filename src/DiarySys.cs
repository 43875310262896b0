using UnityEngine;

/// <summary>
/// The diary menu: an unlocked entry pops its CG out; the next tap closes it.
/// </summary>
public class DiarySys : MonoBehaviour {

	public Sprite[] DiaryCGs;
	public GameObject Popout;
	public SpriteRenderer PopoutCG;
	public BoxCollider2D[] arrowBtns;

	// False on the frame the popout opens, so the opening tap does not close it.
	private bool enableClose = false;

	void Update () {
		if (Popout.activeSelf) {
			if (Input.GetMouseButtonDown (0) && enableClose) {
				Popout.SetActive (false);
				enableArrowBtnClickable (true);
			}
			enableClose = true;
		}
	}

	public void PopDiaryOut(int i){
		PopoutCG.sprite = DiaryCGs [i];
		Popout.SetActive (true);
		enableClose = false;
	}

	public void enableArrowBtnClickable(bool b){
		arrowBtns [0].enabled = arrowBtns [1].enabled = b;
	}
}
