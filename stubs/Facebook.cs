// Stand-in for the Facebook SDK (namespace Facebook), a sign-in service: no dialog and no network. Login always
// succeeds, with a user id and an access token made up here; Feed prints what it would post.
using System;
using System.Collections.Generic;

namespace Facebook {
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isGameShown);
	public delegate void FacebookDelegate (FBResult result);

	public class FBResult {
		public string Text, Error;
	}

	public static class FB {
		static HideUnityDelegate hideUnity;
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
			IsInitialized = true;
			hideUnity = onHideUnity;
			onInitComplete ();
		}

		// The login dialog shows between the two calls of the hide delegate.
		public static void Login (string scope, FacebookDelegate callback) {
			hideUnity (false);
			IsLoggedIn = true;
			hideUnity (true);
			string userId = Random.Shared.NextInt64 (100000000000000, 999999999999999).ToString ();
			string accessToken = Guid.NewGuid ().ToString ("N");
			callback (new FBResult { Text = "{\"is_logged_in\":true,\"user_id\":\"" + userId + "\",\"access_token\":\"" + accessToken + "\"}" });
		}

		public static void Feed (string link, string linkName, string linkCaption, string linkDescription, Dictionary<string, string[]> properties) {
			Console.WriteLine ("FB.Feed: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
		}

		public static void Logout () {
			IsLoggedIn = false;
		}
	}
}
