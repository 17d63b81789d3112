/*
 * Checks how MissionSystem counts progress in missionParams, one slot per mission of the current
 * level. OnEvent adds to the slot of each mission whose type matches and stops at its paramReach.
 * When the event is absolute, it keeps the highest value instead. Events are counted only if they
 * meet the mission's conditions: a distance window, a time limit, the opposing lane, a wheelie or
 * a police chase. CurrentLevelWith sets the level so a test can pick a mission with the condition
 * under test, and During sets the in-game state before each event. OnMatchFinished resets
 * one-match missions, raises User.MissionLevel when all missions are done and pays skill cash.
 * Relaunch checks that progress and level are kept.
 */
using System;
using UnityEngine;
using Xunit;
using M = MissionSystem.Mission;

public class MissionTests : GameTest {
	/// <summary>Makes the first level holding a mission that matches the current one; returns that mission's index.</summary>
	static int CurrentLevelWith(Func<M, bool> match) {
		// The loop has no upper bound. It stops only at a level that holds a matching mission, so
		// a predicate no level meets keeps it searching higher levels.
		for (int l = 0; ; l++) {
			// FindIndex gives -1 when this level has no match, and the loop moves on to the next
			// level.
			int i = MissionSystem.GetLevel(l).missions.FindIndex(m => match(m));
			if (i >= 0) {
				User.MissionLevel = l;
				return i;
			}
		}
	}

	/// <summary>
	/// True for a mission with no time limit, no distance cap and none of the lane, wheelie or
	/// police flags, so none of the filters tested here apply to its events.
	/// </summary>
	static bool NoCondition(M m) {
		return m.timeLimit <= 0 && m.maxDistance <= 0 && !m.isOnlyOpposingLane && !m.isOnlyWheelie && !m.isPoliceChase;
	}

	/// <summary>
	/// Sets the in-game state before the event, so OnEvent checks the mission's conditions against
	/// these params. Each call adds one event.
	/// </summary>
	static void During(MissionSystem.IngameParams now, M.eType type) {
		MissionSystem.SetIngameParams(now);
		MissionSystem.OnEvent(type, 1);
	}

	[Fact]
	public void EventsAddUpOnlyInMissionsOfTheirTypeToTheTarget() {
		Start();
		MissionSystem.OnEvent(M.eType.nearMissCars, 3);
		MissionSystem.OnEvent(M.eType.nearMissCars, 1);
		// Only mission 1 of the starting level counts near misses, so 3 + 1 lands there as 4 and
		// the other two slots stay 0.
		Assert.Equal(new float[] { 0, 4, 0 }, MissionSystem.missionParams);
		MissionSystem.OnEvent(M.eType.nearMissCars, 9);
		// Another 9 would make 13, but the slot must equal that mission's paramReach, so progress
		// stops at the target.
		Assert.Equal(MissionSystem.GetActualLevel().missions[1].paramReach, MissionSystem.missionParams[1]);
	}

