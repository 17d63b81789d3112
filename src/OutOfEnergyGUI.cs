using UnityEngine;
using System.Collections;

/// <summary>
/// Shown when a run cannot start for lack of energy: the time to the next energy and the Premium
/// offer (no energy limit). Back goes where GUI2D set it (the mode selector or the versus screen).
/// </summary>
public class OutOfEnergyGUI : GUI_Base {

	[Space(20)]
	public Transform btn_back;
	public Transform btn_premium;

	public TextMesh txt_time;

	public void Init() {
		RefreshTime();
	}

	public override IEnumerator Show() {
		gameObject.SetActive(false);
		Vector3 pos = transform.position;
		pos.y = 10000;
		transform.position = pos;

		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update() {
		base.Update();

		RefreshTime();

		if (GUI2D.Instance.tappedObject != null) {
			if (GUI2D.Instance.tappedObject == btn_back) GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			else if (GUI2D.Instance.tappedObject == btn_premium) GUI2D.Instance.StartCoroutine(OnButtonPremiumIE());
		}
	}

	void RefreshTime() {
		txt_time.SetText(Util.GetFormattedTime(User.GetRechargeCountdown()));
	}

	IEnumerator OnButtonPremiumIE() {
		if (User.HasPremiumIAP) {
			yield break;
		}
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
		} else {
			PluginManager.iap.PurchaseProduct(eIAP.Premium_NC);
		}
	}

	IEnumerator OnButtonBackIE() {
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}
}
