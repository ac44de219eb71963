using UnityEngine;

//UniWebView enums
public enum UniWebViewOrientation {
		/// <summary>
		/// Portrait is 0 and LandScape is 1, in declaration order.
		/// </summary>
		Portrait,
		LandScape,
}
	
namespace NativeDialogModes
    {
		//NativeDialog eMODES enums    
		public enum eModes
		{
			/// <summary>
			/// Web view dialog is 0 and the fast app switch share dialog is 1.
			/// </summary>
			WEBVIEW_DIALOG_MODE,
			FAST_APP_SWITCH_SHARE_DIALOG,
			
		};    
	}
