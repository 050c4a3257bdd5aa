// Stand-in for the Facebook SDK's sign-in, Graph and app-event calls: it signs in at once as the
// machine's user (Environment.UserName) with a blank picture and grants every permission asked;
// wall posts and app events are printed with Debug.Log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public enum HttpMethod { GET }

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }

		public List<string> Permissions = new List<string>();
	}

	public class LoginResult { }

	public class GraphResult {
		public string Error;
		public Dictionary<string, object> ResultDictionary;
		public Texture2D Texture;
	}

	public static class FB {
		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<LoginResult> callback) {
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<LoginResult> callback) {
			LogIn(permissions, callback);
		}

		static void LogIn(IEnumerable<string> permissions, Action<LoginResult> callback) {
			if (AccessToken.CurrentAccessToken == null)
				AccessToken.CurrentAccessToken = new AccessToken();
			foreach (string permission in permissions)
				if (!AccessToken.CurrentAccessToken.Permissions.Contains(permission))
					AccessToken.CurrentAccessToken.Permissions.Add(permission);
			if (callback != null)
				callback(new LoginResult());
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers "/me" (with the name) and "/me/picture" (a blank texture) once signed in.</summary>
		public static void API(string query, HttpMethod method, Action<GraphResult> callback) {
			var result = new GraphResult();
			if (!IsLoggedIn)
				result.Error = "not signed in";
			else if (query.StartsWith("/me/picture"))
				result.Texture = new Texture2D();
			else if (query.StartsWith("/me"))
				result.ResultDictionary = new Dictionary<string, object> { { "name", Environment.UserName } };
			else
				result.Error = "unknown query " + query;
			callback(result);
		}

		public static void FeedShare(string linkName, string linkDescription) {
			Debug.Log("Facebook wall post: " + linkName + " - " + linkDescription);
		}

		public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters) {
			string text = "Facebook app event: " + logEvent;
			foreach (var parameter in parameters)
				text += " " + parameter.Key + "=" + parameter.Value;
			Debug.Log(text);
		}
	}
}
