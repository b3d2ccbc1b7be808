// Stand-in for the Facebook SDK (FB, FBResult, FacebookDelegate, HttpMethod): a local sign-in service.
// Login succeeds as the local user named by env FB_USER_ID / FB_USER_NAME; Graph API answers are computed from the path.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
}

public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod { GET, POST, DELETE }

public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	static int s_RequestCount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	// The local user's friends who play the game and those who may be invited: env FB_FRIENDS / FB_INVITABLE_FRIENDS, "id:name,id:name".
	static IEnumerable<KeyValuePair<string, string>> People(string setting)
	{
		return (Environment.GetEnvironmentVariable(setting) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(p => p.Split(new[] { ':' }, 2)).Select(p => new KeyValuePair<string, string>(p[0].Trim(), p.Length > 1 ? p[1].Trim() : p[0].Trim()));
	}
	static string UserName { get { return Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Local Player"; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		Debug.Log("FB.Init");
		IsInitialized = true;
		// onInitComplete runs at once, inside Init, and onHideUnity is never called; the SDK
		// finishes initialising and calls back later.
		if (onInitComplete != null) onInitComplete();
	}

	public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Debug.Log("FB.Login " + scope);
		// scope is only logged: no permission is asked, and the callback runs before Login
		// returns, where the SDK shows a login dialog first.
		IsLoggedIn = true;
		UserId = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "10000000000001";
		Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId } });
	}

	public static void Logout()
	{
		Debug.Log("FB.Logout");
		IsLoggedIn = false;
		UserId = "";
	}

	// "me" answers the local user; friends and invitable friends those of the settings, scores an empty data list; a POST succeeds.
	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Debug.Log("FB.API " + method + " " + query);
		if (!IsLoggedIn) { if (callback != null) callback(new FBResult("", "not logged in")); return; }
		string[] path = query.Split('?')[0].Trim('/').Split('/');
		int i = path[0].StartsWith("v") && path[0].Contains(".") ? 1 : 0;
		string node = i < path.Length ? path[i] : "", edge = i + 1 < path.Length ? path[i + 1] : null;
		// formData is ignored; the SDK sends it with the POST.
		if (method == HttpMethod.POST)
			Answer(callback, new Dictionary<string, object> { { "success", true } });
		else if ((node == "me" || node == UserId) && edge == null)
			Answer(callback, new Dictionary<string, object> {
				{ "id", UserId }, { "name", UserName },
				{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", true }, { "url", "" } } } } } });
		else if (edge == "friends" || edge == "invitable_friends")
			Answer(callback, new Dictionary<string, object> { { "data", People(edge == "friends" ? "FB_FRIENDS" : "FB_INVITABLE_FRIENDS").Select(f => (object)new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value },
				{ "picture", new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "" } } } } } }).ToList() } });
		else if (edge == "scores")
			Answer(callback, new Dictionary<string, object> { { "data", new List<object>() } });
		else if (callback != null)
			callback(new FBResult("", "unsupported request: " + query));
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Debug.Log("FB.AppRequest " + message + " to " + (to == null ? "(chooser)" : string.Join(",", to)));
		if (!IsLoggedIn) { if (callback != null) callback(new FBResult("", "not logged in")); return; }
		// Request ids count up from 1 within this process; they are not ids issued by Facebook.
		Answer(callback, new Dictionary<string, object> { { "request", (++s_RequestCount).ToString() }, { "to", new List<string>(to ?? new string[0]) } });
	}

	static void Answer(FacebookDelegate callback, Dictionary<string, object> answer)
	{
		if (callback != null) callback(new FBResult(Json.Serialize(answer)));
	}
}
