using UnityEngine;
using UnityEngine.Advertisements;
using Security;

/// <summary>
/// The elf's offer: a growth potion for a rewarded video, or at once when ads were removed.
/// </summary>
public class ButterflyAd : MonoBehaviour {

	public GameObject Popout;

	private AesCodec AC;
	private NormeVik.UnityIAP UIAP;
	private UIController UIC;
	private Butterfly Bfly;
	private bool unlockAd = false;

	void Awake () {
		AC = FindObjectOfType<AesCodec> ();
		UIAP = FindObjectOfType<NormeVik.UnityIAP> ();
		UIC = FindObjectOfType<UIController> ();
		Bfly = FindObjectOfType<Butterfly> ();
		ResetUnlockAd ();
	}

	// Same rule as SettingBtn: the purchase record must match this device.
	public void ResetUnlockAd(){
		unlockAd = AC.DecryptStringToPlayerPrefs_AesB64 ("PURCHASERECORD") == UIAP.LicenseKey + SystemInfo.deviceUniqueIdentifier;
	}

	// n > 0: accepted; otherwise declined. The elf leaves either way.
	public void BtnClick(int n){
		Popout.SetActive (false);
		if (n > 0) {
			if (unlockAd) {
				Reward ();
			} else {
				Advertisement.Show ("rewardedVideo", new ShowOptions {
					resultCallback = result => {
						if (result == ShowResult.Finished) {
							Reward ();
						}
					}
				});
			}
		}
		Bfly.leave ();
	}

	// One growth potion (brewed from the elf's powder).
	private void Reward(){
		UIC.gainGrowthPot (1);
		UIC.refreshStatusValue ();
	}
}
