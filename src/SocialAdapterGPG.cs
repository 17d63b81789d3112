using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Google Play Games social adapter: sign-in, leaderboard scores, achievements and the leaderboard
/// view. It has no friends and no sharing.
/// </summary>
public class SocialAdapterGPG : ISocialAdapter
{
	public SocialAdapterGPG() : base() {
		socialType = eSocialAdapter.GooglePlayServices;
		featureMatrix = new FeatureMatrix(loadFriends: false, manualFriendLoad: false, friendsData: false, score: true, share: false);
	}

	public override void Init() {
	}

	public override void Login() {
		if(!PlayGameServices.isSignedIn())
			PlayGameServices.authenticate();
	}

	public override void Logout() {
		PlayGameServices.signOut();
	}

	public override void LoadFriends() {
	}

	public override SocialFriend GetMe() {
		return null;
	}

	public override List<SocialFriend> GetFriends() {
		return null;
	}

	public override string GetID() {
		return null;
	}

	public override bool IsLoggedIn() {
		return PlayGameServices.isSignedIn();
	}

	public override void Share(Dictionary<string, string> pars) {
	}

	public override bool IsFriendsLoaded() {
		return false;
	}

	public override void SubmitScore(eLeaderboard leaderboard, long score) {
		if(PlatformData.EnableLeaderboards && IsLoggedIn())
			PlayGameServices.submitScore(PlatformData.Leaderboards[(int)leaderboard], score);
	}

	// Play Games unlocks an achievement whole, so only a report of 100 percent unlocks it.
	public override void ReportAchievement(eAchievement achievement, float percent) {
		if(PlatformData.EnableAchievements && IsLoggedIn() && percent >= 100f)
			PlayGameServices.unlockAchievement(PlatformData.Achievements[(int)achievement], true);
	}

	public override void ShowLeaderboards() {
		if(PlatformData.EnableLeaderboards && IsLoggedIn())
			PlayGameServices.showLeaderboards();
	}
}
