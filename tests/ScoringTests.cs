/*
 * Checks how near misses turn into combo, score and cash. NearMisses sets the bike to top speed
 * and reports bus near misses to GameLogic. A combo pays out when its time runs out, and the
 * payout is read from the score mission's slot in missionParams. A combo still open when the run
 * ends is not scored, while death pays its cash. The last two tests call User and SkillTreeManager
 * directly to check best values per game mode and spending with no points.
 */
using Xunit;
using S = SkillTreeManager.Skill.eType;

public class ScoringTests : GameTest {
	/// <summary>Near misses as the bike's near-miss zones report them, at top speed.</summary>
	static void NearMisses(int count) {
		BikeController.Instance.currentSpeed = BikeController.Instance.maxSpeed;
		for (int i = 0; i < count; i++)
			GameLogic.Instance.OnNearMiss(eCarType.bus, eCarColor.grey);
	}

	[Fact]
	public void OnlyNearMissesAtSpeedBuildTheCombo() {
		StartInGarage();
		User.MissionLevel = 5;
		EnterRace();
		NearMisses(2);
		// A third near miss at half speed is ignored, so the HUD multiplier stays x2 and the
		// near-miss mission counts 2.
		BikeController.Instance.currentSpeed = BikeController.Instance.maxSpeed * 0.5f;
		GameLogic.Instance.OnNearMiss(eCarType.bus, eCarColor.grey);
		Run("wait 0.1");
		Assert.Equal("x2", Screen<HUD>().txt_comboMul.text);
		Assert.Equal(2, MissionSystem.missionParams[MissionSystem.GetActualLevel().missions.FindIndex(m => m.type == MissionSystem.Mission.eType.nearMissCars)]);
	}

	[Fact]
	public void ComboPaysItsScoreTimesItsLengthWhenItsTimeRunsOut() {
		StartInGarage();
		User.MissionLevel = 7;
		int scoreMission = MissionSystem.GetActualLevel().missions.FindIndex(m => m.type == MissionSystem.Mission.eType.score);
		EnterRace();
		NearMisses(3);
		Run("tap btnPause");
		float before = MissionSystem.missionParams[scoreMission];
		// The wait lets the combo's time run out. Trace: 3 near misses at 100, times a combo of 3,
		// adds 900 to the value read before.
		Run("wait 6");
		Assert.Equal(before + 3 * 100 * 3, MissionSystem.missionParams[scoreMission]);
	}

	[Fact]
	public void AComboPendingWhenTheRunEndsIsNotScored() {
		StartInGarage();
		User.MissionLevel = 7;
		int scoreMission = MissionSystem.GetActualLevel().missions.FindIndex(m => m.type == MissionSystem.Mission.eType.score);
		EnterRace();
		NearMisses(3);
		// OnDie runs as a coroutine on GameLogic. After 3 the mission results are up, and the
		// score slot must not change over the next 5.
		GameLogic.Instance.StartCoroutine(GameLogic.Instance.OnDie("Car"));
		Run("wait 3");
		Assert.NotNull(Screen<MissionGUI>());
		float after = MissionSystem.missionParams[scoreMission];
		Run("wait 5");
		Assert.Equal(after, MissionSystem.missionParams[scoreMission]);
	}

	[Fact]
	public void DeathPaysComboCashDoubledByDoubleCash() {
		StartInGarage();
		User.MissionLevel = 4;
		User.HasDoubleCashIAP = true;
		EnterRace();
		NearMisses(3);
		BikeController.Instance.StartCoroutine(GameLogic.Instance.OnDie("Car"));
		Run("wait 5");
		// Trace: (int)(3 * 10 * 0.75f) = (int)22.5 = 22, then doubled by the double-cash purchase
		// to 44.
		Assert.Equal((int)(3 * 10 * 0.75f) * 2, User.Cash);
		Assert.Equal(User.Cash, GameLogic.Instance.resultData.cash);
	}

	[Fact]
	public void BestScoreAndDistanceKeepTheHigherPerMode() {
		Start();
		User.GameMode = eGameMode.Reverse;
		// In Reverse mode each setter keeps the higher value, so 500 beats 300 and 800 beats 700.
		// The score is read through BestScoreTwoWay. Police mode keeps its own values, still 0.
		User.SetBestScore(500);
		User.SetBestScore(300);
		User.SetBestDistance(800);
		User.SetBestDistance(700);
		Assert.Equal(500, User.BestScoreTwoWay);
		Assert.Equal(800, User.BestDistance);
		User.GameMode = eGameMode.Police;
		Assert.Equal(0, User.BestScore);
		Assert.Equal(0, User.BestDistance);
	}

	[Fact]
	public void SkillTakesNoPointWhenNoneIsLeftToSpend() {
		Start();
		// With no points available, AddPointTo returns -1 and adds no entry for the skill.
		Assert.Equal(-1, SkillTreeManager.Instance.AddPointTo(S.extraCash));
		Assert.False(SkillTreeManager.skillPoints.ContainsKey(S.extraCash));
		Assert.Equal(0, SkillTreeManager.skillPointsAvailable);
	}
}
