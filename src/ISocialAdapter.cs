/*
 * Common contract for the social adapters added to SocialManager: login state, friends, sharing
 * and an id, plus optional score, achievement and leaderboard calls. Subclasses report login
 * results through OnLoggedIn and OnLogInFailed, which only write a log line tagged with
 * socialType.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the social adapters. Scores, achievements and leaderboards do nothing unless the
/// adapter overrides them.
/// </summary>
public abstract class ISocialAdapter
{
	/// <summary>
	/// Here it only tags log lines. PluginManager sets it when it creates the Facebook adapter.
	/// </summary>
	public eSocialAdapter socialType;
	public FeatureMatrix featureMatrix;

	public abstract void Init();

	public abstract void Login();

	public abstract void Logout();

	public abstract void LoadFriends();

	public abstract SocialFriend GetMe();

	public abstract List<SocialFriend> GetFriends();

	public abstract string GetID();

	public abstract bool IsLoggedIn();

	public abstract void Share(Dictionary<string, string> pars);

	public abstract bool IsFriendsLoaded();

	public virtual void SubmitScore(eLeaderboard leaderboard, long score) {
	}

	public virtual void ReportAchievement(eAchievement achievement, float percent) {
	}

	public virtual void ShowLeaderboards() {
	}

	protected void OnLoggedIn() {
		Debug.Log(socialType + " logged in");
	}

	protected void OnLogInFailed(string error) {
		Debug.Log(socialType + " login failed: " + error);
	}
}
