/*
 * Checks what each in-app purchase grants once it is paid. Buy marks the product's store id as
 * paid in StandardPurchasingModule, asks PluginManager.iap to buy it and waits a second for the
 * grant. The tests then read User flags, cash, skill points and lives. The last test checks that a
 * non-consumable is recorded in PlayerPrefs and is not granted again when the game starts anew.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest {
	static void Buy(eIAP product) {
		// The store id is looked up in PlatformData.IAPs by the enum's value.
		StandardPurchasingModule.MarkPaid(PlatformData.IAPs[(int)product]);
		PluginManager.iap.PurchaseProduct(product);
		Run("wait 1");
	}

	[Fact]
	public void DoubleCashSetsItsFlag() {
		StartInGarage();
		Buy(eIAP.DoubleCash_NC);
		Assert.True(User.HasDoubleCashIAP);
	}

	[Fact]
	public void PremiumGivesPremiumAndNoAds() {
		StartInGarage();
		Buy(eIAP.Premium_NC);
		Assert.True(User.HasPremiumIAP);
		Assert.True(User.HasNoAdsIAP);
		Assert.False(PluginManager.ads.AdsEnabled);
	}

	[Fact]
	public void CashPackPaysItsValueOnEveryPurchase() {
		StartInGarage();
		Buy(eIAP.IapPack2_C);
		Buy(eIAP.IapPack2_C);
		// Two purchases must pay twice the value at index 3 of ShopGUI.iapPackValues.
		Assert.Equal(2 * ShopGUI.iapPackValues[3], User.Cash);
	}

	[Fact]
	public void WeekendOfferGivesCashSkillPointsAndEnergy() {
		StartInGarage();
		Buy(eIAP.SpecialOffer2_C);
		Assert.Equal(User.WeekendOffer_GetOffer2Cash(), User.Cash);
		Assert.Equal(User.WeekendOffer_GetOffer2SP(), SkillTreeManager.skillPointsAvailable);
		Assert.Equal(User.MAX_LIVES + User.WeekendOffer_GetOffer2Energy(), User.Lives);
	}

	[Fact]
	public void NonConsumableOwnedAtLaunchIsNotGrantedAgain() {
		StartInGarage();
		Buy(eIAP.DoubleCash_NC);
		Assert.Equal(1, PlayerPrefs.GetInt("IAPC_" + eIAP.DoubleCash_NC));
		// The flag is cleared by hand and Start runs again. It must stay false, so a product
		// recorded under IAPC_ is not granted a second time.
		User.HasDoubleCashIAP = false;
		Start();
		Run("wait 1");
		Assert.False(User.HasDoubleCashIAP);
	}
}
