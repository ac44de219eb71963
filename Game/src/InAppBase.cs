/*
 * Holds the product catalogue and one persistent instance, with static entry points that forward
 * to it. Init copies the products, then runs platform setup, price retrieval and an automatic
 * restore in that order, once per instance. Purchase, cancel, error and restore results arrive
 * through the protected callbacks. Each callback runs its platform hook first, then raises the
 * abstract event with the product looked up by name id.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InAppBase : MonoBehaviour
{
	/// <summary>
	/// The constructor leaves name_literal and desc_literal unset, and price is a display string
	/// that price retrieval may overwrite.
	/// </summary>
	public class InAppProduct
	{
		public int id;
		public string name_id;
		public string name_literal;
		public string desc_literal;
		public string price;
		public float price_euros;
		public bool permanent;
		public int purchase_level;
		
		public InAppProduct(int _id, string _nameId, string _price, bool _permanent, int _level, float euros)
		{
			id = _id;
			name_id = _nameId;
			price = _price;
			permanent = _permanent;
			purchase_level = _level;
			price_euros = euros;
		}
	}

    /// <summary>
    /// Set in Awake; every static wrapper dereferences it, so Awake must have run first.
    /// </summary>
    private static InAppBase instance;

    protected List<InAppProduct> productsList = new List<InAppProduct>();

    // Indica si el plugin ha sido inicializado previamente
    bool initialized;

	protected abstract void eventPricesRetrieved();

	protected abstract void eventPurchaseCompleted(InAppProduct prod);
	protected abstract void eventPurchaseCancelled(InAppProduct prod);
	protected abstract void eventPurchaseError(InAppProduct prod);
	protected abstract void eventRestoreCompleted(InAppProduct prod);

	protected abstract void InitNative();

	protected abstract void RequestPurchaseNative(string name, string url_verif, string payload);
	protected abstract void RequestRestoreNative(bool auto = false);

	protected abstract void retrieveInAppPricesNative();
		
	protected abstract void purchaseCompleteCallbackNative(string productId);
	protected abstract void purchaseCancelledCallbackNative(string productId);
	protected abstract void purchaseErrorCallbackNative(string productId);
	protected abstract void purchaseRestoreCallbackNative(string productList);

	public static InAppBase GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // Only one instance!
        if (instance != null && instance != this)
        {
            Object.Destroy(this.gameObject);
            return;
        }

        instance = this;
        Object.DontDestroyOnLoad(this.gameObject);
    }

    // Lista de todos los productos
    public static List<InAppProduct> getProductList()
    {
        return GetInstance().getProductListBase();
    }

    private List<InAppProduct> getProductListBase()
    {
        return productsList;
    }

    public static InAppProduct getProductByNameID(string name_id)
    {
        return GetInstance().getProductByNameIDBase(name_id);
    }

    private InAppProduct getProductByNameIDBase(string name_id)
    {
        // Linear search that returns the first match, or null when none is found; with duplicate
        // name ids only the first is ever returned.
        for (int i = 0; i < productsList.Count; i++)
        {
            if (productsList[i].name_id == name_id)
            {
                return productsList[i];
            }
        }
        return null;
    }

    public static InAppProduct getProductByID(int id)
    {
        return GetInstance().getProductByIDBase(id);
    }

    private InAppProduct getProductByIDBase(int id)
    {
        for (int i = 0; i < productsList.Count; i++)
        {
            if (productsList[i].id == id)
            {
                return productsList[i];
            }
        }
        return null;
    }
	
    // Metodo inicializador
    public void Init(List<InAppProduct> _products)
    {	
		// Later calls are ignored even with a different product list; the flag is set only after
		// every step below has run.
		if(initialized) 
			return;

        productsList.Clear();		
		productsList.AddRange(_products);
		
		// Platform setup runs before price retrieval and restore, since those use what it
		// prepares.
		InitNative();
		
		retrieveInAppPrices();
		
		RequestRestore(true);

        initialized = true;
    }

    public static void RequestPurchase(string name, string url_verif, string payload)
    {
        GetInstance().RequestPurchaseBase(name,url_verif,payload);
    }

    private void RequestPurchaseBase(string name, string url_verif, string payload)
    {
        // The name must be in the product list, because the lookup result is dereferenced; a price
        // of exactly "0" completes at once without a store request.
        if (getProductByNameID(name).price != "0")
        {
            RequestPurchaseNative(name,url_verif,payload);
        }
        else
        {
            purchaseCompleteCallback(name);
        }
    }

	public static void RequestRestore(bool auto = false)
    {
		GetInstance().RequestRestoreBase(auto);
    }

	private void RequestRestoreBase(bool auto = false)
    {
        RequestRestoreNative(auto);
    }

	private void retrieveInAppPrices()
    {
		retrieveInAppPricesNative();
    }

    /// <summary>
    /// The platform hook runs before the event, and the event receives null when the id is not in
    /// the list.
    /// </summary>
    protected void purchaseCompleteCallback(string productId)
    {
		purchaseCompleteCallbackNative(productId);
		eventPurchaseCompleted(getProductByNameID(productId));	
    }
	
	protected void purchaseCancelledCallback(string productId)
    {
		purchaseCancelledCallbackNative(productId);
		eventPurchaseCancelled(getProductByNameID(productId));
    }
	
	protected void purchaseErrorCallback(string productId)
    {
		purchaseErrorCallbackNative(productId);
		eventPurchaseError(getProductByNameID(productId));
    }
	
	protected void purchaseRestoreCallback(string productId)
    {
		purchaseRestoreCallbackNative(productId);
		eventRestoreCompleted(getProductByNameID(productId));
    }
}
