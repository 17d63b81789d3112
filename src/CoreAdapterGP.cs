/*
 * Google Play implementation of the core adapter, built on the Prime31 Etcetera and Play Games
 * plugins. Init clears pending local notifications and fills cloudData from loaded snapshots,
 * raising OnCloudDataArrived. It also re-enables immersive mode whenever the app regains focus or
 * resumes. Cloud data is loaded and saved as the UTF-8 "saveData" snapshot, and only when signed
 * in. Scheduled notification IDs are kept in notifIds and persisted under "LN" as a
 * comma-separated list, so a resume or Init can cancel them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System.Text;

public class CoreAdapterGP : ICoreAdapter
{

	string cloudData = string.Empty;

	/// <summary>
	/// IDs returned by scheduleNotification since the last clear, mirrored into the "LN" key.
	/// </summary>
	List<int> notifIds = new List<int>();

	protected override void Init()
	{
		ClearLocalNotifications();
		GPGManager.loadSnapshotSucceededEvent+=(GPGSnapshot data) => {
			// The snapshot is read as UTF-8, as SaveCloudData writes it.
			cloudData = Encoding.UTF8.GetString(data.snapshotData);
			if(PluginManager.core.OnCloudDataArrived != null)
				PluginManager.core.OnCloudDataArrived(cloudData);

		};

		PluginManager.OnApplicationFocusEvent += (bool focus) => {
			if(focus)
				EtceteraAndroid.enableImmersiveMode(true);
		};
		
		// On resume, immersive mode is restored and every notification still listed under "LN" is
		// cancelled.
		PluginManager.OnApplicationPauseEvent += (bool pause) => {
			if(!pause)
			{
				EtceteraAndroid.enableImmersiveMode(true);
				ClearLocalNotifications();
			}
		};
		
		EtceteraAndroid.enableImmersiveMode(true);
	}
	
	public override void AskForReview(int launchesUntilPrompt, float hoursUntilFirstPromt, float hoursBetweenPrompts, string title, string IngameMessage){

		// Hour values are truncated to whole numbers, e.g. 1.5 becomes 1.
		EtceteraAndroid.askForReview(launchesUntilPrompt, (int)hoursUntilFirstPromt, (int)hoursBetweenPrompts, title, IngameMessage, false);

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
		if(PlayGameServices.isSignedIn())
			PlayGameServices.loadSnapshot("saveData");
	}

	public override string GetStoreLink()
	{
		return PlatformData.StoreLink;
	}
	
	public override void ReviewNow()
	{
		EtceteraAndroid.openReviewPageInPlayStore(false);
	}
	
	public override void SaveCloudData(string data)
	{
		if(PlayGameServices.isSignedIn())
			PlayGameServices.saveSnapshot("saveData", true, Encoding.UTF8.GetBytes(data), "Save Data", GPGSnapshotConflictPolicy.MostRecentlyModified, 0, -1);
	}
	
	public override void SendLocalNotification(float seconds,string message, CoreManager.eNotificationRepeatInterval repeat){
		// seconds is truncated to a whole delay, e.g. 90.7 becomes 90.
		int id = EtceteraAndroid.scheduleNotification((long)seconds,"Traffic Rider",message,string.Empty,string.Empty,-1);
		notifIds.Add(id);
		PlayerPrefs.SetString ("AndroidNoti", MiniJSON.JsonEncode( notifIds ));
		SaveLocalNotifications ();
	}

	public override void ClearLocalNotifications(){

		string data = PlayerPrefs.GetString("LN",string.Empty);

		// An empty string splits into one empty entry that fails TryParse, so nothing is
		// cancelled; non-numeric entries are skipped the same way.
		string[] arr = data.Split(new char[] { ',' });

		foreach(string s in arr)
		{
			int i = 0;
			if(int.TryParse(s, out i))
			{
				EtceteraAndroid.cancelNotification(i);
			}
		}
		notifIds.Clear();
		PlayerPrefs.SetString("LN",string.Empty);
	}

	IEnumerator CheckForImmerive()
	{
		yield return new WaitForSeconds(2);
		EtceteraAndroid.enableImmersiveMode(true);
		PluginManager.Instance.StartCoroutine(CheckForImmerive());
	}

	void SaveLocalNotifications(){

		string result = string.Empty;

		// Joins IDs with commas and no trailing comma, e.g. [3, 7] gives "3,7", the format
		// ClearLocalNotifications splits.
		for(int i = 0; i < notifIds.Count; i++)
		{
			result +=(notifIds[i]).ToString();
			if(i<notifIds.Count-1)
				result+=",";
		}

		PlayerPrefs.SetString("LN",result);
	}

	public override void RegisterPushnotification() {

	}
}
