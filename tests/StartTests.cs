/*
 * Checks a first launch: the version notice leads to the starter bike choice, and that bike ends
 * up owned and selected.
 */
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void NewProfileIsLedToTheStarterBikeChoice() {
		Start();
		Assert.NotNull(Screen<NewVersionInfoGUI>());
		Run("tap btn_ok");
		Assert.NotNull(Screen<StartBikeSelectGUI>());
		Assert.True(Game.HasIAPProductsArrived);
	}

	[Fact]
	public void StarterBikeIsOwnedSelectedAndSaved() {
		StartInGarage();
		Assert.True(User.IsBikeOwned(eBike.Scooter));
		Assert.Equal((int)eBike.Scooter, User.SelectedBike);
		// Reloading shows that ownership was saved, not only held in memory.
		User.LoadData();
		Assert.True(User.IsBikeOwned(eBike.Scooter));
	}
}
