/*
 * Plays races through the game's input path. EnterRace goes from the garage into a race, and Run
 * feeds taps, holds, keys and tilt. The tests read BikeController.Instance (Bike), the traffic
 * pool, HUD text and User values. QuietRoad clears the cars and pauses every CarGenerator so a
 * ride can go on without traffic. Tests cover the countdown, steering with each control type,
 * mission arrows, police roadblocks, the end of a race, revives, pausing and quitting.
 */
using UnityEngine;
using Xunit;

public class RaceTests : GameTest {
	static BikeController Bike { get { return BikeController.Instance; } }

	/// <summary>No traffic from here on (until a roadblock lets it flow again).</summary>
	static void QuietRoad() {
		// Despawns the active cars first, then pauses emission on every generator found, so no new
		// car appears.
		Bike.GetCarPool().DeSpawnAll();
		foreach (CarGenerator g in Object.FindObjectsOfType<CarGenerator>()) g.PauseEmitCars(true);
	}

	[Fact]
	public void AfterTheCountdownTheBikeRidesTrafficComesAndTheTouchButtonSteers() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		// Speed must stay unchanged after 1.5, during the countdown, and be higher after another
		// 4.
		float startSpeed = Bike.currentSpeed;
		Run("wait 1.5");
		Assert.Equal(startSpeed, Bike.currentSpeed);
		Run("wait 4");
		Assert.True(Bike.currentSpeed > startSpeed);
		Assert.NotEmpty(Bike.GetCarPool().GetActiveCars());
		// The HUD shows the distance cut to a whole number, divided by 1000 and formatted by
		// Util.FormatFloat with " km". For example, 1234.7 becomes 1234 and then 1.234.
		Assert.Equal(Util.FormatFloat((int)Bike.GetDistance() / 1000f) + " km", Screen<HUD>().txt_distance.text);
		// Holding left for 20 must move the bike below x = -1.
		Run("hold btnTurnLeft 20");
		Assert.True(Bike.transform.position.x < -1f);
	}

	[Fact]
	public void ABikeWithoutACockpitSteersInCockpitView() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		// With the cockpit removed, steering must still move the bike and log no errors.
		Bike.bike.cockpit = null;
		Run("wait 5", "hold btnTurnLeft 20");
		Assert.Empty(EngineHost.Errors);
		Assert.True(Bike.transform.position.x < -1f);
	}

	[Fact]
	public void MissionArrowShowsOnACarThatEntersTheMissionsDistanceRange() {
		StartInGarage();
		User.MissionLevel = 8;
		EnterRace();
		Run("wait 5");
		// At level 8 the first mission counts taxi near misses from distance 1000. A taxi under
		// 900 along z starts with its arrow hidden.
		Assert.Equal((MissionSystem.Mission.eType.nearMissTaxi, 1000f), (MissionSystem.GetActualLevel().missions[0].type, MissionSystem.GetActualLevel().missions[0].minDistance));
		Car taxi = Bike.GetCarPool().GetActiveCars().Find(c => c.carType == eCarType.taxi && c.transform.position.z < 900);
		Transform arrow = taxi.transform.Find("Arrow(Clone)");
		Assert.False(arrow.gameObject.activeSelf);
		// Braking lets the taxi pull ahead until its z plus the bike's PlusDistance passes 1000,
		// and the arrow must then be shown.
		Run("hold btnBrake 540");
		Assert.True(taxi.transform.position.z + Bike.PlusDistance > 1000f);
		Assert.True(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void ArrowKeysSteerAndBrake() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		Run("wait 5", "key LeftArrow 15");
		Assert.True(Bike.transform.position.x < -1f);
		float speed = Bike.currentSpeed;
		Run("key DownArrow 30");
		// Holding the down arrow for 30 must cut speed by more than 5.
		Assert.True(Bike.currentSpeed < speed - 5);
	}

	[Fact]
	public void TiltSteersWhenTiltControlIsChosen() {
		StartInGarage();
		User.MissionLevel = 4;
		// Picks another mode and tilt control. A tilt of 0.3 held for 0.5 must move the bike above
		// x = 1.
		EnterRace("btn_oneWay", "btn_controlTilt");
		Run("wait 5", "tilt 0.3", "wait 0.5", "tilt 0");
		Assert.True(Bike.transform.position.x > 1f);
	}

	[Fact]
	public void PassedRoadblockRaisesThePoliceLevel() {
		StartInGarage();
		User.MissionLevel = 7;
		// The first roadblock is moved to 300 so it is reached within 16 on the quiet road. The
		// police level must be 1, the HUD star text must read 2 and the race must not have ended.
		BalanceTheGame.roadBlockDistances[0] = 300;
		EnterRace("btn_police");
		QuietRoad();
		Run("wait 16");
		Assert.Equal(1, GameLogic.GetPoliceLevel);
		Assert.Equal("2", Screen<HUD>().txt_Star.text);
		Assert.Null(Screen<MissionGUI>());
	}

	[Fact]
	public void PoliceChaseRidesOnWithTheTrafficPoolEmpty() {
		StartInGarage();
		User.MissionLevel = 7;
		EnterRace("btn_police");
		Run("wait 5");
		// Spawns until Spawn returns null, leaving no free car in the pool. The race must go on
		// without errors and the distance text must keep updating.
		while (Bike.GetCarPool().Spawn() != null) { }
		Run("wait 5");
		Assert.Empty(EngineHost.Errors);
		Assert.Equal(Util.FormatFloat((int)Bike.GetDistance() / 1000f) + " km", Screen<HUD>().txt_distance.text);
	}

	[Fact]
	public void RidingOffTheRoadEndsTheRacePaysCashAndShowsTheMissionResults() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		// Steering left for 120 runs the bike off the road and ends the race. The player started
		// with no cash, so User.Cash must equal the result's cash.
		Run("wait 8", "hold btnTurnLeft 120", "wait 5");
		Assert.True(User.Cash > 0);
		Assert.Equal(User.Cash, GameLogic.Instance.resultData.cash);
		Assert.Equal(GameLogic.Instance.resultData.score, User.BestScore);
		Assert.NotNull(Screen<MissionGUI>());
	}

	[Fact]
	public void CashReviveCostsItsPriceAndTheRaceGoesOn() {
		StartInGarage();
		User.MissionLevel = 4;
		User.PlayCount = 5;
		User.ControlType = eControlType.TouchOneSide;
		User.EarnCash(1000);
		EnterRace();
		// With no internet, the revive tap while still riding changes nothing. After the crash,
		// the cash revive costs REVIVE_CASH_COST[0] and hudState goes to 1.
		EngineHost.InternetReachability = NetworkReachability.NotReachable;
		Run("wait 5", "tap btnReviveCash");
		Assert.Equal(1000, User.Cash);
		Run("hold btnTurnLeft 120", "wait 1.5", "tap btnReviveCash", "wait 1");
		Assert.Equal(1000 - GameLogic.REVIVE_CASH_COST[0], User.Cash);
		Assert.Equal(1, Screen<HUD>().hudState);
		float z = Bike.GetDistance();
		Run("wait 5");
		// The race must go on, covering more than 50 in 5.
		Assert.True(Bike.GetDistance() > z + 50);
	}

	[Fact]
	public void VideoReviveShowsTheRewardedVideoAndRevives() {
		StartInGarage();
		User.MissionLevel = 4;
		User.PlayCount = 5;
		User.ControlType = eControlType.TouchOneSide;
		EnterRace();
		Run("wait 5", "hold btnTurnLeft 120", "wait 1.5", "tap btnReviveVideo", "wait 1");
		// Advertisement.shownPlacements must contain rewardedVideo, no cash is spent and the race
		// resumes without the mission results.
		Assert.Contains("rewardedVideo", UnityEngine.Advertisements.Advertisement.shownPlacements);
		Assert.Equal(0, User.Cash);
		Assert.Equal(1, Screen<HUD>().hudState);
		Assert.Null(Screen<MissionGUI>());
	}

	[Fact]
	public void AtTheFirstMissionLevelADeathRevivesForFree() {
		StartInGarage();
		// At the starting MissionLevel, the crash must not end the race: reviveCount becomes 1,
		// the bike is not crashed and nothing is charged.
		EnterRace();
		Run("wait 5", "hold btnTurnLeft 120", "wait 5");
		Assert.Null(Screen<MissionGUI>());
		Assert.Equal(1, Bike.reviveCount);
		Assert.False(Bike.IsCrashed());
		Assert.Equal(0, User.Cash);
	}

	[Fact]
	public void PauseButtonStopsTheRaceAndResumeGoesOn() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		Run("wait 5", "tap btnPause", "wait 1");
		Assert.NotNull(Screen<PauseGUI>());
		float z = Bike.GetDistance();
		Run("wait 2");
		// The distance must not change while paused.
		Assert.Equal(z, Bike.GetDistance());
		Run("tap btn_resume", "wait 1");
		Assert.NotNull(Screen<HUD>());
		Assert.True(Bike.GetDistance() > z);
	}

	[Fact]
	public void EscapeAndLeavingTheAppPauseQuitLeadsToTheGarage() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		Run("wait 5", "key Escape", "wait 1");
		Assert.NotNull(Screen<PauseGUI>());
		Run("key Escape", "wait 1");
		Assert.NotNull(Screen<HUD>());
		// leave and return send the app to the background and back, which must bring up the pause
		// screen. Quitting from it must load main and show the garage.
		Run("leave", "wait 3", "return", "wait 1");
		Assert.NotNull(Screen<PauseGUI>());
		Run("tap btn_quit", "wait 2");
		Assert.Equal("main", Application.loadedLevelName);
		Assert.NotNull(Screen<GarageGUI>());
	}
}
