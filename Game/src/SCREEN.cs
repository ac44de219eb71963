
/// <summary>
/// Screen ids by name, cast to int for ScreenManager.showGUI.
/// </summary>
public enum SCREEN {
	POPUP = ScreenManager.guiPopup
}
