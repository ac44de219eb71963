// Stand-in for the Facebook SDK for Unity (static FB, FBResult, Facebook.FacebookDelegate): no Facebook here, so nobody is ever signed in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void InitDelegate();
}

/// <summary>The answer of a Facebook call: the reply text and, when it failed, the error.</summary>
public class FBResult
{
	string text;
	string error;

	public FBResult(string text, string error)
	{
		this.text = text;
		this.error = error;
	}

	public string Text { get { return text; } }
	public string Error { get { return error; } }
}

/// <summary>
/// Facebook cannot be reached from this machine: Init works, Login answers with a "not logged in"
/// error and signs nobody in, and Feed answers the same error.
/// </summary>
public class FB
{
	const string NOT_LOGGED_IN = "not logged in";

	static bool initialized;
	static string userId = string.Empty;

	public static bool IsLoggedIn { get { return userId != string.Empty; } }
	public static string UserId { get { return userId; } }

	public static void Init(Facebook.InitDelegate onInitComplete)
	{
		initialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		string error = initialized ? NOT_LOGGED_IN : "FB.Init has not been called";
		Debug.Log("Facebook: login is not available (" + error + ")");
		if (callback != null)
			callback(new FBResult("{\"error\":\"" + error + "\"}", error));
	}

	/// <summary>Posts a story for the signed-in user; with nobody signed in it answers the error.</summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		if (!IsLoggedIn && callback != null)
			callback(new FBResult("{\"error\":\"" + NOT_LOGGED_IN + "\"}", NOT_LOGGED_IN));
	}
}
