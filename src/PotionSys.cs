/*
 * Runs a potion panel with two choices: potion 1 costs one held growth potion, and potion 2 costs
 * 800 material. Buttons 1 and 2 switch the shown sprite, text and cost. Button 0 buys the selected
 * potion or shows the InsufficientStash hint. A purchase runs WaitAndShowBtns, which records the
 * effect, changes the music, applies the potion and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PotionSys : MonoBehaviour {

	public Sprite[] PotionSprites;
	private SpriteRenderer Potion;
	private TextMesh Description, Amount, CostText;
	public PotionBtns[] PBs;

	/// <summary>
	/// These arrays are indexed by pot_no - 1, so index 0 is potion 1 and index 1 is potion 2.
	/// </summary>
	private string[] ctext = { "持有數量 ►", "花費素材 ►", string.Empty };
	private int[] costamounts = { 1, 800, 0 };
	private string[] des = { "由精靈的鱗粉所釀造的藥水，15秒內召喚\n生成量大幅提升!!", 
							"用多種魔物的精華鍛鍊而成，可以使召喚\n陣的強度增幅，30秒內怪物生成大幅提升", 
							string.Empty
						   };
	/// <summary>
	/// This holds the selected potion, 1 or 2. It starts at 1 to match the RefreshCostAmount(1)
	/// call in Start.
	/// </summary>
	private int current_no = 1;
	private UIController UIC;
	/// <summary>
	/// The value is -1 while no effect runs; otherwise it is the number of the potion in use.
	/// </summary>
	private int CurrentPotEffect = -1;
	private HintPopout HP;
	private GameObject GirlObj, MonarapSpawnerObj;
	private GameObject InsufficientStashObj;
	private AudioManager AM;

	// Use this for initialization
	void Awake () {

		Potion = GameObject.Find ("Potion/Potion").GetComponent<SpriteRenderer>();
		Description = GameObject.Find ("Potion/Description").GetComponent<TextMesh> ();
		Amount = GameObject.Find ("Potion/Cost/Amount").GetComponent<TextMesh> ();
		CostText = GameObject.Find ("Potion/Cost/Text").GetComponent<TextMesh>();

		PBs = GameObject.Find ("Potion/Buttons").GetComponentsInChildren<PotionBtns> ();
		UIC = GameObject.Find ("Canvas").GetComponent<UIController> ();
		HP = GameObject.Find ("Potion/Hint").GetComponent<HintPopout> ();

		GirlObj = GameObject.Find ("TheGirl");
		MonarapSpawnerObj = GameObject.Find ("MonarapSpawner");
		InsufficientStashObj = GameObject.Find ("Potion/InsufficientStash");
		AM = FindObjectOfType<AudioManager> ();
	}

	void Start() {
		RefreshCostAmount (1);
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {


	}

	public void changePot(int pot_no){

		if (pot_no > 0) {
			RefreshCostAmount (pot_no);
		}

		switch(pot_no){
		case 0:
			// With no effect running, the cost is paid here and the effect starts at once.
			if (CurrentPotEffect < 0) {
				
				bool pass = false;

				// increase mates or not
				if (current_no == 1 && UIC.getGrowthPotAmount () > 0) {
					UIC.gainGrowthPot (-1);
					pass = true;
				} else if (current_no == 2 && UIC.getMaterialAmount () >= costamounts [1]) {
					UIC.gainMaterial (-1 * costamounts [1]);
					pass = true;
				} else {
					InsufficientStashObj.SetActive (true);
				}

				if (pass) {
					StartCoroutine (WaitAndShowBtns ());
				}
				UIC.refreshStatusValue ();
				
			} else {

				// While an effect runs, nothing is deducted in this branch. If the potion is
				// affordable, the HintPopout opens and the buttons are locked.
				if ((current_no == 1 && UIC.getGrowthPotAmount () == 0) || (current_no == 2 && UIC.getMaterialAmount () < costamounts [1])) {
					InsufficientStashObj.SetActive (true);
				} else {
					HP.setEnablePopout (true);
					setButtonClickable (false);
				}
			}
			break;
		case 1:
		case 2:

			AM.PlaySE ("Btn_Next");

			PBs[pot_no-1].highlight(true);
			// The index 2 - pot_no is the other of the first two buttons: PBs[1] for pot_no 1, and
			// PBs[0] for pot_no 2.
			PBs [2 - pot_no].highlight (false);

			Potion.sprite = PotionSprites [pot_no - 1];
			Description.text = des [pot_no - 1];

			current_no = pot_no;

			break;
		default:
			break;
		}
	}

	public void hideGirlAndMons(){
		GirlObj.SetActive (false);
		MonarapSpawnerObj.SetActive (false);
	}

	public void resetCurrentPotEffect(){
		CurrentPotEffect = -1;

		AM.changeBGM ("BGM00");
	}

	public void consumePots(){

		print ("current_no:" + current_no);

		// The stock is checked again, so nothing is deducted if it no longer suffices; an error is
		// logged instead.
		if (current_no == 2 && UIC.getMaterialAmount () >= costamounts [1]) {
			UIC.gainMaterial (-1 * costamounts [1]);
		} else if (current_no == 1 && UIC.getGrowthPotAmount () > 0) {
			UIC.gainGrowthPot (-1);
		} else {
			Debug.LogError ("SOMETHING WRONG WITH consumePots(). PLEASE CHECK IT.");
		}

		UIC.refreshStatusValue ();
	}

	public void ShowBtns(){
		StartCoroutine (WaitAndShowBtns ());
	}

	IEnumerator WaitAndShowBtns(){

		AM.changeBGM ("BGM_Drug");

		// The effect is recorded before the 0.2 s wait, so a changePot(0) during that wait already
		// sees it as running.
		CurrentPotEffect = current_no;
		UIC.UsePotion (current_no - 1);

		yield return new WaitForSeconds (0.2f);
		UIC.showBtnsAndConv (true);
		UIC.setGirlMonsVisible (true);
		UIC.setIsCountingDown (true);

		gameObject.SetActive (false);
	}

	public void setButtonClickable(bool b){
		if (b) {
			for (int i = 0; i < PBs.Length; i++) {
				PBs [i].GetComponent<BoxCollider2D> ().enabled = true;
			}
		} else {
			for (int i = 0; i < PBs.Length; i++) {
				PBs [i].GetComponent<BoxCollider2D> ().enabled = false;
			}
		}
	}

	public void AutoRefreshCostAmount(){
		RefreshCostAmount (current_no);
	}

	private void RefreshCostAmount(int pot_no){
		switch(pot_no){
		case 1:
			// Potion 1 shows the held count; potion 2 shows its fixed price.
			Amount.text = UIC.getGrowthPotAmount ().ToString ();
			break;
		case 2:
			Amount.text = costamounts [pot_no -1].ToString ();
			break;
		case 0:
		default:
			break;
		}

		CostText.text = ctext [pot_no -1];
	}

}
