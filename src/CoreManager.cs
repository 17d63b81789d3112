/*
 * Gives the game one wrapper for platform services: review prompts, cloud saves, the store link,
 * the cracked check, local notifications and push registration. Each method hands the call to the
 * ICoreAdapter given to the constructor. When no adapter is set, it logs a message and returns a
 * fallback instead: null, an empty string or false. The one extra rule is in SaveCloudData, which
 * honours a player setting stored in PlayerPrefs.
 */
using System;
using UnityEngine;


/// <summary>
/// Core Adapter are used for Rating, or to save info in the Cloud.
/// </summary>
public class CoreManager
{
	public bool isCloudDataArrived;
	public Action<string> OnCloudDataArrived;

	public enum eNotificationRepeatInterval	
	{
		None= 0,
		Hour  	= 1,
		Day 	= 2,
		Week 	= 3,
	};

	private ICoreAdapter coreAdapter;

	/// <summary>
	/// The adapter may be null; every method checks for that on each call, so a manager built
	/// without one still works but only logs.
	/// </summary>
	public CoreManager (ICoreAdapter coreAdapter)
	{
		this.coreAdapter = coreAdapter;
	}

	public void ReviewNow ()
	{
		if (coreAdapter != null) {
			coreAdapter.ReviewNow ();
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}

	public void AskForReview (int launchesUntilPromt, float hoursUntilFirstPromt, float hoursBetweenPrompts,string title,string IngameMessage)
	{
		if (coreAdapter != null) {
			coreAdapter.AskForReview (launchesUntilPromt,hoursUntilFirstPromt,hoursBetweenPrompts,title,IngameMessage);
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}

	public void LoadCloudData ()
	{
		if (coreAdapter != null) {
			coreAdapter.LoadCloudData ();
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}

	public void SaveCloudData (string data)
	{
        // Only an explicit stored 0 turns cloud saves off. The default of -1 when the key is
        // unset, or any other value, lets the save go through.
        if (PlayerPrefs.GetInt("CloudEnabled", -1) == 0) {
            return;    // no cloud saves
        }
        if (coreAdapter != null) {
			coreAdapter.SaveCloudData (data);
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}

    public string GetCloudData()
    {
        if (coreAdapter != null)
        {
            // Without an adapter the result is null, so callers must handle a null string.
            return coreAdapter.GetCloudData();
        }
        else
        {
            Debug.Log("There is no coreAdapter attached!");
            return null;
        }
    }

    public string GetStoreLink()
    {
        if (coreAdapter != null)
        {
            return coreAdapter.GetStoreLink();
        }
        else
        {
            Debug.Log("There is no coreAdapter attached!");
            // The fallbacks are an empty link here and false from IsCracked when no adapter is
            // attached.
            return string.Empty;
        }
    }

    public bool IsCracked()
    {
        if (coreAdapter != null)
        {
            return coreAdapter.IsCracked();
        }
        else
        {
            Debug.Log("There is no coreAdapter attached!");
            return false;
        }
    }

	public void ClearLocalNotifications()
	{
		if (coreAdapter != null) {
			coreAdapter.ClearLocalNotifications ();
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}

	public void SendLocalNotification(float seconds,string message,eNotificationRepeatInterval repeat)
	{
		if (coreAdapter != null) {
			coreAdapter.SendLocalNotification(seconds,message,repeat);
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}
	
	public void RegisterPushnotification()
	{
		if (coreAdapter != null) {
			coreAdapter.RegisterPushnotification();
		} else {
			Debug.Log ("There is no coreAdapter attached!");
		}
	}
}
