using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mission levels of three missions each and the progress of the current level. Levels come from a
/// fixed-seed generator, so level n is the same on every start. missionParams holds the progress of
/// User.MissionLevel's missions; it is saved in PlayerPrefs ("MissionParam0..2", "MissionDone0..2").
/// </summary>
public static class MissionSystem {

	public class Level {
		public List<Mission> missions = new List<Mission>();
		public int cashReward;
		public int cashRewardPremium;
		public int skillPointReward;
		public int skillPointRewardPremium;
	}

	public class Mission {
		public enum eType {
			none,
			nomission,
			score,
			driveDistance,
			combo,
			highSpeedTime,
			wheelieTime,
			oppositeLaneTime,
			reachPoliceLevel,
			nearMissCars,
			nearMissAmbulance,
			nearMissBus,
			nearMissFireTruck,
			nearMissPolice,
			nearMissSportcar,
			nearMissTaxi,
			nearMissRedCars,
			nearMissGreyCars,
			nearMissWhiteCars,
			nearMissBlueCars,
			overTakeCars,
			overTakeAmbulance,
			overTakeBus,
			overTakeFireTruck,
			overTakePolice,
			overTakeSportcar,
			overTakeTaxi,
			overTakeRedCars,
			overTakeGreyCars,
			overTakeWhiteCars,
			overTakeBlueCars,
		}

		public eType type;
		public float paramReach;
		public float timeLimit = -1;
		public float minDistance;
		public float maxDistance;
		public bool isOneMatch;
		public bool isOnlyOpposingLane;
		public bool isOnlyWheelie;
		public bool isPoliceChase;

		/// <summary>
		/// Title: "MISSION_<type>" with the target as {0}, then one word per condition.
		/// </summary>
		public override string ToString() {
			string txt = string.Format(Localization.Localize("MISSION_" + type), ToStringParam(paramReach));
			if (maxDistance > 0)
				txt += " " + string.Format(Localization.Localize("MISSION_cond_distance"), Util.FormatFloat(minDistance / 1000f), Util.FormatFloat(maxDistance / 1000f));
			if (timeLimit > 0)
				txt += " " + string.Format(Localization.Localize("MISSION_cond_time"), (int)timeLimit);
			if (isOnlyOpposingLane)
				txt += " " + Localization.Localize("MISSION_cond_opposing");
			if (isOnlyWheelie)
				txt += " " + Localization.Localize("MISSION_cond_wheelie");
			if (isPoliceChase && type != eType.reachPoliceLevel)
				txt += " " + Localization.Localize("MISSION_cond_police");
			if (isOneMatch)
				txt += " " + Localization.Localize("MISSION_cond_onematch");
			return txt;
		}

		/// <summary>
		/// A value in this mission's unit: metres as km, seconds, score, combo or a count.
		/// </summary>
		public string ToStringParam(float value) {
			switch (type) {
			case eType.driveDistance:
				return string.Format(Localization.Localize("MISSION_param_km"), Util.FormatFloat(value / 1000f));
			case eType.highSpeedTime:
			case eType.wheelieTime:
			case eType.oppositeLaneTime:
				return string.Format(Localization.Localize("MISSION_param_sec"), (int)value);
			case eType.combo:
				return string.Format(Localization.Localize("MISSION_param_combo"), (int)value);
			case eType.score:
				return Util.FormatCash((int)value);
			default:
				return ((int)value).ToString();
			}
		}

		public string ToStringShortName() {
			return Localization.Localize("MISSION_short_" + type);
		}
	}

	public class IngameParams {
		public float distance;
		public float time;
		public bool isWheelie;
		public bool isOpposingLane;
	}

	public const int MISSIONS_PER_LEVEL = 3;
	// Index of the level where police chase unlocks (GameModeSelectorGUI: MissionLevel >= 7).
	const int POLICE_LEVEL = 7;

	public static IngameParams ingameParams = new IngameParams();

	public static float[] missionParams = new float[MISSIONS_PER_LEVEL];
	public static float[] missionParamsBeforeMatch = new float[MISSIONS_PER_LEVEL];
	public static int levelBeforeMatch;
	public static float progressBeforeMatch;
	public static bool needToHandleLevelUp;

