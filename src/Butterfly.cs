using UnityEngine;

/// <summary>
/// The elf: flies across the field from leftX to rightX; a tap on it opens its offer (ButterflyAd).
/// The object stays active; it is shown and hidden with its renderer and collider.
/// </summary>
public class Butterfly : MonoBehaviour {

	public float speed = 1.5f, leftX = -3.5f, rightX = 3.5f, flyY = 1.5f;

	private bool isInScene = false, isFlying = false;
	private ButterflyAd BA;
	private AudioManager AM;
	private SpriteRenderer SR;
	private BoxCollider2D BC2D;

	void Awake () {
		BA = FindObjectOfType<ButterflyAd> ();
		AM = FindObjectOfType<AudioManager> ();
		SR = GetComponent<SpriteRenderer> ();
		BC2D = GetComponent<BoxCollider2D> ();
	}

	void Update () {
		if (isFlying) {
			transform.position += new Vector3 (speed * Time.deltaTime, 0, 0);
			if (transform.position.x > rightX) {
				leave ();
			}
		}
	}

	public void fly(){
		if (isInScene) {
			return;
		}
		isInScene = isFlying = true;
		transform.position = new Vector3 (leftX, flyY, transform.position.z);
		ShowElf (true);
		AM.PlayElfBGM ();
	}

	void OnMouseDown () {
		// It waits in place while the offer is open; ButterflyAd.BtnClick makes it leave.
		isFlying = false;
		BA.Popout.SetActive (true);
	}

	public void leave(){
		isInScene = isFlying = false;
		ShowElf (false);
		resumeBGM ();
	}

	public void ShowElf(bool b){
		SR.enabled = BC2D.enabled = b && isInScene;
	}

	public bool getIsInScene(){
		return isInScene;
	}

	// Back to the field music.
	public void resumeBGM(){
		AM.ElfBGM.Stop ();
		AM.ElfBGM.volume = 0f;
		AM.BGM.volume = 1f;
	}
}
