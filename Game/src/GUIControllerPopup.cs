/*
 * Handles a generic popup: accept forwards to Main.acceptPopup, while cancel or close record the
 * current time on the store controller's lastCloseButtonTime and then call Main.cancelPopup.
 * goBack takes the same path as cancel.
 */
using UnityEngine;

public class GUIControllerPopup : BravinexGUIController {

	public Main mainController;
	public static int nextScreen = -1;
	
	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		Slog.Log (gameObject.name + " GUI : " + element);
		if (gameobj == "load") {
		}
		
		if (element == "btn_accept") {
			App.sound.playSound("click");
			Main.acceptPopup();
		}else if (element == "btn_cancel" || element == "btn_close") {
			GUIControllerStore gStore = App.main.guiStore.GetComponent<GUIControllerStore>();
			gStore.lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound("back");
			Main.cancelPopup ();
		}
	}
	
	public override void goBack () {
		OnClickListener("GUIPopupGeneral","btn_cancel",0,0);
	}
}
