/*
 * Runs the settings panel. Awake applies the saved mute flags to the audio sources, Start hides
 * the panel, and button scripts send every press through BtnClick by index. Indices 0 to 5 act on
 * the main page, 6 closes the panel, 7 leaves the About page, and anything higher restores
 * purchases. OnAboutPage blocks the main buttons while About is shown and turns closing into two
 * steps. The escape listener is rebound each time About opens or closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using NormeVik;
using LitJson;

using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Security;
using UnityEngine.UI;

public class SettingsPage : MonoBehaviour {
	// Text
	[HideInInspector] public TextMesh BGMtext;
	[HideInInspector] public TextMesh SEtext;

	// AboutPage
	[HideInInspector] public AboutPageFlip APF;

	// PleaseWait Block
	public GameObject PlzWaitBlock;

	// Others
	[HideInInspector] public BoxCollider2D[] BtnsBC2D;
	private AudioManager AM;
	private UIController UIC;
	private SettingBtn iapBtn;

	// Some variables
	private bool enableBGM = true;
	private bool enableSE = true;

	// MelviriaPage
	public string linkhead;
	public string fbindex;

	// Process of purchasing
	public UnityIAP unityiap;

	// IAP Listeners
	public Text iapmsg;

	// IAP Cheater Checking
	[HideInInspector] public AesCodec AC;

	private bool OnAboutPage = false;
	void Awake() {
		// Some Values Setting
		UIC = FindObjectOfType<UIController> ();
		AM = FindObjectOfType<AudioManager> ();
		// The purchase button is found at index 4, the same index BtnClick uses for removing ads,
		// so BtnsBC2D needs at least five entries before Awake runs.
		iapBtn = BtnsBC2D[4].GetComponent<SettingBtn>();

		// A missing key reads as 0, so sound starts enabled; a stored 1 means muted.
		enableBGM = PlayerPrefs.GetInt ("MUTEBGM") == 0 ? true : false;
		AM.BGM.mute = !enableBGM;
		AM.ElfBGM.mute = !enableBGM;
		enableSE = PlayerPrefs.GetInt ("MUTESE") == 0 ? true : false;
		AM.SE.mute = !enableSE;
	}

	// Use this for initialization
	void Start () {
		PlzWaitBlock.SetActive (false);
		RefreshBGMSEStatus ();
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void LockPurchaseBtn(){
		iapBtn.LockBtn();
	}

	public AudioManager getAM() {
		return AM;
	}

	private void setDel() {
		BtnClick (7);
	}

	private void ResetDel() {
		BtnClick (6);
	}

	/// <summary>
	/// Slides About out first, then waits 0.3 seconds before calling close again. By then
	/// OnAboutPage is false, so the second call takes the direct-close branch.
	/// </summary>
	IEnumerator BackAndClose() {
		BtnClick (7);
		yield return new WaitForSeconds (0.3f);
		BtnClick (6);
	}

	// Handling all events of buttons
	public void BtnClick(int _btn_no) {
		// On AboutPage
		if (_btn_no < 6 && OnAboutPage)
			return;

		// While About is shown, indices below 6 have already returned, so only 6, 7 and higher
		// reach this switch.
		switch(_btn_no) {
		// 背景音效
		case 0:
			BGMBtn();
			break;
		// 遊戲音效
		case 1:
			SEBtn();
			break;
		// 粉絲團連結
		case 2:
			MelviriaPageBtn();
			break;
		// 問題回報
		case 3:
			break;
		// 解除廣告
		case 4:
			RemoveAdsBtn();
			break;
		// 關於遊戲
		case 5:
			AboutBtn();
			AM.PlaySE("Btn_Next");
			break;
		// 關閉設定
		case 6:
			// On AboutPage
			if (OnAboutPage) 
				StartCoroutine(BackAndClose());
			// Directlry close
			else {
				gameObject.SetActive(false);
				UIC.setGirlMonsVisible(true);
				UIC.showBtnsAndConv(true);
			}
			break;
		// 在關於頁按返回鍵
		case 7:
			OnAboutPage = false;
			APF.SlideOut ();
			// After leaving About, escape is rebound to ResetDel, which is BtnClick(6), so the
			// next back press closes the panel.
			string[] AboutpageBack = new string[]{"SettingsPage", "ResetDel"};
			UIC.escListener.setDel (AboutpageBack, ResetDel);
			break;
			
		// Purchasing and restoring
		default:
			RestoreIAPBtn();
			break;
		}

		// Indices 0 to 5 play the select sound, 6 and 7 the close sound, and 8 or more play none.
		// Index 5 therefore plays two sounds.
		if (_btn_no < 6) 
			AM.PlaySE ("Btn_Select");
		else if(_btn_no < 8)
			AM.PlaySE("Btn_Close");
	}
	
	public void RefreshBGMSEStatus() {
		// Refresh BGM Status
		if (enableBGM)
			BGMtext.text = "背景音樂　　　　開";
		else
			BGMtext.text = "背景音樂　　　　關";

		// Refresh SE Status
		if (enableSE)
			SEtext.text = "遊戲音效　　　　開";
		else
			SEtext.text = "遊戲音效　　　　關";
	}

	public void BGMBtn() {
		AM.switchBGMMuteSituation ();
		// AudioManager flips its own mute state, and this flag is flipped in step. The two stay
		// aligned only while every toggle goes through this method.
		enableBGM = !enableBGM;
		PlayerPrefs.SetInt ("MUTEBGM", enableBGM == true ? 0 : 1);

		RefreshBGMSEStatus ();
	}

	public void SEBtn() {
		AM.switchSEMuteSituation ();
		enableSE = !enableSE;
		PlayerPrefs.SetInt ("MUTESE", enableSE == true ? 0 : 1);

		RefreshBGMSEStatus ();
	}

	public void MelviriaPageBtn() {
		StartCoroutine(OpenURL (fbindex));
	}

	public void enableButtonsClickable(bool b) {
		for(int i = 0; i < BtnsBC2D.Length; i++)
			BtnsBC2D [i].enabled = b;
	}
	IEnumerator OpenURL(string linkcode){
		ShowLoading (true);
		WWWForm postlink = new WWWForm();
		postlink.AddField("index",linkcode);
		// The link code is both appended to linkhead and posted as the "index" field.
		WWW www =new WWW(linkhead+linkcode,postlink);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Error");
			ShowLoading (false);
			yield break;
		}
		print (www.text);

		// A reply that is not the expected JSON is an error too, so the block below still clears.
		try {
			JsonData jarr = JsonMapper.ToObject(www.text);
			print (int.Parse(jarr["code"].ToString())==1);
			// A reply of code 1 with redir "abc" opens the short-link prefix plus "abc", while
			// "ignore" opens nothing.
			if (int.Parse(jarr["code"].ToString())==1)
			{
				if (!jarr["redir"].ToString().Equals("ignore"))// "ignore" for testing that will ignore any redirect
					Application.OpenURL("http://goo.gl/"+jarr["redir"].ToString());
				else
					print ("ignore");
			}else
				Debug.LogError("Error");
		} catch (System.Exception) {
			Debug.LogError("Error");
		}
		// Reached after both a parsed reply and a parse failure. The network-error path clears the
		// loading block earlier.
		ShowLoading (false);
	}

	public UIController getUIC() {
		return UIC;
	}
	public void RemoveAdsBtn() {
		enableButtonsClickable (false);
		unityiap.BuyNonConsumable("removead");
	}


	public void RestoreIAPBtn() {
		print ("RestoreIAPBtn");
		unityiap.RestorePurchases ();
	}
	public void DeleteLicenseKeyAfterRestore(){
		PlayerPrefs.DeleteKey("PURCHASERECORD");
	}

	private void AboutBtn() {
		OnAboutPage = true;
		APF.SlideIn ();
		// Escape is bound to setDel, so it returns from About instead of closing the panel.
		string[] AboutPageSetDel = new string[]{ "SettingsPage", "setDel()" };
		UIC.escListener.setDel (AboutPageSetDel, setDel);
	}

	public void ShowLoading(bool b) {
		PlzWaitBlock.SetActive (b);
		enableButtonsClickable (!b);
	}

	public void showIAPMessages(GameObject IAPMSG) {
		// Toggles the message object and hides the characters while it is visible.
		IAPMSG.SetActive (!IAPMSG.activeSelf);
		UIC.setGirlMonsVisible (!IAPMSG.activeSelf);
	}
	public void iapStatus(string nowstatus)
	{
		// Each status is added on its own line, and earlier text is kept.
		iapmsg.text+=nowstatus+"\n";
	}
}
