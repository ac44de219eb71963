/*
 * Shows the active promotion: its banner id indexes bannerTexts to get a title key and the same
 * key plus "_DESC" for the description. The shop button sends ids 3 and 7 to the store screen and
 * every other id to the pack screen.
 */
using UnityEngine;

public class GUIControllerPopupPromos : BravinexGUIController {

	public Texture2D imgBalones;
	public Texture2D imgPack;
	ProductoPromocion promo;
	/// <summary>
	/// Banner ids index this array directly, so an id must be between 0 and 8; entry 0 is empty.
	/// </summary>
	string[] bannerTexts = new string[]{
		string.Empty,
		"PACK_3_DIAS_300_OROS",
		"PACK_7_DIAS_1",
		"BALONES_50",
		"PACK_7_DIAS_50",
		"PACK_30_DIAS_50",
		"PACK_3_DIAS_50",
		"BALONES_2X1",
		"PACK_15_DIAS_50"
	};
	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}

	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		
		if (element == "btn_cancel") {
			App.sound.playSound ("back");
			Main.cancelPopup ();
		} else if (element == "btn_tienda") {
			App.sound.playSound ("click");
			// Ids 3 and 7 are the two BALONES entries above.
			if(promo.id_banner==3 || promo.id_banner==7){
				App.screen.showGUI(ScreenManager.guiStore);
			}else{
				App.screen.showGUI(ScreenManager.guiPack);
			}
		} else if (element == "btn_close") {
			App.sound.playSound("back");
			App.screen.closePopups();
		}
	}

	public void initData(){
		promo = InAppsStriker2.promocionActiva;
		// With no active promotion, nothing is filled and the popup is not shown.
		if(promo==null){
			return;
		}
		App.main.guiPopupPromo.FindElement("text").setText(bannerTexts[promo.id_banner]);
		App.main.guiPopupPromo.FindElement("desc").setText(bannerTexts[promo.id_banner]+"_DESC");
		App.screen.showGUI(ScreenManager.guiPopupPromo);
	}

	public override void goBack () {
		OnClickListener("GUIPopupPromos","btn_cancel",0,0);
	}
}
