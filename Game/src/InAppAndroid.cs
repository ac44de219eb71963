/*
 * Connects the shared purchase flow to Java methods on the Unity player's current activity through
 * JNI. Setup finds the activity, sends it JSON arrays of product ids, and reads back a JSON map of
 * prices. Purchase and restore requests go to the activity. Update then asks for its response
 * state and SKU once per real-time second and turns them into the base class callbacks. Each of
 * those callbacks acknowledges the message back to the activity.
 */
using UnityEngine;

public abstract class InAppAndroid : InAppBase
{
	//Constantes de respuesta de compra
	public const int STATE_COMPLETE_OK = 0;
	public const int STATE_PENDING = 1;
	public const int STATE_COMPLETE_CANCEL = 2;
	public const int STATE_COMPLETE_FAIL = 3;
	public const int STATE_COMPLETE_RESTORE = 4;

	/// <summary>
	/// Shared by all instances and resolved lazily by InitNative or initInapps; while it is null,
	/// the helpers that check it do nothing or return -1 or an empty string.
	/// </summary>
	public static AndroidJavaObject currentActivity;
	
	/// <summary>
	/// Whole seconds since startup at the last poll; starting at 0 means the first poll happens
	/// once a full second has passed.
	/// </summary>
	private int previousTime = 0;
	
	/// <summary>
	/// Holds the last state read; the cancel, error and restore handlers set it back to pending.
	/// </summary>
	int responseCode = STATE_PENDING;
	string skuCode = string.Empty;

	#region implemented abstract members of InAppBase

	protected override void InitNative()
	{
		// ONLY ANDROID
		if (currentActivity == null)
		{
			// get the current activity	
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	protected override void RequestPurchaseNative(string name, string url_verif, string payload)
	{
		startPurchaseInApp(name,url_verif,payload);	
	}


	protected override void RequestRestoreNative(bool auto = false)
	{
		restorePurchases();
	}
		
	protected override void retrieveInAppPricesNative()
	{
		// ANDROID	
		string ent = "[";
		string permanent = "[";
		
		string[] listSku = new string[productsList.Count];
		
		for (int i = 0; i < productsList.Count; i++) {
			listSku[i] = productsList [i].name_id;
			
			if (ent.Length > 2)
				ent += ',';
			ent += '\"' + productsList [i].name_id + '\"';
			
			if (productsList[i].permanent)
			{
				if (permanent.Length > 2)
					permanent += ',';
				permanent += '\"' + productsList [i].name_id + '\"';
			}
		}
		
		ent += ']';
		permanent += ']';

		// The activity is expected to return a JSON object mapping product id to price; an empty
		// reply skips the update, but eventPricesRetrieved is raised either way.
		string s = initInapps (ent, permanent, listSku);


		if (s != string.Empty) {
			bool success = false;
			object o = JsonParser.JsonDecode (s, ref success);
			if (success) {
				System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>)o;
				for (int i = 0; i<productsList.Count; i++) {
					if (dict.ContainsKey (productsList [i].name_id)) {
						// Only products present in the map get a new price; the rest keep the
						// price given to Init.
						productsList [i].price = dict [productsList [i].name_id].ToString ();
					}
				}
			}
		}
		
		eventPricesRetrieved ();
	}


	protected override void purchaseCompleteCallbackNative(string productId)
	{
		unityMessageRead();	
	}

	protected override void purchaseCancelledCallbackNative(string productId)
	{
		unityMessageRead();
		// Acknowledges the message first, then marks the local state pending.
		responseCode = STATE_PENDING;
	}

	protected override void purchaseErrorCallbackNative(string productId)
	{
		unityMessageRead();
		responseCode = STATE_PENDING;
	}

	protected override void purchaseRestoreCallbackNative(string productId)
	{
		unityMessageRead();
		responseCode = STATE_PENDING;
	}

	#endregion

	void Update()
	{
		// Rate limits polling; at 3.7 s, floor 3 is above a previousTime of 2, so it polls and
		// stores 3, and the next poll waits until 4.0 s.
		if (Mathf.Floor(Time.realtimeSinceStartup) > previousTime)
		{
			previousTime = Mathf.FloorToInt(Time.realtimeSinceStartup);
			
			responseCode = getResponseState();
			skuCode = getSKU();

			
			switch (responseCode)
			{
			case STATE_PENDING :
				
				break;
				
			case STATE_COMPLETE_OK :
				
				purchaseCompleteCallback(skuCode);
				
				break;
				
			case STATE_COMPLETE_CANCEL :
				
				purchaseCancelledCallback(skuCode);
				
				break;
				
			case STATE_COMPLETE_FAIL :
				
				purchaseErrorCallback(skuCode);
				
				break;

			case STATE_COMPLETE_RESTORE :

				// For a restore, the SKU string holds a JSON array of product ids, and each one
				// raises its own restore callback and acknowledgement.
				System.Collections.ArrayList lista = (System.Collections.ArrayList)fastJSON.JsonParser.JsonDecode(skuCode);
				for (int i = 0; i < lista.Count; i++)
				{
					purchaseRestoreCallback(lista[i].ToString());
				}
							
				break;

			default :
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Resolves the activity the same way InitNative does, then returns whatever setProductsIAB
	/// gives back for the two arrays.
	/// </summary>
	public static string initInapps (string ent, string permanent, string[] iphoneIds)
	{
		// ONLY ANDROID
		if (currentActivity == null)
		{
			// get the current activity	
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}

		string ret = string.Empty;

		ret = currentActivity.Call<string> ("setProductsIAB", ent, permanent);
		
		return ret;
	}

	public static void startPurchaseInApp (string name)
	{
		if (currentActivity != null)
			currentActivity.Call ("purchaseIAB", name);
	}

	public static void startPurchaseInApp (string name, string url_verif, string payload)
    {
        currentActivity.Call("purchaseIAB", name, url_verif, payload);
    }

    /// <summary>
    /// Returns -1 when there is no activity; that value matches no case in Update's switch.
    /// </summary>
    public static int getResponseState ()
	{
		int ret = -1;
		
		if (currentActivity != null)
			ret = currentActivity.Call<int> ("getResponseStateIAB");
		
		return ret;
	}
	
	public static string getSKU ()
	{
		string ret = string.Empty;
		if (currentActivity != null)
			ret =  currentActivity.Call<string> ("getSKU");
		
		return ret;
	}
	
	public static void restorePurchases ()
	{
		if (currentActivity != null)
			currentActivity.Call ("restorePurchasesIAB", string.Empty);
	}
	
	public static void unityMessageRead ()
	{
		if (currentActivity != null)
			currentActivity.Call ("unityMessageReadIAB");
	}
}
