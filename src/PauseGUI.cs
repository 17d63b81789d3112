using UnityEngine;
using System.Collections;

/// <summary>
/// Race pause. The bike is already paused and the HUD closed by whoever opened it (HUD pause
/// button, Escape, or coming back to the app). Navigation: back = garage, next = hud.
/// </summary>
public class PauseGUI : GUI_Base {

	[Space(20)]
	public Transform btn_resume;
	public Transform btn_quit;

	public void Init() {
	}

	public override IEnumerator Show() {
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;

		// Escape resumes the race.
		OnEscapePressed = OnButtonResumeIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update() {
		base.Update();

		if (GUI2D.Instance.tappedObject != null) {
			if (GUI2D.Instance.tappedObject == btn_resume) GUI2D.Instance.StartCoroutine(OnButtonResumeIE());
			else if (GUI2D.Instance.tappedObject == btn_quit) GUI2D.Instance.StartCoroutine(OnButtonQuitIE());
		}
	}

	IEnumerator OnButtonResumeIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// The HUD reopens without replaying the start countdown.
		HUD.needCounter = false;
		BikeController.Instance.Pause(false);
		GUI2D.Instance.HandleNavigationNext(this);
		yield break;
	}

	IEnumerator OnButtonQuitIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

		// A multiplayer match left here is over, so its opponent is not kept.
		if (User.GameMode == eGameMode.Multiplayer) MultiplayerVersusGUI.DeleteOpponentCacheFromDisc();

		// The garage is in the menu scene.
		Application.LoadLevel((int)eScene.main);
		yield break;
	}
}
