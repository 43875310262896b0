/*
 * Sets a sprite renderer's sprite from one of three exclusive modes (idle, walk, hit), which the
 * public methods select. MonSprites indices 0 to 4 are used.
 */
using UnityEngine;

public class MonarapAnimation : MonoBehaviour {

	private bool enableIdle = true, enableWalk, enableAtked;
	public Sprite[] MonSprites;
	public SpriteRenderer selfSR;



	private float animinterval = 0.3f, atkinterval = 0.15f, atkedend = 0.75f, animtimer;
	private int wanderingstate;

	// Use this for initialization
	void Start () {
		selfSR.sprite = MonSprites [0];
	}
	
	// Update is called once per frame
	void Update () {
		if (enableIdle) {
			selfSR.sprite = MonSprites [0];
		}

		if (enableWalk) {
			animtimer += Time.deltaTime;
			if (animtimer >= animinterval) {
				// Alternates sprites 1 and 2 every animinterval seconds: wanderingstate 0 gives
				// index 1, 1 gives 2, and 2 gives 1 again.
				selfSR.sprite = MonSprites [1 + (wanderingstate++) % 2];
				animtimer = 0;
			}
		}

		if (enableAtked) {
			animtimer += Time.deltaTime;
			// The hit animation loops every 0.75 s, showing sprite 3 for the first 0.15 s and then
			// sprite 4.
			if (animtimer >= atkedend) {
				animtimer = 0;
			} else if (animtimer >= atkinterval) {
				selfSR.sprite = MonSprites [4];
			} else {
				selfSR.sprite = MonSprites [3];
			}
		}
	}

	public void IdleAnim() {
		enableWalk = enableAtked = false;
		enableIdle = true;
	}

	public void WalkAnim() {
		enableIdle = enableAtked = false;
		enableWalk = true;
	}

	public void AtkedAnim() {
		enableIdle = enableWalk = false;
		enableAtked = true;
	}
}
