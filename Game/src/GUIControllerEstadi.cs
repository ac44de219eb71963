/*
 * Hides this panel when its cross is clicked, after stamping the store controller's close time and
 * playing the back sound; goBack hides it silently.
 */
using UnityEngine;

public class GUIControllerEstadi : BravinexGUIController {

	public GUIControllerEstadi() {}

	override public void CustomStart(){

	}

	override public void CustomUpdate(){

	}

	override public void OnClickListener(string gameobj, string element, int index, int player){

		if(gameobj == "load"){

		}
		else if(element == "cross"){
			// Real time since startup is used, so the stamp is unaffected by the game's time
			// scale.
			App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound("back");
			gameObject.SetActive(false);
		}
		
	}

	override public void goBack(){
		gameObject.SetActive(false);
	}

}
