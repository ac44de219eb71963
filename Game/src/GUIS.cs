
/// <summary>
/// Screen ids for ScreenManager.showGUI, the same numbers as ScreenManager's constants.
/// </summary>
public class GUIS {
	public const int GUILogin = ScreenManager.guiLogin;
	public const int GUI_WEBVIEW = ScreenManager.webview;
	public const int GUI_HOME = ScreenManager.home;
	public const int GUI_MANTENIMIENTO = ScreenManager.guiMantenimiento;
	public const int REVIEW_APP = ScreenManager.guiPopupReviewApp;
	public const int POPUP_ASOCIAR_FB_GG = ScreenManager.guiPopupAsociarFG;
	// The city, where buildings can be tapped.
	public const int GUI_NEW_HOME = ScreenManager.guiStadium;
}
