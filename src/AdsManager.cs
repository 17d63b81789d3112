/*
 * Keeps at most one ad adapter per network and passes requests on to it. AddAdapter replaces any
 * adapter already stored for the same network, and Init then initializes every stored adapter.
 * Video calls go to the first adapter the dictionary enumerates that reports a video ready.
 * Interstitials are skipped entirely while AdsEnabled is false, but offerwalls are not. The public
 * callbacks stay null until a listener sets them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the ad adapters keyed by their network. Interstitials are off while AdsEnabled is false;
/// a network without an adapter answers false.
/// </summary>
public class AdsManager
{
	public Action OnVideoStart;
	public Action OnVideoFinished;
	public Action OnVideoCancelled;
	public Action<int> OnVirtualCurrencyEarned;

	public bool AdsEnabled { get; set; }

	Dictionary<IADAdapter.eAdNetwork, IADAdapter> adapters = new Dictionary<IADAdapter.eAdNetwork, IADAdapter>();

	public AdsManager() {
		// AdsEnabled starts false when either the no-ads or the premium purchase is held; callers
		// can still change it later.
		AdsEnabled = !(User.HasNoAdsIAP || User.HasPremiumIAP);
	}

	public void AddAdapter(IADAdapter adapter) {
		adapters[adapter.adNetwork] = adapter;
	}

	public void Init() {
		foreach(IADAdapter adapter in adapters.Values)
			adapter.Init();
	}

	/// <summary>
	/// The top-level eAdNetwork is cast to IADAdapter.eAdNetwork by number, which works because
	/// both enums list the same four names in the same order. TryGetValue leaves the adapter null
	/// for a network with no adapter.
	/// </summary>
	IADAdapter GetAdapter(eAdNetwork network) {
		IADAdapter adapter;
		adapters.TryGetValue((IADAdapter.eAdNetwork)network, out adapter);
		return adapter;
	}

	public bool IsVideoAdAvailable() {
		foreach(IADAdapter adapter in adapters.Values) {
			if(adapter.IsVideoAdAvailable())
				return true;
		}
		return false;
	}

	public bool ShowVideoAd() {
		// Returns that adapter's result and tries no other adapter when it fails.
		foreach(IADAdapter adapter in adapters.Values) {
			if(adapter.IsVideoAdAvailable())
				return adapter.ShowVideoAd();
		}
		return false;
	}

	public void ShowFullscreenAd() {
		if(!AdsEnabled)
			return;
		foreach(IADAdapter adapter in adapters.Values) {
			// Stops at the first adapter that reports it showed an ad.
			if(adapter.ShowFullscreenAd())
				return;
		}
	}

	public void ShowFullscreenAd(eAdNetwork network) {
		IADAdapter adapter = GetAdapter(network);
		if(AdsEnabled && adapter != null)
			adapter.ShowFullscreenAd();
	}

	public void ShowFullscreenAd(eAdNetwork network, string placement) {
		IADAdapter adapter = GetAdapter(network);
		if(AdsEnabled && adapter != null)
			adapter.ShowFullscreenAd(placement);
	}

	public bool HasCachedFullscreenAd(eAdNetwork network) {
		IADAdapter adapter = GetAdapter(network);
		return adapter != null && adapter.HasCachedInterstitial();
	}

	public bool HasCachedFullscreenAd(eAdNetwork network, string placement) {
		IADAdapter adapter = GetAdapter(network);
		return adapter != null && adapter.HasCachedInterstitial(placement);
	}

	/// <summary>
	/// Unlike interstitials, the offerwall does not check AdsEnabled.
	/// </summary>
	public void ShowOfferwall(eAdNetwork network) {
		IADAdapter adapter = GetAdapter(network);
		if(adapter != null)
			adapter.ShowOfferwall();
	}
}
