/*
 * Acts as the scene-wide hub that links the plugin callbacks (purchases, video ads, social
 * sharing) to game state in User and to screens in GUI2D. Awake sets the static Instance and
 * global engine settings, and Start opens the first GUI and registers the plugin handlers that
 * OnDestroy later removes. Pending video and share callbacks live in static fields, and each
 * plugin event consumes and clears them. Pausing the app saves data and schedules local
 * notifications. Resuming clears those notifications and may reload the scene or open the pause
 * screen. Static helpers convert screen sizes to a 750-unit-high layout space.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.MiniJSON;


public class Game : MonoBehaviour {
	public static Game Instance;

	public Transform carHeadlight;
	public Transform Arrow;

	public static List<string> links = new List<string>{
		"http://images.example/screenshot1.png", 
		"http://images.example/screenshot2.png", 
		"http://images.example/screenshot3.png",
	};

	[HideInInspector]
	public float dt = 0;

	/// <summary>
	/// Filled only by OnProductsArrived. HasIAPProductsArrived becomes true on the first arrival
	/// event, even one that carries null.
	/// </summary>
	public static Dictionary<eIAP, IAPProduct> IAP_products = new Dictionary<eIAP, IAPProduct>();
	public static bool HasIAPProductsArrived = false;

	/// <summary>
	/// Kept in PlayerPrefs as 1 or 0, so the first-play event survives restarts and is sent once
	/// per install.
	/// </summary>
	private bool WasDeviceSent {
		get { return PlayerPrefs.GetInt("WasDeviceSent", 0) == 1; }
		set { PlayerPrefs.SetInt("WasDeviceSent", value ? 1 : 0); }
	}

	public delegate IEnumerator dOnIEnumerator();

	/// <summary>
	/// Factories for the coroutine that runs when the next video finishes or is cancelled. Both
	/// fields are cleared after either outcome.
	/// </summary>
	public static dOnIEnumerator LastVideoAction = null;
	public static dOnIEnumerator LastVideoCancelledAction = null;

	public static Action<eSocialAdapter> LastShareAction = null;
	public static Action<eSocialAdapter, string> LastShareFailedAction = null;

	void Awake() {
		Instance = this;

		// Enable multiple touches at once
		Input.multiTouchEnabled = true;
		Physics.queriesHitTriggers = true;
		Physics2D.queriesHitTriggers = true;

		// Set the framerate
		Application.targetFrameRate = 60;

		// Calculate if we should show or not the free facebook image
		DateTime lastShared = User.LastFacebookShareTime;
		// Compares only the calendar date. A share made earlier today keeps the flag true, while
		// one made yesterday or earlier resets it to false.
		if(lastShared.Year != DateTime.Now.Year || lastShared.Month != DateTime.Now.Month || lastShared.Day != DateTime.Now.Day) {
			User.IsFacebookShared = false;
		}else{
			User.IsFacebookShared = true;
		}


		// Generate new mission levels
		MissionSystem.GenerateNewLevels();
	}

	// Use this for initialization
	void Start () {
		Init();

		PluginManager.iap.Init();
		// Removing each handler before adding it means that a second registration by this same
		// instance does not make the handler fire twice.
		PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
		PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailed;
		PluginManager.iap.OnPurchaseFailed += OnPurchaseFailed;
		PluginManager.iap.OnProductsArrived -= OnProductsArrived;
		PluginManager.iap.OnProductsArrived += OnProductsArrived;
		PluginManager.ads.OnVideoFinished -= OnVideoCompleted;
		PluginManager.ads.OnVideoFinished += OnVideoCompleted;
		PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
		PluginManager.ads.OnVideoCancelled += OnVideoCancelled;
		PluginManager.social.OnShared -= OnShareSuccess;
		PluginManager.social.OnShared += OnShareSuccess;
		PluginManager.social.OnShareFailed -= OnShareFailed;
		PluginManager.social.OnShareFailed += OnShareFailed;

		// Send stats on first play
		if(!WasDeviceSent) {
			PluginManager.analytics.TrackEvent(eEvent.FirstPlay, new Dictionary<string,string>{{"model",SystemInfo.deviceModel}}, false);
			WasDeviceSent = true;
		}

		// Send lvl 8 reach stats
		if(User.MissionLevel >= 8 && PlayerPrefs.GetInt("LVL8Reached", 0) == 0) {
			PlayerPrefs.SetInt("LVL8Reached", 1);
			PluginManager.analytics.TrackEvent(eEvent.UnlockPoliceChase, new Dictionary<string,string>{}, false);
		}

		
	}
	void OnDestroy() {
		PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailed;
		PluginManager.iap.OnProductsArrived -= OnProductsArrived;
		PluginManager.ads.OnVideoFinished -= OnVideoCompleted;
		PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
		PluginManager.social.OnShared -= OnShareSuccess;
		PluginManager.social.OnShareFailed -= OnShareFailed;
		// After this, DeltaTime must not be read until another Game runs Awake, because DeltaTime
		// reads Instance.
		Instance = null;
	}

	public void Init() {
		
		// Disable the screen lock
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Open GUIs
		if(Application.loadedLevel == (int)eScene.main) {

			// opening new version info
			if(User.IsPlayerFromVersion1) {
				User.IsPlayerFromVersion1 = false;
				GUI2D.Instance.OpenGUI(GUI2D.eID.newversioninfo, GUI2D.eID.none, GUI2D.eID.none);
			}
			else if(User.IsPlayerFromVersion3) {
				User.IsPlayerFromVersion3 = false;
				GUI2D.Instance.OpenGUI(GUI2D.eID.newversioninfo, GUI2D.eID.none, GUI2D.eID.none);
			}  else {
				GUI2D.Instance.OpenGUI(GUI2D.eID.garage, GUI2D.eID.none, GUI2D.eID.none);
			}
			

		} else {
			GUI2D.Instance.OpenGUI(GUI2D.eID.hud, GUI2D.eID.none, GUI2D.eID.none);
		}
	}

	public static float DeltaTime {
		get { 
			return Instance.dt;
		}
	}

	/// <summary>
	/// Width is expressed in layout units where the screen height is always 750. For a 1080-high
	/// screen with a 2340-wide safe area, 750/1080*2340 gives 1625. The cast to int truncates any
	/// fraction.
	/// </summary>
	public static int GetScreenWidth(bool useSafeArea = true) {
		if(useSafeArea) {
			return (int)(750.0f / Screen.height * Screen.safeArea.width); 
		} else {
			return (int)(750.0f / Screen.height * Screen.width); 
		}
	}

	public static int GetScreenHeight() {
		return 750;
	}

	/// <summary>
	/// Divides the layout aspect by the 1334:750 reference. In the 1625 example this gives
	/// 1625/1334, about 1.218, so 1.0 means the reference shape.
	/// </summary>
	public static float GetScreenAspectScale(bool useSafeArea = true) {
		return ((float)GetScreenWidth(useSafeArea) / (float)GetScreenHeight()) / (1334.0f / 750.0f);
	}

	public static float GetWidthAspectScale() {
		return GetScreenWidth() / 1334.0f;
	}

	void OnProductsArrived(Dictionary<eIAP, IAPProduct> products) {
		// A null product list keeps the earlier dictionary, but the GUI is still told that
		// products arrived so it can stop waiting.
		if(products != null) {
			IAP_products = products;
		}
		HasIAPProductsArrived = true;
		GUI2D.Instance.OnProductsArrived();
	}

	void OnPurchaseFailed(eIAP eIAP, string error) {
		Debug.Log("PURCHASE FAILED: " + eIAP.ToString() + "   " + error);
	}

	void OnPurchaseSuccess(eIAP iap) {
		// The coroutine runs on GUI2D rather than on this object, so its popups continue as long
		// as GUI2D exists.
		GUI2D.Instance.StartCoroutine(OnPurchaseSuccessIE(iap));
	}

	IEnumerator OnPurchaseSuccessIE(eIAP iap) {
        Dictionary<string, string> analPars = new Dictionary<string, string> ();
        analPars.Add ("IAP", iap.ToString ());
        PluginManager.analytics.TrackEvent (eEvent.IAPBought, analPars, false);

		// DoubleCash_NC, NoAds_NC and Premium_NC are not consumed. Every other product is handed
		// to ConsumeProduct before its reward is granted.
		if(iap!=eIAP.DoubleCash_NC && iap!=eIAP.NoAds_NC && iap!=eIAP.Premium_NC) {
			PluginManager.iap.ConsumeProduct(iap);
		}

		switch(iap) {
		case eIAP.DoubleCash_NC:
			User.HasDoubleCashIAP = true;
			User.SaveData ();
			// The PlayerPrefs flag is set after the popup, so only the first success for this
			// product shows it. Later successes still set the ownership flag and save.
			if(PlayerPrefs.GetInt("IAPDC",0) == 0) {
				yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_double_cash_earned")));
			}
			PlayerPrefs.SetInt("IAPDC", 1);
			break;
		case eIAP.NoAds_NC:
            User.HasNoAdsIAP = true;
            User.SaveData ();

			PluginManager.ads.AdsEnabled = false;
			if(PlayerPrefs.GetInt("IAPNA",0) == 0) {
				yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_no_ads_earned")));
			}
			PlayerPrefs.SetInt("IAPNA", 1);
			break;
		case eIAP.IapPack0_C:
			// Pack enums map to the iapPackValues array shifted by one: IapPack0_C reads index 1,
			// and IapPack3_C reads index 4.
			User.EarnCash(ShopGUI.iapPackValues[1]);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[1]))));
			break;
		case eIAP.IapPack1_C:
			User.EarnCash(ShopGUI.iapPackValues[2]);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[2]))));
			break;
		case eIAP.IapPack2_C:
			User.EarnCash(ShopGUI.iapPackValues[3]);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[3]))));
			break;
		case eIAP.IapPack3_C:
			User.EarnCash(ShopGUI.iapPackValues[4]);
			yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, string.Format(Localization.Localize("SHOP_money_earned"), Util.FormatCash(ShopGUI.iapPackValues[4]))));
			break;
		case eIAP.Premium_NC:
            // Premium also grants the no-ads state and turns ads off. Only on its first popup does
            // it navigate back from the buy-premium screen, if that screen is open.
            User.HasPremiumIAP = true;
            User.HasNoAdsIAP = true;
            User.SaveData ();
			PluginManager.ads.AdsEnabled = false;
			if(PlayerPrefs.GetInt("IAPPR",0) == 0) {
				yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.ShowPopupGUI(0, Localization.Localize("SHOP_premium_earned")));
				if(GUI2D.Instance.buyPremiumGUI != null) {
					GUI2D.Instance.HandleNavigationBack(GUI2D.Instance.buyPremiumGUI);
				}
			}
			PlayerPrefs.SetInt("IAPPR", 1);
			break;
		case eIAP.StarterPack_C:
			User.AddBike(eBike.KiwiNinja);
			User.EarnCash(100000);
			User.SaveData();
			PluginManager.analytics.TrackEvent(eEvent.StarterPackPurchased, false);
			break;
		case eIAP.SpecialOffer1_C:
			// Cash, skill points and lives all come from the current weekend offer. The offer is
			// then marked purchased and the data saved before the garage refreshes.
			User.EarnCash(User.WeekendOffer_GetOffer1Cash());
			User.AddSkillPoint(User.WeekendOffer_GetOffer1SP());
			User.AddLives(User.WeekendOffer_GetOffer1Energy(), false);
			User.WeekendOffer_SetPurchased();
			User.SaveData();
			if(GUI2D.Instance.garageGUI != null)
				GUI2D.Instance.garageGUI.OnWeekendOfferPurchased();
			PluginManager.analytics.TrackEvent(eEvent.WeekendSale_Purchased1, false);
			break;
		case eIAP.SpecialOffer2_C:
			User.EarnCash(User.WeekendOffer_GetOffer2Cash());
			User.AddSkillPoint(User.WeekendOffer_GetOffer2SP());
			User.AddLives(User.WeekendOffer_GetOffer2Energy(), false);
			User.WeekendOffer_SetPurchased();
			User.SaveData();
			if(GUI2D.Instance.garageGUI != null)
				GUI2D.Instance.garageGUI.OnWeekendOfferPurchased();
			PluginManager.analytics.TrackEvent(eEvent.WeekendSale_Purchased2, false);
			break;
		}
		yield break;
	}



	void OnVideoCompleted() {
		if(LastVideoAction != null) {
			// The stored factory is invoked here, and the resulting coroutine runs on GUI2D. Both
			// fields are cleared afterwards, so a later video cannot trigger a stale action.
			GUI2D.Instance.StartCoroutine(LastVideoAction());
		}
		LastVideoAction = null;
		LastVideoCancelledAction = null;
	}
	void OnVideoCancelled() {
		if(LastVideoCancelledAction != null) {
			GUI2D.Instance.StartCoroutine(LastVideoCancelledAction());
		}
		LastVideoAction = null;
		LastVideoCancelledAction = null;
	}

	public void OnShareSuccess(eSocialAdapter adapter) {
		// Notify latest action
		if(LastShareAction != null) {
			// The share callbacks follow the video pattern but are called directly. Success or
			// failure clears both pending actions.
			LastShareAction(adapter);
		}
		LastShareAction = null;
		LastShareFailedAction = null;
	}
	public void OnShareFailed(eSocialAdapter adapter, string msg) {
		// Notify latest action
		if(LastShareFailedAction != null) {
			LastShareFailedAction(adapter, msg);
		}
		LastShareAction = null;
		LastShareFailedAction = null;
	}

	/// <summary>
	/// Real time at the last pause, compared on resume to measure how long the app was away.
	/// </summary>
	float pauseTime = 0;
	void OnApplicationPause(bool pause) {
		if(pause) {
			// On pause, progress is saved and notifications are scheduled. On resume, pending
			// notifications are cleared, but only if the plugin manager still exists.
			pauseTime = Time.realtimeSinceStartup;
			User.SaveData();
			ScheduleLocalNotification();
		}else{
			if(PluginManager.Instance != null) {
				PluginManager.core.ClearLocalNotifications();
			}
		}

		// re-entering game on UI or PAUSE
		if(!pause) {
			// A multiplayer race left for more than 2 seconds while the bike is still before z
			// 5000 reloads the main scene. The return skips the single-player pause handling
			// below.
			if(Time.realtimeSinceStartup - pauseTime > 2.0f && GameLogic.Instance != null) {
				if(User.GameMode == eGameMode.Multiplayer) {
					if(BikeController.Instance != null) {
						if(BikeController.Instance.transform.position.z < 5000.0f) {
							Debug.Log("ccc - LoadLevel - Game.cs 303 - " + (Time.realtimeSinceStartup - pauseTime));
							Application.LoadLevel((int)eScene.main);
							return;
						}
					}
				}
			}
			// In any other mode, a race in progress without a revive is frozen by pausing the bike
			// and swapping the HUD for the pause GUI. Back then returns to the garage or the HUD.
			if(User.GameMode != eGameMode.Multiplayer && GUI2D.Instance.GetHUD() != null && GUI2D.Instance.GetHUD().hudState == HUDGUI.eHUDState.racing && !GUI2D.Instance.GetHUD().IsReviveInProgress) {
				BikeController.Instance.Pause(true);
				GUI2D.Instance.CloseGUI(GUI2D.Instance.GetHUD());
				GUI2D.Instance.OpenGUI(GUI2D.eID.pause, GUI2D.eID.garage, GUI2D.eID.hud);
			}
		}
	}

	public void OpenFacebookPage() {
		// Opens the page in the installed app through its URI scheme, otherwise in the browser.
		if(IsAppInstalled("com.facebook.katana"))
			Application.OpenURL("fb://page/100000000000001");
		else
			Application.OpenURL("http://www.facebook.com/100000000000001");
	}

	IEnumerator WaitForRequest (WWW www){
		// Yielding a WWW waits until the request completes. On an error, the page is opened in the
		// browser instead.
		yield return www;
		
		// check for errors
		if (www.error == null){
			Debug.Log("Sucess!: "+ www.text);
		} else{
			Debug.Log("Facebook Error: " + www.error);
			Application.OpenURL("http://www.facebook.com/100000000000001");
		}
	}

	public static bool IsAppInstalled(string bundleId) {
		// Queries the Android PackageManager through the JNI bridge and scans every installed
		// package for an exact name match. An empty list returns false.
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Attempt to get the bundle for the specified bundleId
		AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject packages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);
		
		//iterate through all of the apps and if the passed in bundleId is found we can be sure that it is installed
		int size = packages.Call<int>("size");
		for (int i = 0; i < size; i++) {
			AndroidJavaObject pkg = packages.Call<AndroidJavaObject>("get", i);
			string pkgName = pkg.Get<string>("packageName");
			if (pkgName.CompareTo(bundleId) == 0) {
				return true;
			}
		}
		return false;
	}

	void Update() {
        // Lives are updated every frame, so recharge timing depends on this object staying alive
        // in the scene.
        User.UpdateLives();
	}

	void ScheduleLocalNotification() {
		// Clear all local notifications before
		PluginManager.core.ClearLocalNotifications();

		// Calculate time to send the recharge message
		float seconds = User.GetRechargeCountdown();
		// Counts the lives still missing after the one currently recharging. For example, with
		// MAX_LIVES 5, Lives 2, a countdown of 120 s and a recharge time of 600 s, this gives 120
		// + 2*600 = 1320 s.
		float currentLives = User.MAX_LIVES - User.Lives - 1;
		if(currentLives < 0) { currentLives = 0; }
		seconds += currentLives * User.LIVES_RECHARGE_TIME;
		// A full stock of lives or premium sets the time to zero, so no recharge notice is sent.
		// The day 1, 3 and 7 reminders are always scheduled.
		if(User.Lives >= User.MAX_LIVES || User.HasPremiumIAP) { seconds = 0; }
		if(seconds > 0) {
			PluginManager.core.SendLocalNotification(seconds, Localization.Localize("NOTI_Recharged"), CoreManager.eNotificationRepeatInterval.None);
		}
		
		// Day 1
		PluginManager.core.SendLocalNotification(1 * 24 * 3600, Localization.Localize("NOTI_Day1"), CoreManager.eNotificationRepeatInterval.None);
		
		// Day 3
		PluginManager.core.SendLocalNotification(3 * 24 * 3600, Localization.Localize("NOTI_Day2"), CoreManager.eNotificationRepeatInterval.None);
		
		// Day 7
		PluginManager.core.SendLocalNotification(7 * 24 * 3600, Localization.Localize("NOTI_Day3"), CoreManager.eNotificationRepeatInterval.None);

	}



	void OnIpodMusicChecked(bool isPlaying) {
		User.IsIpodMusicPlaying = isPlaying;
		// Lowers game audio to half while other music is reported playing, and restores full
		// volume otherwise.
		if(isPlaying) {
			AudioListener.volume = 0.5f;
		}else{
			AudioListener.volume = 1.0f;
		}
	}
}
