/*
 * Exercises the shop and free-cash screens through the menus. Id turns an IAP into its store id,
 * and OpenShop goes from the garage to ShopGUI. A purchase grants only when its id was marked paid
 * in StandardPurchasingModule, whose purchaseAttempts list records each id sent to it. Other tests
 * cover video and Facebook rewards, a shop reached from the results, and the starter pack the
 * garage offers from the fifth play.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest {
	static string Id(eIAP iap) { return PlatformData.IAPs[(int)iap]; }

	static void OpenShop() {
		StartInGarage();
		Run("tap btn_moreCash", "wait 1");
		Assert.NotNull(Screen<ShopGUI>());
	}

	[Fact]
	public void UnpaidPurchaseReachesTheStoreFailsAndGrantsNothing() {
		OpenShop();
		// Console output goes to a StringWriter so the failure line can be read. The finally block
		// restores the old writer.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			Run("tap btn_buyNoAds", "wait 1");
		} finally {
			Console.SetOut(console);
		}
		// [^1] is the last attempt, so the store must have seen the no-ads id. The failure must be
		// logged and the flag left unset.
		Assert.Equal(Id(eIAP.NoAds_NC), StandardPurchasingModule.purchaseAttempts[^1]);
		Assert.Contains("PURCHASE FAILED: NoAds_NC", log.ToString());
		Assert.False(User.HasNoAdsIAP);
	}

	[Fact]
	public void PaidCashPackAddsItsCash() {
		OpenShop();
		// IapPack1_C is bought through btn_buyPack_2 and must pay iapPackValues[2].
		StandardPurchasingModule.MarkPaid(Id(eIAP.IapPack1_C));
		Run("tap btn_buyPack_2", "wait 1");
		Assert.Equal(ShopGUI.iapPackValues[2], User.Cash);
	}

	[Fact]
	public void PaidNoAdsTurnsAdsOff() {
		OpenShop();
		StandardPurchasingModule.MarkPaid(Id(eIAP.NoAds_NC));
		Run("tap btn_buyNoAds", "wait 1");
		Assert.True(User.HasNoAdsIAP);
		Assert.False(PluginManager.ads.AdsEnabled);
	}

	[Fact]
	public void AnOwnedNoAdsIsRestoredOnAFreshInstall() {
		OpenShop();
		StandardPurchasingModule.MarkPaid(Id(eIAP.NoAds_NC));
		Run("tap btn_buyNoAds", "wait 1");
		// A data path unique to this process and call stands for a fresh install. Loaded data then
		// lacks no-ads until Start restores the owned purchase.
		EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests-reinstall-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N")));
		User.LoadData();
		Assert.False(User.HasNoAdsIAP);
		Start();
		Assert.True(User.HasNoAdsIAP);
	}

	[Fact]
	public void GarageFreeCashVideoPaysTheVideoReward() {
		StartInGarage();
		User.MissionLevel = 2;
		Run("tap btn_freeCash", "wait 1");
		Assert.Equal(User.GetRewardedVideoReward(), User.Cash);
	}

	[Fact]
	public void ShopVideoPaysTheVideoRewardThreeTimesOnly() {
		OpenShop();
		// Four taps on the video pack must pay only three rewards, with a popup shown afterwards.
		for (int i = 0; i < 4; i++) Run("tap btn_buyPack_0", "wait 1");
		Assert.Equal(3 * User.GetRewardedVideoReward(), User.Cash);
		Assert.NotNull(Screen<PopupGUI>());
	}

	[Fact]
	public void FacebookLikePaysOnceAndOpensThePage() {
		StartInGarage();
		Run("tap btn_facebookLike", "wait 1");
		// The like must pay 3000 and open a link containing facebook, and the shop then hides its
		// Facebook button.
		Assert.Equal(3000, User.Cash);
		Assert.True(User.IsFacebookLiked);
		Assert.Contains(EngineHost.OpenedUrls, u => u.Contains("facebook"));
		Run("tap btn_moreCash", "wait 1");
		Assert.False(Screen<ShopGUI>().btn_facebook.gameObject.activeSelf);
	}

	[Fact]
	public void DailySharePaysOnce() {
		StartInGarage();
		// Opens the free-cash shop directly over the garage. A second share tap must leave the
		// cash at 3000.
		GUI2D.Instance.OpenGUI(GUI2D.eID.shopfree, GUI2D.eID.garage);
		Run("wait 1", "tap btn_facebookShare", "wait 1");
		Assert.Equal(3000, User.Cash);
		Assert.True(User.IsFacebookShared);
		Run("tap btn_facebookShare", "wait 1");
		Assert.Equal(3000, User.Cash);
	}

	[Fact]
	public void ShopOpenedFromTheResultsForAnUpgradeGoesBackToTheGarage() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		RideOffTheRoad();
		// After the crash, Next, a speed upgrade and OK open the shop. Back from there must load
		// main and the garage with no errors.
		Run("wait 4", "tap btn_next", "wait 1", "tap btn_upgradeBike_Speed", "tap btn_ok", "wait 1");
		Assert.NotNull(Screen<ShopGUI>());
		Run("tap btn_back", "wait 2");
		Assert.Equal("main", Application.loadedLevelName);
		Assert.NotNull(Screen<GarageGUI>());
		Assert.Empty(EngineHost.Errors);
	}

	static void ReopenGarage() {
		// Going to the mode screen and back shows the garage again after PlayCount was changed.
		Run("tap btn_play", "wait 1", "tap btn_back", "wait 1");
		Assert.NotNull(Screen<GarageGUI>());
	}

	[Fact]
	public void StarterPackFromTheFifthPlayIsBoughtThroughTheStore() {
		StartInGarage();
		User.PlayCount = 5;
		ReopenGarage();
		Run("tap btnStarterPackBuy", "wait 1");
		// Unpaid, the buy reaches the store and grants nothing. Once marked paid, the pack must
		// give the KiwiNinja bike and 100000 cash, and the garage must stop offering it.
		Assert.Equal(Id(eIAP.StarterPack_C), StandardPurchasingModule.purchaseAttempts[^1]);
		Assert.False(User.IsBikeOwned(eBike.KiwiNinja));
		StandardPurchasingModule.MarkPaid(Id(eIAP.StarterPack_C));
		Run("tap btnStarterPackShow", "tap btnStarterPackBuy", "wait 1");
		Assert.True(User.IsBikeOwned(eBike.KiwiNinja));
		Assert.Equal(100000, User.Cash);
		ReopenGarage();
		Assert.False(Screen<GarageGUI>().btnStarterPackShow.gameObject.activeSelf);
	}

	[Fact]
	public void StarterPackIsNotOfferedBeforeTheFifthPlay() {
		StartInGarage();
		User.PlayCount = 4;
		ReopenGarage();
		Assert.False(Screen<GarageGUI>().btnStarterPackShow.gameObject.activeSelf);
		Assert.False(User.IsStarterPackActive());
	}
}
