// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): every placement is ready and a shown ad runs to its end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {

	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }
		public static bool isShowing { get; private set; }
		// Test use: the placements shown, oldest first.
		public static readonly List<string> shownPlacements = new List<string>();

		public static bool isSupported {
			get { return true; }
		}

		public static void Initialize(string gameId, bool testMode) {
			Advertisement.gameId = gameId;
			Advertisement.testMode = testMode;
		}

		public static bool IsReady() {
			return true;
		}

		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show(string placementId, ShowOptions options) {
			isShowing = true;
			shownPlacements.Add(placementId);
			Debug.Log("Ads: shown " + placementId);
			isShowing = false;
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
