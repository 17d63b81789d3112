/*
 * Runs the end-of-run results screen. Init reads GameLogic.Instance.resultData, fills the score,
 * distance and cash texts, and submits leaderboards and achievements. It then starts at most one
 * follow-up: a rate prompt, a remove-ads prompt, a new-bike popup or a fullscreen ad. Update polls
 * GUI2D.Instance.tappedObject every frame and starts the matching button coroutine on
 * GUI2D.Instance. The static isCashDoubled flag links OnVideoCompleted with later Init calls, and
 * upgrade purchases redraw the panel through RefreshGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultsGUI : GUI_Base
{
	[Space(20)]
	public Transform btn_back;
	public Transform btn_play;
	public Transform btn_facebook;
	public Transform btn_doubleCashIAP;
	public Transform btn_doubleCash;
	[Space(10)]
	public TextMesh txt_score;
	public TextMesh txt_distance;
	public TextMesh txt_cash;
	public TextMesh txt_doublcash;
	public TextMesh txt_score_best;
	public TextMesh txt_distance_best;
	public TextMesh txt_doublcash_price;
	[Space(10)]
	public GameObject go_best_distance;
	public GameObject go_best_score;
	[Space(10)] 
	public BikeUpgradeGUI bikeUpgradeGUI;
	[Space(10)] 
	public GameObject bikeUpgradeTutorial;
	public Transform btnBikeUpgradeTutorial;
	public Transform[] upgradeTutorialIcons;

	private int score;
	private int distance;
	private int cash;
	/// <summary>
	/// Static, so it keeps counting across results screens. It counts only the times the ad gate in
	/// Init passed, and its parity picks how the ad is requested.
	/// </summary>
	public static int adcount;

	/// <summary>
	/// Static, so it survives scene loads. OnVideoCompleted sets it; Init then shows the doubled
	/// cash and keeps the video button hidden.
	/// </summary>
	public static bool isCashDoubled = false;

	private void Awake()
	{
		// Marks the results screen as the active GUI for the top bar as soon as the object wakes,
		// before Init runs.
		TopBarGUI.activeGUIID = GUI2D.eID.results;
	}

	/// <summary>
	/// Set when the upgrade tutorial overlay is dismissed, so the next restart tap leaves the
	/// screen instead of showing the tutorial again.
	/// </summary>
	private bool hadUpgradeTutorial = false;
	
	public void Init()
	{
        bikeUpgradeTutorial.SetActive(false);
        // With no result data there is nothing to show, so it returns to the main scene before any
        // text or button is touched.
        if (GameLogic.Instance == null || GameLogic.Instance.resultData == null)
        {
            Application.LoadLevel((int)eScene.main);
            return;
        }

		score = GameLogic.Instance.resultData.score;
		distance = GameLogic.Instance.resultData.distance;
		cash = GameLogic.Instance.resultData.cash;
		// The best markers show when this run equals the stored best, so a run that ties an
		// earlier best also shows them.
		bool isBestDistance = distance == User.BestDistance;
		bool isBestScore = score == User.BestScore;
		go_best_distance.SetActive(isBestDistance);
		go_best_score.SetActive(isBestScore);

        // The value is divided by 1000 and printed with one decimal, for example 12345 gives "12.3
        // km".
        txt_distance.SetText((distance / 1000f).ToString("F1") + " km");
		txt_score.SetText(Util.FormatCash(score));
		// The doubled branch only changes what is shown; for example, cash 150 displays as $300.
		if(isCashDoubled)
			txt_cash.SetText("$" + Util.FormatCash (cash * 2));
		else
			txt_cash.SetText("$" + Util.FormatCash (cash));
		txt_distance_best.SetText((User.BestDistance / 1000f).ToString("F1") + " km");
		txt_score_best.SetText(Util.FormatCash(User.BestScore));

        // Offline the video button is always hidden; online it is shown only while cash has not
        // been doubled yet.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            btn_doubleCash.gameObject.SetActive(false);
        }
        else
        {
            btn_doubleCash.gameObject.SetActive(!isCashDoubled);
        }

        // Init doubl cash Price.
        if (PluginManager.iap.GetIAPProducts() != null)
        {
            // The price is read from the DoubleCash_NC product. "N/A" is shown when the product
            // list is null.
            txt_doublcash_price.SetText(PluginManager.iap.GetIAPProduct(eIAP.DoubleCash_NC).formattedPrice);
        }
        else
        {
            txt_doublcash_price.SetText("N/A");
        }

		RefreshGUI();

		// Reverse mode goes to the two-way boards, and every mode other than OneWay and Reverse
		// goes to the police boards.
		if (User.GameMode == eGameMode.OneWay)
		{
			PluginManager.social.SubmitScore(eLeaderboard.OneWayScore, score);
			PluginManager.social.SubmitScore(eLeaderboard.OneWayDistance, distance);
		}
        else if (User.GameMode == eGameMode.Reverse)
        {
            PluginManager.social.SubmitScore(eLeaderboard.TwoWayScore, score);
            PluginManager.social.SubmitScore(eLeaderboard.TwoWayDistance, distance);
        }
		else
        {
            PluginManager.social.SubmitScore(eLeaderboard.PoliceScore, score);
            PluginManager.social.SubmitScore(eLeaderboard.PoliceDistance, distance);
        }

        // The three thresholds are checked on their own, so a score of 30000 reports the first two
        // achievements.
        if (score >= 5000)
        {
            PluginManager.social.ReportAchievement(eAchievement.Reach1000Score, 100.0f);
        }

        if (score >= 25000)
        {
            PluginManager.social.ReportAchievement(eAchievement.Reach3000Score, 100.0f);
        }

        if (score >= 100000)
        {
            PluginManager.social.ReportAchievement(eAchievement.Reach9000Score, 100.0f);
        }

        Debug.Log("results0");
        // The rate prompt fires on plays 7, 17, 27 and so on until the user rates. Yes marks the
        // user as rated and opens the review. The return skips the remove-ads prompt, the new-bike
        // popup and the ad for this visit.
        if (!User.IsRated && (User.PlayCount % 10) == 7)
        {
            Debug.Log("results1");
            StartCoroutine(GUI2D.Instance.ShowYesNoGUI(Localization.Localize("POPUP_rate"), Localization.Localize("BUTTON_yes"), Localization.Localize("BUTTON_no"), delegate()
                {
                    User.IsRated = true;
                    PluginManager.core.ReviewNow();
                }, null));
            return;
        }

        // Ask for IAP Remove Ads here.
        if ((User.PlayCount == 11) && !User.HasNoAdsIAP)
        {
            // Reached only when PlayCount is exactly 11 and no no-ads purchase exists. The yes
            // handler checks connectivity before buying, and the return again skips the new-bike
            // popup and the ad.
            Debug.Log("results2");
            StartCoroutine(GUI2D.Instance.ShowYesNoGUI(Localization.Localize("POPUP_remove_ads"), Localization.Localize("BUTTON_yes"), Localization.Localize("BUTTON_no"), delegate()
            {
                // Check internet first.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
                }
                else
                {
                    PluginManager.iap.PurchaseProduct(eIAP.NoAds_NC);
                }
            }, null));
            return;
        }

        // A new-bike popup takes the place of the fullscreen ad for this visit.
        if (ShowNewBikeGUI())
        {
            Debug.Log("results4");
        }
		else
		{
            Debug.Log("results5");
            // The counter is incremented before the test, so values 1, 6, 11 and so on skip the
            // ad. For example, counts 2 to 5 pass. No ad is shown for the first three plays.
            if ((++GameLogic.PossibleAdCount % 5) != 1 && User.PlayCount > 3)
			{
				++adcount;
                // On even counts Chartboost is used if it has a cached ad, and the default network
                // is used otherwise; odd counts always use the default.
                if (adcount % 2 == 0)
                {
                    if (PluginManager.ads.HasCachedFullscreenAd(eAdNetwork.Chartboost))
                    {
                        PluginManager.ads.ShowFullscreenAd(eAdNetwork.Chartboost);
                    }
                    else
                    {
                        PluginManager.ads.ShowFullscreenAd();
                    }
                }
                else
                {
                    PluginManager.ads.ShowFullscreenAd();
                }
            }

		}
	}

	/// <summary>
	/// Scans every bike in BikeDatas.datas, and the last entry that the mission level has unlocked
	/// wins. A premium bike counts only with the premium purchase. That bike's price is used. Each
	/// popup is remembered in PlayerPrefs under a key made from a prefix plus the bike name, so it
	/// appears at most once per bike. Returns true when a popup coroutine was started.
	/// </summary>
	private bool ShowNewBikeGUI()
	{
		Debug.Log("Show New Bike GUI");

		eBike new_bike = eBike.Scooter;  // hack to prevent new_bike being uninitialized below

		int price = 0;
		foreach (BikeData item in BikeDatas.datas)
		{
			if (item.UnlockLevel <= User.MissionLevel)
			{
				if (!item.Premium || User.HasPremiumIAP)
				{
					new_bike = item.BikeType;
					price = item.Price;
					Debug.Log("New Bike:" + new_bike);
				}
			}
		}

		// if bike not owned but can be bought, show buy popup
		if (PlayerPrefs.GetInt("CanBuyBike" + new_bike, 0) == 0 &&
			!User.IsBikeOwned(new_bike) &&
			price <= User.Cash)
		{
			// The flag is written before the popup starts, so later results screens won't offer
			// this bike again.
			PlayerPrefs.SetInt("CanBuyBike" + new_bike, 1);
			StartCoroutine(GUI2D.Instance.ShowNewBikeGUI(new_bike, Localization.Localize("MISSIONLEVEL_new_bike_buy")));
			return true;
		}
		// if it wasn't shown while being owned, show feature unlock popup
		else if (PlayerPrefs.GetInt("UnlockedBike" + new_bike, 0) == 0 && 
				 !User.IsBikeOwned(new_bike))
		{
			// Reached for an unowned bike when it is too expensive or its buy popup was already
			// shown. It shows the unlock message once instead.
			PlayerPrefs.SetInt("UnlockedBike" + new_bike, 1);
			StartCoroutine(GUI2D.Instance.ShowNewBikeGUI(new_bike, Localization.Localize("MISSIONLEVEL_new_bike")));
			return true;
		}
		return false;
	}

	private bool ShowMultiplayerGUI()
	{
		if (User.MissionLevel == 4 && PlayerPrefs.GetInt("UnlockedMulti", 0) == 0)
		{
			PlayerPrefs.SetInt("UnlockedMulti", 1);
			StartCoroutine(GUI2D.Instance.ShowMultiplayerUnlockedGUI());
			return true;
		}
		return false;
	}

    /// <summary>
    /// Both optional buttons are always hidden here. The upgrade panel is redrawn for the selected
    /// bike, which keeps it current after each successful purchase.
    /// </summary>
    public void RefreshGUI()
    {
        btn_doubleCashIAP.gameObject.SetActive(false);
        btn_facebook.gameObject.SetActive(false);

        BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
        bikeUpgradeGUI.RefreshGUI(data);
    }

	private IEnumerator PlayBestDistanceDelayed()
	{
		yield return new WaitForSeconds(3);
		go_best_distance.GetComponent<Animation>().Play();
	}

	private IEnumerator PlayBestScoreDelayed()
	{
		yield return new WaitForSeconds(3);
		go_best_score.GetComponent<Animation>().Play();
	}

	/// <summary>
	/// The object is deactivated and moved 10000 units down before base.Show runs. Escape behaves
	/// like the back button, returning to the main scene.
	/// </summary>
	public IEnumerator Show()
	{
        gameObject.SetActive(false);
		transform.position = Vector3.down * 10000.0f;
		OnEscapePressed = OnButtonGarageIE;
        yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	protected override void Update()
	{
		base.Update();

		// Only one tapped object is handled per frame. The coroutines run on GUI2D.Instance rather
		// than on this object.
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_play)
			{
				GUI2D.Instance.StartCoroutine(OnButtonRestartIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_back)
			{
				GUI2D.Instance.StartCoroutine(OnButtonGarageIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_doubleCashIAP)
			{
				GUI2D.Instance.StartCoroutine(OnButtonDoubleCashIAPIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_doubleCash)
			{
				GUI2D.Instance.StartCoroutine(OnButtonDoubleCashIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_facebook)
			{
				GUI2D.Instance.StartCoroutine(OnButtonFacebookIE());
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
            else if (GUI2D.Instance.tappedObject == btnBikeUpgradeTutorial)
            {
                GUI2D.Instance.PlayFX_YellowButtonShine(btnBikeUpgradeTutorial);
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                bikeUpgradeTutorial.SetActive(false);
                hadUpgradeTutorial = true;
            }
		}

		if (bikeUpgradeTutorial.activeSelf)
		{
			foreach (Transform
				t in upgradeTutorialIcons)
			{
				Vector3
					pos = t.position;
				// Each icon bobs around y = -150, ranging from -170 to -130. The phase is
				// Time.time * 3 radians.
				pos.y = -150.0f + Mathf.Sin(Time.time * 3.0f) * 20.0f;
				t.position = pos;
			}
		}
	}

	private IEnumerator OnButtonRestartIE()
	{
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		// On the first play the first restart tap opens the tutorial overlay instead. Dismissing
		// it sets hadUpgradeTutorial, so the next tap proceeds.
		if (User.PlayCount == 1 && !hadUpgradeTutorial)
		{
			bikeUpgradeTutorial.SetActive(true);
		}
		else
		{
			GUI2D.Instance.HideTopBarGUI();
			// Inside the main scene the GUI navigation moves on from this screen; from any other
			// scene the main scene is loaded.
			if (Application.loadedLevel == (int)eScene.main)
			{
				GUI2D.Instance.HandleNavigationNext(this);
			}
			else
			{
				Application.LoadLevel((int)eScene.main);
			}
		}
		yield break;
	}

	private IEnumerator OnButtonGarageIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		// It waits until CloseAll(true) finishes before loading the main scene.
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseAll(true));
		Application.LoadLevel((int)eScene.main);
	}

	private IEnumerator OnButtonDoubleCashIAPIE()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
        }
        else
        {
            PluginManager.iap.PurchaseProduct(eIAP.DoubleCash_NC);
        }
		yield break;
	}

    private IEnumerator OnButtonDoubleCashIE()
    {
        if (PluginManager.ads.IsVideoAdAvailable())
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            // OnVideoCompleted is stored as Game.LastVideoAction to run after the video. The
            // button is hidden after either branch, so there is one try per visit.
            Game.LastVideoAction = new Game.dOnIEnumerator(OnVideoCompleted);
            PluginManager.ads.ShowVideoAd();
        }
        else
        {
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_novideoad")));
        }

        btn_doubleCash.gameObject.SetActive(false);
    }

	private IEnumerator OnButtonFacebookIE()
	{
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(1, Localization.Localize("POPUP_checkinternet")));
        }
        else
        {

            // IsFacebookLiked is set before the 3000 cash is paid, so the reward is paid once.
            // Online, the button is hidden whether or not the reward was paid.
            if (!User.IsFacebookLiked)
            {
                User.IsFacebookLiked = true;
                User.EarnCash(3000);
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                Game.Instance.OpenFacebookPage();
            }
            btn_facebook.gameObject.SetActive(false);
        }
		yield break;
	}

    private void SendUpgradeAnalytics()
    {
        // The event sends the bike name, its speed, handling and brake levels, and the screen
        // name.
        BikeData data = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        analPars.Add("Bike", data.Name);
        analPars.Add("Speed", User.GetBikeLevel(data.BikeType, eUpgrade.speed).ToString());
        analPars.Add("Handling", User.GetBikeLevel(data.BikeType, eUpgrade.handling).ToString());
        analPars.Add("Brake", User.GetBikeLevel(data.BikeType, eUpgrade.brake).ToString());
        analPars.Add("Screen", "Results");
        PluginManager.analytics.TrackEvent(eEvent.UpgradeBike, analPars, false);
    }

    private IEnumerator OnButtonBuyUpgradeSpeedIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Speed);
        // Buys the next speed level for the selected bike. The max achievement is reported only
        // when speed, handling and brake are all at MAX_UPGRADE.
        bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) + 1, eUpgrade.speed);
        if (success)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100.0f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100.0f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
        }
        else
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

            // If the player can't afford it, yes closes this screen and opens the shop, passing
            // garage as the second screen id.
            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(Localization.Localize("POPUP_not_enough_money"), Localization.Localize("BUTTON_yes"), Localization.Localize("BUTTON_no"), delegate()
            {
                GUI2D.Instance.CloseGUI(this);
                GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage);
            }, null));
        }

    }

    private IEnumerator OnButtonBuyUpgradeHandlingIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Handling);
        // Follows the same buy, achievement, analytics and refresh flow as the speed upgrade, here
        // for handling.
        bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) + 1, eUpgrade.handling);
        if (success)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100.0f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100.0f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
        }
        else
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(Localization.Localize("POPUP_not_enough_money"), Localization.Localize("BUTTON_yes"), Localization.Localize("BUTTON_no"), delegate()
            {
                GUI2D.Instance.CloseGUI(this);
                GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage);
            }, null));
        }
    }

    private IEnumerator OnButtonBuyUpgradeFuelIE()
    {
        GUI2D.Instance.PlayFX_YellowButtonShine(bikeUpgradeGUI.btn_upgradeBike_Fuel);
        // Follows the same flow, reading and raising the eUpgrade.brake level.
        bool success = User.PurchaseUpgrade((eBike)User.SelectedBike, User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) + 1, eUpgrade.brake);
        if (success)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            PluginManager.social.ReportAchievement(eAchievement.UpgradeBike, 100.0f);
            if (User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.speed) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.handling) == User.MAX_UPGRADE && User.GetBikeLevel((eBike)User.SelectedBike, eUpgrade.brake) == User.MAX_UPGRADE)
            {
                PluginManager.social.ReportAchievement(eAchievement.UpgradeBikeMax, 100.0f);
            }

            SendUpgradeAnalytics();
            RefreshGUI();
        }
        else
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

            yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowYesNoGUI(Localization.Localize("POPUP_not_enough_money"), Localization.Localize("BUTTON_yes"), Localization.Localize("BUTTON_no"), delegate()
            {
                GUI2D.Instance.CloseGUI(this);
                GUI2D.Instance.OpenGUI(GUI2D.eID.shop, GUI2D.eID.garage);
            }, null));
        }
    }

    private IEnumerator OnVideoCompleted()
    {
        Dictionary<string, string> analPars = new Dictionary<string, string>();
        PluginManager.analytics.TrackEvent(eEvent.VideoWatched_DoubleCash, analPars);

        // The run's cash is credited once more here, giving the doubled total. Only the local
        // value is doubled for display; a later Init doubles the stored one via isCashDoubled.
        User.EarnCash(cash);

        cash = cash * 2;

        txt_cash.SetText("$" + Util.FormatCash (cash));
        isCashDoubled = true;

        // Waits one frame and then ends the coroutine.
        yield return 0;
    }

	protected override void OnDestroy()
	{
		// Only runs the base cleanup; this class adds nothing of its own.
		base.OnDestroy();
	}
}
