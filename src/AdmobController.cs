using UnityEngine;
using UnityEngine.Advertisements;
using Security;

/// <summary>
/// The banner ad, shown unless the remove-ads purchase is recorded for this device.
/// </summary>
public class AdmobController : MonoBehaviour {

	private AesCodec AC;
	private NormeVik.UnityIAP UIAP;
	private bool unlockAd = false;

	void Awake () {
		AC = FindObjectOfType<AesCodec> ();
		UIAP = FindObjectOfType<NormeVik.UnityIAP> ();
		ResetUnlockAd ();
	}

	public void ShowBanner(){
		if (!unlockAd) {
			Advertisement.Banner.Show ("banner");
		}
	}

	public void HideBanner(){
		Advertisement.Banner.Hide ();
	}

	// Same rule as SettingBtn: the purchase record must match this device.
	public void ResetUnlockAd(){
		unlockAd = AC.DecryptStringToPlayerPrefs_AesB64 ("PURCHASERECORD") == UIAP.LicenseKey + SystemInfo.deviceUniqueIdentifier;
		if (unlockAd) {
			HideBanner ();
		}
	}
}
