using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Unity;

/// <summary>
/// Talks to the outside for the menus and the result screen: the Facebook sign-in, picture, wall
/// and app events, and the score server. Answers come back, on the game's frames, through the
/// delegates the callers assign.
/// </summary>
public class ConnectionManager : MonoBehaviour {
	private static ConnectionManager mInst;
	private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

	public delegate void HasConnectionChangeEvent(bool connected);
	public delegate void SendDataFromServerEvent(bool success);
	public delegate void GetDataFromServerEvent(string data);
	public delegate void GetPictureFromFacebookEvent(Texture2D picture);

	public HasConnectionChangeEvent HasConnectionChange;
	public SendDataFromServerEvent SendDataFromServer;
	public GetDataFromServerEvent GetDataFromServer;
	public GetPictureFromFacebookEvent GetPictureFromFacebook;

	public class FacebookUser {
		public Texture2D userPicure;
	}

	public bool _isConnectedFB;
	public FacebookUser User = new FacebookUser();

	private string _serverURI;
	private string _serverUser;
	private string _serverPassword;
	private string _lastScore; // the last score sent, for the wall post

	public static ConnectionManager instance {
		get {
			// Reuses the one in the scene, otherwise creates a persistent object to host it.
			if (mInst == null) {
				mInst = (FindObjectOfType(typeof(ConnectionManager)) as ConnectionManager);
				if (mInst == null) {
					GameObject go = new GameObject("_ConnectionManager");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<ConnectionManager>();
				}
			}
			return mInst;
		}
	}

	public bool HasInternet {
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// "facebook": signs in, reads the player's name, then calls HasConnectionChange(true).
	/// "server": keeps the score server's address, user and password; the environment variable
	/// SCORES_URL, when set, replaces the address.
	/// </summary>
	public void Connect(string kind, List<string> args) {
		if (kind == "facebook") {
			StartCoroutine(ConnectFacebook());
		} else if (kind == "server") {
			string url = Environment.GetEnvironmentVariable("SCORES_URL");
			_serverURI = string.IsNullOrEmpty(url) ? args[0] : url;
			_serverUser = args[1];
			_serverPassword = args[2];
		}
	}

	public void Disconnect(string kind) {
		if (kind == "facebook") {
			FB.LogOut();
			_isConnectedFB = false;
		}
	}

	// The sign-in and the name are waited for on the game's frames, as they come from the login
	// dialog and the network.
	IEnumerator ConnectFacebook() {
		LoginResult login = null;
		FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, res => login = res);
		do yield return null; while (login == null);
		if (!FB.IsLoggedIn)
			yield break;

		GraphResult me = null;
		FB.API("/me?fields=name", HttpMethod.GET, res => me = res);
		do yield return null; while (me == null);
		if (me.Error != null) {
			Debug.Log("Facebook: " + me.Error);
			yield break;
		}
		DataManager.instance.playerName = me.ResultDictionary["name"] as string;
		_isConnectedFB = true;
		if (HasConnectionChange != null)
			HasConnectionChange(true);
	}

	public void GetUserPicture() {
		FB.API("/me/picture", HttpMethod.GET, res => {
			if (res.Error != null) {
				Debug.Log("Facebook: " + res.Error);
				return;
			}
			User.userPicure = res.Texture;
			if (GetPictureFromFacebook != null)
				GetPictureFromFacebook(User.userPicure);
		});
	}

	public void FeedUserWall() {
		FB.FeedShare(DataManager.instance.playerName, _lastScore);
	}

	public void LogAchievedLevelEvent(string prefix) {
		FB.LogAppEvent("achieved_level", new Dictionary<string, object>() { { "level", prefix } });
	}

	/// <summary>Sends a score; SendDataFromServer(true) once the server answers "OK".</summary>
	public void InsertScore(string name, string id, string score, int level) {
		_lastScore = score + " points, level " + level;
		var form = new Dictionary<string, string>() {
			{ "action", "insert" }, { "name", name }, { "id", id }, { "score", score }, { "level", level.ToString() } };
		StartCoroutine(PostToServer(form, answer => {
			if (SendDataFromServer != null)
				SendDataFromServer(answer == "OK");
		}));
	}

	/// <summary>Asks for the best scores of a level; GetDataFromServer gets the JSON text.</summary>
	public void GetScores(string count, int level) {
		var form = new Dictionary<string, string>() {
			{ "action", "scores" }, { "count", count }, { "level", level.ToString() } };
		StartCoroutine(PostToServer(form, answer => {
			if (answer != null && GetDataFromServer != null)
				GetDataFromServer(answer);
		}));
	}

	// Posts the form with the credentials and waits on the game's frames for the answer's text
	// (null when the request fails or the server answers an error status).
	IEnumerator PostToServer(Dictionary<string, string> form, Action<string> done) {
		form["user"] = _serverUser;
		form["password"] = _serverPassword;
		Task<string> request = Post(_serverURI, form);
		do yield return null; while (!request.IsCompleted);
		if (request.IsFaulted)
			Debug.Log("Score server: " + request.Exception.InnerException.Message);
		done(request.IsCompletedSuccessfully ? request.Result : null);
	}

	static async Task<string> Post(string uri, Dictionary<string, string> form) {
		using (var response = await http.PostAsync(uri, new System.Net.Http.FormUrlEncodedContent(form)).ConfigureAwait(false)) {
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		}
	}
}
