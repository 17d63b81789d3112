/*
 * Runs one riding session: Init resets the per-run counters and, in multiplayer, spawns the ghost
 * and finish line, and Update ticks the combo timer, traffic-jam phases and run clock. The bike
 * side reports progress through OnDistanceTaken and OnNearMiss, which turn distance and near
 * misses into score, combo, mission events and HUD updates. A run ends through OnDie, which
 * converts score, best combo and wheelie time into cash and results, or through
 * OnMultiplayerFinished, which compares the run time with the ghost's. FindSuitableGhostData picks
 * the opponent ghost before a multiplayer run starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; the static GetPoliceLevel falls back to 0 while it is null.
    /// </summary>
    public static GameLogic Instance;

    public const int MULTIPLAYER_FINNISH_LINE = 5000;
    public const float MULTIPLAYER_MIN_TRAFFIC_SPEED = 28;
    public const float MULTIPLAYER_MAX_TRAFFIC_SPEED = 30;
    public const float MULTIPLAYER_MIN_TRAFFIC_DISTANCE = 75;
    public const float MULTIPLAYER_MAX_TRAFFIC_DISTANCE = 200;
    public const int MULTIPLAYER_MAX_GHOSTS_PER_SEED = 50;
    public const int MULTIPLAYER_COHORT_SIZE = 20;

    /// <summary>
    /// Fixed seed list for multiplayer; GameModeSelectorGUI.multiplayerSeed picks from it 1-based,
    /// and 0 means a random entry.
    /// </summary>
    public static int[] MULTIPLAYER_RANDOM_SEEDS = new int[5] { 69696, 97, 4, 5, 7 };

    private float score;
    private float distance;
    /// <summary>
    /// Distance as of the previous OnDistanceTaken call; score is earned only on the growth of this
    /// value between calls.
    /// </summary>
    private float distance_clean;
    private float comboScore;
    [HideInInspector]
    public float time;

    private int comboMult;
    /// <summary>
    /// Seconds left before the pending combo pays out; each qualifying near miss resets it to
    /// comboTime.
    /// </summary>
    private float comboTimer;
    private int maxCombo;
    private float reverseLineTime;
    /// <summary>
    /// Length of the current wheelie, buff-scaled; it drops to 0 as soon as a frame reports no
    /// wheelie, while sumWheelyTime keeps growing.
    /// </summary>
    private float wheelyTime;
    private float maxWheelyTime;
    private float sumWheelyTime;
    private int policeLevel;

    [HideInInspector]
    private GhostBike ghost;

    #region Translation .js to .cs
    public ZZRandom zzRandom;
    #endregion

    public bool isTrafficJam;
    public bool isTrafficJamBackward;
    public float nextTrafficJamTime;
    public float nextTrafficJamTimeBackward;
    private float pSpeed;

    #region Multipliers #2
    private float twoWayModeMultiplier = 1.2f;
    private float reverseLineMultiplier = 2f;
    private float policeModeMultiplier = 1.5f;
    private float WHEELY_SCORE_MULTIPLIER = 2f;
    private float HISPEED_SCORE_MULTIPLIER = 5f;
    private float nearMissScore = 100f;
    private float comboTime = 5f;
    private float nearMissFuelAdd = 0.25f;
    private float bikeScoreMultiplier = 1f;
    #endregion

    #region Result Data Variables
    public Result resultData = new Result();
    public MultiplayerResult multiplayerResultData = new MultiplayerResult();

    public class Result
    {
        public int score;
        public int distance;
        public int cash;
    }
    public class MultiplayerResult
    {
        public float myTime;
        public float enemyTime;
        public bool localWin;
        public int winnerCash;
        public int elo_before;
        public int elo_after;
        public int elo_change;
    }
    #endregion

    public float Distance()
    {
        return distance;
    }

    /// <summary>
    /// Frame time held between about 60 and 30 frames per second, e.g. a 120 fps frame of 0.0083 s
    /// reads as 0.0167.
    /// </summary>
    public static float DeltaTime
    {
        get { return Mathf.Clamp(Time.deltaTime, 0.0167f, 0.0334f); }
    }

    public static int[] REVIVE_CASH_COST = new int[5] { 300, 300, 300, 300, 300 };

    public static int PossibleAdCount = 0;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Init();
    }

    public void SetPoliceChase()
    {
        BikeController.Instance.GetCarPool().SetSiren(true);
        // Start-at-level-3 is checked first and raises the level twice (0 to 2, shown as 3); the
        // level-2 buff raises it once.
        if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.policeLevelStart3))
        {
            IncreasePoliceLevel();
            IncreasePoliceLevel();
        }
        else if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.policeLevelStart2))
            IncreasePoliceLevel();
    }

    void Update()
    {
        if (comboTimer > 0)
        {
            comboTimer -= Time.deltaTime;
            if (comboTimer <= 0)
            {
                comboTimer = 0;
                // A combo pays out only once its timer runs out. Until then comboScore and
                // comboMult build up, so a run that ends mid-combo leaves the pending combo unscored.
                var tmpAdd = comboScore * comboMult;
                score += tmpAdd * (1f + SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.extraScore));

                MissionSystem.OnEvent(MissionSystem.Mission.eType.score, tmpAdd);

                comboScore = 0;
                comboMult = 0;
            }
        }

        #region Traffic Jam
        // Two independent jam cycles alternate on/off phases: forward jams last 10–15 s with 15–30
        // s gaps, backward jams 3–7 s with 35–70 s gaps.
        nextTrafficJamTime -= Time.deltaTime;
        if (nextTrafficJamTime < 0)
        {
            isTrafficJam = !isTrafficJam;
            if (isTrafficJam)
                nextTrafficJamTime = Random.Range(10f, 15f);
            else
                nextTrafficJamTime = Random.Range(15f, 30f);
        }
        nextTrafficJamTimeBackward -= Time.deltaTime;
        if (nextTrafficJamTimeBackward < 0)
        {
            isTrafficJamBackward = !isTrafficJamBackward;
            if (isTrafficJamBackward)
                nextTrafficJamTimeBackward = Random.Range(3f, 7f);
            else
                nextTrafficJamTimeBackward = Random.Range(35f, 70f);
        }
        #endregion

        // The run clock stops while paused or finished, so the multiplayer result time excludes
        // pauses.
        if (!BikeController.Instance.IsPaused() && !BikeController.Instance.IsFinished())
            time += Time.deltaTime;

        if (GUI2D.Instance.GetHUD() != null)
            GUI2D.Instance.GetHUD().UpdateMultiplayer(time, distance / MULTIPLAYER_FINNISH_LINE, time, ghost != null ? ghost.transform.position.z / MULTIPLAYER_FINNISH_LINE : 0f, ghost != null ? ghost.transform.position : Vector3.zero);
    }

    public void IncreasePoliceLevel()
    {
        policeLevel++;
        // The helicopter is enabled the first time the level reaches the balance threshold and is
        // not re-enabled while already active.
        if (policeLevel >= BalanceTheGame.PoliceLevelHelicopter && !BikeController.Instance.Helicopter.gameObject.activeSelf)
            BikeController.Instance.EnableHelicopter();
        // Mission and leaderboard values are one above the internal 0-based level.
        MissionSystem.OnEvent(MissionSystem.Mission.eType.reachPoliceLevel, policeLevel + 1, false);
        GUI2D.Instance.GetHUD().UpdateStar(policeLevel);
        PluginManager.social.SubmitScore(eLeaderboard.PoliceLevel, policeLevel + 1);
    }

    public static int GetPoliceLevel
    {
        get
        {
            if (Instance == null)
                return 0;
            return Instance.policeLevel;
        }
    }

    /// <summary>
    /// Must run before any OnDistanceTaken call of a run, since the distance deltas there start
    /// from the zeroed fields.
    /// </summary>
    public void Init()
    {
        score = 0;
        distance = 0;
        distance_clean = 0;
        comboMult = 0;
        comboScore = 0;
        comboTimer = 0;
        maxWheelyTime = 0;
        sumWheelyTime = 0;
        maxCombo = 0;
        time = 0;
        policeLevel = 0;

        isTrafficJam = false;

        // Counts once per Init, so every ReInit also adds a play.
        User.PlayCount++;
        MissionSystem.OnResetLastMatchData();
        SoundManager.Instance.PlayAmbient(RoadGenerator.Instance.levelData.LevelType == eLevel.TropicalStorm ? SoundManager.eAmbientType.Storm : SoundManager.eAmbientType.Normal);

        var bikeData = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
        bikeScoreMultiplier = bikeData.ScoreMultiplier;

        nextTrafficJamTime = Random.Range(15f, GameLogic.MULTIPLAYER_MAX_TRAFFIC_SPEED);
        nextTrafficJamTimeBackward = Random.Range(25f, 50f);

        // Reports the starting level 1 so police-level missions see a value from the start.
        MissionSystem.OnEvent(MissionSystem.Mission.eType.reachPoliceLevel, policeLevel + 1, false);

        // ANALYTICS
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        analPars.Add("Bike", bikeData.Name.ToString());
        analPars.Add("GameMode", User.GameMode.ToString());
        analPars.Add("UserLevel", User.MissionLevel.ToString());
        PluginManager.analytics.TrackEvent(eEvent.Play, analPars);
        // -------------------------------------------------------------------------

        if (User.GameMode == eGameMode.Multiplayer)
        {
            // Multiplayer runs are seeded with the chosen ghost's seed, single-player runs with
            // the whole seconds elapsed since startup.
            zzRandom = new ZZRandom(MultiplayerVersusGUI.selectedGhostData.randomSeed);

            ghost = Instantiate(Resources.Load<GhostBike>("GhostBike"));
            ghost.transform.position = new Vector3(0, 0, 0);
            ghost.transform.rotation = Quaternion.identity;
            // Parented to this object; the finish line below is placed at z equal to
            // MULTIPLAYER_FINNISH_LINE, the same value the HUD divides by.
            ghost.transform.parent = transform;
            ghost.SetGhostData(MultiplayerVersusGUI.selectedGhostData);

            var gl = Instantiate(Resources.Load<GameObject>("MultiplayerFinishLine"));
            gl.transform.position = new Vector3(0, 0, MULTIPLAYER_FINNISH_LINE);
        }
        else
        {
            zzRandom = new ZZRandom((int)Time.time);
        }
    }

    public IEnumerator ReInit()
    {
        // Bests are stored before Init zeroes score and distance.
        User.SetBestScore((int)score);
        User.SetBestDistance((int)distance);
        Init();

        GUI2D.Instance.OpenGUI(GUI2D.eID.hud, GUI2D.eID.none, GUI2D.eID.none);
        yield break;
    }

    /// <summary>
    /// Picks a ghost recorded on one seed whose finish time is near the player's stored average for
    /// that seed.
    /// </summary>
    public static GhostData FindSuitableGhostData()
    {
        int t;
        if (GameModeSelectorGUI.multiplayerSeed == 0)
            t = Random.Range(0, MULTIPLAYER_RANDOM_SEEDS.Length);
        else
            t = GameModeSelectorGUI.multiplayerSeed - 1;

        var seed = MULTIPLAYER_RANDOM_SEEDS[t];
        GhostData.Load(seed);
        Debug.LogError("Random Seed: " + seed);

        var list = new List<GhostData>();
        for (int i = 0; i < GhostData.ghostDatas.Count; i++)
        {
            if (GhostData.ghostDatas[i].randomSeed == seed)
            {
                list.Add(GhostData.ghostDatas[i]);
            }
        }

        // Orders ghosts from slowest to fastest finish time.
        list.Sort(delegate (GhostData gd1, GhostData gd2)
        {
            if (gd1.finishTime > gd2.finishTime)
                return -1;
            return 1;
        });

        // Running average written by OnMultiplayerFinished; a seed never finished reads 0.
        var avg = PlayerPrefs.GetFloat("MULTIPLAYER_AVERAGE_" + seed);

        var closestTimeIndex = 0;
        closestTimeIndex = 0;
        // Stops at the first ghost faster than the average; with no faster ghost the index becomes
        // list.Count, so the window covers the fastest ghosts.
        for (; closestTimeIndex < list.Count; closestTimeIndex++)
        {
            if (avg > list[closestTimeIndex].finishTime)
            {
                break;
            }
        }

        // The pick is random within ten places either side, e.g. with 30 ghosts and a stop at
        // index 12 the range is 2..22 and Random.Range returns 2 to 21.
        int range = 10;
        var lower = Mathf.Max(0, closestTimeIndex - range);
        var upper = Mathf.Min(list.Count, closestTimeIndex + range);
        Debug.Log(lower + " " + upper);
        // Only an empty list makes the window empty; the first loaded ghost is then returned with
        // the chosen seed assigned.
        if (upper <= lower)
        {
            GhostData.ghostDatas[0].randomSeed = seed;

            return GhostData.ghostDatas[0];
        }

        return list[Random.Range(lower, upper)];
    }

    public void Revive()
    {
    }

    /// <summary>
    /// Called with running totals; all gains come from the difference with the values stored at the
    /// end of the previous call.
    /// </summary>
    public void OnDistanceTaken(float c_distance_clean, float c_distance, bool reverseLine, bool wheely, bool highspeed)
    {
        // A wheelie only counts at high speed.
        wheely = wheely && highspeed;

        float scoreMult = 1f;

        // Factors multiply, e.g. opposing lane at high speed gives 2 × 5 = 10, and Police mode at
        // level 2 multiplies that by 1.5 + 0.5 to 20.
        scoreMult *= (reverseLine ? reverseLineMultiplier : 1f)
            * (wheely ? WHEELY_SCORE_MULTIPLIER : 1f)
            * (highspeed ? HISPEED_SCORE_MULTIPLIER : 1f);

        scoreMult *= bikeScoreMultiplier;

        if (User.GameMode == eGameMode.Reverse)
            scoreMult *= twoWayModeMultiplier;
        if (User.GameMode == eGameMode.Police)
            scoreMult *= (policeModeMultiplier + policeLevel * 0.25f);

        // Buffs and the skill add to the multiplier instead of scaling it, so 20 becomes 30 with
        // the +10 buff; 2 m of clean distance then adds 60 before the extraScore skill.
        if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.scoreMultiplierPlus10))
            scoreMult += 10;
        if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.scoreMultiplierPlus20))
            scoreMult += 20;

        scoreMult += SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.extraScoreMultiplier);

        var scoreAdd = (c_distance_clean - distance_clean) * scoreMult;

        score += scoreAdd * (1f + SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.extraScore));

        MissionSystem.OnEvent(MissionSystem.Mission.eType.score, scoreAdd);


        float multip = 0;
        // Lane and wheelie buffs are checked in order, so the larger one wins when both are
        // active.
        if (reverseLine)
        {
            multip = 1;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.opposingLaneTime3x))
                multip = 3;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.opposingLaneTime5x))
                multip = 5;

            // Like the wheelie timer, the lane timer restarts from 0 when the bike leaves the
            // opposing lane.
            reverseLineTime += Time.deltaTime * multip;
        }
        else
            reverseLineTime = 0;

        float wheelyMultip = 0;
        if (wheely)
        {
            wheelyMultip = 1;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.wheelieTime2x))
                wheelyMultip = 2;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.wheelieTime3x))
                wheelyMultip = 3;

            wheelyTime += Time.deltaTime * wheelyMultip;
            sumWheelyTime += Time.deltaTime * wheelyMultip;
        }
        else
            wheelyTime = 0;

        // Best single wheelie of the run, used by OnDie for achievements.
        maxWheelyTime = Mathf.Max(wheelyTime, maxWheelyTime);

        var prs = new MissionSystem.IngameParams { distance = c_distance_clean, isWheelie = wheely, isOpposingLane = reverseLine, time = time };
        MissionSystem.SetIngameParams(prs);


        var highspeedMultip = 1f;
        if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.highspeedTime2x))
            highspeedMultip = 2;
        if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.highspeedTime3x))
            highspeedMultip = 3;

        // Uses the raw distance, while score above uses the clean one.
        MissionSystem.OnEvent(MissionSystem.Mission.eType.driveDistance, c_distance - distance);

        if (reverseLine)
            MissionSystem.OnEvent(MissionSystem.Mission.eType.oppositeLaneTime, Time.deltaTime * multip);
        if (wheely)
            MissionSystem.OnEvent(MissionSystem.Mission.eType.wheelieTime, Time.deltaTime * wheelyMultip);
        if (highspeed)
            MissionSystem.OnEvent(MissionSystem.Mission.eType.highSpeedTime, Time.deltaTime * highspeedMultip);
        // Reports the current combo multiplier as a value, not an increment.
        MissionSystem.OnEvent(MissionSystem.Mission.eType.combo, comboMult, false);

        if (GUI2D.Instance.GetHUD() != null)
            GUI2D.Instance.GetHUD().UpdateScores((int)score, (int)c_distance, (int)comboScore, comboMult, scoreMult, comboTimer / comboTime, wheelyTime, reverseLineTime, User.GameMode == eGameMode.Police);

        // These must be updated last; storing them before the deltas above would make every gain
        // zero.
        distance = c_distance;
        distance_clean = c_distance_clean;
    }

    /// <summary>
    /// Multiplayer runs get no near-miss combos or near-miss mission progress.
    /// </summary>
    public void OnNearMiss(eCarType type, eCarColor color)
    {
        if (User.GameMode == eGameMode.Multiplayer)
            return;

        // Only near misses above 75% of top speed count.
        if (BikeController.Instance.currentSpeed > BikeController.Instance.maxSpeed * 0.75f)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.Game_Nearmiss_01);

            comboTimer = comboTime;
            // A start buff only applies to the first near miss of a combo: comboStartWith3 sets 2,
            // which the increment below turns into 3; comboStartWith5 is checked later and wins.
            if (comboMult == 0)
            {
                if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.comboStartWith3))
                    comboMult = 2;
                if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.comboStartWith5))
                    comboMult = 4;
            }
            comboMult++;
            // Each near miss adds 100 to the pool, paid out as pool × multiplier, e.g. three near
            // misses from zero pay 300 × 3 = 900.
            comboScore += nearMissScore;
            maxCombo = Mathf.Max(maxCombo, comboMult);

            // Count buffs scale only mission progress, not score.
            var multiplier = 1;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.nearmissCount2x))
                multiplier = 2;
            if (BuffManager.Instance.IsBuffActive(BuffManager.Buff.eType.nearmissCount3x))
                multiplier = 3;

            MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissCars, multiplier);

            switch (type)
            {
                case eCarType.ambulance: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissAmbulance, multiplier); break;
                case eCarType.bus: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissBus, multiplier); break;
                case eCarType.firetruck: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissFireTruck, multiplier); break;
                case eCarType.policecar: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissPolice, multiplier); break;
                case eCarType.sportcar: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissSportcar, multiplier); break;
                case eCarType.taxi: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissTaxi, multiplier); break;
            }

            switch (color)
            {
                case eCarColor.red: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissRedCars, multiplier); break;
                case eCarColor.grey: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissGreyCars, multiplier); break;
                case eCarColor.white: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissWhiteCars, multiplier); break;
                case eCarColor.blue: MissionSystem.OnEvent(MissionSystem.Mission.eType.nearMissBlueCars, multiplier); break;
            }
        }
    }

    /// <summary>
    /// Cleared at the start of OnDie; if it is set during the death coroutine, OnDie ends without
    /// paying out.
    /// </summary>
    public static bool wasRevived = false;

    public IEnumerator OnDie(string hitObjectName)
    {
        wasRevived = false;

        // A null hit object name is passed to Die as true.
        yield return StartCoroutine(BikeController.Instance.Die(hitObjectName == null));

        if (wasRevived)
            yield break;
        // The run has ended: a combo still pending is not scored.
        comboTimer = 0;

        User.SetBestScore((int)score);
        User.SetBestDistance((int)distance);

        var bikeData = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
        var bikeSpeed = bikeData.MaxSpeed[User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)];

        // Cash from score shrinks as score grows, e.g. score 10000 gives about 96; scores above
        // 500000 all use the same damping factor.
        var cashScore = Mathf.RoundToInt(score * Mathf.Pow(0.92f, Mathf.Pow(Mathf.Min(score, 500000), 0.265f)) * 0.025f);
        var cashCombo = Mathf.RoundToInt(maxCombo * 10);
        var cashWheelie = Mathf.RoundToInt(sumWheelyTime * 10);
        // Bike speed 110 gives a multiplier of 2; speeds at or below 85 give 1.
        var bikeSpeedMultiplier = 1f + Mathf.Max((bikeSpeed - 85) / 25, 0);

        // Example: 96 from score, best combo 5 gives 50, 3 s of wheelie give 30, doubled at speed
        // 110 gives 352, then 264 after the 0.75 factor below.
        int cash = Mathf.RoundToInt((cashScore + cashCombo + cashWheelie) * bikeSpeedMultiplier);


        cash = (int)(cash * 0.75f);

        if (User.HasDoubleCashIAP)
            cash *= 2;

        cash = (int)(cash * (1f + SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.extraCash)));
        Debug.Log("CASH - " + cashScore + " " + cashCombo + " " + cashWheelie + " mul:" + bikeSpeedMultiplier);
        User.EarnCash(cash);

        PluginManager.social.SubmitScore(eLeaderboard.MaxCombo, maxCombo);

        // Each threshold is checked on its own, so a 20 s wheelie reports all three achievements.
        if (maxWheelyTime >= 3)
            PluginManager.social.ReportAchievement(eAchievement.Wheely3Sec, 100);
        if (maxWheelyTime >= 8)
            PluginManager.social.ReportAchievement(eAchievement.Wheely5Sec, 100);
        if (maxWheelyTime >= 20)
            PluginManager.social.ReportAchievement(eAchievement.Wheely10Sec, 100);

        if (maxCombo >= 3)
            PluginManager.social.ReportAchievement(eAchievement.Combo3, 100);
        if (maxCombo >= 5)
            PluginManager.social.ReportAchievement(eAchievement.Combo5, 100);
        if (maxCombo >= 10)
            PluginManager.social.ReportAchievement(eAchievement.Combo10, 100);

        // ANALYTICS
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        // Analytics values are bucketed: distance in whole thousands, cash down to hundreds, score
        // down to ten thousands.
        analPars.Add("Distance", (((int)distance / 1000)).ToString());
        analPars.Add("Cash", ((cash / 100) * 100).ToString());
        analPars.Add("Score", (((int)(score / 10000)) * 10000).ToString());
        PluginManager.analytics.TrackEvent(eEvent.Die, analPars);

        if (User.GameMode == eGameMode.Police)
        {
            analPars = new Dictionary<string, string>();
            analPars.Add("Distance", (((int)distance / 1000)).ToString());
            analPars.Add("Cash", ((cash / 100) * 100).ToString());
            analPars.Add("Score", (((int)(score / 10000)) * 10000).ToString());
            analPars.Add("HitObject", hitObjectName == null ? "x" : hitObjectName);
            PluginManager.analytics.TrackEvent(eEvent.DiePoliceChase, analPars);
        }
        // -------------------------------------------------------------------------

        MissionSystem.OnMatchFinished();

        resultData.score = (int)score;
        resultData.distance = (int)distance;
        resultData.cash = cash;

        ResultsGUI.isCashDoubled = false;

        // Hides the run's scene helpers and despawns traffic before the results screen opens.
        BikeController.Instance.BikeFollow.gameObject.SetActive(false);
        BikeController.Instance.PoliceRadio.gameObject.SetActive(false);
        BikeController.Instance.GetCarPool().DeSpawnAll();
        BikeController.Instance.Lightning.gameObject.SetActive(false);

        GUI2D.Instance.CloseGUI(GUI2D.Instance.Hud);
        GUI2D.Instance.OpenGUI(GUI2D.eID.mission_results, GUI2D.eID.none, GUI2D.eID.none);
    }

    /// <summary>
    /// Updates the player's average for the seed, awaits the HUD finish sequence, then decides the
    /// result against the ghost's time and pays the winner cash.
    /// </summary>
    public IEnumerator OnMultiplayerFinished()
    {
        var avg = 0f;
        // A stored 0 counts as no average, so the first finish sets it directly; later finishes
        // average with it, e.g. 100 and 80 give 90, so each new run weighs half.
        if (PlayerPrefs.GetFloat("MULTIPLAYER_AVERAGE_" + ghost.ghostData.randomSeed, 0) == 0)
            avg = time;
        else
        {
            avg = PlayerPrefs.GetFloat("MULTIPLAYER_AVERAGE_" + ghost.ghostData.randomSeed, 0);
            avg += time;
            avg /= 2;
        }
        PlayerPrefs.SetFloat("MULTIPLAYER_AVERAGE_" + ghost.ghostData.randomSeed, avg);

        yield return StartCoroutine(GUI2D.Instance.Hud.OnMultiplayerFinish(time));

        multiplayerResultData.myTime = time;
        multiplayerResultData.enemyTime = ghost.GetFinishTime();

        // A tie counts as a loss.
        multiplayerResultData.localWin = multiplayerResultData.myTime < multiplayerResultData.enemyTime;

        // Wins add 3 to the counter and losses 1.
        if (multiplayerResultData.localWin)
            User.MultiplayerWins += 3;
        else
            User.MultiplayerWins += 1;

        PluginManager.social.SubmitScore(eLeaderboard.MultiplayerWins, (long)User.MultiplayerWins);


        // ANALYTICS
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        analPars.Add("Bike", ((eBike)User.SelectedBike).ToString());
        // Times are reported in 5-second buckets.
        analPars.Add("Time", (((int)time / 5) * 5).ToString());
        analPars.Add("Win", multiplayerResultData.localWin.ToString());
        analPars.Add("AverageTime", (((int)avg / 5) * 5).ToString());
        PluginManager.analytics.TrackEvent(eEvent.MultiplayerFinished, analPars);
        // -------------------------------------------------------------------------
        
        multiplayerResultData.elo_before = 0;
        multiplayerResultData.elo_after = 0;
        multiplayerResultData.elo_change = 0;
        if (multiplayerResultData.localWin)
        {
            var bikeData = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
            var bikeSpeed = bikeData.MaxSpeed[User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed)];
            var bikeSpeedMultiplier = 1f + Mathf.Max((bikeSpeed - 85) / 25, 0);

            // Winner cash is 1000 × speed multiplier rounded down to a multiple of 500, e.g. a
            // multiplier of 2 gives 2000 and 1600 would become 1500.
            var tmpGiveCash = Mathf.RoundToInt(1000f * bikeSpeedMultiplier);
            tmpGiveCash = (tmpGiveCash / 500) * 500;

            if (User.HasDoubleCashIAP)
                tmpGiveCash *= 2;
            User.EarnCash(tmpGiveCash);
            multiplayerResultData.winnerCash = tmpGiveCash;
        }
        else
        {
            // On a loss the same formula uses the ghost's bike and speed level; the amount is only
            // shown, not earned.
            var bikeData = BikeDatas.GetBikeDataByID(ghost.ghostData.bike);
            var bikeSpeed = bikeData.MaxSpeed[ghost.ghostData.upg_speed];
            var bikeSpeedMultiplier = 1f + Mathf.Max((bikeSpeed - 85) / 25, 0);

            var tmpGiveCash = Mathf.RoundToInt(1000f * bikeSpeedMultiplier);
            tmpGiveCash = (tmpGiveCash / 500) * 500;
            multiplayerResultData.winnerCash = tmpGiveCash;
        }

        BikeController.Instance.SoundStop(false);
        SoundManager.Instance.StopAmbient();

        GUI2D.Instance.CloseGUI(GUI2D.Instance.Hud);
        GUI2D.Instance.OpenGUI(GUI2D.eID.multiplayer_results, GUI2D.eID.none, GUI2D.eID.none);
    }
}
