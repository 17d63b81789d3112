/*
 * Keeps at most one adapter per eSocialAdapter and forwards calls to it. Login, IsLoggedIn and
 * Share look the adapter up by type, while scores, achievements and the leaderboard view go to
 * whichever adapter reports score in its feature matrix. A missing adapter or missing feature
 * makes a call do nothing, and makes IsLoggedIn return false. Init reaches only adapters added
 * before it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the social adapters keyed by their type. Scores, achievements and leaderboards go to the
/// adapter that keeps scores; shares go to the named adapter if it can share.
/// </summary>
public class SocialManager
{
	public Action<eSocialAdapter> OnShared;
	public Action<eSocialAdapter, string> OnShareFailed;

	Dictionary<eSocialAdapter, ISocialAdapter> adapters = new Dictionary<eSocialAdapter, ISocialAdapter>();

	public void AddAdapter(ISocialAdapter adapter) {
		// Assigning by index lets a later adapter of the same type replace an earlier one instead
		// of throwing.
		adapters[adapter.socialType] = adapter;
	}

	public void Init() {
		foreach(ISocialAdapter adapter in adapters.Values)
			adapter.Init();
	}

	ISocialAdapter GetAdapter(eSocialAdapter type) {
		ISocialAdapter adapter;
		adapters.TryGetValue(type, out adapter);
		return adapter;
	}

	ISocialAdapter GetScoreAdapter() {
		// With several score adapters, the first in dictionary enumeration order wins.
		foreach(ISocialAdapter adapter in adapters.Values) {
			if(adapter.featureMatrix != null && adapter.featureMatrix.score)
				return adapter;
		}
		return null;
	}

	public void Login(eSocialAdapter type) {
		ISocialAdapter adapter = GetAdapter(type);
		if(adapter != null)
			adapter.Login();
	}

	public bool IsLoggedIn(eSocialAdapter type) {
		ISocialAdapter adapter = GetAdapter(type);
		return adapter != null && adapter.IsLoggedIn();
	}

	public void Share(eSocialAdapter type, Dictionary<string, string> pars) {
		ISocialAdapter adapter = GetAdapter(type);
		if(adapter != null && adapter.featureMatrix != null && adapter.featureMatrix.share)
			adapter.Share(pars);
	}

	public void ShowLeaderboards() {
		ISocialAdapter adapter = GetScoreAdapter();
		if(adapter != null)
			adapter.ShowLeaderboards();
	}

	public void SubmitScore(eLeaderboard leaderboard, long score) {
		ISocialAdapter adapter = GetScoreAdapter();
		if(adapter != null)
			adapter.SubmitScore(leaderboard, score);
	}

	public void ReportAchievement(eAchievement achievement, float percent) {
		ISocialAdapter adapter = GetScoreAdapter();
		if(adapter != null)
			adapter.ReportAchievement(achievement, percent);
	}
}
