/*
 * Contact popup: the contact button opens the contact page in the browser and cancels the popup,
 * while cancel or close cancels the popup and then closes all popups. goBack takes the cancel
 * path.
 */
using UnityEngine;

public class GUIControllerPopupContacto : BravinexGUIController {
	
	public GUIControllerPopupContacto() {}

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		Slog.Log (gameObject.name + " GUI : " + element);

		if (gameobj == "load") {
		} else if (element == "Btn_contacto") {//Contacto

			Application.OpenURL("http://e2.game.example/contacto.php");
			App.sound.playSound("click");
			Main.cancelPopup ();
		}
		else if (element == "btn_cancel" || element == "btn_close") {
			App.sound.playSound("back");
			Main.cancelPopup ();
			App.screen.closePopups();
		}
	}
	
	public override void goBack () {
		OnClickListener("GUIPopupContacto","btn_cancel",0,0);
	}


}
