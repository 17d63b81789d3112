/*
 * Covers racing against recorded ghost runs. GhostData loads the runs stored for each random seed,
 * appends new ones with SaveAppend and trims a seed's store, and GameLogic picks a rival from them
 * and pays the result. GhostFile names the text file that holds a seed's runs under
 * persistentDataPath. GhostRun builds a small two-point run, and GhostStore replaces a seed's file
 * with runs that finish at 1, 2, up to count. Two tests play a full race through the menus. The
 * others call GhostData, ZZRandom and FindSuitableGhostData directly, with the player's average
 * stored in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest {
	static string GhostFile(int seed) { return Path.Combine(Application.persistentDataPath, "GhostDatas_" + seed + ".txt"); }

	static GhostData GhostRun(int seed, float finishTime, float x) {
		GhostData gd = new GhostData { bike = eBike.Scooter, effectiveSpeed = 67, randomSeed = seed, finishTime = finishTime };
		// The two points use x and -x, so a loaded run shows whether order and sign were kept. The
		// first point also carries a nonzero angle.
		gd.bps = new List<BikePosition> { new BikePosition(new Vector2(x, 0.5f), new Vector3(0f, -12.5f, 3f)), new BikePosition(new Vector2(-x, 20f), Vector3.zero) };
		return gd;
	}

	/// <summary>The bundled runs copied to persistentDataPath and the seed's file replaced by runs 1..count s long.</summary>
	static void GhostStore(int seed, int count) {
		GhostData.Load(seed);
		File.Delete(GhostFile(seed));
		// Run i finishes at i, so a store of 60 holds finish times 1 through 60.
		for (int i = 1; i <= count; i++) GhostData.SaveAppend(GhostRun(seed, i, 1f));
	}

	[Fact]
	public void RaceAgainstAGhostPaysTheWinAndSavesTheRunAsANewGhost() {
		StartInGarage();
		User.MissionLevel = 4;
		Run("tap btn_play", "wait 1", "tap btn_next", "wait 1", "tap btn_multi", "tap btn_play", "wait 1");
		GhostData rival = MultiplayerVersusGUI.selectedGhostData;
		// The selected rival must be a full recording with more than 300 points.
		Assert.True(Screen<MultiplayerVersusGUI>() != null && rival.bps.Count > 300);
		Run("tap btn_play", "tap btn_controlTouch", "tap btn_selectControl", "wait 20");
		// After 20 of racing, the ghost bike must be between 800 and 1400 along z.
		Assert.InRange(EngineHost.Find<GhostBike>().transform.position.z, 800f, 1400f);
		EngineHost.RunUntil(() => Screen<MultiplayerResultsGUI>() != null, 90);
		Assert.True(GameLogic.Instance.multiplayerResultData.localWin);
		Assert.Equal(3, User.MultiplayerWins);
		Assert.Equal(1000, User.Cash);
		// After the race, the rival seed's file must hold 4 lines.
		Assert.Equal(4, File.ReadAllLines(GhostFile(rival.randomSeed)).Length);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LosingToAFasterGhostAddsOneWinAndPaysNoCash() {
		StartInGarage();
		User.MissionLevel = 4;
		// With multiplayerSeed 2, rivals come from seed 97, as the last test asserts. A single
		// ghost finishing at 1 is the only rival.
		GameModeSelectorGUI.multiplayerSeed = 2;
		GhostStore(97, 1);
		Run("tap btn_play", "wait 1", "tap btn_next", "wait 1", "tap btn_multi", "tap btn_play", "wait 1", "tap btn_play");
		Run("tap btn_controlTouch", "tap btn_selectControl");
		EngineHost.RunUntil(() => Screen<MultiplayerResultsGUI>() != null, 120);
		Assert.False(GameLogic.Instance.multiplayerResultData.localWin);
		// The player gets one win and no cash, while the result still reports 1000 as the winner's
		// cash.
		Assert.Equal((1, 0, 1000), (User.MultiplayerWins, User.Cash, GameLogic.Instance.multiplayerResultData.winnerCash));
	}

	[Fact]
	public void SameSeedGivesTheSameSequenceAndAnotherSeedAnother() {
		// a and b share seed 97 and c uses 4. Twenty draws from Range(28, 30) must match between a
		// and b and differ for c.
		ZZRandom a = new ZZRandom(97), b = new ZZRandom(97), c = new ZZRandom(4);
		float[] sa = Enumerable.Range(0, 20).Select(i => a.Range(28, 30)).ToArray();
		Assert.Equal(sa, Enumerable.Range(0, 20).Select(i => b.Range(28, 30)).ToArray());
		Assert.NotEqual(sa, Enumerable.Range(0, 20).Select(i => c.Range(28, 30)).ToArray());
	}

	[Fact]
	public void SavedGhostLoadsBackAfterTheBundledRun() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes decimals with a comma, so the save and load under it check that
		// 61.25 and -3.5 come back intact. The finally block restores the culture even if a call
		// throws.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			GhostData.Load(5);
			GhostData.SaveAppend(GhostRun(5, 61.25f, -3.5f));
			GhostData.Load(5);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
		// Two runs are expected: the bundled one for seed 5, then the appended one at index 1,
		// with pos x of -3.5 and then 3.5.
		Assert.Equal(2, GhostData.ghostDatas.Count);
		GhostData gd = GhostData.ghostDatas[1];
		Assert.Equal((eBike.Scooter, 67f, 5, 61.25f), (gd.bike, gd.effectiveSpeed, gd.randomSeed, gd.finishTime));
		Assert.Equal(new Vector2(-3.5f, 0.5f), gd.bps[0].pos);
		Assert.Equal(new Vector3(0f, -12.5f, 3f), gd.bps[0].ang);
		Assert.Equal(new Vector2(3.5f, 20f), gd.bps[1].pos);
	}

	[Fact]
	public void GhostStoreIsTrimmedToFiftyRunsNearestThePlayersAverage() {
		GhostStore(7, 60);
		// The player's average for seed 7 is 30.5. Trimming 60 runs must keep finish times 6
		// through 55. That is 50 runs, and 6 and 55 both lie 24.5 from the average.
		PlayerPrefs.SetFloat("MULTIPLAYER_AVERAGE_7", 30.5f);
		GhostData.Load(7);
		GhostData.CheckForMaxGhostDatas();
		// Loads again so the count and times are read back from the trimmed file.
		GhostData.Load(7);
		Assert.Equal(GameLogic.MULTIPLAYER_MAX_GHOSTS_PER_SEED, GhostData.ghostDatas.Count);
		Assert.Equal((6f, 55f), (GhostData.ghostDatas.Min(g => g.finishTime), GhostData.ghostDatas.Max(g => g.finishTime)));
	}

	[Fact]
	public void RivalIsChosenWithinTenPlacesOfThePlayersAverage() {
		GameModeSelectorGUI.multiplayerSeed = 2;
		GhostStore(97, 90);
		// Average 70.5 over runs 1 to 90. Each of thirty picks must finish between 61 and 80,
		// which is 9.5 either side of the average.
		PlayerPrefs.SetFloat("MULTIPLAYER_AVERAGE_97", 70.5f);
		for (int i = 0; i < 30; i++) {
			GhostData gd = GameLogic.FindSuitableGhostData();
			Assert.Equal(97, gd.randomSeed);
			Assert.InRange(gd.finishTime, 61f, 80f);
		}
	}
}
