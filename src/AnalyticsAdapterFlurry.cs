/*
 * Sends analytics to Flurry. Init waits until the device is online, then sets the device's unique
 * identifier as user ID and starts the session. TrackEvent logs the enum member's name, optionally
 * with parameters and timing.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class AnalyticsAdapterFlurry : IAnalyticsAdapter
{

	bool initied = false;

	public override void Init (){
	
		PluginManager.OnConnectionOpened -= Init;
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginManager.OnConnectionOpened += Init;
			return;
		}
		initied = true;
		FlurryAnalytics.setUserID(SystemInfo.deviceUniqueIdentifier);
		FlurryAnalytics.startSession(PlatformData.FlurryApiKey,false);
	}

	public override void TrackEvent(eEvent e, bool timed = false){
		FlurryAnalytics.logEvent(e.ToString(),timed);
	}

	public override void TrackEvent(eEvent e, Dictionary<string,string> par, bool timed = false){
		FlurryAnalytics.logEvent(e.ToString(),par,timed);
	}

}
