/*
 * Settings screen where each toggle or tilt button changes one User setting and then goes through
 * OnChanged, which plays the click, saves and redraws every label from User. Back and credits run
 * as coroutines on GUI2D, and Escape is mapped to back. Switching language also rewrites the
 * localized texts on this screen and on the top bar.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Settings screen, opened from the top bar with back = the screen it was opened from. Every
/// change is saved at once.
/// </summary>
public class OptionsGUI : GUI_Base {

	[Space(20)]
	public Transform btn_back;
	public Transform btn_sound;
	public Transform btn_music;
	public Transform btn_camera;
	public Transform btn_helmet;
	public Transform btn_shadows;
	public Transform btn_tiltMinus;
	public Transform btn_tiltPlus;
	public Transform btn_language;
	public Transform btn_credits;

	[Space(10)]
	public TextMesh txt_sound;
	public TextMesh txt_music;
	public TextMesh txt_camera;
	public TextMesh txt_helmet;
	public TextMesh txt_shadows;
	public TextMesh txt_tilt;
	public TextMesh txt_language;

	// Credits reopens options with no back target, so the one options had is kept here.
	static GUI2D.eID backBeforeCredits = GUI2D.eID.garage;

	public void Init() {
		// Marks options as the active screen for the top bar before the labels are filled.
		TopBarGUI.activeGUIID = GUI2D.eID.options;
		RefreshGUI();
	}

	public override IEnumerator Show() {
		// Kept inactive and far below the view until base.Show brings it in.
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;

		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update() {
		base.Update();

		// Read once per frame, so at most one button is handled per tap.
		Transform tapped = GUI2D.Instance.tappedObject;
		if (tapped == null) return;

		if (tapped == btn_back) GUI2D.Instance.StartCoroutine(OnButtonBackIE());
		else if (tapped == btn_credits) GUI2D.Instance.StartCoroutine(OnButtonCreditsIE());
		else if (tapped == btn_language) OnButtonLanguage();
		else if (tapped == btn_sound) {
			User.SoundEnabled = !User.SoundEnabled;
			OnChanged();
		} else if (tapped == btn_music) {
			User.MusicEnabled = !User.MusicEnabled;
			// The music restarts with the track that suits the scene: the argument is true only in
			// the main menu scene.
			if (User.MusicEnabled) SoundManager.Instance.PlayMusic(Application.loadedLevel == (int)eScene.main);
			else SoundManager.Instance.StopMusic();
			OnChanged();
		} else if (tapped == btn_camera) {
			// Flips between 0 (the cockpit label) and 1 (the third-person label). Any other stored
			// value becomes 0.
			User.CameraMode = User.CameraMode == 0 ? 1 : 0;
			OnChanged();
		} else if (tapped == btn_helmet) {
			User.Helmet = !User.Helmet;
			OnChanged();
		} else if (tapped == btn_shadows) {
			// Applied by the garage when it opens.
			User.Shadows = !User.Shadows;
			OnChanged();
		} else if (tapped == btn_tiltMinus) {
			// Steps of 0.1, clamped to 0..1. For example, from 0.05 a minus tap gives 0, shown as
			// 0%.
			User.TiltSensitivity = Mathf.Clamp01(User.TiltSensitivity - 0.1f);
			OnChanged();
		} else if (tapped == btn_tiltPlus) {
			User.TiltSensitivity = Mathf.Clamp01(User.TiltSensitivity + 0.1f);
			OnChanged();
		}
	}

	void OnChanged() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		User.SaveData();
		RefreshGUI();
	}

	void RefreshGUI() {
		txt_sound.SetText(User.SoundEnabled ? "ON" : "OFF");
		txt_music.SetText(User.MusicEnabled ? "ON" : "OFF");
		txt_camera.SetText(User.CameraMode == 0 ? "COCKPIT" : "THIRD PERSON");
		txt_helmet.SetText(User.Helmet ? "ON" : "OFF");
		txt_shadows.SetText(User.Shadows ? "HIGH" : "LOW");
		// Shown as a whole percentage: 0.7 becomes 70%.
		txt_tilt.SetText(Mathf.RoundToInt(User.TiltSensitivity * 100) + "%");
		txt_language.SetText(Localization.GetLangName(Localization.Instance.CurrentLanguageId));
	}

	/// <summary>
	/// Steps to the next language and reloads the texts on this screen and the top bar.
	/// </summary>
	void OnButtonLanguage() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		Localization.Instance.ChangeNextLanguage();

		// The true argument includes inactive children, so texts on hidden parts switch language
		// too.
		foreach (GUI_LocalizationText t in gameObject.GetComponentsInChildren<GUI_LocalizationText>(true)) t.SetText();
		// Start is called by hand so each text mesh runs its setup again with the new language.
		foreach (GUI_TextMesh t in gameObject.GetComponentsInChildren<GUI_TextMesh>(true)) t.Start();
		if (GUI2D.Instance.GetTopBar() != null) GUI2D.Instance.GetTopBar().RefreshLocalization();

		RefreshGUI();
	}

	IEnumerator OnButtonCreditsIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		backBeforeCredits = backToMenu;
		GUI2D.Instance.CloseGUI(this);
		GUI2D.Instance.OpenGUI(GUI2D.eID.credits);
		yield break;
	}

	IEnumerator OnButtonBackIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		// Coming back from credits leaves backToMenu at none, so the target saved before credits
		// is restored. If credits was never opened this falls back to the garage.
		if (backToMenu == GUI2D.eID.none) backToMenu = backBeforeCredits;
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}
}