	[Fact]
	public void AbsoluteEventsKeepTheHighestValue() {
		Start();
		int i = CurrentLevelWith(m => m.type == M.eType.combo && m.paramReach > 4);
		// The false argument makes the event absolute. A 4 followed by a 2 leaves the slot at 4,
		// not 6 and not 2.
		MissionSystem.OnEvent(M.eType.combo, 4, false);
		MissionSystem.OnEvent(M.eType.combo, 2, false);
		Assert.Equal(4, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void DistanceWindowMissionCountsOnlyInsideItsWindow() {
		Start();
		int i = CurrentLevelWith(m => m.maxDistance > 0 && m.timeLimit <= 0 && !m.isOnlyOpposingLane && !m.isOnlyWheelie && !m.isPoliceChase);
		M mission = MissionSystem.GetActualLevel().missions[i];
		// Events at minDistance - 1, maxDistance + 1 and minDistance + 1. Only the last lies
		// inside the window, so the count is 1.
		During(new MissionSystem.IngameParams { distance = mission.minDistance - 1 }, mission.type);
		During(new MissionSystem.IngameParams { distance = mission.maxDistance + 1 }, mission.type);
		During(new MissionSystem.IngameParams { distance = mission.minDistance + 1 }, mission.type);
		Assert.Equal(1, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void TimeLimitMissionCountsOnlyWithinItsTime() {
		Start();
		int i = CurrentLevelWith(m => m.timeLimit > 0 && m.maxDistance <= 0 && !m.isOnlyOpposingLane && !m.isOnlyWheelie && !m.isPoliceChase);
		M mission = MissionSystem.GetActualLevel().missions[i];
		// One event just after the time limit and one just before it; only the second counts.
		During(new MissionSystem.IngameParams { time = mission.timeLimit + 1 }, mission.type);
		During(new MissionSystem.IngameParams { time = mission.timeLimit - 1 }, mission.type);
		Assert.Equal(1, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void OpposingLaneMissionCountsOnlyInTheOpposingLane() {
		Start();
		int i = CurrentLevelWith(m => m.isOnlyOpposingLane);
		M.eType type = MissionSystem.GetActualLevel().missions[i].type;
		// The event outside the opposing lane is ignored and the one inside it counts, giving 1.
		During(new MissionSystem.IngameParams { isOpposingLane = false }, type);
		During(new MissionSystem.IngameParams { isOpposingLane = true }, type);
		Assert.Equal(1, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void WheelieMissionCountsOnlyOnAWheelie() {
		Start();
		int i = CurrentLevelWith(m => m.isOnlyWheelie);
		M.eType type = MissionSystem.GetActualLevel().missions[i].type;
		// The event without a wheelie is ignored and the one on a wheelie counts, giving 1.
		During(new MissionSystem.IngameParams { isWheelie = false }, type);
		During(new MissionSystem.IngameParams { isWheelie = true }, type);
		Assert.Equal(1, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void PoliceChaseMissionCountsOnlyInPoliceChase() {
		Start();
		int i = CurrentLevelWith(m => m.isPoliceChase && m.type != M.eType.reachPoliceLevel);
		M.eType type = MissionSystem.GetActualLevel().missions[i].type;
		// This condition is read from User.GameMode rather than from the in-game params, so the
		// mode is switched between the two events.
		User.GameMode = eGameMode.Normal;
		MissionSystem.OnEvent(type, 1);
		User.GameMode = eGameMode.Police;
		MissionSystem.OnEvent(type, 1);
		Assert.Equal(1, MissionSystem.missionParams[i]);
	}

	[Fact]
	public void OneMatchMissionStartsOverAfterAMatchOthersKeepTheirProgress() {
		Start();
		int i = CurrentLevelWith(m => m.isOneMatch && NoCondition(m));
		M.eType type = MissionSystem.GetActualLevel().missions[i].type;
		// Picks a second mission on the same level that keeps its progress across matches. The
		// test needs that level to hold one.
		int other = MissionSystem.GetActualLevel().missions.FindIndex(m => !m.isOneMatch && NoCondition(m));
		MissionSystem.OnEvent(type, 1);
		MissionSystem.OnEvent(MissionSystem.GetActualLevel().missions[other].type, 1);
		// After the match, the one-match slot is back at 0 while the other mission keeps its 1.
		MissionSystem.OnMatchFinished();
		Assert.Equal(0, MissionSystem.missionParams[i]);
		Assert.Equal(1, MissionSystem.missionParams[other]);
	}

	[Fact]
	public void CompletingEveryMissionRaisesTheLevelOnce() {
		Start();
		// Feeding each mission its own paramReach completes every mission in one match.
		foreach (M m in MissionSystem.GetActualLevel().missions)
			MissionSystem.OnEvent(m.type, m.paramReach);
		MissionSystem.OnMatchFinished();
		Assert.Equal(1, User.MissionLevel);
		Assert.True(MissionSystem.needToHandleLevelUp);
		// After the level-up, needToHandleLevelUp stays set and the new level's progress starts at
		// 0.
		Assert.Equal(0, MissionSystem.GetActualLevelProgress());
		// A second OnMatchFinished must not raise the level again.
		MissionSystem.OnMatchFinished();
		Assert.Equal(1, User.MissionLevel);
	}

	[Fact]
	public void MissionCompleteSkillCashIsPaidOncePerMissionAlsoAfterARestart() {
		Start();
		// Two points go into the mission-complete cash skill and one mission is completed with 99
		// near misses. Three OnMatchFinished calls follow, the last after Relaunch, and together
		// they must pay 50 cash in total.
		SkillTreeManager.skillPoints[SkillTreeManager.Skill.eType.missionCompleteCashReward] = 2;
		MissionSystem.OnEvent(M.eType.nearMissCars, 99);
		MissionSystem.OnMatchFinished();
		MissionSystem.OnMatchFinished();
		Relaunch();
		MissionSystem.OnMatchFinished();
		Assert.Equal(50, User.Cash);
	}

	[Fact]
	public void SkippingTheLastMissionLevelsUpWithItsEffectAndThreeEnergy() {
		StartInGarage();
		// Exactly enough cash for three skips at the level-0 price. Skipping all three missions
		// must complete the level.
		User.EarnCash(3 * MissionSystem.GetSkipPrice(0));
		Run("tap btn_play", "wait 2", "tap missions_0/btn_skip", "tap btn_ok", "wait 1", "tap missions_1/btn_skip", "tap btn_ok", "wait 1");
		Run("tap missions_2/btn_skip", "tap btn_ok");
		// RunUntil reports whether its condition came true within the limit. First the
		// mission-complete sound object must appear, then the level-up screen.
		Assert.True(EngineHost.RunUntil(() => EngineHost.Find("Audio: GUI_Menu_Mission_Complete_01") != null, 3));
		Assert.True(EngineHost.RunUntil(() => Screen<MissionLevelUpGUI>() != null, 3));
		Assert.Equal(User.MAX_LIVES + 3, User.Lives);
	}

	[Fact]
	public void ProgressAndLevelSurviveARestart() {
		Start();
		// At level 1, two events of mission 2's type must give {0, 0, 2}. After OnMatchFinished
		// and Relaunch, both the level and the progress must read back unchanged.
		User.MissionLevel = 1;
		MissionSystem.OnEvent(MissionSystem.GetActualLevel().missions[2].type, 2);
		MissionSystem.OnMatchFinished();
		Relaunch();
		Assert.Equal(1, User.MissionLevel);
		Assert.Equal(new float[] { 0, 0, 2 }, MissionSystem.missionParams);
	}
}
