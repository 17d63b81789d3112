/*
 * Drives the game-mode selection screen: Init sets up lock states, unlock labels and the selection
 * marks, and may show a fullscreen ad. Update turns each tap into one button handler per frame and
 * redraws the energy bar every frame. The mode buttons only store User.GameMode and redraw the
 * marks, while Play checks the choice through CheckGameMode, spends one life, and then opens the
 * multiplayer screen or loads the game scene. When CheckGameMode shows the mode prompt, the start
 * moves to OnButtonYes or OnButtonNo, which repeat the life-spending steps of Play.
 */
using UnityEngine;
using System.Collections;

public class GameModeSelectorGUI : GUI_Base
{
	#region Public Fields
	[Space(20)]
	public Transform btn_back;
	public Transform btn_play;
	public Transform btn_oneWay;
	public Transform btn_twoWay;
	public Transform btn_police;
	public Transform btn_multi;
	public Transform btn_ranking;
	#endregion

	#region Inspector Fields
	[Space(10)]
	public TextMesh txt_highscore_oneWay;
	public TextMesh txt_highscore_twoWay;
	public TextMesh txt_highscore_policeChase;
	public TextMesh txt_highscore_multi;
	public GameObject go_OneWay_selected;
	public GameObject go_TwoWay_selected;
	public GameObject go_Police_selected;
	public GameObject go_Multi_selected;
	public GameObject go_TwoWay_locked;
	public GameObject go_Police_locked;
	public GameObject go_Multi_locked;

	[Space(10)]
	public GameObject goFuel;
	public Progressbar pbFuel;
	public MeshRenderer rendFuel;
	public TextMesh txt_fuelTime;
	public TextMesh txt_twoWayUnlockLevel;
	public TextMesh txt_policeUnlockLevel;
	public TextMesh txt_multiUnlockLevel;
	#endregion

	#region Private Fields
	/// <summary>
	/// Localized text for a full energy bar, fetched once in Init and reused by RefreshEnergy every
	/// frame.
	/// </summary>
	private string strFull = string.Empty;
	/// <summary>
	/// Seconds left during which Update ignores taps; Init sets it to 1 when an ad opens, and
	/// Update lowers it by the frame time.
	/// </summary>
	private float denyTime;

	/// <summary>
	/// Set only after a life was spent, so a failed Play attempt leaves the button usable.
	/// </summary>
	private bool isPlayTapped;

	/// <summary>
	/// Static, so the every-third-time prompt count lives on across instances of this screen.
	/// </summary>
	private static int checkGameModes = 0;
	#endregion

	#region Public Static Fields
	public static int multiplayerSeed;
	#endregion

	#region Public Methods
	public void Init ()
	{
		TopBarGUI.activeGUIID = GUI2D.eID.gm_select;

		goFuel.SetActive (!User.HasPremiumIAP);

		// Each lock overlay, button collider and flag below follows the same threshold on
		// User.MissionLevel.
		var areTwoWaysUnlocked			= (User.MissionLevel >= 0);
		var arePoliceChasesUnlocked		= (User.MissionLevel >= 7);
		var areMultiPlayersUnlocked		= (User.MissionLevel >= 4);
		go_TwoWay_locked.SetActive 		(!areTwoWaysUnlocked);
		go_Police_locked.SetActive 		(!arePoliceChasesUnlocked);
		go_Multi_locked.SetActive 		(!areMultiPlayersUnlocked);

		btn_twoWay.GetComponent<BoxCollider2D>().enabled = areTwoWaysUnlocked;
		btn_police.GetComponent<BoxCollider2D>().enabled = arePoliceChasesUnlocked;
		btn_multi.GetComponent<BoxCollider2D>().enabled = areMultiPlayersUnlocked;

		// The labels come out as 1, 8 and 5, each one above the MissionLevel threshold for its
		// mode (0, 7 and 4).
		txt_twoWayUnlockLevel.SetText(10-9 + string.Empty);
		txt_policeUnlockLevel.SetText(17-9 + string.Empty);
		txt_multiUnlockLevel.SetText(14-9 + string.Empty);

		strFull = Localization.Localize("GAMEMODESELECTION_full");
		RefreshModes();

		//Ads präsentieren und deren Aufrufraten reduzieren.
		denyTime = 0;
		// The counter is the first operand, so it is raised on every Init. The ad is skipped when
		// the count mod 5 is 1 (counts 1, 6, 11), so it shows on four of five visits when the
		// other conditions hold.
		if( (++GameLogic.PossibleAdCount % 5)!=1 && User.PlayCount > 5 && PluginManager.ads.AdsEnabled && User.TestUserAdsEnabled != 1)
		{
			denyTime = 1;
			PluginManager.ads.ShowFullscreenAd();
		}
	}

