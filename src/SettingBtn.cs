/*
 * Handles one settings-page button chosen by Btn_no and forwards clicks on it to
 * SettingsPage.BtnClick. For Btn_no 4, it compares a decrypted PlayerPrefs record with the IAP
 * license key joined to the device identifier. On a match, the button is greyed out and its clicks
 * are ignored. setDel lets the escape listener trigger the same click.
 */
using UnityEngine;

public class SettingBtn : MonoBehaviour {

	//0:music;1:SE;2:IAPBtn;3:RddBtn;
	//4:AdsMidtrialRemove
	public int Btn_no;
	SettingsPage SP;
	bool unlockAd;
	void Awake()
	{
		SP = GetComponentInParent<SettingsPage>();
		if (Btn_no == 4) 
		{
			NormeVik.UnityIAP UIAP = FindObjectOfType<NormeVik.UnityIAP>();
			// unlockAd is true only when the decrypted record equals LicenseKey followed by
			// deviceUniqueIdentifier.
			unlockAd = SP.AC.DecryptStringToPlayerPrefs_AesB64("PURCHASERECORD") == UIAP.LicenseKey+SystemInfo.deviceUniqueIdentifier ? true : false;
            if(unlockAd)
            {
                LockBtn();
            }
		}
	}
	void Start ()
	{
	}
	
	void Update ()
	{

	}
	public void setDel()
	{
		string[] trail={"SettingBtn.setDel()","OnMouseDown()"};
		SP.getUIC().escListener.setDel(trail,OnMouseDown);
	}
	void OnMouseDown()
	{
		// After the purchase matches, this button no longer reaches SettingsPage.
		if (unlockAd) {
			return;
		}
		SP.BtnClick (Btn_no);
	}
		
	//IAP Purchase finished. AD remover Button is gonna be locked.
	public void LockBtn()
	{
		// Recomputes unlockAd so that a purchase made during play also blocks later clicks. The
		// grey text and sprite are applied even if the record does not match.
		if (Btn_no == 4) 
		{
			NormeVik.UnityIAP UIAP = FindObjectOfType<NormeVik.UnityIAP>();
			unlockAd = SP.AC.DecryptStringToPlayerPrefs_AesB64("PURCHASERECORD") == UIAP.LicenseKey+SystemInfo.deviceUniqueIdentifier ? true : false;
			TextMesh tm = GetComponentInChildren<TextMesh> ();
			tm.color = new Color (0.15f, 0.15f, 0.15f);
			tm.text = "已購買";
			GetComponent<SpriteRenderer> ().color = new Color (0.5f, 0.5f, 0.5f,1f);
		}
	}
}
