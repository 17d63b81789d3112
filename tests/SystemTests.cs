/*
 * Exercises whole-game behaviour after start-up: device notifications, progress kept across a
 * relaunch, language choice, ads, leaderboards and achievements, analytics, sound, the
 * cross-promotion popup and two image effects. Each test boots the main scene, either through the
 * shared helpers or through StartOn, drives it with scripted Run steps, then reads what the engine
 * host and plugin classes recorded (scheduled notifications, shown ad placements, submitted
 * scores, logged events, opened URLs). StartOn serves tests that need device traits, which must be
 * set after the engine reset but before the scene loads.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class SystemTests : GameTest {
	/// <summary>The start on a device set up by device (platform, maker, language), which the start's
	/// engine reset would otherwise clear; scene, if given, runs on the loaded scene before its first frame.</summary>
	static void StartOn(System.Action device, System.Action scene = null) {
		EngineHost.Reset();
		device();
		Scenes.Register();
		EngineHost.LoadScene((int)eScene.main);
		if (scene != null) scene();
		// Advances five steps so start-up code has run before the test's assertions.
		EngineHost.Step(5);
	}

	static BikeController Bike { get { return BikeController.Instance; } }

	/// <summary>
	/// Maps the enum to the platform's leaderboard id by index.
	/// </summary>
	static string Leaderboard(eLeaderboard l) { return PlatformData.Leaderboards[(int)l]; }

	[Fact]
	public void LeavingTheAppSchedulesRechargeAndReminderNotificationsReturningClearsThem() {
		StartOn(() => EngineHost.Platform = RuntimePlatform.Android);
		User.ConsumeLives(2);
		Run("leave");
		// Two spent lives give one recharge notice plus three reminders.
		Assert.Equal(4, EtceteraAndroid.scheduledNotifications.Count);
		// Two lives take two recharge periods; the 5-second slack covers time that passes before
		// leaving.
		Assert.InRange(EtceteraAndroid.scheduledNotifications[0].secondsFromNow, 2 * User.LIVES_RECHARGE_TIME - 5, 2 * User.LIVES_RECHARGE_TIME);
		// 7 * 24 * 3600 = 604800 seconds, the last reminder one week out.
		Assert.Equal(7 * 24 * 3600, EtceteraAndroid.scheduledNotifications[3].secondsFromNow);
		Run("return");
		Assert.Empty(EtceteraAndroid.scheduledNotifications);
	}

	[Fact]
	public void FullEnergyOrPremiumGetsOnlyTheReminders() {
		StartOn(() => EngineHost.Platform = RuntimePlatform.Android);
		// Returning clears the schedule, so the list checked below holds only the second leave's
		// notifications.
		Run("leave", "return");
		User.ConsumeLives(2);
		User.HasPremiumIAP = true;
		Run("leave");
		// 86400, 259200 and 604800 seconds (1, 3 and 7 days): premium drops the recharge notice
		// even though lives were spent.
		Assert.Equal(new long[] { 24 * 3600, 3 * 24 * 3600, 7 * 24 * 3600 }, EtceteraAndroid.scheduledNotifications.Select(n => n.secondsFromNow));
	}

	[Fact]
	public void RaceResultsSurviveARestart() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		RideOffTheRoad();
		int cash = User.Cash, best = User.BestScore;
		Assert.True(cash > 0);
		Relaunch();
		Assert.Equal(cash, User.Cash);
		Assert.Equal(best, User.BestScore);
		// The one race cost exactly one life, and the count was kept.
		Assert.Equal(User.MAX_LIVES - 1, User.Lives);
		Assert.Equal(1, User.PlayCount);
		Assert.Equal(eControlType.TouchOneSide, User.ControlType);
		Assert.NotNull(Screen<GarageGUI>());
	}

	static void EnableGermanAndFrench() {
		// The |= leaves languages already enabled on and adds German and French; passed as the
		// scene action, it runs before the first frame.
		foreach (Language l in EngineHost.Find<Localization>().languages)
			l.Enabled |= l.language == Language.eLanguage.German || l.language == Language.eLanguage.French;
	}

	[Fact]
	public void SystemLanguageIsTakenFirstThenTheSavedChoiceWins() {
		StartOn(() => EngineHost.SystemLanguage = SystemLanguage.German, EnableGermanAndFrench);
		Assert.Equal(Language.eLanguage.German, Localization.Instance.CurrentLanguageId);
		Assert.Equal("YES", Localization.Localize("BUTTON_yes"));
		// The engine is reset again, yet the choice stored by the first start outweighs the French
		// system language.
		StartOn(() => EngineHost.SystemLanguage = SystemLanguage.French, EnableGermanAndFrench);
		Assert.Equal(Language.eLanguage.German, Localization.Instance.CurrentLanguageId);
	}

	[Fact]
	public void SystemLanguageWithoutItsWordsFallsBackToEnglish() {
		StartOn(() => EngineHost.SystemLanguage = SystemLanguage.Korean);
		Assert.Equal(Language.eLanguage.English, Localization.Instance.CurrentLanguageId);
		// The fallback is also stored under "Lang", so later starts keep it.
		Assert.Equal((int)Language.eLanguage.English, PlayerPrefs.GetInt("Lang"));
	}

	[Fact]
	public void ModeSelectShowsAnInterstitial() {
		StartInGarage();
		User.PlayCount = 6;
		// These two values set up the conditions under which the mode select shows one
		// interstitial on the "video" placement.
		GameLogic.PossibleAdCount = 1;
		Run("tap btn_play", "wait 1", "tap btn_next", "wait 1");
		Assert.Equal(new[] { "video" }, Advertisement.shownPlacements);
	}

	[Fact]
	public void NoAdsShowsNoInterstitialAtModeSelectOrResults() {
		// Set before the start so the game sees it from the first frame.
		User.HasNoAdsIAP = true;
		StartInGarage();
		User.PlayCount = 7;
		User.ControlType = eControlType.TouchOneSide;
		User.MissionLevel = 4;
		GameLogic.PossibleAdCount = 1;
		EnterRace();
		RideOffTheRoad();
		Run("tap btn_next", "wait 2");
		Assert.NotNull(Screen<ResultsGUI>());
		Assert.Empty(Advertisement.shownPlacements);
	}

	[Fact]
	public void RaceScoreReachesTheLeaderboardAndAComboUnlocksItsAchievement() {
		StartInGarage();
		User.MissionLevel = 4;
		EnterRace();
		// Waiting lets traffic appear, so an active car with a near-miss zone exists.
		Run("wait 8");
		GameObject zone = Bike.GetCarPool().GetActiveCars()[0].nearmiss;
		// Three exits from the same near-miss trigger count as three near misses, building a combo
		// of 3.
		for (int i = 0; i < 3; i++) EngineHost.SendMessage(Bike.gameObject, "OnTriggerExit", zone.GetComponent<Collider>());
		RideOffTheRoad();
		Run("tap btn_next", "wait 2");
		Assert.Equal(GameLogic.Instance.resultData.score, PlayGameServices.submittedScores[Leaderboard(eLeaderboard.OneWayScore)]);
		// At least 3, since other near misses during the ride may add to the combo.
		Assert.True(PlayGameServices.submittedScores[Leaderboard(eLeaderboard.MaxCombo)] >= 3);
		Assert.Contains(PlatformData.Achievements[(int)eAchievement.Combo3], PlayGameServices.unlockedAchievements);
	}

	[Fact]
	public void RaceStartReachesTheAnalyticsOfAndroid() {
		StartOn(() => EngineHost.Platform = RuntimePlatform.Android);
		// Taps through the version notice and picks the first bike to reach the garage, since
		// StartOn skips the shared garage helper.
		Run("tap btn_ok", "tap btn_bike1", "tap btn_select", "wait 1");
		EnterRace();
		// Single also proves the Play event was logged exactly once.
		FlurryAnalytics.LoggedEvent play = FlurryAnalytics.loggedEvents.Single(e => e.name == eEvent.Play.ToString());
		Assert.Equal("Normal", play.parameters["GameMode"]);
		Assert.Equal("0", play.parameters["UserLevel"]);
	}

	[Fact]
	public void MenuAndRaceHaveTheirOwnMusicAndButtonsClick() {
		StartInGarage();
		Assert.True(SoundManager.Instance.menuMusic.isPlaying);
		EnterRace();
		Assert.True(SoundManager.Instance.gameMusic.isPlaying);
		Assert.False(SoundManager.Instance.menuMusic.isPlaying);
		Assert.True(SoundManager.Instance.ambient.isPlaying);
		Run("wait 5", "key Escape");
		// Pausing with Escape plays a button click, found by its audio object's name; the options
		// test expects none.
		Assert.NotNull(EngineHost.Find("Audio: GUI_Button_01"));
	}

	[Fact]
	public void A3DSoundTakesTheSavedVolumeAndPlaysOnceWhenAskedForOne() {
		StartInGarage();
		SoundManager sm = SoundManager.Instance;
		sm.Volume = 0.5f;
		AudioSource motor = sm.Play3D(SoundManager.eSoundClip3D.fx_motor, Vector3.zero, 0, true);
		Assert.Equal(0.5f, motor.volume);
		// A second request for the same clip returns null while the first is still playing.
		Assert.Null(sm.Play3D(SoundManager.eSoundClip3D.fx_motor, Vector3.zero, 0, true));
		sm.Stop3D(SoundManager.eSoundClip3D.fx_motor);
		// After stopping, the clip can be started again.
		Assert.NotNull(sm.Play3D(SoundManager.eSoundClip3D.fx_motor, Vector3.zero, 0, true));
	}

	[Fact]
	public void SoundAndMusicSwitchedOffInOptionsStaySilent() {
		StartInGarage();
		// The taps switch both sound and music off.
		Run("tap btn_options", "tap btn_sound", "tap btn_music");
		Assert.False(SoundManager.Instance.menuMusic.isPlaying);
		Run("tap btn_back");
		EnterRace();
		Assert.False(SoundManager.Instance.gameMusic.isPlaying);
		Assert.False(SoundManager.Instance.ambient.isPlaying);
		Run("wait 5", "key Escape");
		Assert.Null(EngineHost.Find("Audio: GUI_Button_01"));
	}

	[Fact]
	public void GaragePromoPopupLeadsToTheStore() {
		StartOn(() => {
			EngineHost.DeviceManufacturer = "samsung";
			EngineHost.InstalledPackages.Add("com.oblabex.gczturbo");
		});
		Assert.True(GUI2D.isSamsungDevice);
		Run("tap btn_ok", "tap btn_bike1", "tap btn_select");
		GameObject popup = Screen<GarageGUI>().goCrossPromoGCZ;
		// The popup may already be open when the garage appears; closing it first proves that the
		// more-games button opens it.
		if (popup.activeSelf) Run("tap btn_crossPromoGCZ_close");
		Run("tap btn_moregames");
		Assert.True(popup.activeSelf);
		Run("tap btn_crossPromoGCZ_download");
		Assert.True(User.IsGCZRewarded);
		// Exactly one URL is opened, the store link for the promoted app.
		Assert.EndsWith("id=com.dorlevio.gcz", EngineHost.OpenedUrls.Single());
	}

	[Fact]
	public void RainDropDistortsThePictureWithItsRainWhileEnabled() {
		Start();
		GameObject cam = new GameObject("RainCamera");
		cam.AddComponent<Camera>();
		RainDrop rain = cam.AddComponent<RainDrop>();
		rain.shader = Shader.Find("RainDrop");
		rain.rainTexture = new Texture2D(4, 4);
		rain.distorsionIntensity = 0.3f;
		rain.rainScene = new GameObject("Rain");
		// Gives the new component time to start before it renders.
		Run("wait 0.1");
		RenderTexture src = new RenderTexture(8, 8, 0);
		EngineHost.SendMessage(cam, "OnRenderImage", src, new RenderTexture(8, 8, 0));
		// The material is private and created by the component, so reflection reads it to check
		// the uniforms that were set.
		Material m = (Material)typeof(RainDrop).GetField("m_Material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(rain);
		Assert.Equal(0.3f, m.GetFloat("_DistIntensity"));
		Assert.Same(rain.rainTexture, m.GetTexture("_RainTex"));
		rain.enabled = false;
		// Disabling the effect also hides its rain scene.
		Assert.False(rain.rainScene.activeSelf);
	}

	[Fact]
	public void ZZKZEffectScrollsTheKeywordTexturesForItsDuration() {
		Start();
		GameObject go = new GameObject("Effect");
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		// Only MAIN_TEX is listed as a keyword, so only the main texture should scroll.
		r.sharedMaterial = new Material((Shader)null) { shaderKeywords = new[] { "MAIN_TEX" } };
		ZZKZEffect fx = go.AddComponent<ZZKZEffect>();
		fx.renderer = r;
		fx.duration = 1f;
		fx.StartEffect();
		Run("wait 2");
		// After 2 seconds, past the 1-second duration, the x offset ends at 1, compared to one
		// decimal place.
		Assert.Equal(1f, r.sharedMaterial.GetTextureOffset("_MainTex").x, 1);
		// The mask is not among the keywords, so its offset stays at zero.
		Assert.Equal(Vector2.zero, r.sharedMaterial.GetTextureOffset("_Mask"));
	}
}
