// Stand-in for the Facebook SDK (Facebook.Unity, Facebook.MiniJSON): a local test user signs in and links are shared.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {

	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result);

	public interface IShareResult {
		bool Cancelled { get; }
		string Error { get; }
	}

	public interface ILoginResult {
		bool Cancelled { get; }
		string Error { get; }
		AccessToken AccessToken { get; }
	}

	public class AccessToken {
		public string UserId { get; private set; }
		public static AccessToken CurrentAccessToken { get; internal set; }

		public AccessToken(string userId) {
			UserId = userId;
		}
	}

	class FacebookLoginResult : ILoginResult {
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	class FacebookShareResult : IShareResult {
		public bool Cancelled { get; set; }
		public string Error { get; set; }
	}

	public static class FB {
		public class SharedLink {
			public Uri contentURL;
			public string contentTitle;
			public string contentDescription;
			public Uri photoURL;
		}

		// The id of the local test user that a login signs in.
		public static string localUserId = "1000000000000001";
		// Test use: the links shared, oldest first.
		public static readonly List<SharedLink> sharedLinks = new List<SharedLink>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete) {
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// This stub signs the local test user in at once, with no login dialog, and calls back
		/// before returning; the Facebook SDK asks the user in a dialog and answers later.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			var result = new FacebookLoginResult();
			if (!IsInitialized)
				result.Error = "FB.Init has not been called";
			else {
				AccessToken.CurrentAccessToken = new AccessToken(localUserId);
				result.AccessToken = AccessToken.CurrentAccessToken;
			}
			if (callback != null)
				callback(result);
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback) {
			sharedLinks.Add(new SharedLink { contentURL = contentURL, contentTitle = contentTitle, contentDescription = contentDescription, photoURL = photoURL });
			UnityEngine.Debug.Log("Facebook: shared " + contentURL + " " + contentTitle);
			if (callback != null)
				callback(new FacebookShareResult());
		}
	}
}

namespace Facebook.MiniJSON {

	public static class Json {
	}
}