	// Set once the mission's skill cash reward was paid, so it is paid once per mission.
	static bool[] missionDone = new bool[MISSIONS_PER_LEVEL];
	static bool loaded = false;
	static List<Level> levels = new List<Level>();

	#region Levels
	static int seed;

	static int Rand(int max) {
		seed = (seed * 1103515245 + 12345) & 0x7fffffff;
		return (seed >> 8) % max;
	}

	static readonly Mission.eType[] typesBasic = {
		Mission.eType.score, Mission.eType.driveDistance, Mission.eType.nearMissCars, Mission.eType.overTakeCars, Mission.eType.highSpeedTime
	};
	static readonly Mission.eType[] typesFrom2 = {
		Mission.eType.combo, Mission.eType.wheelieTime, Mission.eType.oppositeLaneTime,
		Mission.eType.nearMissRedCars, Mission.eType.nearMissGreyCars, Mission.eType.nearMissWhiteCars, Mission.eType.nearMissBlueCars,
		Mission.eType.overTakeRedCars, Mission.eType.overTakeGreyCars, Mission.eType.overTakeWhiteCars, Mission.eType.overTakeBlueCars
	};
	static readonly Mission.eType[] typesFrom4 = {
		Mission.eType.nearMissAmbulance, Mission.eType.nearMissBus, Mission.eType.nearMissFireTruck, Mission.eType.nearMissPolice, Mission.eType.nearMissSportcar, Mission.eType.nearMissTaxi,
		Mission.eType.overTakeAmbulance, Mission.eType.overTakeBus, Mission.eType.overTakeFireTruck, Mission.eType.overTakePolice, Mission.eType.overTakeSportcar, Mission.eType.overTakeTaxi
	};

	static bool IsNearMiss(Mission.eType t) {
		return t >= Mission.eType.nearMissCars && t <= Mission.eType.nearMissBlueCars;
	}

	static bool IsOverTake(Mission.eType t) {
		return t >= Mission.eType.overTakeCars && t <= Mission.eType.overTakeBlueCars;
	}

	static float Target(Mission.eType t, int lvl) {
		switch (t) {
		case Mission.eType.score:				return 5000 + 2500 * lvl;
		case Mission.eType.driveDistance:		return 1000 + 500 * lvl;
		case Mission.eType.combo:				return Mathf.Min(3 + lvl / 3, 15);
		case Mission.eType.highSpeedTime:		return Mathf.Min(10 + 3 * lvl, 180);
		case Mission.eType.wheelieTime:			return Mathf.Min(3 + lvl, 60);
		case Mission.eType.oppositeLaneTime:	return Mathf.Min(10 + 2 * lvl, 120);
		case Mission.eType.reachPoliceLevel:	return Mathf.Min(2 + (lvl - POLICE_LEVEL) / 8, 6);
		case Mission.eType.nearMissCars:		return 5 + 2 * lvl;
		case Mission.eType.overTakeCars:		return 10 + 3 * lvl;
		}
		if (t >= Mission.eType.nearMissRedCars && t <= Mission.eType.nearMissBlueCars) return 3 + lvl / 2;
		if (t >= Mission.eType.overTakeRedCars && t <= Mission.eType.overTakeBlueCars) return 5 + lvl / 2;
		return 2 + lvl / 4;
	}

	static Mission GenerateMission(Mission.eType t, int lvl) {
		Mission m = new Mission();
		m.type = t;
		float target = Target(t, lvl);

		if (t == Mission.eType.reachPoliceLevel) {
			m.isPoliceChase = true;
		} else if (t != Mission.eType.combo && lvl >= 2) {
			// at most one condition; a condition makes the target smaller
			int r = Rand(100);
			if (r < 15) {
				m.isOneMatch = true;
				target *= 0.5f;
			} else if (r < 25 && lvl >= 3) {
				m.isOneMatch = true;
				m.timeLimit = 60 + 30 * Rand(4);
				target *= 0.4f;
			} else if (r < 35 && lvl >= 5 && t != Mission.eType.driveDistance) {
				m.minDistance = 1000 * (1 + Rand(4));
				m.maxDistance = m.minDistance + 2000 + 1000 * Rand(3);
				m.isOneMatch = Rand(2) == 0;
				target *= 0.4f;
			} else if (r < 45 && lvl >= 4 && IsNearMiss(t)) {
				m.isOnlyOpposingLane = true;
				target *= 0.5f;
			} else if (r < 52 && lvl >= 6 && (IsNearMiss(t) || IsOverTake(t) || t == Mission.eType.driveDistance)) {
				m.isOnlyWheelie = true;
				target *= 0.3f;
			} else if (r < 62 && lvl >= POLICE_LEVEL) {
				m.isPoliceChase = true;
				target *= 0.7f;
			}
		}

		if (t == Mission.eType.score) target = Mathf.Round(target / 100f) * 100f;
		else if (t == Mission.eType.driveDistance) target = Mathf.Round(target / 100f) * 100f;
		else target = Mathf.Round(target);
		m.paramReach = Mathf.Max(2, target);
		return m;
	}

