/*
 * Runs the paid shop screen. It lists cash packs and three one-time unlocks with their store
 * prices, starts purchases or a restore through the IAP plugin, and lets the pack row be dragged
 * sideways with momentum. Pack slot 0 is a free rewarded video whose amount Init takes from User;
 * slots 1 to 4 map to the four pack products. RefreshGUI copies owned-state and prices into the
 * widgets at the moment it runs. Update sends taps to handlers and runs the scroll every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopGUI : GUI_Base
{
	// static
	public static int numFreeCashVideos = 0;

	// transforms
	[Space(20)]
	public Transform btn_back;
	public Transform btn_buyNoAds;
	public Transform btn_buyDoubleCash;
	public Transform btn_buyNoEnergy;
	public Transform btn_restore;
	public Transform btn_facebook;
	public TextMesh txt_facebook_title1;
	public TextMesh txt_facebook_title2;

	[Space(10)]
	public Transform[] btn_buyPack;
	public TextMesh[] txt_pack_value;
	public TextMesh[] txt_pack_price;
	public TextMesh txt_noads_price;
	public TextMesh txt_doublcash_price;
	public TextMesh txt_noenergy_price;

	[Space(10)]
	public Transform cashPackScroller;
	/// <summary>
	/// Drag state for UpdateScroll: whether a press began inside the scroll band, the last sampled
	/// pointer position, and the horizontal velocity added to the position each second.
	/// </summary>
	bool isDown = false;
	Vector3 dragStart = Vector3.zero;
	float scrollSpeed = 0f;

	[Space(10)]
	public GameObject goNoAdsNo;
	public GameObject goNoAdsYes;
	public GameObject goDoubleCashNo;
	public GameObject goDoubleCashYes;
	public GameObject goNoEnergyNo;
	public GameObject goNoEnergyYes;
	
	// dynamics
	public static List<int> iapPackValues = new List<int>()
	{
		2000, 30000, 100000, 350000, 1500000
	};

	/// <summary>
	/// Display price per slot. Slot 0 stays empty because the video costs nothing; the others read
	/// N/A until RefreshGUI finds store products.
	/// </summary>
	public static List<string> iapPackPrices = new List<string>()
	{
		string.Empty, "N/A","N/A","N/A","N/A"
	};

	public void Init()
	{
		iapPackValues[0] = User.GetRewardedVideoReward();
		txt_facebook_title1.SetText(Localization.Localize("OPTIONS_facebook_title1"));
		txt_facebook_title2.SetText(string.Format(Localization.Localize("OPTIONS_facebook_title2"), Util.FormatCash(3000)));
		RefreshGUI();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	IEnumerator OnVideoCompleted()
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();		
		PluginManager.analytics.TrackEvent(eEvent.VideoWatched_FreeCash, analPars);
		
		User.EarnCash(iapPackValues[0]);
		yield break;
	}	
	
	public void RefreshGUI()
	{
		goNoAdsNo.SetActive(User.HasNoAdsIAP == false);
		goNoAdsYes.SetActive(User.HasNoAdsIAP == true);

		goDoubleCashNo.SetActive(User.HasDoubleCashIAP == false);
		goDoubleCashYes.SetActive(User.HasDoubleCashIAP == true);

		goNoEnergyNo.SetActive(User.HasPremiumIAP == false);
		goNoEnergyYes.SetActive(User.HasPremiumIAP == true);

		// The unlock prices fall back to N/A on every refresh and are replaced only when the
		// product list exists. Pack prices persist in the static list across refreshes.
		txt_noads_price.SetText("N/A");
		txt_doublcash_price.SetText("N/A");
		txt_noenergy_price.SetText("N/A");
		if (PluginManager.iap.GetIAPProducts() != null)
		{
			iapPackPrices[1] = PluginManager.iap.GetIAPProduct(eIAP.IapPack0_C).formattedPrice;
			iapPackPrices[2] = PluginManager.iap.GetIAPProduct(eIAP.IapPack1_C).formattedPrice;
			iapPackPrices[3] = PluginManager.iap.GetIAPProduct(eIAP.IapPack2_C).formattedPrice;
			iapPackPrices[4] = PluginManager.iap.GetIAPProduct(eIAP.IapPack3_C).formattedPrice;

			txt_noads_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.NoAds_NC).formattedPrice);
			txt_doublcash_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.DoubleCash_NC).formattedPrice);
			txt_noenergy_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.Premium_NC).formattedPrice);
		}

		for (int i = 0; i < txt_pack_value.Length; ++i)
		{
			txt_pack_value[i].SetText("+$"+Util.FormatCash(iapPackValues[i]));
		}
		for (int i = 0; i < txt_pack_price.Length; ++i)
		{
			txt_pack_price[i].SetText(iapPackPrices[i]);
		}
		btn_facebook.gameObject.SetActive(!User.IsFacebookLiked);
	}

	public
	IEnumerator Show()
	{
		Dictionary<string,string> analPars = new Dictionary<string, string>();
		analPars.Add("Cash", ((User.Cash/1000)*1000).ToString());
		PluginManager.analytics.TrackEvent(eEvent.Opened_Shop, analPars);

		// Base Show runs on the GUI2D instance because this object was just deactivated and its
		// own coroutines would stop.
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000f;
		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	// Unity
	protected override void Update()
	{
		base.Update();

		// taps
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_back)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyNoAds)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyNoAdsIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyDoubleCash)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyDoubleCashIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_buyNoEnergy)
			{
				GUI2D.Instance.StartCoroutine(OnButtonBuyNoEnergyIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_restore)
			{
				GUI2D.Instance.StartCoroutine(OnButtonRestoreIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_facebook)
			{
				GUI2D.Instance.StartCoroutine(OnButtonFacebookIE());
			}
			else
			{
				// Pack buttons are checked only when no fixed button matched. The index i is
				// passed on as the slot, so the order of btn_buyPack must match the slot order.
				for (int i = 0; i < btn_buyPack.Length; ++i)
				{
					if (GUI2D.Instance.tappedObject == btn_buyPack[i])
					{
						GUI2D.Instance.StartCoroutine(OnButtonBuyPackIE(i));
					}
				}
			}
		}
		UpdateScroll();
	}

	/// <summary>
	/// Accepts presses only between 150 pixels above the bottom and 100 pixels below the top
	/// (screen pixels, y upward), so drags on the header and footer do not scroll.
	/// </summary>
	bool IsValidScrollInputPosition()
	{	
		float y = Input.mousePosition.y;
		return y < Screen.height - 100 && y > 150;
	}
	
	void UpdateScroll()
	{
		if (Input.GetMouseButtonDown(0) && IsValidScrollInputPosition())
		{
			if (Input.mousePosition.x < Screen.width)
			{
				isDown = true;
				dragStart = Input.mousePosition;
			}
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			isDown = false;
		}
		
		if (true == isDown)
		{
			// The pointer delta since the last frame is divided by screen width and added as an
			// impulse. A 54-pixel drag on a 1080-wide screen gives 0.05; times 300000 and a 0.016
			// s frame, it adds 240 to scrollSpeed.
			float x = (Input.mousePosition - dragStart).x;
			x /= Screen.width;
			dragStart = Input.mousePosition;
			scrollSpeed += x * 300000 * Time.deltaTime;
		}
		// Damping: each frame removes 5 × deltaTime of the speed, about 8% at 60 fps, so the row
		// coasts to a stop after release.
		scrollSpeed -= scrollSpeed * Time.deltaTime * 5f;
		
		float width = Game.GetScreenWidth() * 0.5f;
		Vector3 pos = cashPackScroller.transform.position;
		
		pos.x += scrollSpeed * Time.deltaTime;
		
		float maxWidth = 1300;
		// The clamp range comes from half the width, w: left = max(-650, -w) and right = min(left
		// - 1300 + 2w, left). With Game.GetScreenWidth() at 800, w = 400 gives a range of -900 to
		// -400. Once the width reaches 1300, both ends are -650 and the row cannot move.
		float left = Mathf.Max(-maxWidth/2f, -width);
		float right = Mathf.Min(left - maxWidth + width * 2f, left);
		pos.x = Mathf.Clamp(pos.x, right, left);
		cashPackScroller.transform.position = pos;
	}
	
	// buttons
	IEnumerator OnButtonBackIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		// The garage lives in scene 1, so from another scene it is reached by loading that scene.
		if (backToMenu == GUI2D.eID.garage && Application.loadedLevel != (int)eScene.main)
			Application.LoadLevel((int)eScene.main);
		else
			GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}

	IEnumerator OnButtonBuyPackIE(int packIdx)
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			// Slot 0 shows a rewarded video, capped by the shared counter under the same rule as
			// ShopFreeGUI: it only increments when an ad is available and lets three through.
			// Slots 1 to 4 start the matching pack purchase; no cash is granted here.
			switch (packIdx)
			{
				case 0:
				{
					SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
					if (Application.internetReachability == NetworkReachability.NotReachable)
					{
						yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
					}
					else if (PluginManager.ads.IsVideoAdAvailable() && numFreeCashVideos++ < 3)
					{
						Game.LastVideoAction = OnVideoCompleted;
						PluginManager.ads.ShowVideoAd();
					}
					else
					{
						yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_novideoad")));
					}
				}
					break;
				case 1:
					PluginManager.iap.PurchaseProduct(eIAP.IapPack0_C);
					break;
				case 2:
					PluginManager.iap.PurchaseProduct(eIAP.IapPack1_C);
					break;
				case 3:
					PluginManager.iap.PurchaseProduct(eIAP.IapPack2_C);
					break;
				case 4:
					PluginManager.iap.PurchaseProduct(eIAP.IapPack3_C);
					break;
			}
		}
	}

	IEnumerator OnButtonBuyNoAdsIE()
	{		
		// An owned unlock returns silently, before the sound and the network check, so taps on a
		// bought item do nothing. The other two unlock handlers use the same guard.
		if (User.HasNoAdsIAP)
		{
			yield break;
		}
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.NoAds_NC);
		}
	}

	IEnumerator OnButtonBuyDoubleCashIE()
	{		
		if (User.HasDoubleCashIAP)
		{
			yield break;
		}
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
		}
	}

	IEnumerator OnButtonBuyNoEnergyIE()
	{		
		if (User.HasPremiumIAP)
		{
			yield break;
		}
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			PluginManager.iap.PurchaseProduct(eIAP.Premium_NC);
		}
	}

	IEnumerator OnButtonRestoreIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			PluginManager.iap.RestorePurchase();
		}
	}

	IEnumerator OnButtonFacebookIE()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
			yield break;
		}
		else
		{
			if (!User.IsFacebookLiked)
			{
				User.IsFacebookLiked = true;
				User.EarnCash(3000);
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
				Game.Instance.OpenFacebookPage();
				RefreshGUI();
			}
		}
	}
}
