
/// <summary>
/// The store's screens, cast to int for ScreenManager.showGUI.
/// </summary>
public class GUIStore {
	public enum ID_SCREEN {
		POPUPGOLD = ScreenManager.guiPopupGold,
		WEBVIEW = ScreenManager.webview,
		CLUB = ScreenManager.home,
		MENU = ScreenManager.guiStore
	}
}
