/*
 * Shows the premium membership purchase popup. Init reads the product's price from the IAP plugin,
 * and Show logs an analytics event, parks the popup off-screen, wires Escape to the close action,
 * then runs the base show sequence. Update turns taps on the close or buy buttons into coroutines.
 * Init has to run before Show, because Show reads the noProduct flag that Init sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BuyPremiumGUI : GUI_Base {

	[Space(20)]
	public Transform btn_close;
	public Transform btn_buy;

	public TextMesh txt_price;

	bool noProduct;

	/// <summary>
	/// Without a Premium_NC product there is no price to show, so the popup navigates back at the
	/// end of Show, once its navigation is set, instead of staying open.
	/// </summary>
	public void Init() {
		IAPProduct product = null;
		if (PluginManager.iap != null) product = PluginManager.iap.GetIAPProduct(eIAP.Premium_NC);

		if (product != null) {
			// The product is fetched again here rather than reusing the local, but it is the same
			// Premium_NC lookup.
			txt_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.Premium_NC).formattedPrice, true);
		} else {
			noProduct = true;
		}
	}

	protected override void Update() 
	{
		base.Update();

		// touch input
		if (GUI2D.Instance.tappedObject != null) {
			// The coroutines run on GUI2D.Instance so they keep going even after
			// HandleNavigationBack deactivates this popup.
			if (GUI2D.Instance.tappedObject == btn_close) GUI2D.Instance.StartCoroutine(OnButtonCloseIE());
			if (GUI2D.Instance.tappedObject == btn_buy) GUI2D.Instance.StartCoroutine(OnButtonBuyIE());
		}
	}

	public IEnumerator Show() {
		Dictionary<string, string> analPars = new Dictionary<string, string>();
		PluginManager.analytics.TrackEvent(eEvent.Opened_PremiumMembership, analPars);

		gameObject.SetActive(false);

		// A world y of 10000 keeps the popup out of view until ShowPopup resets its local y to 0.
		Vector3 pos = transform.position;
		pos.y = 10000;
		transform.position = pos;

		// Base Update calls this on Escape, so Escape behaves the same as tapping the close
		// button.
		OnEscapePressed = OnButtonCloseIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
		if (noProduct) GUI2D.Instance.HandleNavigationBack(this);
	}

	IEnumerator OnButtonCloseIE() 
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}

	IEnumerator OnButtonBuyIE() 
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		// When there is no network, a localized info popup is shown and no purchase is attempted.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			StartCoroutine(GUI2D.Instance.ShowPopupGUI(GUI2D.ePopupController.GeneralInfo, Localization.Localize("POPUP_checkinternet")));
		} else {
			PluginManager.iap.PurchaseProduct(eIAP.Premium_NC);
		}

		yield break;
	}

}