	static Level GenerateLevel(int lvl) {
		seed = 7919 + lvl * 104729;
		Level level = new Level();

		if (lvl == 0) {
			level.missions.Add(GenerateMission(Mission.eType.driveDistance, 0));
			level.missions.Add(GenerateMission(Mission.eType.nearMissCars, 0));
			level.missions.Add(GenerateMission(Mission.eType.overTakeCars, 0));
		} else {
			List<Mission.eType> pool = new List<Mission.eType>(typesBasic);
			if (lvl >= 2) pool.AddRange(typesFrom2);
			if (lvl >= 4) pool.AddRange(typesFrom4);
			if (lvl >= POLICE_LEVEL) pool.Add(Mission.eType.reachPoliceLevel);
			// no two missions of one type: HUD finds a mission's row by its type
			for (int i = 0; i < MISSIONS_PER_LEVEL; i++) {
				int k = Rand(pool.Count);
				level.missions.Add(GenerateMission(pool[k], lvl));
				pool.RemoveAt(k);
			}
		}

		level.cashReward = 500 + 250 * lvl;
		level.cashRewardPremium = level.cashReward * 2;
		level.skillPointReward = 1 + lvl / 5;
		level.skillPointRewardPremium = level.skillPointReward + 1;
		return level;
	}

	/// <summary>
	/// Runs on every scene load; the levels (the same on every start) are built only the first time
	/// and saved progress is kept.
	/// </summary>
	public static void GenerateNewLevels() {
		GetLevel(100);
		Load();
	}

	public static Level GetLevel(int idx) {
		while (levels.Count <= idx)
			levels.Add(GenerateLevel(levels.Count));
		return levels[idx];
	}

	public static Level GetActualLevel() {
		return GetLevel(User.MissionLevel);
	}
	#endregion

	#region Progress
	static void Load() {
		if (loaded) return;
		loaded = true;
		for (int i = 0; i < MISSIONS_PER_LEVEL; i++) {
			missionParams[i] = PlayerPrefs.GetFloat("MissionParam" + i, 0);
			missionDone[i] = PlayerPrefs.GetInt("MissionDone" + i, 0) == 1;
		}
	}

	public static void SaveData() {
		Load();
		for (int i = 0; i < MISSIONS_PER_LEVEL; i++) {
			PlayerPrefs.SetFloat("MissionParam" + i, missionParams[i]);
			PlayerPrefs.SetInt("MissionDone" + i, missionDone[i] ? 1 : 0);
		}
	}

	public static float GetActualLevelProgress() {
		Load();
		Level level = GetActualLevel();
		float sum = 0;
		for (int i = 0; i < level.missions.Count; i++)
			sum += Mathf.Clamp01(missionParams[i] / level.missions[i].paramReach);
		return sum / level.missions.Count;
	}

	public static bool IsMissionFinished(int idx) {
		Load();
		return missionParams[idx] >= GetActualLevel().missions[idx].paramReach;
	}

	public static bool IsLevelCompleted() {
		Level level = GetActualLevel();
		for (int i = 0; i < level.missions.Count; i++)
			if (!IsMissionFinished(i))
				return false;
		return true;
	}

	/// <summary>
	/// Finished as of the last snapshot: levels below levelBeforeMatch count as finished, later
	/// ones as not started.
	/// </summary>
	public static bool IsMissionFinishedBeforeMatch(int level, int idx) {
		if (level < levelBeforeMatch) return true;
		if (level > levelBeforeMatch) return false;
		return missionParamsBeforeMatch[idx] >= GetLevel(level).missions[idx].paramReach;
	}

