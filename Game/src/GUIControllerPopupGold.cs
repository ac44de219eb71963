/*
 * Gold popup: cancel and close both stamp the store controller's lastCloseButtonTime. Cancel goes
 * through Main.cancelPopup, whereas close only closes the popups, and accept forwards to
 * Main.acceptPopup. goBack behaves as cancel.
 */
using UnityEngine;

public class GUIControllerPopupGold : BravinexGUIController {

	public Main mainController;

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		
		if (element == "btn_cancel") {
			GUIControllerStore gStore = App.main.guiStore.GetComponent<GUIControllerStore>();
			gStore.lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound("back");
			Main.cancelPopup ();
		} else if (element == "btn_accept") {
			App.sound.playSound("click");
			Main.acceptPopup();
		}else if (element == "btn_close") {
			GUIControllerStore gStore = App.main.guiStore.GetComponent<GUIControllerStore>();
			gStore.lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound("back");
			App.screen.closePopups();
		}
	}
	
	public override void goBack () {
		OnClickListener("GUIPopupGold","btn_cancel",0,0);
	}
}
