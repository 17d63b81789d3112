/*
 * Adapts Unity Ads to IADAdapter. Init waits until the device is online, initializes the SDK when
 * the platform supports it, and marks the adapter ready. Rewarded video plays on the
 * "rewardedVideo" placement and reports through OnResult, which maps the show result to
 * finish-and-reward or cancel callbacks. Fullscreen ads mute AudioListener while showing and
 * restore the saved volume in their result callback.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class AdAdapterUnityAds : IADAdapter  {

	bool initied = false;

	public override void Init()
	{
		PluginManager.OnConnectionOpened -= Init;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginManager.OnConnectionOpened += Init;
			return;
		}

		if (Advertisement.isSupported)
		{
			Advertisement.Initialize (PlatformData.UnityAdAppID,false);
		}
		else {
			Debug.Log("Platform not supported");
		}

		// initied is set even on unsupported platforms, so later gates pass and readiness is
		// decided only by Advertisement.IsReady.
		adNetwork = IADAdapter.eAdNetwork.UnityAds;

		initied = true;
	}

	public override bool IsVideoAdAvailable()
	{
		if(!initied)
			return false;
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		return Advertisement.IsReady("rewardedVideo");
	}

	public override bool IsImpressionVisible()
	{
		if(!initied)
			return false;
		return Advertisement.isShowing;
	}
	
	public override bool ShowVideoAd()
	{
		if(!initied)
			return false;
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		try{
			// The start callback fires before Show; if Show throws, false is returned after the
			// start has already been reported.
			OnVideoAdStart();

			ShowOptions options = new ShowOptions();
			options.resultCallback = OnResult;

			Advertisement.Show("rewardedVideo",options);

		} catch(Exception) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Finished grants a fixed 2 units of currency; Skipped and Failed both map to cancellation, so
	/// neither rewards.
	/// </summary>
	void OnResult(ShowResult result)
	{
		if(result == ShowResult.Finished)
		{
			OnVideoAdFinished();
			OnVirtualCurrencyEarned(2);
		}
		else if(result == ShowResult.Skipped)
		{
			OnVideoAdCancelled();
		}
		else if(result == ShowResult.Failed)
		{
			OnVideoAdCancelled();
		}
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
		// No cache request is made; success is always reported.
		return true; 
	}

	public override bool CacheFullscreenAd(string param)
	{
		return true; 
	}

	public override bool HasCachedInterstitial(){
		return Advertisement.IsReady();
	}

	public override bool HasCachedInterstitial(string placement){
		return Advertisement.IsReady(placement);
	}

	public override bool CacheMoregames()
	{
		return false;
	}

	public override bool ShowFullscreenAd()
	{
		if(!initied)
			return false;
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return false;	
		try{
			if (Advertisement.IsReady("video"))
			{
				// The volume is saved in a local captured by the callback, so each show restores
				// the level it found, whatever the result.
				float oVol = AudioListener.volume;
				AudioListener.volume = 0;
				Advertisement.Show("video",new ShowOptions{
					
					resultCallback = result => {
						AudioListener.volume = oVol;
					}
					
				});
				return true;
			}
		} catch(Exception) {
			return false;
		}

		// Reached when the "video" placement is not ready.
		return false;
	}

	//show placement
	public override bool ShowFullscreenAd(string param)
	{
		if(!initied)
			return false;
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		
		// param names the placement for both the readiness check and the show.
		if (Advertisement.IsReady(param))
		{
			float oVol = AudioListener.volume;
			AudioListener.volume = 0;

			Advertisement.Show(param,new ShowOptions{
				resultCallback = result => {
					AudioListener.volume = oVol;
				}

			});
			return true;
		}
		return false;
	}

	public override bool ShowMoregames()
	{
		return false;
	}
}
