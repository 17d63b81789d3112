/*
 * Editor version of the core adapter: platform services return fixed values or do nothing, and
 * cloud data stays empty.
 */
using UnityEngine;
using System;
using Prime31;

public class CoreAdapterEditor : ICoreAdapter
{
	string cloudData = string.Empty;
	
	protected override void Init()
	{
	}
	
	public override void AskForReview(int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage){
		
		// A stored RateNever value of 1 stops here; otherwise a parsed LastRate timestamp is
		// compared with hoursBetweenPrompts in minutes, e.g. 2 hours gives 120.
		if(PlayerPrefs.GetInt("RateNever",0) == 1)
			return;
		
		string lastR = PlayerPrefs.GetString("LastRate","no");
		
		if(lastR != "no")
		{
			DateTime t = DateTime.Parse(lastR);
			if((DateTime.Now - t).Minutes < (int)(hoursBetweenPrompts*60))
				return;
		}
	}
	
	public override bool IsCracked(){
		return false;
	}
	
	public override string GetCloudData()
	{
		return cloudData;
	}
	
	public override void LoadCloudData()
	{
	}
	
	public override string GetStoreLink()
	{
		return "Editor";
	}

	public override void RegisterPushnotification() {

	}
	
	public override void ReviewNow()
	{		
	}
	
	public override void SaveCloudData(string data)
	{
	}
	
	public override void SendLocalNotification(float seconds,string message, CoreManager.eNotificationRepeatInterval repeat){
	}
}
