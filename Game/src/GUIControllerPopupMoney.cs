/*
 * Money popup with two optional follow-up URLs. createMoneyPopup sets the title, text and amount,
 * stores the URLs and shows the popup. Accept opens the yes URL in the web view with loading
 * shown, or closes popups if it is empty. Cancel does the same with the no URL and also stamps the
 * store's close time. Both clear the URLs and texts so the next popup starts blank, while close
 * leaves them as they are.
 */
using UnityEngine;

public class GUIControllerPopupMoney : BravinexGUIController {

	public Main mainController;

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}

	/// <summary>
	/// An empty value means no follow-up screen, and the button just closes the popups.
	/// </summary>
	private string callbackUrl_yes = string.Empty;
	private string callbackUrl_no = string.Empty;
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		
		if (element == "btn_cancel") {
			GUIControllerStore gStore = App.main.guiStore.GetComponent<GUIControllerStore>();
			gStore.lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound ("back");
			if (callbackUrl_no != string.Empty) {
				App.screen.showLoading();
				App.web.showScreen (callbackUrl_no);
			}else{
				App.screen.closePopups();
			}
			callbackUrl_no = string.Empty;
			callbackUrl_yes = string.Empty;
			App.main.guiMoneyPopup.FindElement("text_title").setFullText(string.Empty);
			App.main.guiMoneyPopup.FindElement("text").setFullText(string.Empty);
			App.main.guiMoneyPopup.FindElement("text_money").setFullText(string.Empty);
		} else if (element == "btn_accept") {
			App.sound.playSound("click");
			if (callbackUrl_yes != string.Empty) {
				App.web.showScreen (callbackUrl_yes);
				App.screen.showLoading();
			}else{
				App.screen.closePopups();
			}
			callbackUrl_no = string.Empty;
			callbackUrl_yes = string.Empty;
			App.main.guiMoneyPopup.FindElement("text_title").setFullText(string.Empty);
			App.main.guiMoneyPopup.FindElement("text").setFullText(string.Empty);
			App.main.guiMoneyPopup.FindElement("text_money").setFullText(string.Empty);
		}else if (element == "btn_close"){
			App.sound.playSound ("back");
			App.screen.closePopups();
		}
	}

	/// <summary>
	/// urlCall is used by accept and urlCall2 by cancel.
	/// </summary>
	public void createMoneyPopup(string title, string text, string money, string urlCall, string urlCall2){
		App.sound.playSound("popup_error");
		App.main.guiMoneyPopup.FindElement("text_title").setFullText(title);
		App.main.guiMoneyPopup.FindElement("text").setFullText(text);
		App.main.guiMoneyPopup.FindElement("text_money").setFullText(money);
		callbackUrl_yes = urlCall;
		callbackUrl_no = urlCall2;
		App.screen.showGUI (ScreenManager.guiMoneyPopup);
	}

	public override void goBack () {
		OnClickListener("GUIPopupMoney","btn_cancel",0,0);
	}
}
