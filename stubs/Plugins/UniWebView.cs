// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewMessage, UniWebViewEdgeInsets): pages loaded with WWW, page messages and the back key come from the host.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A web view with no drawing: Load fetches the page over HTTP (loopback hosts only, as WWW) and
/// raises OnLoadBegin and OnLoadComplete; Show and Hide keep whether it is on screen. What a page
/// does (navigate to a uniwebview:// URL) and the Android back key are given by the host through
/// ReceivePageMessage and PressBack.
/// </summary>
public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event ReceivedMessageDelegate OnReceivedMessage;
	public event LoadCompleteDelegate OnLoadComplete;
	public event LoadBeginDelegate OnLoadBegin;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public bool autoShowWhenLoadComplete;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	bool hidden = true;
	bool useWideViewPort;
	string url = string.Empty;
	string page = string.Empty;
	Coroutine loading;

	public string currentUrl
	{
		get { return url; }
	}

	/// <summary>The text of the last page loaded, for the host to show.</summary>
	public string pageText
	{
		get { return page; }
	}

	/// <summary>
	/// A uniwebview:// URL is a message to the game, as when a page navigates to it; any other URL
	/// is fetched. A load still running is dropped.
	/// </summary>
	public void Load(string aUrl)
	{
		if (aUrl != null && aUrl.StartsWith(UniWebViewMessage.SCHEME + "://", StringComparison.OrdinalIgnoreCase))
		{
			ReceivePageMessage(aUrl);
			return;
		}
		if (loading != null)
			StopCoroutine(loading);
		url = aUrl ?? string.Empty;
		if (OnLoadBegin != null)
			OnLoadBegin(this, url);
		loading = StartCoroutine(loadPage(url));
	}

	/// <summary>The view shares the game's session cookie, as the device's web view shares its cookies.</summary>
	IEnumerator loadPage(string pageUrl)
	{
		WWW www = new WWW(pageUrl, null, UserConnection.headers);
		yield return www;
		loading = null;
		bool success = string.IsNullOrEmpty(www.error);
		page = success ? www.text : string.Empty;
		if (success && autoShowWhenLoadComplete)
			Show();
		if (OnLoadComplete != null)
			OnLoadComplete(this, success, www.error);
	}

	public void Show()
	{
		hidden = false;
	}

	public void Hide()
	{
		hidden = true;
	}

	public bool isHidden()
	{
		return hidden;
	}

	public void SetUseWideViewPort(bool use)
	{
		useWideViewPort = use;
	}

	/// <summary>Pages are fetched afresh on every load, so there is no cache to clean.</summary>
	public void CleanCache()
	{
	}

	/// <summary>The host: the page sends a uniwebview://path?key=value&amp;... message.</summary>
	public void ReceivePageMessage(string rawMessage)
	{
		UniWebViewMessage message = new UniWebViewMessage(rawMessage);
		if (OnReceivedMessage != null)
			OnReceivedMessage(this, message);
	}

	/// <summary>
	/// The host: the Android back key. While the view is shown it takes the key: the view hides
	/// when OnWebViewShouldClose agrees (or nobody asks). Returns whether the view took the key.
	/// </summary>
	public bool PressBack()
	{
		if (hidden)
			return false;
		if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
			Hide();
		return true;
	}
}

/// <summary>A message from a page: scheme://path?key=value&amp;key=value, the values URL-decoded.</summary>
public struct UniWebViewMessage
{
	internal const string SCHEME = "uniwebview";

	string raw;
	string messagePath;
	Dictionary<string, string> arguments;

	public UniWebViewMessage(string rawMessage)
	{
		raw = rawMessage ?? string.Empty;
		arguments = new Dictionary<string, string>();
		string rest = raw;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0)
			rest = rest.Substring(schemeEnd + 3);
		string query = string.Empty;
		int q = rest.IndexOf('?');
		if (q >= 0)
		{
			query = rest.Substring(q + 1);
			rest = rest.Substring(0, q);
		}
		messagePath = Uri.UnescapeDataString(rest.Trim('/'));
		foreach (string pair in query.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
			string value = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
			arguments[key] = value;
		}
	}

	public string rawMessage { get { return raw; } }
	public string path { get { return messagePath; } }
	public Dictionary<string, string> args { get { return arguments; } }
}

/// <summary>Space the web view leaves free at each edge of the screen, in points.</summary>
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}