	#endregion

	#region GUI_Base Implementation
	public override IEnumerator Show ()
	{
		// The screen starts hidden and far off screen before the base Show runs.
		gameObject.SetActive (false);
		transform.position = Vector3.down * 10000;

		// Hardware back uses the same path as the back button.
		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine (base.Show ());
		MissionSystem.OnResetLastMatchData ();
	}

	protected override void Update ()
	{
		base.Update ();

		denyTime -= Time.deltaTime;

		// The else-if chain runs at most one handler per frame, and no taps are handled while
		// denyTime is above zero.
		if (GUI2D.Instance.tappedObject != null && denyTime <= 0) {
			if (GUI2D.Instance.tappedObject == btn_oneWay) {
				GUI2D.Instance.StartCoroutine (OnButtonNormalIE ());
			} else if (GUI2D.Instance.tappedObject == btn_twoWay) {
				GUI2D.Instance.StartCoroutine (OnButtonReverseIE ());
			} else if (GUI2D.Instance.tappedObject == btn_police) {
				GUI2D.Instance.StartCoroutine (OnButtonPoliceChaseIE ());
			} else if (GUI2D.Instance.tappedObject == btn_multi) {
				GUI2D.Instance.StartCoroutine (OnButtonMultiIE ());
			} else if (GUI2D.Instance.tappedObject == btn_back) {
				GUI2D.Instance.StartCoroutine (OnButtonBackIE ());
			} else if (GUI2D.Instance.tappedObject == btn_play) {
				GUI2D.Instance.StartCoroutine (OnButtonPlayIE ());
			} else if (GUI2D.Instance.tappedObject == btn_ranking) {
				OnButtonRanking ();
			}
		}

		RefreshEnergy ();
	}
	#endregion

	#region Private Methods
	private void RefreshModes ()
	{
		txt_highscore_oneWay.SetText(Util.FormatCash(User.BestScoreOneWay));
		txt_highscore_twoWay.SetText(Util.FormatCash(User.BestScoreTwoWay));
		txt_highscore_policeChase.SetText(Util.FormatCash(User.BestScorePoliceChase));
		txt_highscore_multi.SetText(Util.FormatCash(User.MultiplayerWins));
		
		go_OneWay_selected.SetActive(User.GameMode == eGameMode.Normal);
		go_TwoWay_selected.SetActive(User.GameMode == eGameMode.Reverse);
		go_Police_selected.SetActive(User.GameMode == eGameMode.Police);
		go_Multi_selected.SetActive(User.GameMode == eGameMode.Multiplayer);
	}

	private void RefreshEnergy ()
	{
		int lives = User.Lives;
		int maxLives = User.MAX_LIVES;
		// With 3 of 5 lives this gives 0.6. Extra lives above the maximum clamp to 1, so the bar
		// stays full.
		float progress = Mathf.Clamp01 ((float)lives / (float)maxLives);
		pbFuel.SetProgress (progress);
		// The texture is scaled on x only, so the fuel graphic shrinks in step with the progress
		// bar.
		rendFuel.material.mainTextureScale = new Vector2 (progress, 1);
		
		if (lives < maxLives) {
			txt_fuelTime.SetText (Util.GetFormattedTime (User.GetRechargeCountdown ()));
		} else if (lives == maxLives) {
			txt_fuelTime.SetText (strFull);
		} else {
			// For example, 7 lives with a maximum of 5 shows the full text followed by "(7
			// energy)".
			txt_fuelTime.SetText (strFull + " (" + lives + " energy)");
		}
	}

