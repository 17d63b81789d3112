using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageGUI : GUI_Base
{
	[Space(20)]
	public Transform btn_freeCash;
	public TextMesh lbl_freeCash;

	[Space(20)]
	public GameObject goBuyBike;
	public GameObject goHasBike;
	public GameObject goLockedBike;
	public GameObject goPremiumBike;

	[Space(10)]
	public Transform btn_back;
    public Transform btn_moregames;
    public Transform btn_play;
	public Transform btn_nextBike;
	public Transform btn_prevBike;
	public Transform btn_buyPremium;
	public Transform btn_buyPremiumBike;
	public Transform btn_newGame;
    public Transform btn_facebookLike;

    [Space(10)]
    public Transform btn_buyBike;
	public TextMesh txt_bikePrice;
    [Space(10)]
    public Transform btn_earlyUnlockBike;
    public TextMesh txt_earlyUnlockPrice;
    public TextMesh txt_levelRequired;

    [Space(10)]
    public BikeUpgradeGUI bikeUpgradeGUI;
	public GameObject goScoreBonus;
	public TextMesh txt_scoreBonus;

    [Header("Bike Color")]
    public GameObject goBikeColors;
    public Transform btnBikeColorsToggle;
    public List<Transform> btnBikeColors;
   

    public GameObject podium;
    public Material[] garageMats;

    [Space(10), Header("Cross-promo")]
public GameObject goCrossPromoGCZ;
public GameObject goCrossPromoTurbo;
public Transform btn_crossPromoGCZ_download;
public Transform btn_crossPromoGCZ_close;
public Transform btn_crossPromoTurbo_download;
public Transform btn_crossPromoTurbo_close;

[Space(10), Header("Starter Pack")]
public Transform btnStarterPackShow;
public GameObject goStarterPack;
public Transform btnStarterPackBuy;
public Transform btnStarterPackClose;
public TextMesh txt_starterPackEndTime;
public TextMesh txt_starterPackEndTimeShow;
public TextMesh txt_starterPackPrice;

[Space(10), Header("Weekend Sale")]
public Transform btnWeekendSale;
public GameObject goWeekendSaleBtn;
public GameObject goWeekendSalePopup;
public Transform btnWeekendSaleClose;
public Transform btnWeekendSaleBuy1;
public Transform btnWeekendSaleBuy2;
public TextMesh txt_weekendSaleCash1;
public TextMesh txt_weekendSaleCash2;
public TextMesh txt_weekendSaleSP1;
public TextMesh txt_weekendSaleSP2;
public TextMesh txt_weekendSalePrice1;
public TextMesh txt_weekendSalePrice2;
public TextMesh txt_weekendSaleEnergy1;
public TextMesh txt_weekendSaleEnergy2;
public TextMesh txt_weekendSaleDiscount1;
public TextMesh txt_weekendSaleDiscount2;
public TextMesh txt_weekendSaleRemainingTime;

	string newGameBundleId = string.Empty;

	static Bike selectedBike;
	BikeData bikeData;
	int SelectedBike {
		get {
			if (_selectedBikeIdx < 0) {
				for (int i = 0; i < BikeDatas.datas.Count; i++) {
					if ((int)BikeDatas.datas [i].BikeType == User.SelectedBike) {
						Debug.Log ("SELECT - " + i + " " + User.SelectedBike);
						_selectedBikeIdx = i;
						break;
					}
				}
			}
			return _selectedBikeIdx;
		}
		set {
			_selectedBikeIdx = value;
			if (_selectedBikeIdx >= BikeDatas.datas.Count) {
				_selectedBikeIdx -= BikeDatas.datas.Count;
			}
			if (_selectedBikeIdx < 0) {
				_selectedBikeIdx += BikeDatas.datas.Count;
			}
		}
	}
	public static int _selectedBikeIdx = -1;

	bool FirstLaunch {
		get {
			return PlayerPrefs.GetInt ("FirstLaunch", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt ("FirstLaunch", value ? 1 : 0);
		}
	}

    public void Init()
    {
		Debug.Log ("User.SelectedBike: " + User.SelectedBike.ToString ());
        TopBarGUI.activeGUIID = GUI2D.eID.garage;

		PluginManager.social.Login(eSocialAdapter.GooglePlayServices);

		if (!FirstLaunch) {
			if (PluginManager.ads.HasCachedFullscreenAd (eAdNetwork.Chartboost, "AppLaunch")) {
				PluginManager.ads.ShowFullscreenAd (eAdNetwork.Chartboost, "AppLaunch");
			} else {
				if (PluginManager.ads.HasCachedFullscreenAd (eAdNetwork.Admob)) {
					PluginManager.ads.ShowFullscreenAd (eAdNetwork.Admob);
				}
			}
		}

		BikeDatas.datas.Sort ((BikeData x, BikeData y) => {
			// Premiums at the end
			if (x.Premium != y.Premium) {
				return x.Premium.CompareTo (y.Premium);
			}
			// Greater unlock level closer to the end
			if (x.UnlockLevel != y.UnlockLevel) {
				return x.UnlockLevel > y.UnlockLevel ? 1 : -1;
			}
			// Not owned ones before owned ones
			if (User.IsBikeOwned (x.BikeType) != User.IsBikeOwned (y.BikeType)) {
				return User.IsBikeOwned (x.BikeType) ? 1 : -1;
			}
			// Default: compare enums
			return x.BikeType.CompareTo (y.BikeType);
		});
		_selectedBikeIdx = -1;

		User.SelectedBike = (int)BikeDatas.datas [SelectedBike].BikeType;

		Debug.Log ("User.SelectedBike: " + User.SelectedBike.ToString ());

		RefreshBike ();

		FirstLaunch = false;

		var zzEffect = Camera.main.gameObject.GetComponent<ZZPostEffect> ();
		if (zzEffect != null) {
			zzEffect.enabled = User.Shadows;
		}
		Podiums.Instance.SetHigh (User.Shadows);

		btn_facebookLike.gameObject.SetActive (!User.IsFacebookLiked);
		btn_moregames.gameObject.SetActive (false);
		btn_back.gameObject.SetActive (false);

		btn_newGame.gameObject.SetActive (false);
		
		btnStarterPackShow.gameObject.SetActive (false);

		if (User.PlayCount >= 5 && !User.IsStarterPackActive ()) {
			User.ActivateStarterPack ();
			if (User.IsStarterPackActive ()) {
				goStarterPack.SetActive (true);
			}
		}

		if (User.IsStarterPackActive ()) {
			btnStarterPackShow.gameObject.SetActive (true);
			txt_starterPackEndTimeShow.SetText (string.Format ("offer ends in {0}", User.GetStarterPackOfferDuration ()));
			txt_starterPackEndTime.SetText (string.Format ("offer ends in {0}", User.GetStarterPackOfferDuration ()));
			txt_starterPackPrice.SetText (User.GetStarterPackPriceString ());
		}
		goWeekendSaleBtn.SetActive (false);
		goWeekendSalePopup.SetActive (false);

		var weekendSaleEnabled = User.WeekendOffer_IsEnabled ();
		goWeekendSaleBtn.SetActive (weekendSaleEnabled);
		txt_weekendSaleCash1.SetText ("$" + Util.FormatCash (User.WeekendOffer_GetOffer1Cash ()));
		txt_weekendSaleCash2.SetText ("$" + Util.FormatCash (User.WeekendOffer_GetOffer2Cash ()));

		txt_weekendSaleSP1.SetText (User.WeekendOffer_GetOffer1SP () + "");
		txt_weekendSaleSP2.SetText (User.WeekendOffer_GetOffer2SP () + "");

		txt_weekendSaleEnergy1.SetText (User.WeekendOffer_GetOffer1Energy () + "");
		txt_weekendSaleEnergy2.SetText (User.WeekendOffer_GetOffer2Energy () + "");

		txt_weekendSaleDiscount1.SetText (User.WeekendOffer_GetOffer1Discount () + "% VALUE");
		txt_weekendSaleDiscount2.SetText (User.WeekendOffer_GetOffer2Discount () + "% VALUE");

		txt_weekendSaleRemainingTime.SetText (User.WeekendOffer_GetRemainingTimeStr ());

		if (PluginManager.iap != null) {
			if (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer1_C) != null) {
				txt_weekendSalePrice1.SetText (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer1_C).formattedPrice);
			}
			if (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer2_C) != null) {
				txt_weekendSalePrice2.SetText (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer2_C).formattedPrice);
			}
		}

		goCrossPromoGCZ.SetActive(false);
		goCrossPromoTurbo.SetActive(false);
		GUI2D.Instance.InitCrossPromo();
		OnCrossPromoArrived();
		btn_moregames.gameObject.SetActive (GUI2D.crossPromoGameID != 0);

		// Try to show weekend sale
		if (Random.value < 0.15f) {
			if (!goCrossPromoGCZ.activeSelf && !goCrossPromoTurbo.activeSelf && goWeekendSaleBtn.activeSelf && !goStarterPack.activeSelf) {
				goWeekendSalePopup.SetActive (true);
				SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_PopUp);
			}
		}
	}

	public void OnCrossPromoArrived ()
	{
		btn_moregames.gameObject.SetActive (GUI2D.crossPromoGameID != 0);
		if (!goStarterPack.activeSelf && !goWeekendSalePopup.activeSelf && GUI2D.crossPromoGameID != 0 && (Random.value < 0.33f)) {
			ShowCurrentCrossPromoPopup ();
		}
	}

	void ShowCurrentCrossPromoPopup ()
	{
		if (goWeekendSalePopup.activeSelf)
			return;

		if (goStarterPack.activeSelf)
			return;

		switch (GUI2D.crossPromoGameID) {
		case 1:
			goCrossPromoGCZ.SetActive (true);
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_PopUp);
			PluginManager.analytics.TrackEvent (eEvent.CrossPromo_GCZ_shown, false);
			break;
		case 2:
			goCrossPromoTurbo.SetActive (true);
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_PopUp);
			PluginManager.analytics.TrackEvent (eEvent.CrossPromo_Turbo_shown, false);
			break;
		}
	}

	public void OnProductsArrived ()
	{
		if (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer1_C) != null) {
			txt_weekendSalePrice1.SetText (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer1_C).formattedPrice);
		}
		if (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer2_C) != null) {
			txt_weekendSalePrice2.SetText (PluginManager.iap.GetIAPProduct (eIAP.SpecialOffer2_C).formattedPrice);
		}
		txt_starterPackPrice.SetText (User.GetStarterPackPriceString ());
	}

	public void OnWeekendOfferPurchased ()
	{
		goWeekendSaleBtn.SetActive (false);
		goWeekendSalePopup.SetActive (false);
	}

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (!User.IsITCRewarded && Game.IsAppInstalled("com.dorlevio.itc"))
            {
                User.EarnCash(10000);
                User.IsITCRewarded = true;
            }

            if (!User.IsSequenceRewarded && Game.IsAppInstalled("com.dorlevio.sequence"))
            {
                User.EarnCash(10000);
                User.IsSequenceRewarded = true;
            }
        }
    }

    public void RefreshNewGame()
	{
	}

	public IEnumerator Show()
	{
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000.0f;
		OnEscapePressed = new Game.dOnIEnumerator(OnButtonBackIE);

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	void RefreshBike()
	{
		if (selectedBike != null)
			Destroy (selectedBike.gameObject);

		selectedBike = Instantiate(Resources.Load<Bike>(BikeDatas.datas[SelectedBike].PrefabName));
		selectedBike.transform.position = Vector3.zero;
		selectedBike.transform.rotation = Quaternion.Euler(0, 0, 0);

		bikeData = BikeDatas.datas [SelectedBike];

		foreach (var m in garageMats)
		{
			m.SetColor("_Color", BikeDatas.bikeColors[selectedBike.GetColor()]);
		}

		RefreshGUI();
		Resources.UnloadUnusedAssets();
	}

	void RefreshGUI()
	{
		var bike_owned = User.IsBikeOwned(bikeData.BikeType);
        bool bike_unlocked = User.IsBikeUnlocked(bikeData.BikeType);

		var bike_premium = bikeData.Premium;

		goPremiumBike.SetActive(bike_premium && !User.HasPremiumIAP);

		goHasBike.SetActive(bike_owned);
		goBuyBike.SetActive(!bike_owned && bike_unlocked && (!bike_premium || User.HasPremiumIAP));
		goLockedBike.SetActive(!bike_owned && !bike_unlocked && !bike_premium);

		goBikeColors.SetActive(bike_owned);
        btnBikeColorsToggle.gameObject.SetActive(bike_owned);
		btn_buyPremium.gameObject.SetActive(!User.HasPremiumIAP);

		txt_bikePrice.SetText("$" + Util.FormatCash(User.GetBikePrice(bikeData.BikeType)));
        txt_earlyUnlockPrice.SetText("$" + Util.FormatCash(User.GetBikePrice(bikeData.BikeType, true)));
		txt_levelRequired.SetText((bikeData.UnlockLevel + 1) + "");
		goScoreBonus.SetActive(bikeData.ScoreMultiplier > 1.0f);//if the multiplier is exactly 100% nothing will shows up
		txt_scoreBonus.SetText(Mathf.RoundToInt((bikeData.ScoreMultiplier - 1.0f) * 100f) + "%");

		bikeUpgradeGUI.RefreshGUI(bikeData);
        int currentColor = selectedBike.GetColor();
        

        for (int i = 0, max = Mathf.Max(BikeDatas.bikeColors.Count, btnBikeColors.Count); i < max; i++)
        {
            if (i == btnBikeColors.Count)
            {
                var newBtn = Instantiate(btnBikeColors[0]);
                newBtn.parent = goBikeColors.transform;
                btnBikeColors.Add(newBtn);
            }
            if (i < BikeDatas.bikeColors.Count)
            {
                btnBikeColors[i].gameObject.SetActive(true);
                btnBikeColors[i].Find("color").GetComponent<MeshRenderer>().material.color = BikeDatas.bikeColors[i];
            }
            else
            {
                btnBikeColors[i].gameObject.SetActive(false);
            }
            btnBikeColors[i].Find("active").gameObject.SetActive(i == currentColor);
        }

        Vector3 p = btnBikeColors[0].localPosition;
        var distance = 90f * Game.GetScreenAspectScale(true);
        for (int i = 0; i < btnBikeColors.Count; i++)
        {
            p.x = -btnBikeColors.Count * distance * 0.5f + distance * 0.5f + i * distance;
            p.y = 300f;
            btnBikeColors[i].localPosition = p;
        }
        btn_facebookLike.gameObject.SetActive(!User.IsFacebookLiked);
    }

	protected override void Update()
	{
		base.Update();

		if (GUI2D.Instance.tappedObject != null) {
			for (int i = 0; i < btnBikeColors.Count; i++) {
				if (GUI2D.Instance.tappedObject == btnBikeColors[i]) {
					selectedBike.SetColor (i);
					foreach (var m in garageMats) {
						m.SetColor ("_Color", BikeDatas.bikeColors [i]);
					}
					for (int j = 0; j < btnBikeColors.Count; j++) {
						btnBikeColors [j].Find ("active").gameObject.SetActive (i == j);
					}
					return;
				}
			}
            if (GUI2D.Instance.tappedObject == btnBikeColorsToggle)
            {
                ToggleBikeColors();
                return;
            }

            StartCoroutine(HideBikeColors());
            if (GUI2D.Instance.tappedObject == btn_freeCash)
			{
                GUI2D.Instance.StartCoroutine(OnButtonFreeCashIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_play)
            {
                GUI2D.Instance.StartCoroutine(OnButtonPlayIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_back)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBackIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_moregames)
            {
                GUI2D.Instance.StartCoroutine(OnMoreGamesIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_buyPremium || GUI2D.Instance.tappedObject == btn_buyPremiumBike)
            {
                OnButtonBuyPremium();
            }
            else if (GUI2D.Instance.tappedObject == btn_buyBike)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBuyIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_newGame)
            {
                OnButtonNewGame();
            }
            else if (GUI2D.Instance.tappedObject == btn_earlyUnlockBike)
            {
                GUI2D.Instance.StartCoroutine(OnButtonUnlockIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_nextBike)
            {
                OnButtonNextBike();
            }
            else if (GUI2D.Instance.tappedObject == btn_prevBike)
            {
                OnButtonPreviousBike();
            }
            else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Speed)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeSpeedIE());
            }
            else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Handling)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeHandlingIE());
            }
            else if (GUI2D.Instance.tappedObject == bikeUpgradeGUI.btn_upgradeBike_Fuel)
            {
                GUI2D.Instance.StartCoroutine(OnButtonBuyUpgradeFuelIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_facebookLike)
            {
                GUI2D.Instance.StartCoroutine(OnButtonFacebookLikeIE());
            }
            else if (GUI2D.Instance.tappedObject == btn_crossPromoGCZ_close)
            {
                goCrossPromoGCZ.SetActive(false);
            }
            else if (GUI2D.Instance.tappedObject == btn_crossPromoTurbo_close)
            {
                goCrossPromoTurbo.SetActive(false);
            }
            else if (GUI2D.Instance.tappedObject == btn_crossPromoGCZ_download)
            {
                User.IsGCZRewarded = true;
                PluginManager.analytics.TrackEvent(eEvent.CrossPromo_GCZ_clicked, false);

                Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorlevio.gcz");
            }
            else if (GUI2D.Instance.tappedObject == btn_crossPromoTurbo_download)
            {
                Dictionary<string, string> analPars = new Dictionary<string, string>
                {
                    {"Platform", "android"},
                };
                if (GUI2D.isSamsungDevice)
                {
                    analPars.Add("isSamsungDevice", GUI2D.isSamsungDevice.ToString());
                }

                PluginManager.analytics.TrackEvent(eEvent.CrossPromo_Turbo_clicked, analPars, false);

                if (GUI2D.isSamsungDevice)
                {
                    Application.OpenURL("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_SAMSUNG_CAMPAIGN_ID&network_id=3317&site_id=1");
                }
                else
                {
                    Application.OpenURL("https://control.kochava.com/v1/cpi/click?campaign_id=YOUR_CAMPAIGN_ID&network_id=8304&site_id=1");
                }
            }
            else if (GUI2D.Instance.tappedObject == btnStarterPackShow)
            {
                goStarterPack.SetActive(true);
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
            else if (GUI2D.Instance.tappedObject == btnStarterPackClose)
            {
                goStarterPack.SetActive(false);
            }
            else if (GUI2D.Instance.tappedObject == btnStarterPackBuy)
            {
                goStarterPack.SetActive(false);
                PluginManager.iap.PurchaseProduct(eIAP.StarterPack_C);
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
            else if (GUI2D.Instance.tappedObject == btnWeekendSale)
            {
                goWeekendSalePopup.SetActive(true);
            }
            else if (GUI2D.Instance.tappedObject == btnWeekendSaleBuy1)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                PluginManager.iap.PurchaseProduct(eIAP.SpecialOffer1_C);
                goWeekendSalePopup.SetActive(false);
            }
            else if (GUI2D.Instance.tappedObject == btnWeekendSaleBuy2)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                PluginManager.iap.PurchaseProduct(eIAP.SpecialOffer2_C);
                goWeekendSalePopup.SetActive(false);
            }
            else if (GUI2D.Instance.tappedObject == btnWeekendSaleClose)
            {
                goWeekendSalePopup.SetActive(false);
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
            }
        }
	}

	IEnumerator OnButtonFreeCashIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI (1, Localization.Localize ("POPUP_checkinternet")));
		}
		else
		{
			if (PluginManager.ads.IsVideoAdAvailable ()) {
				Game.LastVideoAction = this.OnVideoCompleted;
				PluginManager.ads.ShowVideoAd ();
			} else {
				yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI (1, Localization.Localize ("POPUP_novideoad")));
			}
		}
	}

	IEnumerator OnVideoCompleted()
	{
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        PluginManager.analytics.TrackEvent(eEvent.VideoWatched_FreeCash, analPars, false);
        
        User.EarnCash (User.GetRewardedVideoReward());
        yield break;
	}

	IEnumerator OnButtonPlayIE()
	{
		if (!User.IsBikeOwned((eBike)User.SelectedBike)) {
			yield break;
		}
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		GUI2D.Instance.HandleNavigationNext(this);
	}

	IEnumerator OnButtonBackIE()
	{
        yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
            Localization.Localize("POPUP_quit_title"), 
            Localization.Localize("BUTTON_yes"), 
            Localization.Localize("BUTTON_no"),
            delegate ()
            {
                #if UNITY_EDITOR
			        UnityEditor.EditorApplication.isPlaying = false;
                #else
                    Application.Quit();
                #endif
            },
            null));
    }

    IEnumerator OnMoreGamesIE()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
        ShowCurrentCrossPromoPopup();
        yield return 0;
    }

    void OnButtonBuyPremium()
    {
		if (PluginManager.iap == null) {
			GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
		} else {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
			GUI2D.Instance.CloseGUI (this);
			GUI2D.Instance.OpenGUI (GUI2D.eID.buypremium, GUI2D.eID.none, GUI2D.eID.none);
		}
    }

    void OnButtonNextBike()
	{              
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		SelectedBike = SelectedBike + 1;
		Debug.Log (SelectedBike);
		User.SelectedBike = (int)BikeDatas.datas [SelectedBike].BikeType;
        RefreshBike();
    }

    void OnButtonPreviousBike()
	{              
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		SelectedBike = SelectedBike - 1;
		User.SelectedBike = (int)BikeDatas.datas [SelectedBike].BikeType;
        RefreshBike();
    }

    IEnumerator OnButtonUnlockIE()
	{
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_earlyUnlockBike);

        bool success = User.PurchaseBike((eBike)User.SelectedBike, true);
		if (success)
		{
            Dictionary<string, string> analPars = new Dictionary<string, string>
            {
                { "EarlyUnlock", "true"},
                { "BikeID",  User.SelectedBike+""},
                { "UserLevel", User.MissionLevel+""}
            };
            PluginManager.analytics.TrackEvent(eEvent.BuyBike, analPars, false);

            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            RefreshGUI();
            yield return GUI2D.Instance.StartCoroutine(GarageCamera.Instance.OnBikePurchased());
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowMotorShareGUI(bikeData.PicLink));
		}
		else
		{
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
                Localization.Localize("POPUP_not_enough_money"),
                Localization.Localize("BUTTON_yes"),
                Localization.Localize("BUTTON_no"),
                delegate()
                {
                    GUI2D.Instance.CloseGUI(this);
                    GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
                },
                null));
        }
    }

	void OnButtonNewGame()
	{
		Debug.Log ("OnButtonNewGame");
		btn_newGame.gameObject.SetActive (false);
        
		if (newGameBundleId != string.Empty)
		{
            string appURL = "https://play.google.com/store/apps/details?id=" + newGameBundleId;
            Application.OpenURL(appURL);
        }
	}

	IEnumerator OnButtonBuyIE()
	{
        GUI2D.Instance.PlayFX_YellowButtonShine(btn_buyBike);

        bool success = User.PurchaseBike((eBike)User.SelectedBike, false);
		if (success)
		{
            Dictionary<string, string> analPars = new Dictionary<string, string>
            {
                {"EarlyUnlock", "false"}
            };
            PluginManager.analytics.TrackEvent(eEvent.BuyBike, analPars, false);

            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            RefreshGUI();

            yield return GUI2D.Instance.StartCoroutine(GarageCamera.Instance.OnBikePurchased());
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowMotorShareGUI(bikeData.PicLink));
		}
		else
		{
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
                Localization.Localize("POPUP_not_enough_money"),
                Localization.Localize("BUTTON_yes"),
                Localization.Localize("BUTTON_no"),
                delegate()
                {
                    GUI2D.Instance.CloseGUI(this);
                    GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
                },
                null));
        }
    }

    private void SendUpgradeAnalytics()
    {
        BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
        Dictionary<string, string> analPars = new Dictionary<string, string>
        {
            {"Bike", data.Name},
            {"Speed", User.GetBikeLevel(data.BikeType, eUpgrade.speed).ToString()},
            {"Handling", User.GetBikeLevel(data.BikeType, eUpgrade.handling).ToString()},
            {"Brake", User.GetBikeLevel(data.BikeType, eUpgrade.brake).ToString()},
            {"Screen", "Garage"}
        };

        PluginManager.analytics.TrackEvent(eEvent.UpgradeBike, analPars, false);
    }

    IEnumerator OnButtonBuyUpgradeSpeedIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Speed);

    	bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) + 1, eUpgrade.speed);
		if (success)
		{
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
		}
		else
		{
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
                Localization.Localize("POPUP_not_enough_money"),
                Localization.Localize("BUTTON_yes"),
                Localization.Localize("BUTTON_no"),
                delegate()
                {
                    GUI2D.Instance.CloseGUI(this);
                    GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
                },
                null));
        }
	}

    IEnumerator OnButtonBuyUpgradeHandlingIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Handling);

        bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) + 1, eUpgrade.handling);
		if (success)
		{
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
        }
		else
		{
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
                Localization.Localize("POPUP_not_enough_money"),
                Localization.Localize("BUTTON_yes"),
                Localization.Localize("BUTTON_no"),
                delegate()
                {
                    GUI2D.Instance.CloseGUI(this);
                    GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
                },
                null));
        }
	}

    IEnumerator OnButtonBuyUpgradeFuelIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Fuel);

        bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) + 1, eUpgrade.brake);
		if (success)
		{
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && 
                User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
		}
		else
		{
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(
                Localization.Localize("POPUP_not_enough_money"),
                Localization.Localize("BUTTON_yes"),
                Localization.Localize("BUTTON_no"),
                delegate()
                {
                    GUI2D.Instance.CloseGUI(this);
                    GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage, GUI2D.eID.none);
                },
                null));
        }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

    void ToggleBikeColors()
    {
        if (isBikeColorsVisible)
            StartCoroutine(HideBikeColors());
        else
            StartCoroutine(ShowBikeColors());
    }

    bool isBikeColorsVisible;
    IEnumerator ShowBikeColors()
    {
        if (isBikeColorsVisible)
            yield break;

        isBikeColorsVisible = true;

        Vector3 p = goBikeColors.transform.localPosition;
        float t = 0;
        while (t < 1.5f)
        {
            t += Time.deltaTime * 4f;
            for (int i = 0; i < btnBikeColors.Count; i++)
            {
                p = btnBikeColors[i].localPosition;
                p.y = Util.Sinerp(400f, 0f, Mathf.Clamp01(t + 0.05f * (btnBikeColors.Count - i)));

                btnBikeColors[i].localPosition = p;
            }

            yield return 0;
        }
    }

    IEnumerator HideBikeColors()
    {
        if (!isBikeColorsVisible)
            yield break;

        isBikeColorsVisible = false;

        Vector3 p = goBikeColors.transform.localPosition;
        float t = 0;
        while (t < 1.5f)
        {
            t += Time.deltaTime * 4f;
            for (int i = 0; i < btnBikeColors.Count; i++)
            {
                p = btnBikeColors[i].localPosition;
                p.y = Util.Sinerp(400f, 0f, 1 - Mathf.Clamp01(t - 0.05f * i));

                btnBikeColors[i].localPosition = p;
            }

            yield return 0;
        }
    }

    IEnumerator OnButtonFacebookLikeIE()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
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
