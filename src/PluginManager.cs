/*
 * Builds the plugin services once and hands them out through static properties. Every getter calls
 * Setup, so whichever access comes first, from Awake or elsewhere, creates the services, and later
 * calls return the same objects. The MonoBehaviour part watches network reachability each frame
 * and forwards application focus and pause to static events.
 */
using UnityEngine;
using System;
using Brirario.IAP;

/// <summary>
/// Singleton in the main scene holding the plugin services. The services are made on first use
/// for the running platform and live on across scene loads.
/// </summary>
public class PluginManager : MonoBehaviour
{
	public static PluginManager Instance;

	public static event Action OnConnectionOpened;
	public static event Action<bool> OnApplicationFocusEvent;
	public static event Action<bool> OnApplicationPauseEvent;

	static bool isSetup;
	static CoreManager _core;
	static AdsManager _ads;
	static IAPManager _iap;
	static SocialManager _social;
	static IAnalyticsAdapter _analytics;

	public static CoreManager core { get { Setup(); return _core; } }
	public static AdsManager ads { get { Setup(); return _ads; } }
	public static IAPManager iap { get { Setup(); return _iap; } }
	public static SocialManager social { get { Setup(); return _social; } }
	public static IAnalyticsAdapter analytics { get { Setup(); return _analytics; } }

	NetworkReachability lastReachability;

	static void Setup() {
		if(isSetup)
			return;
		// Set before anything is built, so a getter used during adapter construction or Init
		// returns at once instead of recursing, though its field may still be null then.
		isSetup = true;

		bool android = Application.platform == RuntimePlatform.Android;

		_core = new CoreManager(android ? (ICoreAdapter)new CoreAdapterGP() : new CoreAdapterEditor());
		_analytics = android ? (IAnalyticsAdapter)new AnalyticsAdapterFlurry() : new AnalyticsAdapterEditor();
		// With IAPs disabled, the manager is given a null adapter.
		_iap = new IAPManager(PlatformData.EnableIAPs ? new IAPAdapterGP() : null);

		_ads = new AdsManager();
		_ads.AddAdapter(new AdAdapterUnityAds { adNetwork = IADAdapter.eAdNetwork.UnityAds });
		if(android)
			_ads.AddAdapter(new AdAdapterChartboost { adNetwork = IADAdapter.eAdNetwork.Chartboost });

		_social = new SocialManager();
		if(PlatformData.EnableFacebook)
			_social.AddAdapter(new SocialAdapterFacebook { socialType = eSocialAdapter.Facebook });
		if(PlatformData.EnableLeaderboards || PlatformData.EnableAchievements)
			_social.AddAdapter(new SocialAdapterGPG());

		// Init runs only after all adapters are added. Core and iap get no Init call here.
		_ads.Init();
		_social.Init();
		_analytics.Init();
	}

	void Awake() {
		Instance = this;
		Setup();
		// Seeded with the current state, so Update raises OnConnectionOpened only on a later
		// change from not reachable to reachable.
		lastReachability = Application.internetReachability;
	}

	void Update() {
		NetworkReachability reachability = Application.internetReachability;
		if(lastReachability == NetworkReachability.NotReachable && reachability != NetworkReachability.NotReachable && OnConnectionOpened != null)
			OnConnectionOpened();
		lastReachability = reachability;
	}

	void OnApplicationFocus(bool focus) {
		if(OnApplicationFocusEvent != null)
			OnApplicationFocusEvent(focus);
	}

	void OnApplicationPause(bool pause) {
		if(OnApplicationPauseEvent != null)
			OnApplicationPauseEvent(pause);
	}
}
