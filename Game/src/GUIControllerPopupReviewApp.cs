/*
 * Review prompt: good or review opens the Play Store, marks the user as having reviewed and closes
 * popups. Bad opens the contact popup and also marks the user as reviewed, and cancel or close
 * just closes popups.
 */
using UnityEngine;

public class GUIControllerPopupReviewApp : BravinexGUIController {
	
	public GUIControllerPopupReviewApp() {}

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		
		if (element == "btn_good" || element == "btn_review") {
			goToReview();
		}else if (element == "btn_bad") {
			goToContact();
		} else if (element == "btn_cancel"  || element == "btn_close") {
			goBack();
		}
	}

	void goToReview(){
		App.redirectToPlayStore();
		App.SetUserHasReviewed();
		App.screen.closePopups();
	}

	void goToContact(){
		App.screen.showGUI(ScreenManager.guiPopupContacto);
		App.SetUserHasReviewed();
	}
	
	public override void goBack () {
		App.screen.closePopups();
	}
}
