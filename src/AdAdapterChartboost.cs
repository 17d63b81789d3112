/*
 * Adapts the Chartboost Android plugin to IADAdapter. Init waits until the device is online, then
 * starts the SDK, hooks its callbacks and pre-caches ads. The Show and Cache methods then decline
 * to act until Init has run. The listener volume is saved into originalVolume before each show,
 * and the finish callbacks write it back. Rewarded video uses the "Rewarded" location and
 * interstitials default to "None". A completed rewarded video is forwarded to PluginManager.ads
 * and immediately caches the next video.
 */
using UnityEngine;
using Prime31;

public class AdAdapterChartboost : IADAdapter
{

	/// <summary>
	/// Set once Init gets past the connectivity check; most other methods return false while it is
	/// unset.
	/// </summary>
	bool initied = false;

	/// <summary>
	/// Listener volume captured just before an ad is shown and restored by the finish callbacks.
	/// </summary>
	float originalVolume;

	public override void Init()
	{
		// Unsubscribing first means an offline retry re-adds Init at most once, and a retry that
		// succeeds leaves no subscription behind.
		PluginManager.OnConnectionOpened -= Init;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			// Offline: Init is retried when the connection opens instead of running now.
			PluginManager.OnConnectionOpened += Init;
			return;
		}
		originalVolume = AudioListener.volume;
		adNetwork = IADAdapter.eAdNetwork.Chartboost;
		initied = true;

		ChartboostAndroid.init(PlatformData.ChartboostAppID, PlatformData.ChartboostAppSignature, true);

		// On completion, restore volume, notify the game, request the next video, then credit
		// currency using the amount the plugin passes in.
		ChartboostAndroidManager.didCompleteRewardedVideoEvent += (i) =>
		{
			AudioListener.volume = originalVolume;

			if(PluginManager.ads.OnVideoFinished != null)
				PluginManager.ads.OnVideoFinished();

			CacheVideoAd();

			if(PluginManager.ads.OnVirtualCurrencyEarned != null)
				PluginManager.ads.OnVirtualCurrencyEarned(i);
		};

		// Restores volume and fires OnVideoFinished but grants no currency.
		ChartboostAndroidManager.didFinishRewardedVideoEvent += 
		(s,s2) =>
		{
			AudioListener.volume = originalVolume;

			if(PluginManager.ads.OnVideoFinished != null)
				PluginManager.ads.OnVideoFinished();
		};

		ChartboostAndroidManager.didFinishInterstitialEvent += 
			(s,s2) =>
			{
				AudioListener.volume = originalVolume;
		};

		ChartboostAndroidManager.didCacheInterstitialEvent+=(s)=>{
			Debug.Log("DID FINISH CACHE "+s);
		};

		// Pre-caching runs after initied is set, because each Cache method returns false while it
		// is unset.
		CacheFullscreenAd();
		CacheVideoAd();
		CacheMoregames();

	}

	public override bool IsVideoAdAvailable()
	{

		if(!initied)
		{
			return false;
		}

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}

		// Only reads the plugin's cache state; unlike HasCachedInterstitial, it never requests a
		// load.
		return ChartboostAndroid.hasCachedRewardedVideo("Rewarded");
	}

	public override bool IsImpressionVisible()
	{
		return false;
	}


	public override bool ShowVideoAd()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable || !initied)
			return false;

		// The start callback fires before the show request; the result is true once the call is
		// made, whether or not a video was cached.
		if(PluginManager.ads.OnVideoStart != null)
			PluginManager.ads.OnVideoStart();

		originalVolume = AudioListener.volume;
		ChartboostAndroid.showRewardedVideo("Rewarded");

		return true;
	}

	public override bool CacheVideoAd()
	{

		if(Application.internetReachability == NetworkReachability.NotReachable || !initied)
			return false;

		ChartboostAndroid.cacheRewardedVideo("Rewarded");

		return true;
	}

	public override bool IsOfferwallAvailable()
	{
		return false;
	}

	public override bool ShowOfferwall()
	{
		return false;
	}

	public override bool CacheFullscreenAd()
	{
		if(!initied)
			return false;

		// If an interstitial is already cached at the default "None" location, no new request is
		// made; both paths report true.
		if(ChartboostAndroid.hasCachedInterstitial("None"))
			return true; 

		ChartboostAndroid.cacheInterstitial("None");

		return true;
	}

	public override bool CacheFullscreenAd(string placement)
	{
		if(!initied)
			return false;

		if(ChartboostAndroid.hasCachedInterstitial(placement))
			return true; 

		ChartboostAndroid.cacheInterstitial(placement);

		return true;
	}

	/// <summary>
	/// Doubles as a cache request: on a miss it asks the plugin to load one, so a later call can
	/// return true.
	/// </summary>
	public override bool HasCachedInterstitial(){
		bool ret = ChartboostAndroid.hasCachedInterstitial("None");
		if(!ret)
		{
			ChartboostAndroid.cacheInterstitial("None");	
		}
		return ret;
	}

	public override bool HasCachedInterstitial(string placement){
		if(!initied)
			return false;

		bool ret = ChartboostAndroid.hasCachedInterstitial(placement);
		if(!ret)
		{
			ChartboostAndroid.cacheInterstitial(placement);
		}
		return ret;
	}

	public override bool CacheMoregames()
	{
		return true;
	}

	public override bool ShowFullscreenAd()
	{
		// HasCachedInterstitial is evaluated last, so it only runs when online and initialized,
		// and a miss there also starts caching for the next attempt.
		if(Application.internetReachability == NetworkReachability.NotReachable || !initied || !HasCachedInterstitial())
			return false;
		originalVolume = AudioListener.volume;

		ChartboostAndroid.showInterstitial("None");
		return true;
	}

	//show placement
	public override bool ShowFullscreenAd(string placement)
	{
		if(Application.internetReachability == NetworkReachability.NotReachable || !initied || !HasCachedInterstitial(placement))
			return false;

		originalVolume = AudioListener.volume;
		ChartboostAndroid.showInterstitial(placement);
		return true;
	}

	/// <summary>
	/// Shows nothing; the result only reflects whether Init has run.
	/// </summary>
	public override bool ShowMoregames()
	{
		if(!initied)
			return false;
		return true;
	}

}
