/*
 * Defines the game's store catalogue and applies purchase results. Start builds the product list
 * and hands it to Init on the InAppCore base, which later calls the overridden event handlers. A
 * completed purchase or restore goes to AwardProduct, which adds the product's purchase_level to
 * an encrypted running total in player prefs and hides the loading screen. Cancel and error only
 * hide the loading screen and track the event. A price refresh is broadcast through a static event
 * and pushed into the store GUI if it exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppsStriker2 : InAppCore
{

	/// <summary>
	/// Raised from eventPricesRetrieved so that other screens can redraw their prices.
	/// </summary>
	public static event System.Action eventPricesShoulUpdate;
	public static event System.Action eventDidPurchaseKeys;

	/// <summary>
	/// Product ids passed to InAppProduct. The store tiers use 0, 1, 2, 4, 5 and 6, and the other
	/// groups use 11 upwards.
	/// </summary>
	public const int tienda_nivel_1 = 0;
	public const int tienda_nivel_2 = 1;
	public const int tienda_nivel_3 = 2;
	public const int tienda_nivel_4 = 4;
	public const int tienda_nivel_5 = 5;
	public const int tienda_nivel_6 = 6;
	public const int pack_nivel_1 = 11;
	public const int pack_nivel_2 = 12;
	public const int pack_nivel_3 = 13;
	public const int pack_nivel_4 = 14;
	public const int pack_nivel_5 = 15;

	public const int prod_promo_1 = 16;
	public const int prod_promo_2 = 17;
	public const int prod_promo_3 = 18;
	public const int prod_promo_4 = 19;
	public const int prod_promo_5 = 20;
	public const int prod_promo_6 = 21;
	public const int prod_promo_7 = 22;
	public const int prod_promo_8 = 23;

    /// <summary>
    /// Static slot for a promotion. Nothing in these files assigns it.
    /// </summary>
    public static ProductoPromocion promocionActiva;

	/// <summary>
	/// The store tiers pass levels 1 to 6 as the fifth argument. The pack and promo entries pass
	/// their own id constants there. Init must receive the whole list in one call.
	/// </summary>
	void Start()
	{
		List<InAppProduct> listProducts = new List<InAppProduct>();

		//TIENDA
        listProducts.Add(new InAppProduct(tienda_nivel_1, "com.melrotia.strikermanager2.tienda_nivel_1",   "...", false, 	1,	0.84f));
        listProducts.Add(new InAppProduct(tienda_nivel_2, "com.melrotia.strikermanager2.tienda_nivel_2",   "...", false, 	2,	2.96f));
        listProducts.Add(new InAppProduct(tienda_nivel_3, "com.melrotia.strikermanager2.tienda_nivel_3",   "...", false, 	3,	7.62f));
        listProducts.Add(new InAppProduct(tienda_nivel_4, "com.melrotia.strikermanager2.tienda_nivel_4",   "...", false,	4,	14.82f));
        listProducts.Add(new InAppProduct(tienda_nivel_5, "com.melrotia.strikermanager2.tienda_nivel_5",   "...", false,	5,	35.59f));
        listProducts.Add(new InAppProduct(tienda_nivel_6, "com.melrotia.strikermanager2.tienda_nivel_6",   "...", false,	6,	71.6f));

		//PACKS AVANZADOS
        listProducts.Add(new InAppProduct(pack_nivel_1,   "com.melrotia.strikermanager2.pack_nivel_1",    "...", false,	pack_nivel_1,	2.96f));
        listProducts.Add(new InAppProduct(pack_nivel_2,   "com.melrotia.strikermanager2.pack_nivel_2",    "...", false,	pack_nivel_2,	5.08f));
        listProducts.Add(new InAppProduct(pack_nivel_3,   "com.melrotia.strikermanager2.pack_nivel_3",    "...", false,	pack_nivel_3,	10.59f));
        listProducts.Add(new InAppProduct(pack_nivel_4,   "com.melrotia.strikermanager2.pack_nivel_4",    "...", false,	pack_nivel_4,	18.64f));
        listProducts.Add(new InAppProduct(pack_nivel_5,   "com.melrotia.strikermanager2.pack_nivel_5",    "...", false,	pack_nivel_5,	27.53f));

		//PACKS ESPECIALES DE OFERTA
        listProducts.Add(new InAppProduct(prod_promo_1,   "com.melrotia.strikermanager2.pack_oferta_1",    "...", false,	prod_promo_1,	2.96f));
        listProducts.Add(new InAppProduct(prod_promo_2,   "com.melrotia.strikermanager2.pack_7dias_1dia",  "...", false,	prod_promo_2,	2.96f));
        listProducts.Add(new InAppProduct(prod_promo_4,   "com.melrotia.strikermanager2.pack_7dias_50",    "...", false,   prod_promo_4,  5.08f));
        listProducts.Add(new InAppProduct(prod_promo_5,   "com.melrotia.strikermanager2.pack_30dias_50",   "...", false,	prod_promo_5,	10.59f));
        listProducts.Add(new InAppProduct(prod_promo_6,   "com.melrotia.strikermanager2.pack_3dias_50",    "...", false,	prod_promo_6,	27.64f));
        listProducts.Add(new InAppProduct(prod_promo_8,   "com.melrotia.strikermanager2.pack_15dias_50",   "...", false,   prod_promo_8,  27.53f));

		// Registers every product listed above with the base class, which presumably starts the
		// store connection.
		Init( listProducts );
	}

	/// <summary>
	/// Accumulates rather than overwrites. For example, a stored 3 plus a product with
	/// purchase_level 2 is saved as 5. PlayerPrefs.Save forces the write to disk right away, so the
	/// award survives a crash.
	/// </summary>
	void AwardProduct( InAppProduct product )
	{
		int userLevel = PlayerPrefsEncrypted.GetInt("userpurchaselevel", 0);
		userLevel += product.purchase_level;
		PlayerPrefsEncrypted.SetInt("userpurchaselevel", userLevel);
		PlayerPrefs.Save();
		Slog.Log("AwardProduct: " + product.name_id);
		App.screen.hideLoading();
	}
	
	/// <summary>
	/// The static event fires first, then the store panel is refreshed directly. The panel is only
	/// refreshed if App.main.guiStore has been created.
	/// </summary>
	protected override void eventPricesRetrieved()
	{
		Slog.Log("PricesRetrievedHandler");
		if(eventPricesShoulUpdate != null)
		{
			eventPricesShoulUpdate();
		}
		if(App.main.guiStore != null) 
		{
			App.main.guiStore.GetComponent<GUIControllerStore>().UpdatePrices();
		}
	}
	/// <summary>
	/// A null product returns before anything else, so the loading screen is not hidden on that
	/// path.
	/// </summary>
	protected override void eventPurchaseCompleted(InAppProduct product )
	{
		if( product == null )
		{
			return;
		}

		Slog.Log("PurchaseCompletedHandler for product " + product.name_id);

		AwardProduct( product );

		mobileIntegration.trackEvent("iap", "purchase complete", product.name_id, 1);
	}

	/// <summary>
	/// Restores go through the same award as purchases. Only the tracked action label differs.
	/// </summary>
	protected override void eventRestoreCompleted(InAppProduct product )
	{
		if( product == null )
		{
			return;
		}

		Slog.Log("PurchaseCompletedHandler for product " + product.name_id);

		AwardProduct( product );

		mobileIntegration.trackEvent("iap", "restore complete", product.name_id, 1);
	}

	/// <summary>
	/// The cancel and error handlers grant nothing. They send a tracking value of 0, where
	/// completed purchases and restores send 1.
	/// </summary>
	protected override void eventPurchaseCancelled(InAppProduct prod )
	{
		if( prod == null ) return;

		App.screen.hideLoading();
        mobileIntegration.trackEvent("iap", "purchase cancel", prod.name_id, 0);
	}

	protected override void eventPurchaseError(InAppProduct prod )
	{
		if( prod == null ) return;
		App.screen.hideLoading();
        mobileIntegration.trackEvent("iap", "purchase error", prod.name_id, 0);
	}
}

/// <summary>
/// Pairs a product id, duration, store id and banner id. The store id is resolved to a purchasable
/// product at construction.
/// </summary>
public class ProductoPromocion
{
	public int id_producto;
	public InAppBase.InAppProduct productoPago;
	public int duracion;
	public string id_stores;
	public int id_banner;

	public ProductoPromocion( int ip, int du, string ist, int ib )
	{
		id_producto = ip;
        productoPago = null;
		duracion = du;
		id_stores = ist;
		id_banner = ib;

		// If the store id is null or empty, productoPago stays null. Callers must check for null
		// before using it.
		if( !string.IsNullOrEmpty(id_stores) )
		{
            productoPago = InAppBase.getProductByNameID(id_stores);
		}
	}
}
