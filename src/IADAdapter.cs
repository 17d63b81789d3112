/// <summary>
/// Base of the ad network adapters. The report helpers pass video events on to the ads manager.
/// </summary>
public abstract class IADAdapter
{
	/// <summary>
	/// Mirrors the top-level eAdNetwork name for name and in the same order, since AdsManager casts
	/// between the two enums.
	/// </summary>
	public enum eAdNetwork {
		Chartboost,
		UnityAds,
		Admob,
		Supersonic
	}

	/// <summary>
	/// AddAdapter stores the adapter under this key, so a second adapter with the same value
	/// replaces the first.
	/// </summary>
	public eAdNetwork adNetwork;

	public abstract void Init();

	public abstract bool IsVideoAdAvailable();

	public abstract bool IsImpressionVisible();

	public abstract bool ShowVideoAd();

	/// <summary>
	/// By default nothing is cached and false is reported, unless an adapter overrides this.
	/// </summary>
	public virtual bool CacheVideoAd() {
		return false;
	}

	public abstract bool IsOfferwallAvailable();

	public abstract bool ShowOfferwall();

	public abstract bool CacheFullscreenAd();

	public abstract bool CacheFullscreenAd(string placement);

	public abstract bool HasCachedInterstitial();

	public abstract bool HasCachedInterstitial(string placement);

	public abstract bool CacheMoregames();

	public abstract bool ShowFullscreenAd();

	public abstract bool ShowFullscreenAd(string placement);

	public abstract bool ShowMoregames();

	/// <summary>
	/// Each report helper checks its callback for null first, so an event that no listener has
	/// subscribed to is dropped.
	/// </summary>
	protected void OnVideoAdStart() {
		if(PluginManager.ads.OnVideoStart != null)
			PluginManager.ads.OnVideoStart();
	}

	protected void OnVideoAdFinished() {
		if(PluginManager.ads.OnVideoFinished != null)
			PluginManager.ads.OnVideoFinished();
	}

	protected void OnVideoAdCancelled() {
		if(PluginManager.ads.OnVideoCancelled != null)
			PluginManager.ads.OnVideoCancelled();
	}

	protected void OnVirtualCurrencyEarned(int amount) {
		if(PluginManager.ads.OnVirtualCurrencyEarned != null)
			PluginManager.ads.OnVirtualCurrencyEarned(amount);
	}
}
