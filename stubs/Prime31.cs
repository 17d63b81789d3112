// Stand-in for the Prime31 Android plugins: Chartboost ads, Flurry analytics, Etcetera (notifications,
// review prompts, immersive mode), Play Game Services (sign-in, snapshots, scores, achievements) and MiniJSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Prime31 {

	// The ad network always has an ad: once init has run, every location is cached and a shown ad runs to its end.
	public static class ChartboostAndroid {
		public static string appId { get; private set; }
		// The reward per completed video, as set on the network's dashboard.
		public static int rewardAmount = 1;
		static bool initialized;

		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) {
			ChartboostAndroid.appId = appId;
			initialized = true;
			Debug.Log("Chartboost: init " + appId);
		}

		public static bool hasCachedRewardedVideo(string location) {
			return initialized;
		}

		public static void cacheRewardedVideo(string location) {
		}

		/// <summary>
		/// This stub raises the completion and finish events before returning, with no ad played;
		/// Chartboost plays the video and reports back only when the viewer is done with it.
		/// </summary>
		public static void showRewardedVideo(string location) {
			if (!initialized)
				return;
			Debug.Log("Chartboost: rewarded video shown at " + location);
			ChartboostAndroidManager.RaiseCompleteRewardedVideo(rewardAmount);
			ChartboostAndroidManager.RaiseFinishRewardedVideo(location, "close");
		}

		public static bool hasCachedInterstitial(string location) {
			return initialized;
		}

		public static void cacheInterstitial(string location) {
			if (initialized)
				ChartboostAndroidManager.RaiseCacheInterstitial(location);
		}

		public static void showInterstitial(string location) {
			if (!initialized)
				return;
			Debug.Log("Chartboost: interstitial shown at " + location);
			ChartboostAndroidManager.RaiseFinishInterstitial(location, "close");
		}
	}

	public static class ChartboostAndroidManager {
		public static event Action<int> didCompleteRewardedVideoEvent;
		public static event Action<string, string> didFinishRewardedVideoEvent;
		public static event Action<string, string> didFinishInterstitialEvent;
		public static event Action<string> didCacheInterstitialEvent;

		internal static void RaiseCompleteRewardedVideo(int amount) {
			if (didCompleteRewardedVideoEvent != null)
				didCompleteRewardedVideoEvent(amount);
		}

		internal static void RaiseFinishRewardedVideo(string location, string reason) {
			if (didFinishRewardedVideoEvent != null)
				didFinishRewardedVideoEvent(location, reason);
		}

		internal static void RaiseFinishInterstitial(string location, string reason) {
			if (didFinishInterstitialEvent != null)
				didFinishInterstitialEvent(location, reason);
		}

		internal static void RaiseCacheInterstitial(string location) {
			if (didCacheInterstitialEvent != null)
				didCacheInterstitialEvent(location);
		}
	}

	public static class FlurryAnalytics {
		public class LoggedEvent {
			public string name;
			public Dictionary<string, string> parameters;
			public bool timed;
		}

		public static string userId { get; private set; }
		public static string sessionApiKey { get; private set; }
		// Test use: every event logged, oldest first.
		public static readonly List<LoggedEvent> loggedEvents = new List<LoggedEvent>();

		public static void setUserID(string userId) {
			FlurryAnalytics.userId = userId;
		}

		public static void startSession(string apiKey, bool enableCrashReporting) {
			sessionApiKey = apiKey;
			Debug.Log("Flurry: session started for user " + userId);
		}

		public static void logEvent(string eventName, bool isTimed) {
			logEvent(eventName, null, isTimed);
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) {
			var e = new LoggedEvent { name = eventName, timed = isTimed };
			if (parameters != null)
				e.parameters = new Dictionary<string, string>(parameters);
			loggedEvents.Add(e);
			string text = "Flurry: event " + eventName;
			if (parameters != null)
				foreach (var p in parameters)
					text += " " + p.Key + "=" + p.Value;
			Debug.Log(text);
		}
	}

	public static class EtceteraAndroid {
		public class ScheduledNotification {
			public int id;
			public long secondsFromNow;
			public string title;
			public string subtitle;
			public string tickerText;
			public string extraData;
		}

		public static bool immersiveMode { get; private set; }
		// Test use: the notifications scheduled and not cancelled.
		public static readonly List<ScheduledNotification> scheduledNotifications = new List<ScheduledNotification>();
		static int lastId;

		public static void enableImmersiveMode(bool shouldEnable) {
			immersiveMode = shouldEnable;
		}

		/// <summary>
		/// This stub only writes the request to the log; the plugin counts launches and hours and
		/// shows a review dialog once they are reached.
		/// </summary>
		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) {
			Debug.Log("Etcetera: review prompt after " + launchesUntilPrompt + " launches, " + hoursUntilFirstPrompt + "h, then every " + hoursBetweenPrompts + "h: " + title + " / " + message);
		}

		public static void openReviewPageInPlayStore(bool isAmazonAppStore) {
			Application.OpenURL("market://details?id=" + Application.identifier);
		}

		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode) {
			var n = new ScheduledNotification { id = ++lastId, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData };
			scheduledNotifications.Add(n);
			Debug.Log("Etcetera: notification " + n.id + " in " + secondsFromNow + "s: " + title + " / " + subtitle);
			return n.id;
		}

		public static void cancelNotification(int notificationId) {
			scheduledNotifications.RemoveAll(n => n.id == notificationId);
		}
	}

	public enum GPGSnapshotConflictPolicy {
		MostRecentlyModified
	}

	public class GPGSnapshot {
		public string name;
		public byte[] snapshotData;
	}

	public static class GPGManager {
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;

		internal static void RaiseLoadSnapshotSucceeded(GPGSnapshot snapshot) {
			if (loadSnapshotSucceededEvent != null)
				loadSnapshotSucceededEvent(snapshot);
		}
	}

	// One local player. Snapshots are files under persistentDataPath; scores and achievements are kept in memory.
	public static class PlayGameServices {
		static bool signedIn;
		// Test use: the best score submitted per leaderboard id, and the unlocked achievement ids.
		public static readonly Dictionary<string, long> submittedScores = new Dictionary<string, long>();
		public static readonly HashSet<string> unlockedAchievements = new HashSet<string>();

		/// <summary>
		/// This stub signs in at once, with no sign-in flow; Play Game Services signs the player in
		/// asynchronously.
		/// </summary>
		public static void authenticate() {
			signedIn = true;
			Debug.Log("Play Games: signed in");
		}

		public static void signOut() {
			signedIn = false;
			Debug.Log("Play Games: signed out");
		}

		public static bool isSignedIn() {
			return signedIn;
		}

		public static void submitScore(string leaderboardId, long score) {
			if (!signedIn) {
				Debug.Log("Play Games: not signed in, score not submitted");
				return;
			}
			long best;
			if (!submittedScores.TryGetValue(leaderboardId, out best) || score > best)
				submittedScores[leaderboardId] = score;
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
			if (!signedIn) {
				Debug.Log("Play Games: not signed in, achievement not unlocked");
				return;
			}
			if (unlockedAchievements.Add(achievementId) && showsCompletionNotification)
				Debug.Log("Play Games: achievement unlocked " + achievementId);
		}

		/// <summary>
		/// This stub writes the kept best scores to the log instead of opening the Play Games
		/// leaderboard screen.
		/// </summary>
		public static void showLeaderboards() {
			string text = "Play Games: leaderboards";
			foreach (var s in submittedScores)
				text += " " + s.Key + "=" + s.Value;
			Debug.Log(text);
		}

		public static void loadSnapshot(string snapshotName) {
			string path = SnapshotPath(snapshotName);
			if (!signedIn || !File.Exists(path)) {
				Debug.Log("Play Games: no snapshot " + snapshotName);
				return;
			}
			GPGManager.RaiseLoadSnapshotSucceeded(new GPGSnapshot { name = snapshotName, snapshotData = File.ReadAllBytes(path) });
		}

		/// <summary>
		/// This stub writes data to a local file and ignores description, conflictPolicy,
		/// playedTime and progressValue; Play Game Services stores the snapshot in the cloud.
		/// </summary>
		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy, long playedTime, long progressValue) {
			string path = SnapshotPath(snapshotName);
			if (!signedIn || (!createIfMissing && !File.Exists(path))) {
				Debug.Log("Play Games: snapshot " + snapshotName + " not saved");
				return;
			}
			File.WriteAllBytes(path, data);
		}

		static string SnapshotPath(string snapshotName) {
			return Path.Combine(Application.persistentDataPath, "snapshot_" + snapshotName + ".bin");
		}
	}

	public static class MiniJSON {
		public static string JsonEncode(object obj) {
			return JsonSerializer.Serialize(obj);
		}
	}
}
