/*
 * Drives the running game through its shop, remove-ads purchase, elf reward offer and ad banner
 * using the Play harness, reading outcomes from the screen dump, the log and PlayerPrefs. Receipt
 * and Buy build a Google Play purchase for a chosen package name and pass it straight to the
 * UnityIAP component, bypassing the store UI. The unpaid path checks that purchase and restore
 * fail both in the first scene load and after a second GameScene load.
 */
using NormeVik;
using Security;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Only packageName varies; product id and transaction id match the product Buy wraps it in.
	/// </summary>
	static string Receipt(string bundle) =>
		"{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":{\"packageName\":\"" + bundle
		+ "\",\"productId\":\"android.removead\",\"purchaseTime\":1700000000000,\"purchaseToken\":\"t\",\"purchaseState\":0}}";

	static void Buy(string bundle) => Play.Find<UnityIAP>().ProcessPurchase(new PurchaseEventArgs(
		new Product(new ProductDefinition("removead", "android.removead", ProductType.Consumable), Receipt(bundle), "GPA.1")));

	[Fact]
	public void RemoveAdsFailsUnpaidAndRestoreHasNothing()
	{
		// Sets the twentieth EventData entry to 1 in the starting save, so the fifth page of the
		// event menu offers the entry that reloads the game scene.
		using var play = new Play(jud => jud.EventData[19] = 1);
		play.Do("wait 2", "tap Canvas/Buttons/SettingsBtn", "wait 0.1", "tap Settings/RemoveAds");
		// The failure text only appears once the IAPMessages panel is opened.
		Assert.DoesNotContain("OnPurchaseFailed", play.Show());
		play.Do("tap Settings/IAPMessages");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'android.removead'", play.Show());
		Assert.True(Play.Get("Settings/FanPage").GetComponent<BoxCollider2D>().enabled);
		// the last event's entry loads the game scene a second time in this run: the store stays, its callbacks reach this scene
		play.Do("tap Settings/Close", "tap Canvas/Buttons/Event", "wait 0.2");
		// Four Right taps with a one-second wait each reach the event menu's last page.
		for (int i = 0; i < 4; i++) play.Do("tap EventMenu/Right", "wait 1");
		play.Do("tap EventMenu/Btn3", "wait 0.1", "wait 3.1", "wait 2", "tap Canvas/Buttons/SettingsBtn", "wait 0.1", "tap Settings/RemoveAds", "tap Settings/IAPMessages");
		Assert.Equal("GameScene", Engine.SceneName);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'android.removead'", play.Show());
		Assert.True(Play.Get("Settings/FanPage").GetComponent<BoxCollider2D>().enabled);
		play.Do("tap Settings/Restore");
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", play.Log.ToString());
		Assert.Equal("", Play.Find<AesCodec>().DecryptStringToPlayerPrefs_AesB64("PURCHASERECORD"));
		Assert.Contains("[ad banner]", play.Show());
	}

	[Fact]
	public void APaidReceiptForThisBundleWritesTheRecordThatRemovesAds()
	{
		using var play = new Play();
		play.Do("wait 2", "tap Canvas/Buttons/SettingsBtn", "wait 0.1");
		// A receipt whose package name differs from this app's bundle identifier must not write
		// the purchase record.
		Buy("com.other.app");
		Assert.False(PlayerPrefs.HasKey("PURCHASERECORD"));
		Buy(Application.bundleIdentifier);
		// The stored record is the license key joined with the device's unique identifier,
		// encrypted by AesCodec under PURCHASERECORD.
		Assert.Equal(Play.Find<UnityIAP>().LicenseKey + SystemInfo.deviceUniqueIdentifier,
			Play.Find<AesCodec>().DecryptStringToPlayerPrefs_AesB64("PURCHASERECORD"));
		Assert.Equal("已購買", Play.Get("Settings/RemoveAds/Label").GetComponent<TextMesh>().text);
		Assert.DoesNotContain("[ad banner]", play.Show());
		// Restarting checks that ads stay off when the record is read back at startup.
		play.Restart().Do("wait 2");
		Assert.DoesNotContain("[ad banner]", play.Show());
		// With the purchase, the elf offer grants the potion without playing a rewarded video.
		Play.Find<UIController>().ElfTimer = 1000;
		play.Do("wait 0.1", "tap Butterfly", "tap ElfAd/Offer/Yes");
		Assert.Equal(1, Play.Find<UIController>().getGrowthPotAmount());
		Assert.DoesNotContain("[ads] video", play.Log.ToString());
	}

	[Fact]
	public void TheElfFliesWithItsMusicAndItsOfferGivesAGrowthPotion()
	{
		using var play = new Play();
		play.Do("wait 2");
		var uic = Play.Find<UIController>();
		// 119.9 plus the 0.2 s wait carries the timer past the point where the elf appears, after
		// which the timer must restart near zero.
		uic.ElfTimer = 119.9f;
		play.Do("wait 0.2");
		Assert.Contains("Butterfly: <Elf>", play.Show());
		Assert.Contains("ElfBGM: plays BGM_Elf at 1", play.Show());
		Assert.Equal(0, uic.ElfTimer, 0.5);
		play.Do("tap Butterfly", "tap ElfAd/Offer/Yes");
		Assert.Contains("[ads] video rewardedVideo shown", play.Log.ToString());
		Assert.Equal(1, uic.getGrowthPotAmount());
		Assert.DoesNotContain("Butterfly: <Elf>", play.Show());
		Assert.Contains("ElfBGM: silent", play.Show());
		// After the offer is used, even a far-advanced timer must not bring the elf or its offer
		// back within five seconds.
		uic.ElfTimer = 1000;
		play.Do("wait 5");
		Assert.Null(Play.Get("ElfAd/Offer"));
		Assert.DoesNotContain("Butterfly: <Elf>", play.Show());
	}

	[Fact]
	public void TheBannerHidesDuringAScenarioAndComesBack()
	{
		using var play = new Play();
		play.Do("wait 2", "tap Canvas/Buttons/Event", "wait 0.2");
		Assert.Contains("[ad banner]", play.Show());
		// Starting a scenario hides the banner until its popout is closed.
		play.Do("tap EventMenu/Btn0");
		Assert.DoesNotContain("[ad banner]", play.Show());
		play.Do("wait 1.1", "tap EventMenu/Popout/Close");
		Assert.Contains("[ad banner]", play.Show());
	}
}
