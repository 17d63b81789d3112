using UnityEngine;
using System.Collections;

/// <summary>
/// Message popup with one OK button. Type 0 confirms a reward or purchase, type 1 is an info or
/// error message.
/// </summary>
public class PopupGUI : GUI_Base {

	[Space(20)]
	public Transform btn_ok;

	public TextMesh txt_text;

	int type;

	public void Init(int type, string text) {
		this.type = type;
		txt_text.SetText(text);
	}

	public override IEnumerator Show() {
		gameObject.SetActive(false);

		Vector3 pos = transform.position;
		pos.y = 10000;
		transform.position = pos;

		SoundManager.Instance.Play2D(type == 0 ? SoundManager.eSoundClip2D.fx_purchase_success : SoundManager.eSoundClip2D.GUI_PopUp);

		OnEscapePressed = OnButtonOkIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update() {
		base.Update();

		if (GUI2D.Instance.tappedObject != null) {
			if (GUI2D.Instance.tappedObject == btn_ok) GUI2D.Instance.StartCoroutine(OnButtonOkIE());
		}
	}

	IEnumerator OnButtonOkIE() {
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_ok);
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// Leaving guis ends ShowPopupGUI's wait, so the caller goes on.
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ClosePopupGUI());
	}
}

/// <summary>
/// Popup type names some callers use; ShowPopupGUI takes the int.
/// </summary>
static class Popup {
	public static class eType {
		public const int OK = 1;
	}
}