	public static string ToStringParamProgress(int idx) {
		Load();
		Mission m = GetActualLevel().missions[idx];
		return m.ToStringParam(missionParams[idx]) + "/" + m.ToStringParam(m.paramReach);
	}

	public static void SetIngameParams(IngameParams prs) {
		ingameParams = prs;
	}

	/// <summary>
	/// Advances the current level's unfinished missions of this type whose conditions hold now.
	/// additive adds value; otherwise value is an absolute one and the highest is kept.
	/// </summary>
	public static void OnEvent(Mission.eType type, float value, bool additive = true) {
		Load();
		Level level = GetActualLevel();
		for (int i = 0; i < level.missions.Count; i++) {
			Mission m = level.missions[i];
			if (m.type != type || IsMissionFinished(i))
				continue;
			if (m.isPoliceChase && User.GameMode != eGameMode.Police) continue;
			if (m.isOnlyOpposingLane && !ingameParams.isOpposingLane) continue;
			if (m.isOnlyWheelie && !ingameParams.isWheelie) continue;
			if (m.timeLimit > 0 && ingameParams.time > m.timeLimit) continue;
			if (m.maxDistance > 0 && (ingameParams.distance < m.minDistance || ingameParams.distance > m.maxDistance)) continue;

			float v = additive ? missionParams[i] + value : Mathf.Max(missionParams[i], value);
			missionParams[i] = Mathf.Min(v, m.paramReach);

			if (IsMissionFinished(i) && GUI2D.Instance != null && GUI2D.Instance.GetHUD() != null)
				GUI2D.Instance.GetHUD().StartCoroutine(GUI2D.Instance.GetHUD().ShowMissionCompleted(m));
		}
	}

	/// <summary>
	/// Start of a run: unfinished one-match missions start from zero, then the before-match
	/// snapshot is taken.
	/// </summary>
	public static void OnResetLastMatchData() {
		Load();
		ingameParams = new IngameParams();
		Level level = GetActualLevel();
		for (int i = 0; i < level.missions.Count; i++)
			if (level.missions[i].isOneMatch && !IsMissionFinished(i))
				missionParams[i] = 0;

		levelBeforeMatch = User.MissionLevel;
		progressBeforeMatch = GetActualLevelProgress();
		for (int i = 0; i < MISSIONS_PER_LEVEL; i++)
			missionParamsBeforeMatch[i] = missionParams[i];
	}

	/// <summary>
	/// Folds the run in: unreached one-match missions go back to 0, each newly completed mission
	/// pays the mission-complete skill cash once, and a completed level raises User.MissionLevel
	/// (its rewards are paid by MissionLevelUpGUI).
	/// </summary>
	public static void OnMatchFinished() {
		Load();
		Level level = GetActualLevel();
		bool all = true;
		for (int i = 0; i < level.missions.Count; i++) {
			if (IsMissionFinished(i)) {
				if (!missionDone[i]) {
					missionDone[i] = true;
					User.EarnCash((int)SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.missionCompleteCashReward));
				}
			} else {
				all = false;
				if (level.missions[i].isOneMatch)
					missionParams[i] = 0;
			}
		}

		if (all) {
			User.MissionLevel++;
			for (int i = 0; i < MISSIONS_PER_LEVEL; i++) {
				missionParams[i] = 0;
				missionDone[i] = false;
			}
			needToHandleLevelUp = true;
		}
		User.SaveData();
	}

	public static int GetSkipPrice(int level) {
		return 500 + 250 * level;
	}

	/// <summary>
	/// Pays GetSkipPrice(User.MissionLevel) and completes the mission; false when cash is short.
	/// Outside a race the snapshot is taken first, as the caller then folds it in with OnMatchFinished.
	/// </summary>
	public static bool SkipMission(int idx) {
		Load();
		int price = GetSkipPrice(User.MissionLevel);
		if (User.Cash < price)
			return false;
		if (GUI2D.Instance == null || GUI2D.Instance.GetHUD() == null)
			OnResetLastMatchData();
		User.EarnCash(-price);
		missionParams[idx] = GetActualLevel().missions[idx].paramReach;
		User.SaveData();
		return true;
	}
	#endregion
}
