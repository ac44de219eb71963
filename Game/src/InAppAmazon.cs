/*
 * Connects the Amazon in-app purchase plugin to the InAppBase purchase flow. OnEnable and
 * OnDisable attach and detach handlers on static AmazonIAPManager events. A purchase starts with a
 * request by product name, and success or failure reaches the base class callbacks as a sku or a
 * reason. A restore request asks for item data on every product, and the reply copies prices onto
 * the products and then raises eventPricesRetrieved. Several handlers and native overrides have
 * empty bodies.
 */
using System.Collections.Generic;

public abstract class InAppAmazon : InAppBase
{
    protected InAppAmazon() { }

    /// <summary>
    /// Subscriptions to the static manager events last only while the component is enabled.
    /// OnDisable removes the same handlers, so a handler added here must also be removed there.
    /// </summary>
    void OnEnable()
    {
        // Listen to all events
        AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
        AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
        AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
        AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
        AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
        AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
    }


    void OnDisable()
    {
        // Remove all event handlers
        AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
        AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
        AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
        AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
        AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
        AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
        AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
    }

    void itemDataRequestFailedEvent()
    {
    }


    /// <summary>
    /// This is the reply to the item data request sent by RequestRestoreNative. Each available
    /// item's price is copied onto the product whose name id equals its sku, and
    /// eventPricesRetrieved fires once afterwards. Unavailable skus are not read.
    /// </summary>
    void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {
        foreach (AmazonItem item in availableItems)
        {
            InAppProduct iapp = getProductByNameID(item.sku);
            iapp.price = item.price;
        }

        eventPricesRetrieved();
    }


    void purchaseFailedEvent(string reason)
    {
        purchaseErrorCallback(reason);
    }


    /// <summary>
    /// The receipt's sku is handed to the base class as the completed product id.
    /// </summary>
    void purchaseSuccessfulEvent(AmazonReceipt receipt)
    {
        purchaseCompleteCallback(receipt.sku);
    }


    void purchaseUpdatesRequestFailedEvent()
    {
    }


    void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
    {
    }


    void onSdkAvailableEvent(bool isTestMode)
    {
    }


    void onGetUserIdResponseEvent(string userId)
    {
    }

    protected override void InitNative()
    {
        
    }

    /// <summary>
    /// The request carries only the product name, and the outcome arrives through
    /// purchaseSuccessfulEvent or purchaseFailedEvent.
    /// </summary>
    protected override void RequestPurchaseNative(string name, string url_verif, string payload)
    {
        AmazonIAP.initiatePurchaseRequest(name);
    }

    protected override void RequestRestoreNative(bool auto = false)
    {
        // Gathers the name_id of every entry in productsList and sends them in one item data
        // request, whose answer updates prices in itemDataRequestFinishedEvent.
        string[] mProductNames = new string[productsList.Count];
        for (int i = 0; i < productsList.Count; ++i)
        {
            mProductNames[i] = productsList[i].name_id;
        }

        AmazonIAP.initiateItemDataRequest(mProductNames);
    }

    protected override void purchaseRestoreCallbackNative(string productId)
    {
    }
    
    protected override void retrieveInAppPricesNative()
    {
    }

    protected override void purchaseCompleteCallbackNative(string productId)
    {
    }

    protected override void purchaseCancelledCallbackNative(string productId)
    {
    }

    protected override void purchaseErrorCallbackNative(string productId)
    {
    }
}
