/*
 * Drives the menu flow through scripted input from the GameTest base. Each test starts in the
 * garage, taps named buttons with Run and lets time pass with wait steps. It then checks which
 * screen Screen<T>() finds, the loaded level and the values saved on User. OpenModeSelect is the
 * shared path from the garage, through the first Play and Next taps, to the mode selector. Some
 * tests change User fields such as MissionLevel or Lives before that path so the menus branch
 * differently. Others press buttons with no wait between them to check screens that are reopened
 * while still closing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Two taps, each followed by a one-second wait. The assertion stops any caller at once if the
	/// mode selector did not appear, so a later failure does not hide this one.
	/// </summary>
	static void OpenModeSelect() {
		Run("tap btn_play", "wait 1", "tap btn_next", "wait 1");
		Assert.NotNull(Screen<GameModeSelectorGUI>());
	}

	[Fact]
	public void PlaySpendsOneEnergyAndLoadsTheRace() {
		StartInGarage();
		OpenModeSelect();
		Run("tap btn_play", "wait 2");
		Assert.Equal("game", Application.loadedLevelName);
		// Starting from a full User.Lives, one Play from the mode selector must leave MAX_LIVES -
		// 1.
		Assert.Equal(User.MAX_LIVES - 1, User.Lives);
		Assert.NotNull(Screen<HUD>());
	}

	[Fact]
	public void PoliceChaseIsLockedBelowLevelEight() {
		StartInGarage();
		// At MissionLevel 6 the police button must leave GameMode at Normal. The test then goes
		// back, sets the level to 7 and reopens the selector, so it is shown again with the new
		// value, and the same tap must now select Police.
		User.MissionLevel = 6;
		OpenModeSelect();
		Run("tap btn_police");
		Assert.Equal(eGameMode.Normal, User.GameMode);
		Run("tap btn_back", "wait 1");
		User.MissionLevel = 7;
		Run("tap btn_next", "wait 1", "tap btn_police");
		Assert.Equal(eGameMode.Police, User.GameMode);
	}

	[Fact]
	public void PlayWithoutEnergyOpensOutOfEnergyAndStaysInTheMenu() {
		StartInGarage();
		// Uses up every life so User.Lives is 0. Play then opens the out-of-energy screen instead
		// of loading the race, and the level stays main.
		User.ConsumeLives(User.MAX_LIVES);
		OpenModeSelect();
		Run("tap btn_play", "wait 1");
		Assert.NotNull(Screen<OutOfEnergyGUI>());
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Equal(0, User.Lives);
		// Back, then Play at once: the screen is opened again while the old copy still closes.
		Run("key Escape", "tap btn_play", "wait 1");
		Assert.NotNull(Screen<OutOfEnergyGUI>());
		// Back from the reopened out-of-energy screen must return to the mode selector.
		Run("tap btn_back", "wait 1");
		Assert.NotNull(Screen<GameModeSelectorGUI>());
	}

	[Fact]
	public void BackFromTheMissionsThenPlayAtOnceOpensTheMissionsAgain() {
		StartInGarage();
		// There is no wait between these taps, so Escape is pressed while the missions screen from
		// the first Play is still appearing. The second Play must bring it back, which is checked
		// through GUI2D.Instance.missionGUI rather than Screen<T>.
		Run("tap btn_play", "key Escape", "tap btn_play", "wait 1");
		Assert.NotNull(GUI2D.Instance.missionGUI);
		Run("tap btn_next", "wait 1");
		Assert.NotNull(Screen<GameModeSelectorGUI>());
	}

	[Fact]
	public void TheTopBarClosesTheGameModePromptWithTheOtherScreens() {
		StartInGarage();
		// With MissionLevel 3, Play on the mode selector opens the game-mode prompt (GameModeGUI)
		// instead of the race, as the next assertion shows.
		User.MissionLevel = 3;
		OpenModeSelect();
		Run("tap btn_play", "wait 1");
		Assert.NotNull(Screen<GameModeGUI>());
		// Tapping the top bar's options button must open options and also close the prompt.
		Run("tap btn_options", "wait 1");
		Assert.NotNull(Screen<OptionsGUI>());
		Assert.Null(Screen<GameModeGUI>());
	}

	[Fact]
	public void ResultsSaveTheBestScoreAndAVideoDoublesTheCash() {
		StartInGarage();
		OpenModeSelect();
		// Chooses touch control, lets 8 pass and dismisses the brake tutorial, then leaves the
		// race to run until it ends by itself.
		Run("tap btn_play", "tap btn_controlTouch", "tap btn_selectControl", "wait 8", "tap btnTutorialBrakeOk");
		// Waits, within a limit of 120, for either end screen. A level-up screen can come first;
		// it is dismissed with Continue before the results are checked.
		EngineHost.RunUntil(() => Screen<MissionLevelUpGUI>() != null || Screen<ResultsGUI>() != null, 120);
		if (Screen<MissionLevelUpGUI>() != null) Run("tap btnContinue", "wait 2");
		Assert.NotNull(Screen<ResultsGUI>());
		GameLogic.Result result = GameLogic.Instance.resultData;
		Assert.True(result.score > 0);
		Assert.Equal(result.score, User.BestScore);
		Assert.Equal(result.distance, User.BestDistance);
		// Cash is read once the results are on screen, so the double-cash video must add exactly
		// result.cash. For example, 200 before and a result of 150 give 350.
		int cash = User.Cash;
		Run("tap btn_doubleCash", "wait 1");
		Assert.Equal(cash + result.cash, User.Cash);
	}

	[Fact]
	public void EachOptionToggledIsSaved() {
		StartInGarage();
		Run("tap btn_options", "wait 1");
		Assert.NotNull(Screen<OptionsGUI>());
		// Each tap flips one setting from its start value. LoadData then rereads storage, so the
		// assertions check what was saved and not only the fields in memory.
		Run("tap btn_sound", "tap btn_music", "tap btn_camera", "tap btn_helmet", "tap btn_shadows", "tap btn_tiltPlus");
		User.LoadData();
		Assert.False(User.SoundEnabled);
		Assert.False(User.MusicEnabled);
		Assert.Equal(1, User.CameraMode);
		Assert.False(User.Helmet);
		Assert.False(User.Shadows);
		// The last argument compares to 3 decimal places, because TiltSensitivity is a float.
		Assert.Equal(0.6f, User.TiltSensitivity, 3);
	}

	[Fact]
	public void LanguageButtonSwitchesToTheNextEnabledLanguageAndSavesIt() {
		StartInGarage();
		// German is enabled first so that it is the language the button moves to from English.
		Localization.Instance.languages.First(l => l.language == Language.eLanguage.German).Enabled = true;
		// The top bar title made an outlined, localized text turned in the scene.
		TextMesh title = GUI2D.Instance.GetTopBar().lbl_levelTitle;
		title.GetComponent<GUI_TextMesh>().needOutline = true;
		title.GetComponent<GUI_TextMesh>().LocalizationId = "BUTTON_yes";
		// The title is turned 30 degrees about z so the outline child can be checked against a
		// rotated parent.
		title.transform.rotation = Quaternion.Euler(0, 0, 30);
		Run("tap btn_options", "wait 1", "tap btn_language");
		Assert.Equal(Language.eLanguage.German, Localization.Instance.CurrentLanguageId);
		// The child named Outline must end up with identity local rotation after the language
		// change.
		Assert.Equal(Quaternion.identity, title.transform.Find("Outline").localRotation);
		// The choice is saved in PlayerPrefs under Lang as the enum's integer value.
		Assert.Equal((int)Language.eLanguage.German, PlayerPrefs.GetInt("Lang"));
		Assert.Equal(Localization.GetLangName(Language.eLanguage.German), Screen<OptionsGUI>().txt_language.text);
		// A second tap moves on from German and must land on English.
		Run("tap btn_language");
		Assert.Equal(Language.eLanguage.English, Localization.Instance.CurrentLanguageId);
	}

	[Fact]
	public void CreditsOpenFromOptionsAndLeadBackToOptionsThenTheGarage() {
		StartInGarage();
		// Credits open from options, and each back step goes up one screen: first from credits to
		// options, then from options to the garage.
		Run("tap btn_options", "wait 1", "tap btn_credits", "wait 1");
		Assert.NotNull(Screen<CreditsGUI>());
		Run("tap btn_back", "wait 1");
		Assert.NotNull(Screen<OptionsGUI>());
		Run("tap btn_back", "wait 1");
		Assert.NotNull(Screen<GarageGUI>());
	}
}
