/*
 * Drives the garage through tapped buttons and direct User calls. It checks bike browsing and
 * paint saving, the top bar text, and bike buying with the share reward. It also covers early
 * unlocks, the shop fallback when cash is short, upgrade pricing and achievements, and mission
 * skips. Each test starts from StartInGarage, owning the starter Scooter, and seeds cash with
 * EarnCash so the expected cash after each step is known.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest {
	[Fact]
	public void BrowsingSelectsBikesAndPaintIsSavedPerBike() {
		StartInGarage();
		// The previous bike from the Scooter is the Crusier, and the next one returns to the
		// Scooter.
		Run("tap btn_prevBike");
		Assert.Equal((int)eBike.Crusier, User.SelectedBike);
		Run("tap btn_nextBike");
		Assert.Equal((int)eBike.Scooter, User.SelectedBike);
		// The color buttons are cloned, so their names carry "(Clone)". The first swatch saves 1
		// under the key made from the bike's enum name plus "color", and other bikes keep 0.
		Run("tap btnBikeColors_0(Clone)");
		Assert.Equal(1, PlayerPrefs.GetInt(eBike.Scooter + "color"));
		Assert.Equal(0, PlayerPrefs.GetInt(eBike.Speedster + "color"));
	}

	[Fact]
	public void TopBarShowsCashBikesAndLevel() {
		StartInGarage();
		User.EarnCash(12345);
		Run("wait 1");
		TopBarGUI bar = GUI2D.Instance.topBarGUI;
		// The cash text is checked in two parts, so a thousands separator between them does not
		// matter.
		Assert.Contains("12", bar.txt_cash.text);
		Assert.Contains("345", bar.txt_cash.text);
		Assert.Contains("1", bar.txt_bikeCount.text);
		Assert.Equal("1", bar.txt_level.text);
	}

	[Fact]
	public void BuyingABikeSpendsCashOwnsItAndTheShareOfferPays() {
		StartInGarage();
		User.EarnCash(3000);
		// 3000 buys the Crusier and leaves 0, and the share offer that follows then pays 1000.
		Run("tap btn_prevBike", "tap btn_buyBike", "wait 3");
		Assert.True(User.IsBikeOwned(eBike.Crusier));
		Assert.Equal(0, User.Cash);
		Assert.NotNull(Screen<MotorShareGUI>());
		Run("tap btn_share", "wait 1");
		Assert.Equal(1000, User.Cash);
		Assert.Null(Screen<MotorShareGUI>());
	}

	[Fact]
	public void EarlyUnlockOfALockedBikeCostsDouble() {
		StartInGarage();
		User.EarnCash(16000);
		Run("tap btn_nextBike");
		Assert.False(User.IsBikeUnlocked(eBike.Indian));
		// A plain buy of a bike that is still locked gives nothing. Only the early unlock button
		// buys it, and it takes all 16000.
		Run("tap btn_buyBike");
		Assert.False(User.IsBikeOwned(eBike.Indian));
		Run("tap btn_earlyUnlockBike", "wait 3");
		Assert.True(User.IsBikeOwned(eBike.Indian));
		Assert.Equal(0, User.Cash);
	}

	[Fact]
	public void BuyingWithoutEnoughCashSpendsNothingAndLeadsToTheShop() {
		StartInGarage();
		// This is one less than the 3000 the Crusier costs in the earlier test, so the purchase
		// must be refused.
		User.EarnCash(2999);
		Run("tap btn_prevBike", "tap btn_buyBike");
		Assert.NotNull(Screen<YesNoGUI>());
		Run("tap btn_ok");
		Assert.NotNull(Screen<ShopGUI>());
		Assert.False(User.IsBikeOwned(eBike.Crusier));
		Assert.Equal(2999, User.Cash);
		// Back from the shop while the garage it replaced still closes.
		Run("key Escape", "wait 1");
		Assert.NotNull(Screen<GarageGUI>());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AnOwnedBikeIsNotSoldAgain() {
		StartInGarage();
		User.EarnCash(5000);
		Assert.False(User.PurchaseBike(eBike.Scooter, false));
		Assert.Equal(5000, User.Cash);
	}

	[Fact]
	public void UpgradeSpendsCashAndRaisesTheLevel() {
		StartInGarage();
		int price = User.GetUpgradePrice(eBike.Scooter, 1);
		// The price plus 10 is earned, so exactly 10 must remain after one level.
		User.EarnCash(price + 10);
		Run("tap btn_upgradeBike_Speed");
		Assert.Equal(1, User.GetBikeLevel(eBike.Scooter, eUpgrade.speed));
		Assert.Equal(0, User.GetBikeLevel(eBike.Scooter, eUpgrade.handling));
		Assert.Equal(10, User.Cash);
		Assert.Contains(PlatformData.Achievements[(int)eAchievement.UpgradeBike], PlayGameServices.unlockedAchievements);
		Assert.DoesNotContain(PlatformData.Achievements[(int)eAchievement.UpgradeBikeMax], PlayGameServices.unlockedAchievements);
	}

	[Fact]
	public void UpgradeStopsAtTheMaximumLevelAndAFullBikeEarnsTheMaxAchievement() {
		StartInGarage();
		User.EarnCash(1000000);
		for (int i = 0; i < 5; i++) Run("tap btn_upgradeBike_Handling", "wait 1");
		Assert.Equal(User.MAX_UPGRADE, User.GetBikeLevel(eBike.Scooter, eUpgrade.handling));
		// Spending must equal the sum of the prices of levels 1 to MAX_UPGRADE, so taps past the
		// maximum cost nothing.
		int spent = 1000000 - User.Cash;
		int expected = 0;
		for (int l = 1; l <= User.MAX_UPGRADE; l++) expected += User.GetUpgradePrice(eBike.Scooter, l);
		Assert.Equal(expected, spent);
		Assert.DoesNotContain(PlatformData.Achievements[(int)eAchievement.UpgradeBikeMax], PlayGameServices.unlockedAchievements);
		User.EarnCash(1000000);
		// The max achievement comes only once speed and fuel are also at the maximum; handling
		// alone is not enough.
		for (int i = 0; i < User.MAX_UPGRADE; i++) Run("tap btn_upgradeBike_Speed", "tap btn_upgradeBike_Fuel", "wait 1");
		Assert.Contains(PlatformData.Achievements[(int)eAchievement.UpgradeBikeMax], PlayGameServices.unlockedAchievements);
	}

	[Fact]
	public void MissionSkipSpendsCashAndFinishesTheMission() {
		StartInGarage();
		int price = MissionSystem.GetSkipPrice(User.MissionLevel);
		User.EarnCash(price);
		Run("tap btn_play", "wait 2", "tap missions_1/btn_skip");
		Assert.NotNull(Screen<YesNoGUI>());
		Run("tap btn_ok", "wait 1");
		Assert.True(MissionSystem.IsMissionFinished(1));
		Assert.False(MissionSystem.IsMissionFinished(0));
		Assert.Equal(0, User.Cash);
		User.EarnCash(price);
		// Skipping a finished mission opens no popup and charges nothing.
		Run("tap missions_1/btn_skip");
		Assert.Null(Screen<YesNoGUI>());
		Assert.Equal(price, User.Cash);
		// Escape (cancel), then a tap on Skip while the popup still closes: only the first choice counts.
		Run("tap missions_2/btn_skip", "key Escape", "tap btn_ok", "wait 1");
		Assert.False(MissionSystem.IsMissionFinished(2));
		Assert.Equal(price, User.Cash);
	}

	[Fact]
	public void MissionSkipWithoutEnoughCashLeadsToTheShop() {
		StartInGarage();
		// Skipping without cash: the first ok answers the skip popup and leaves the mission open,
		// and the next ok leads to the shop.
		Run("tap btn_play", "wait 2", "tap btn_skip", "tap btn_ok", "wait 1");
		Assert.False(MissionSystem.IsMissionFinished(0));
		Run("tap btn_ok", "wait 1");
		Assert.NotNull(Screen<ShopGUI>());
	}
}
