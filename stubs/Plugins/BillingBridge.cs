// Stand-in for the Google Play billing side of the game's Android activity (setProductsIAB, purchaseIAB, getResponseStateIAB...), reached through AndroidJavaObject.Bridge: purchases answer unpaid unless a test asks for one paid purchase.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Answers InAppAndroid's JNI calls. A purchase is cancelled (state 2: nobody pays) unless a test
/// called PayNextPurchase first, which makes that one purchase complete (state 0). The state and
/// SKU stay until the game reads them and calls unityMessageReadIAB. Restore gives back the
/// permanent products paid before (state 4 with a JSON array of SKUs).
/// </summary>
public static class BillingBridge
{
	const string UNITY_PLAYER = "com.unity3d.player.UnityPlayer";
	const string ACTIVITY = "com.unity3d.player.UnityPlayer.currentActivity";

	const int STATE_COMPLETE_OK = 0;
	const int STATE_PENDING = 1;
	const int STATE_COMPLETE_CANCEL = 2;
	const int STATE_COMPLETE_RESTORE = 4;

	/// <summary>Prices by SKU that the store answers; a SKU not here gets no price.</summary>
	public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
	/// <summary>Every SKU paid through PayNextPurchase, in order.</summary>
	public static readonly List<string> paidPurchases = new List<string>();

	static Func<string, string, object[], object> previous;
	static bool installed;
	static bool payNext;
	static int state = STATE_PENDING;
	static string sku = string.Empty;
	static readonly List<string> permanentSkus = new List<string>();
	static readonly List<string> ownedPermanent = new List<string>();

	/// <summary>The host: plugs the billing side into AndroidJavaObject before the store starts. Calls for other classes go to the bridge that was there before.</summary>
	public static void Install()
	{
		if (installed)
			return;
		installed = true;
		previous = AndroidJavaObject.Bridge;
		AndroidJavaObject.Bridge = answer;
	}

	/// <summary>Tests only: the next purchase is paid.</summary>
	public static void PayNextPurchase()
	{
		payNext = true;
	}

	static object answer(string className, string member, object[] args)
	{
		if (className == UNITY_PLAYER && member == "currentActivity")
			return new AndroidJavaObject(ACTIVITY);
		if (className != ACTIVITY)
			return previous == null ? null : previous(className, member, args);

		switch (member)
		{
		case "setProductsIAB":
			return setProducts((string)args[0], (string)args[1]);
		case "purchaseIAB":
			purchase((string)args[0]);
			return null;
		case "getResponseStateIAB":
			return state;
		case "getSKU":
			return sku;
		case "restorePurchasesIAB":
			if (ownedPermanent.Count > 0)
			{
				state = STATE_COMPLETE_RESTORE;
				sku = JsonSerializer.Serialize(ownedPermanent);
			}
			return null;
		case "unityMessageReadIAB":
			state = STATE_PENDING;
			sku = string.Empty;
			return null;
		}
		Debug.LogWarning("BillingBridge: no such activity method " + member);
		return null;
	}

	/// <summary>Keeps which SKUs are permanent and answers {"sku": "price"} for the SKUs with a price.</summary>
	static string setProducts(string skusJson, string permanentJson)
	{
		string[] skus = JsonSerializer.Deserialize<string[]>(skusJson);
		permanentSkus.Clear();
		permanentSkus.AddRange(JsonSerializer.Deserialize<string[]>(permanentJson));
		Dictionary<string, string> known = new Dictionary<string, string>();
		foreach (string s in skus)
			if (prices.ContainsKey(s))
				known[s] = prices[s];
		return JsonSerializer.Serialize(known);
	}

	static void purchase(string productSku)
	{
		sku = productSku;
		if (!payNext)
		{
			state = STATE_COMPLETE_CANCEL;
			return;
		}
		payNext = false;
		state = STATE_COMPLETE_OK;
		paidPurchases.Add(productSku);
		if (permanentSkus.Contains(productSku) && !ownedPermanent.Contains(productSku))
			ownedPermanent.Add(productSku);
	}
}
