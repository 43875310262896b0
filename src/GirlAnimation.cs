using UnityEngine;

/// <summary>
/// The girl's sprites. GirlSprites holds 3 per girl (idle, walk, attack): girl n at 3n to 3n + 2.
/// </summary>
public class GirlAnimation : MonoBehaviour {

	public int GirlNo;
	public Sprite[] MainSprites;
	public Sprite[] GirlSprites;

	private SpriteRenderer SR;
	private WanderMode WM;

	void Awake () {
		SR = GetComponent<SpriteRenderer> ();
		WM = GetComponent<WanderMode> ();
	}

	// 0 idle, 1 walk, 2 attack
	public void switchState(int state){
		SR.sprite = MainSprites [state];
	}

	// The sprites change later, in evolvePostChangeSprite, once she has walked to the evolve spot.
	public void evolvePreChangeSprite(int no){
		WM.setEnableEvolve ();
	}

	public void evolvePostChangeSprite(int no){
		MainSprites = new Sprite[] { GirlSprites [no * 3], GirlSprites [no * 3 + 1], GirlSprites [no * 3 + 2] };
		SR.sprite = MainSprites [0];
	}
}
