/// <summary>
/// Platform layer whose hooks are all empty, so restores and price requests raise no callbacks and
/// prices stay as given to Init.
/// </summary>
public abstract class InAppCoreIOS : InAppBase
{
	#region implemented abstract members of InAppBase
	protected override void InitNative()
	{
	}
	
	/// <summary>
	/// A purchase whose price is not "0" stops here and never raises an event.
	/// </summary>
	protected override void RequestPurchaseNative(string name, string url_verif, string payload)
	{
	}
	
	
	protected override void RequestRestoreNative(bool auto = false)
	{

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
	#endregion
}
