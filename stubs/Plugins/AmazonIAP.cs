// Stand-in for the Amazon In-App Purchasing plug-in (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt): no Amazon store here, so nothing is sold.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
}

/// <summary>The plug-in's events; the store stand-in raises them in answer to AmazonIAP's requests.</summary>
public class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void itemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if (itemDataRequestFinishedEvent != null)
			itemDataRequestFinishedEvent(unavailableSkus, availableItems);
	}

	internal static void purchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(reason);
	}
}

/// <summary>The Amazon store cannot be reached: it knows none of the items, and every purchase fails.</summary>
public class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		AmazonIAPManager.itemDataRequestFinished(new List<string>(items ?? new string[0]), new List<AmazonItem>());
	}

	public static void initiatePurchaseRequest(string sku)
	{
		AmazonIAPManager.purchaseFailed("the Amazon store is not available");
	}
}
