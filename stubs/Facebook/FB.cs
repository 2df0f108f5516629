// Stand-in for the Facebook SDK: a sign-in stand-in for the user named by the settings
// FB_USER_ID and FB_USER_NAME. No Facebook server is reached; callbacks come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	static int posts;

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }

	static string Setting(string name) { return Environment.GetEnvironmentVariable(name); }

	/// <summary>Calls back on a later frame, never inside Init.</summary>
	public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
	{
		Engine.Later(onInitComplete);
	}

	/// <summary>With a user set, logs in as that user; without one, answers with an Error and stays logged out.</summary>
	public static void Login(string scope, Action<FBResult> callback)
	{
		string id = Setting("FB_USER_ID");
		if (string.IsNullOrEmpty(id))
		{
			Engine.Later(() => callback(new FBResult(null, "Login failed: no user is set")));
			return;
		}
		IsLoggedIn = true;
		UserId = id;
		Debug.Log("[facebook] logged in as " + id);
		AccessToken = "token-" + Guid.NewGuid().ToString("N");
		Engine.Later(() => callback(new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "user_id", id }, { "access_token", AccessToken } }), null)));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = AccessToken = null;
	}

	/// <summary>Answers "me" queries with the signed-in user's id and name.</summary>
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		FBResult result = IsLoggedIn && query.StartsWith("me")
			? new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", UserId }, { "name", Setting("FB_USER_NAME") ?? string.Empty } }), null)
			: new FBResult(null, IsLoggedIn ? "Unsupported query: " + query : "Not logged in");
		Debug.Log("[facebook] " + query + ": " + (result.Text ?? result.Error));
		Engine.Later(() => callback(result));
	}

	/// <summary>Prints the post it was given and answers with a new post id.</summary>
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
		string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Action<FBResult> callback)
	{
		Debug.Log("[facebook] feed post by " + UserId + ": " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
		string id = UserId + "_" + (++posts);
		Engine.Later(() => callback(new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", id } }), null)));
	}
}
