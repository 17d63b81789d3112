/*
 * Holds the player's profile as static fields mirroring PlayerPrefs keys. The static constructor
 * calls LoadData on first access, and most setters and mutating methods write the whole profile
 * back through Save, which also stores SkillTreeManager's points; SaveData adds the mission
 * progress. Lives recharge against the wall clock kept in livesTime, and bike, upgrade and
 * recharge values are reduced by skill values read through SkillTreeManager.Instance. Best scores
 * and distances are indexed by the current game mode's int value, so eGameMode values must stay
 * below modeCount.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's profile. Loaded from PlayerPrefs on first use; every change is written back at
/// once, and SaveData also writes the mission progress.
/// </summary>
public static class User {
	/// <summary>
	/// Cap for clock-based recharge and for capped AddLives; uncapped AddLives may go above it.
	/// </summary>
	public const int MAX_LIVES = 6;
	/// <summary>
	/// PurchaseUpgrade refuses any newLevel above this.
	/// </summary>
	public const int MAX_UPGRADE = 4;
	/// <summary>
	/// Seconds per life before the energyTimeReduce skill is subtracted; 900 s is 15 minutes.
	/// </summary>
	const float BASE_RECHARGE_TIME = 900f;
	const int STARTER_PACK_HOURS = 48;

	/// <summary>
	/// Array sizes and key loops follow the enum member counts, and bikes and upgrades are indexed
	/// by their int value, so enum members must run 0..count-1.
	/// </summary>
	static readonly int bikeCount = Enum.GetValues(typeof(eBike)).Length;
	static readonly int upgradeCount = Enum.GetValues(typeof(eUpgrade)).Length;
	/// <summary>
	/// Number of per-mode score slots; BestScore and BestDistance index these by (int)gameMode.
	/// </summary>
	const int modeCount = 4;

	static int cash;
	static int lives;
	/// <summary>
	/// Start of the current recharge interval; UpdateLives moves it forward by whole intervals.
	/// </summary>
	static DateTime livesTime;
	static bool[] bikesOwned;
	static int[,] bikeLevels;
	static int[] bestScores;
	static int[] bestDistances;
	static int selectedBike, playCount, missionLevel, multiplayerWins, cameraMode;
	static eGameMode gameMode;
	static eControlType controlType;
	static bool helmet, shadows, soundEnabled, musicEnabled;
	static float tiltSensitivity;
	static bool hasNoAdsIAP, hasDoubleCashIAP, hasPremiumIAP;
	static bool isFacebookLiked, isFacebookShared, isRated;
	static bool isITCRewarded, isSequenceRewarded, isGCZRewarded;
	static bool isPlayerFromVersion1, isPlayerFromVersion3;
	static DateTime lastFacebookShareTime;
	/// <summary>
	/// DateTime.MinValue means the starter pack was never activated.
	/// </summary>
	static DateTime starterPackTime;
	/// <summary>
	/// yyyyMMdd id of the weekend whose offer was bought, or empty when none.
	/// </summary>
	static string weekendPurchased;

	/// <summary>
	/// Runs LoadData before any User member is first used, so the profile is read once unless
	/// LoadData is called again.
	/// </summary>
	static User() {
		LoadData();
	}

	#region Load and save
	public static void LoadData() {
		cash = PlayerPrefs.GetInt("Cash", 0);
		lives = PlayerPrefs.GetInt("Lives", MAX_LIVES);
		// A missing key yields the current time, so a new profile starts its recharge clock at
		// first load.
		livesTime = GetDate("LivesTime", DateTime.Now);
		bikesOwned = new bool[bikeCount];
		bikeLevels = new int[bikeCount, upgradeCount];
		for (int b = 0; b < bikeCount; b++) {
			// Keys embed the enum member names, so renaming an eBike or eUpgrade member leaves
			// that saved value unread.
			bikesOwned[b] = PlayerPrefs.GetInt("BikeOwned_" + (eBike)b, 0) == 1;
			for (int u = 0; u < upgradeCount; u++)
				bikeLevels[b, u] = PlayerPrefs.GetInt("BikeLevel_" + (eBike)b + "_" + (eUpgrade)u, 0);
		}
		bestScores = new int[modeCount];
		bestDistances = new int[modeCount];
		for (int m = 0; m < modeCount; m++) {
			// Mode keys use the int value, so reordering eGameMode moves saved bests to other
			// modes.
			bestScores[m] = PlayerPrefs.GetInt("BestScore_" + m, 0);
			bestDistances[m] = PlayerPrefs.GetInt("BestDistance_" + m, 0);
		}
		selectedBike = PlayerPrefs.GetInt("SelectedBike", 0);
		playCount = PlayerPrefs.GetInt("PlayCount", 0);
		missionLevel = PlayerPrefs.GetInt("MissionLevel", 0);
		multiplayerWins = PlayerPrefs.GetInt("MultiplayerWins", 0);
		cameraMode = PlayerPrefs.GetInt("CameraMode", 0);
		gameMode = (eGameMode)PlayerPrefs.GetInt("GameMode", (int)eGameMode.Normal);
		controlType = (eControlType)PlayerPrefs.GetInt("ControlType", (int)eControlType.Tilt);
		helmet = PlayerPrefs.GetInt("Helmet", 1) == 1;
		shadows = PlayerPrefs.GetInt("Shadows", 1) == 1;
		soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
		musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
		tiltSensitivity = PlayerPrefs.GetFloat("TiltSensitivity", 0.5f);
		hasNoAdsIAP = PlayerPrefs.GetInt("HasNoAdsIAP", 0) == 1;
		hasDoubleCashIAP = PlayerPrefs.GetInt("HasDoubleCashIAP", 0) == 1;
		hasPremiumIAP = PlayerPrefs.GetInt("HasPremiumIAP", 0) == 1;
		isFacebookLiked = PlayerPrefs.GetInt("IsFacebookLiked", 0) == 1;
		isFacebookShared = PlayerPrefs.GetInt("IsFacebookShared", 0) == 1;
		isRated = PlayerPrefs.GetInt("IsRated", 0) == 1;
		isITCRewarded = PlayerPrefs.GetInt("IsITCRewarded", 0) == 1;
		isSequenceRewarded = PlayerPrefs.GetInt("IsSequenceRewarded", 0) == 1;
		isGCZRewarded = PlayerPrefs.GetInt("IsGCZRewarded", 0) == 1;
		// IsTurboRewarded has only a private setter and no property of its own that saves, so this
		// load is where it gets its value.
		IsTurboRewarded = PlayerPrefs.GetInt("IsTurboRewarded", 0) == 1;
		// A new profile counts as coming from version 3: it is shown the version info, which leads
		// to the starter bike choice while no starter bike is owned (GUI2D newversioninfo).
		isPlayerFromVersion1 = PlayerPrefs.GetInt("IsPlayerFromVersion1", 0) == 1;
		isPlayerFromVersion3 = PlayerPrefs.GetInt("IsPlayerFromVersion3", 1) == 1;
		// Read here but not written by Save.
		TestUserAdsEnabled = PlayerPrefs.GetInt("TestUserAdsEnabled", 0);
		lastFacebookShareTime = GetDate("LastFacebookShareTime", DateTime.MinValue);
		starterPackTime = GetDate("StarterPackTime", DateTime.MinValue);
		weekendPurchased = PlayerPrefs.GetString("WeekendPurchased", "");

		// Clearing first keeps a reload from merging with old values; the none type and zero-point
		// skills are left out of the dictionary.
		SkillTreeManager.skillPoints.Clear();
		foreach (SkillTreeManager.Skill.eType t in Enum.GetValues(typeof(SkillTreeManager.Skill.eType))) {
			int p = PlayerPrefs.GetInt("Skill_" + t, 0);
			if (t != SkillTreeManager.Skill.eType.none && p > 0)
				SkillTreeManager.skillPoints[t] = p;
		}
		SkillTreeManager.skillPointsAvailable = PlayerPrefs.GetInt("SkillPointsAvailable", 0);
	}

	/// <summary>
	/// Writes the whole profile, the skill points and the mission progress.
	/// </summary>
	public static void SaveData() {
		Save();
		// Mission progress is persisted only through this call, not by the per-change Save calls.
		MissionSystem.SaveData();
	}

	static void Save() {
		PlayerPrefs.SetInt("Cash", cash);
		PlayerPrefs.SetInt("Lives", lives);
		SetDate("LivesTime", livesTime);
		for (int b = 0; b < bikeCount; b++) {
			PlayerPrefs.SetInt("BikeOwned_" + (eBike)b, bikesOwned[b] ? 1 : 0);
			for (int u = 0; u < upgradeCount; u++)
				PlayerPrefs.SetInt("BikeLevel_" + (eBike)b + "_" + (eUpgrade)u, bikeLevels[b, u]);
		}
		for (int m = 0; m < modeCount; m++) {
			PlayerPrefs.SetInt("BestScore_" + m, bestScores[m]);
			PlayerPrefs.SetInt("BestDistance_" + m, bestDistances[m]);
		}
		PlayerPrefs.SetInt("SelectedBike", selectedBike);
		PlayerPrefs.SetInt("PlayCount", playCount);
		PlayerPrefs.SetInt("MissionLevel", missionLevel);
		PlayerPrefs.SetInt("MultiplayerWins", multiplayerWins);
		PlayerPrefs.SetInt("CameraMode", cameraMode);
		PlayerPrefs.SetInt("GameMode", (int)gameMode);
		PlayerPrefs.SetInt("ControlType", (int)controlType);
		PlayerPrefs.SetInt("Helmet", helmet ? 1 : 0);
		PlayerPrefs.SetInt("Shadows", shadows ? 1 : 0);
		PlayerPrefs.SetInt("SoundEnabled", soundEnabled ? 1 : 0);
		PlayerPrefs.SetInt("MusicEnabled", musicEnabled ? 1 : 0);
		PlayerPrefs.SetFloat("TiltSensitivity", tiltSensitivity);
		PlayerPrefs.SetInt("HasNoAdsIAP", hasNoAdsIAP ? 1 : 0);
		PlayerPrefs.SetInt("HasDoubleCashIAP", hasDoubleCashIAP ? 1 : 0);
		PlayerPrefs.SetInt("HasPremiumIAP", hasPremiumIAP ? 1 : 0);
		PlayerPrefs.SetInt("IsFacebookLiked", isFacebookLiked ? 1 : 0);
		PlayerPrefs.SetInt("IsFacebookShared", isFacebookShared ? 1 : 0);
		PlayerPrefs.SetInt("IsRated", isRated ? 1 : 0);
		PlayerPrefs.SetInt("IsITCRewarded", isITCRewarded ? 1 : 0);
		PlayerPrefs.SetInt("IsSequenceRewarded", isSequenceRewarded ? 1 : 0);
		PlayerPrefs.SetInt("IsGCZRewarded", isGCZRewarded ? 1 : 0);
		PlayerPrefs.SetInt("IsTurboRewarded", IsTurboRewarded ? 1 : 0);
		PlayerPrefs.SetInt("IsPlayerFromVersion1", isPlayerFromVersion1 ? 1 : 0);
		PlayerPrefs.SetInt("IsPlayerFromVersion3", isPlayerFromVersion3 ? 1 : 0);
		SetDate("LastFacebookShareTime", lastFacebookShareTime);
		SetDate("StarterPackTime", starterPackTime);
		PlayerPrefs.SetString("WeekendPurchased", weekendPurchased);

		// Every skill type is written, with 0 for types absent from the dictionary, so a skill
		// removed during play is also cleared in storage.
		foreach (SkillTreeManager.Skill.eType t in Enum.GetValues(typeof(SkillTreeManager.Skill.eType))) {
			int p;
			SkillTreeManager.skillPoints.TryGetValue(t, out p);
			PlayerPrefs.SetInt("Skill_" + t, p);
		}
		PlayerPrefs.SetInt("SkillPointsAvailable", SkillTreeManager.skillPointsAvailable);
	}

	// Dates are kept as their tick count in text.
	static DateTime GetDate(string key, DateTime def) {
		// Ticks travel as invariant-culture text since PlayerPrefs has no long setter; the default
		// is formatted the same way so a missing key parses back to def. Text that is not an
		// integer makes long.Parse throw FormatException.
		return new DateTime(long.Parse(PlayerPrefs.GetString(key, def.Ticks.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture));
	}

	static void SetDate(string key, DateTime date) {
		PlayerPrefs.SetString(key, date.Ticks.ToString(CultureInfo.InvariantCulture));
	}
	#endregion

	#region Settings and flags
	/// <summary>
	/// Each setter writes the whole profile at once, so several changes in a row cost one full
	/// write each.
	/// </summary>
	public static int SelectedBike { get { return selectedBike; } set { selectedBike = value; Save(); } }
	public static int PlayCount { get { return playCount; } set { playCount = value; Save(); } }
	public static int MissionLevel { get { return missionLevel; } set { missionLevel = value; Save(); } }
	public static int MultiplayerWins { get { return multiplayerWins; } set { multiplayerWins = value; Save(); } }
	public static eGameMode GameMode { get { return gameMode; } set { gameMode = value; Save(); } }
	public static eControlType ControlType { get { return controlType; } set { controlType = value; Save(); } }
	public static int CameraMode { get { return cameraMode; } set { cameraMode = value; Save(); } }
	public static bool Helmet { get { return helmet; } set { helmet = value; Save(); } }
	public static bool Shadows { get { return shadows; } set { shadows = value; Save(); } }
	public static bool SoundEnabled { get { return soundEnabled; } set { soundEnabled = value; Save(); } }
	public static bool MusicEnabled { get { return musicEnabled; } set { musicEnabled = value; Save(); } }
	public static float TiltSensitivity { get { return tiltSensitivity; } set { tiltSensitivity = value; Save(); } }
	public static bool HasNoAdsIAP { get { return hasNoAdsIAP; } set { hasNoAdsIAP = value; Save(); } }
	public static bool HasDoubleCashIAP { get { return hasDoubleCashIAP; } set { hasDoubleCashIAP = value; Save(); } }
	public static bool HasPremiumIAP { get { return hasPremiumIAP; } set { hasPremiumIAP = value; Save(); } }
	public static bool IsFacebookLiked { get { return isFacebookLiked; } set { isFacebookLiked = value; Save(); } }
	public static bool IsFacebookShared { get { return isFacebookShared; } set { isFacebookShared = value; Save(); } }
	public static DateTime LastFacebookShareTime { get { return lastFacebookShareTime; } set { lastFacebookShareTime = value; Save(); } }
	public static bool IsRated { get { return isRated; } set { isRated = value; Save(); } }
	public static bool IsITCRewarded { get { return isITCRewarded; } set { isITCRewarded = value; Save(); } }
	public static bool IsSequenceRewarded { get { return isSequenceRewarded; } set { isSequenceRewarded = value; Save(); } }
	public static bool IsGCZRewarded { get { return isGCZRewarded; } set { isGCZRewarded = value; Save(); } }
	public static bool IsTurboRewarded { get; private set; }
	public static bool IsPlayerFromVersion1 { get { return isPlayerFromVersion1; } set { isPlayerFromVersion1 = value; Save(); } }
	public static bool IsPlayerFromVersion3 { get { return isPlayerFromVersion3; } set { isPlayerFromVersion3 = value; Save(); } }
	/// <summary>
	/// Session-only: never loaded or saved.
	/// </summary>
	public static bool IsIpodMusicPlaying { get; set; }
	// 1 blocks ads for test users; set from outside the game only.
	public static int TestUserAdsEnabled { get; private set; }
	#endregion

	#region Cash
	public static int Cash { get { return cash; } }

	/// <summary>
	/// Adds amount as given, with no cap or sign check, and saves.
	/// </summary>
	public static void EarnCash(int amount) {
		cash += amount;
		Save();
	}

	/// <summary>
	/// All-or-nothing: when price exceeds cash nothing changes and nothing is saved; a price equal
	/// to cash leaves 0.
	/// </summary>
	static bool Spend(int price) {
		if (cash < price) return false;
		cash -= price;
		Save();
		return true;
	}

	public static bool ActivateBuff(int price) {
		return Spend(price);
	}

	public static void ReviveForCash(int reviveCount) {
		// Unlike Spend there is no balance check, so cash may drop below zero; reviveCount must be
		// a valid index into REVIVE_CASH_COST.
		cash -= GameLogic.REVIVE_CASH_COST[reviveCount];
		Save();
	}

	public static int GetRewardedVideoReward() {
		// E.g. mission level 4 gives 1000 + 4 * 250 = 2000.
		return 1000 + missionLevel * 250;
	}
	#endregion

	#region Skill points
	public static void BuySkillPoint() {
		// Spend saves the lower cash on success; the Save below stores the new point.
		if (!Spend(SkillTreeManager.SKILL_POINT_PRICE)) return;
		SkillTreeManager.skillPointsAvailable++;
		Save();
	}

	public static void AddSkillPoint(int count) {
		SkillTreeManager.skillPointsAvailable += count;
		Save();
	}

	static float SkillValue(SkillTreeManager.Skill.eType type) {
		// Needs SkillTreeManager.Instance to be set; prices and the recharge time read through
		// here.
		return SkillTreeManager.Instance.GetVal(type);
	}
	#endregion

	#region Scores
	/// <summary>
	/// Follows the current GameMode, so changing GameMode changes what this returns.
	/// </summary>
	public static int BestScore { get { return bestScores[(int)gameMode]; } }
	public static int BestDistance { get { return bestDistances[(int)gameMode]; } }
	public static int BestScoreOneWay { get { return bestScores[(int)eGameMode.OneWay]; } }
	public static int BestScoreTwoWay { get { return bestScores[(int)eGameMode.Reverse]; } }
	public static int BestScorePoliceChase { get { return bestScores[(int)eGameMode.Police]; } }

	public static void SetBestScore(int score) {
		// Only a strictly higher score is stored; ties and lower scores are ignored without
		// saving.
		if (score <= bestScores[(int)gameMode]) return;
		bestScores[(int)gameMode] = score;
		Save();
	}

	public static void SetBestDistance(int distance) {
		if (distance <= bestDistances[(int)gameMode]) return;
		bestDistances[(int)gameMode] = distance;
		Save();
	}
	#endregion

	#region Bikes
	public static bool IsBikeOwned(eBike bike) {
		return bikesOwned[(int)bike];
	}

	public static bool IsBikeUnlocked(eBike bike) {
		BikeData data = BikeDatas.GetBikeDataByID(bike);
		// Both must hold: the mission level is reached and, for premium bikes, the premium
		// purchase is owned. Ownership is checked separately.
		return data.UnlockLevel <= missionLevel && (!data.Premium || hasPremiumIAP);
	}

	// Early unlock (before the bike's mission level) costs double; the bikeCostReduce skill
	// takes its share off.
	public static int GetBikePrice(eBike bike, bool earlyUnlock = false) {
		// E.g. price 10000 unlocked early gives 20000; with a skill value of 0.1 the result is
		// 20000 * 0.9 = 18000.
		float price = BikeDatas.GetBikeDataByID(bike).Price * (earlyUnlock ? 2f : 1f);
		return Mathf.RoundToInt(price * (1f - SkillValue(SkillTreeManager.Skill.eType.bikeCostReduce)));
	}

	public static bool PurchaseBike(eBike bike, bool earlyUnlock) {
		// An owned bike is refused before anything is spent; Spend then saves the cash and AddBike
		// saves again.
		if (IsBikeOwned(bike) || !Spend(GetBikePrice(bike, earlyUnlock))) return false;
		AddBike(bike);
		return true;
	}

	// The starter bike, given free.
	public static void PurchaseBike(eBike bike) {
		// No price and no ownership check.
		AddBike(bike);
	}

	public static void AddBike(eBike bike) {
		bikesOwned[(int)bike] = true;
		Save();
	}

	public static int GetBikesOwned() {
		int n = 0;
		foreach (bool owned in bikesOwned)
			if (owned) n++;
		return n;
	}

	public static int GetBikesMax() {
		// Counts bike data entries, which need not equal bikeCount taken from the enum.
		return BikeDatas.datas.Count;
	}

	public static BikeData GetBikeUnlockedOnLevel(int level) {
		// First non-premium bike whose unlock level equals level; Find returns the default value
		// when none matches.
		return BikeDatas.datas.Find(b => b.UnlockLevel == level && !b.Premium);
	}

	public static int GetBikeLevel(eBike bike, eUpgrade upgrade) {
		return bikeLevels[(int)bike, (int)upgrade];
	}

	// Price of raising an upgrade to newLevel (1..4), less the bikeUpgradeCostReduce skill.
	public static int GetUpgradePrice(eBike bike, int newLevel) {
		// E.g. bike price 8000 at level 3: (8000 + 2000) * 0.15 * 3 = 4500 before the skill
		// reduction. The upgrade kind does not affect the price.
		float price = (BikeDatas.GetBikeDataByID(bike).Price + 2000) * 0.15f * newLevel;
		return Mathf.RoundToInt(price * (1f - SkillValue(SkillTreeManager.Skill.eType.bikeUpgradeCostReduce)));
	}

	public static bool PurchaseUpgrade(eBike bike, int newLevel, eUpgrade upgrade) {
		if (newLevel > MAX_UPGRADE || !Spend(GetUpgradePrice(bike, newLevel))) return false;
		bikeLevels[(int)bike, (int)upgrade] = newLevel;
		Save();
		return true;
	}
	#endregion

	#region Energy
	public static int Lives { get { return lives; } }

	// Seconds per life, less the energyTimeReduce skill.
	public static float LIVES_RECHARGE_TIME {
		// The skill value is subtracted in seconds, e.g. 120 gives 780 s per life, unlike the
		// fractional price reductions.
		get { return BASE_RECHARGE_TIME - SkillValue(SkillTreeManager.Skill.eType.energyTimeReduce); }
	}

	// Called every frame; lives come back by the real clock, also while the game was closed.
	public static void UpdateLives() {
		// While full, the clock is held at now, so the first life spent starts a full interval.
		if (lives >= MAX_LIVES) {
			livesTime = DateTime.Now;
			return;
		}
		float rechargeTime = LIVES_RECHARGE_TIME;
		// Whole intervals since livesTime: with 900 s per life and 2000 s elapsed, n = 2.
		int n = (int)((DateTime.Now - livesTime).TotalSeconds / rechargeTime);
		if (n <= 0) return;
		lives = Mathf.Min(MAX_LIVES, lives + n);
		// Advancing by n intervals rather than setting now keeps the leftover 200 s toward the
		// next life.
		livesTime = livesTime.AddSeconds(n * rechargeTime);
		Save();
	}

	// Seconds until the next life.
	public static float GetRechargeCountdown() {
		// Clamped at 0 for the time between an interval ending and UpdateLives crediting it.
		return Mathf.Max(0f, LIVES_RECHARGE_TIME - (float)(DateTime.Now - livesTime).TotalSeconds);
	}

	// Premium has no energy limit.
	public static bool ConsumeLives(int count) {
		// Premium returns true without touching lives or saving.
		if (hasPremiumIAP) return true;
		if (lives < count) return false;
		// The clock restarts only when leaving full energy; otherwise the running interval
		// continues.
		if (lives >= MAX_LIVES) livesTime = DateTime.Now;
		lives -= count;
		Save();
		return true;
	}

	// capAtMax: a level-up reward fills up to the maximum at most; bought energy may go above it.
	public static void AddLives(int count, bool capAtMax) {
		lives += count;
		// Without the cap lives can exceed MAX_LIVES, and UpdateLives then holds the clock until
		// lives drop below it.
		if (capAtMax && lives > MAX_LIVES) lives = MAX_LIVES;
		Save();
	}

	public static void FullRechargeLives() {
		// Lives already above the maximum are kept; the save happens either way.
		if (lives < MAX_LIVES) lives = MAX_LIVES;
		Save();
	}
	#endregion

	#region Starter pack
	// Offered from the 5th play, once, for STARTER_PACK_HOURS from activation; ends when its bike is owned.
	public static bool IsStarterPackActive() {
		// All three must hold: the KiwiNinja bike is not owned, the pack was activated, and fewer
		// than STARTER_PACK_HOURS have passed since.
		return !IsBikeOwned(eBike.KiwiNinja) && starterPackTime != DateTime.MinValue && DateTime.Now < starterPackTime.AddHours(STARTER_PACK_HOURS);
	}

	public static void ActivateStarterPack() {
		// Needs at least 5 plays and a never-activated pack, so activation happens once per
		// profile.
		if (playCount < 5 || starterPackTime != DateTime.MinValue) return;
		starterPackTime = DateTime.Now;
		Save();
	}

	public static string GetStarterPackOfferDuration() {
		// Negative once expired; GetFormattedTime clamps that to 00:00.
		return Util.GetFormattedTime((float)(starterPackTime.AddHours(STARTER_PACK_HOURS) - DateTime.Now).TotalSeconds);
	}

	public static string GetStarterPackPriceString() {
		IAPProduct product = PluginManager.iap != null ? PluginManager.iap.GetIAPProduct(eIAP.StarterPack_C) : null;
		// Empty when there is no IAP plugin or product.
		return product != null ? product.formattedPrice : "";
	}
	#endregion

	#region Weekend offer
	// Saturday of the current weekend (today on weekdays).
	static DateTime WeekendStart() {
		DateTime today = DateTime.Today;
		// Saturday and Sunday both map to Saturday, so a whole weekend shares one id; on weekdays
		// today is returned.
		return today.DayOfWeek == DayOfWeek.Sunday ? today.AddDays(-1) : today;
	}

	static string WeekendId() {
		// Invariant culture keeps the id format the same on every device locale.
		return WeekendStart().ToString("yyyyMMdd", CultureInfo.InvariantCulture);
	}

	public static bool WeekendOffer_IsEnabled() {
		DayOfWeek day = DateTime.Now.DayOfWeek;
		// A purchase stores that weekend's id, so it blocks only the same weekend and the offer
		// returns the next one.
		return (day == DayOfWeek.Saturday || day == DayOfWeek.Sunday) && weekendPurchased != WeekendId();
	}

	public static void WeekendOffer_SetPurchased() {
		weekendPurchased = WeekendId();
		Save();
	}

	public static string WeekendOffer_GetRemainingTimeStr() {
		// Saturday plus two days is Monday midnight, when the offer ends.
		return Util.GetFormattedTime((float)(WeekendStart().AddDays(2) - DateTime.Now).TotalSeconds);
	}

	/// <summary>
	/// Fixed offer values, returned as constants.
	/// </summary>
	public static int WeekendOffer_GetOffer1Cash() { return 50000; }
	public static int WeekendOffer_GetOffer1SP() { return 3; }
	public static int WeekendOffer_GetOffer1Energy() { return 6; }
	public static int WeekendOffer_GetOffer1Discount() { return 60; }
	public static int WeekendOffer_GetOffer2Cash() { return 250000; }
	public static int WeekendOffer_GetOffer2SP() { return 15; }
	public static int WeekendOffer_GetOffer2Energy() { return 18; }
	public static int WeekendOffer_GetOffer2Discount() { return 75; }
	#endregion
}