	private IEnumerator OnButtonNormalIE ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
		User.GameMode = eGameMode.Normal;
		RefreshModes ();
		yield break;
	}

	private IEnumerator OnButtonReverseIE ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
		User.GameMode = eGameMode.Reverse;
		RefreshModes ();
		yield break;
	}

	private IEnumerator OnButtonPoliceChaseIE ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
		User.GameMode = eGameMode.Police;
		RefreshModes ();
		yield break;
	}

	private IEnumerator OnButtonMultiIE ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
		User.GameMode = eGameMode.Multiplayer;
		RefreshModes ();
		yield break;
	}

	private IEnumerator OnButtonBackIE ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_02);

		// In split view just close it
		if (Application.loadedLevel == (int)eScene.main) {
			GUI2D.Instance.HandleNavigationBack (this);
		} else {
			Application.LoadLevel ((int)eScene.main);
		}

		yield break;
	}

	private IEnumerator OnButtonPlayIE ()
	{
		// Ignore multiple clicks
		if (isPlayTapped) yield break;

		// Override the selection in some cases
		if (CheckGameMode ()) yield break;

		if (User.ConsumeLives (1)) {

			isPlayTapped = true;
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);

			// Wait for the button sound in free game mode
			if (!User.HasPremiumIAP) {
				// This 0.1 s pause only applies to non-premium users and happens after the life is
				// spent, so the pause cannot undo it.
				yield return new WaitForSeconds (0.1f);
			}

			// Multiplayer only swaps this screen for the versus screen. Every other mode closes
			// all GUIs, starts the run's buffs and loads the game scene.
			if (User.GameMode == eGameMode.Multiplayer) {
				GUI2D.Instance.CloseGUI (this);
				GUI2D.Instance.OpenGUI (GUI2D.eID.multiplayer_versus);
			} else {
				GUI2D.Instance.StartCoroutine (GUI2D.Instance.CloseAll (true));
				NewGameBuffs ();
				Application.LoadLevel ("game");
			}
		} else {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_02);
			GUI2D.Instance.CloseGUI (this);
			GUI2D.Instance.OpenGUI (GUI2D.eID.outofenergy);
		}
	}

	/// <summary>
	/// Starts the buffs of a new run, ending last run's. A mission slot passes none when it is
	/// finished or when the level has too few missions. Slot 0 is read without a count check, so
	/// every level must have at least one mission.
	/// </summary>
	public static void NewGameBuffs ()
	{
		// The three mission slot types come first, then the mode, cash and mission level.
		BuffManager.Instance.OnNewGame (MissionSystem.IsMissionFinished (0) ? MissionSystem.Mission.eType.none : MissionSystem.GetActualLevel ().missions [0].type,
			(MissionSystem.IsMissionFinished (1) || MissionSystem.GetActualLevel ().missions.Count < 2) ? MissionSystem.Mission.eType.none : MissionSystem.GetActualLevel ().missions [1].type,
			(MissionSystem.IsMissionFinished (2) || MissionSystem.GetActualLevel ().missions.Count < 3) ? MissionSystem.Mission.eType.none : MissionSystem.GetActualLevel ().missions [2].type,
			User.GameMode, User.Cash, User.MissionLevel);
	}

	private void OnButtonRanking ()
	{
		SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
		PluginManager.social.ShowLeaderboards ();
	}

	/// <summary>
	/// Returns true when Play must stop. That happens for a popup about multiplayer needs, or when
	/// the mode prompt is shown and its Yes or No handler takes over the start.
	/// </summary>
	private bool CheckGameMode ()
	{
		if (User.GameMode == eGameMode.Multiplayer) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				GUI2D.Instance.StartCoroutine (GUI2D.Instance.ShowPopupGUI (Popup.eType.OK, Localization.Localize ("POPUP_checkinternet")));
				return true;
			} else if (!PluginManager.social.IsLoggedIn (eSocialAdapter.GooglePlayServices)) {
				GUI2D.Instance.StartCoroutine (GUI2D.Instance.ShowPopupGUI (Popup.eType.OK, Localization.Localize ("POPUP_login_googleplayservices")));
				// The login request starts together with the popup, and Play stays blocked until a
				// later tap finds the user logged in.
				PluginManager.social.Login (eSocialAdapter.GooglePlayServices);
				return true;
			}
			return false;
		} else if (User.GameMode == eGameMode.Reverse) {
			// Reverse never gets the prompt. Normal and Police fall through to the mission scan.
			return false;
		}

		// The rest of the method is only reached for Normal and Police modes.
		var level = MissionSystem.GetActualLevel ();
		bool ask_user = false;

		// The prompt applies only while an unfinished mission needs the opposing lane.
		for (int i = 0; i < level.missions.Count; i++) {
			if (level.missions [i].isOnlyOpposingLane || level.missions [i].type == MissionSystem.Mission.eType.oppositeLaneTime) {
				if (!MissionSystem.IsMissionFinished (i)) {
					ask_user = true;
					break;
				}
			}
		}
		if (ask_user) {
            // The count before the increment decides, so calls 0, 3 and 6 show the prompt while 1,
            // 2, 4 and 5 start the chosen mode at once. The counter only moves when a qualifying
            // mission exists.
            if ((checkGameModes++ % 3) != 0 )
			{
				// Only ask every third time
				return false;
			}
			// It runs on this component, not on GUI2D.Instance like the other coroutines here.
			StartCoroutine (GUI2D.Instance.ShowGameModeGUI (OnButtonNo, OnButtonYes));
		}

		// True here means the prompt is open and the start is left to OnButtonYes or OnButtonNo.
		return ask_user;
	}

	/// <summary>
	/// Prompt answer that switches to Reverse before the same life-spending steps as Play.
	/// </summary>
	private void OnButtonYes ()
	{
		StartCoroutine (GUI2D.Instance.CloseGameModeGUI ());
		User.GameMode = eGameMode.Reverse;

		// A failed life check still leaves the mode switched to Reverse.
		if (User.ConsumeLives (1)) {

			isPlayTapped = true;
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);

			// User.GameMode was just set to Reverse, so this branch cannot be Multiplayer.
			if (User.GameMode == eGameMode.Multiplayer) {
				GUI2D.Instance.CloseGUI (this);
				GUI2D.Instance.OpenGUI (GUI2D.eID.multiplayer_versus);
			} else {
				GUI2D.Instance.StartCoroutine (GUI2D.Instance.CloseAll (true));
				NewGameBuffs ();
				Application.LoadLevel ("game");
			}
		} else {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_02);
			GUI2D.Instance.CloseGUI (this);
			GUI2D.Instance.OpenGUI (GUI2D.eID.outofenergy);
		}
	}

	/// <summary>
	/// Prompt answer that keeps the current mode and starts it through the same life-spending steps
	/// as Play.
	/// </summary>
	private void OnButtonNo ()
	{
		StartCoroutine (GUI2D.Instance.CloseGameModeGUI ());

		// The mode is kept as chosen. Unlike the Play button, this path skips the sound delay.
		if (User.ConsumeLives (1)) {

			isPlayTapped = true;
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);

			if (User.GameMode == eGameMode.Multiplayer) {
				GUI2D.Instance.CloseGUI (this);
				GUI2D.Instance.OpenGUI (GUI2D.eID.multiplayer_versus);
			} else {
				GUI2D.Instance.StartCoroutine (GUI2D.Instance.CloseAll (true));
				NewGameBuffs ();
				Application.LoadLevel ("game");
			}
		} else {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_02);
			GUI2D.Instance.CloseGUI (this);
			GUI2D.Instance.OpenGUI (GUI2D.eID.outofenergy);
		}
	}
	#endregion
}
