/*
 * Fills the building info popup from an Edifici, then shows it. The fields are the name, the level
 * stars, an image and an info text key, and for buildings other than the stadium type also five
 * upgrade rows. Cancel or close stamps the store's close time and returns to the building screen
 * instead of closing popups.
 */
using UnityEngine;

public class GUIControllerPopupInfoEdificio : BravinexGUIController {

	public Main mainController;
	public static int nextScreen = -1;

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}
	
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		} 
		else if (element == "btn_cancel" || element == "btn_close") {
			GUIControllerStore gStore = App.main.guiStore.GetComponent<GUIControllerStore>();
			gStore.lastCloseButtonTime = Time.realtimeSinceStartup;
			App.sound.playSound ("back");
			App.screen.showGUI(ScreenManager.guiEdificio);
		}
	}

	
	public void createEdificioInfo(Edifici edifici) {
		App.sound.playSound("popup_info");
		App.main.guiInfoEdificio.FindElement("text_name_edificio").setText(edifici.nombre);	
		
		// Fills the top star element to the building's level.
		App.main.setStars5(edifici.nivel, App.main.guiInfoEdificio.FindElement("stars_full"));			
		
		string picture = string.Empty;
		// The "campo" type always uses one fixed image; other types build imatge_gui + "0" +
		// level, with the level raised to at least 1, so for imatge_gui "x" level 0 gives
		// "edificisGUI/x01" and level 3 gives "edificisGUI/x03".
		if(edifici.tipo=="campo"){
			picture = "edificisGUI/estadio";
		}else{
			picture = "edificisGUI/"+edifici.imatge_gui+"0"+Mathf.Max(1,edifici.nivel);
		}
		App.main.guiInfoEdificio.FindElement("imgEdificio").setTexture((Texture2D)Resources.Load(picture));
		// The key is built from the upper-cased type, for example tipo "campo" gives
		// "TEXT_INFO_HOME_CAMPO".
		App.main.guiInfoEdificio.FindElement("text_info").setText("TEXT_INFO_HOME_"+edifici.tipo.ToUpper());
		// Non-stadium buildings show five upgrade rows whose texts use keys MEJORA_<TIPO>_1 to _5;
		// the stadium type hides every row, star and text.
		if(edifici.tipo!="campo"){
			App.main.guiInfoEdificio.FindElement("text_lvl_1").visible = true;
			App.main.guiInfoEdificio.FindElement("text_lvl_2").visible = true;
			App.main.guiInfoEdificio.FindElement("text_lvl_3").visible = true;
			App.main.guiInfoEdificio.FindElement("text_lvl_4").visible = true;
			App.main.guiInfoEdificio.FindElement("text_lvl_5").visible = true;
			
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_1").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_2").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_3").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_4").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_5").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_1").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_2").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_3").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_4").visible = true;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_5").visible = true;
			
			// The per-level star elements are made visible above, but their fill is not set in
			// this method.
			App.main.guiInfoEdificio.FindElement("text_lvl_1").setText("MEJORA_"+edifici.tipo.ToUpper()+"_1");
			App.main.guiInfoEdificio.FindElement("text_lvl_2").setText("MEJORA_"+edifici.tipo.ToUpper()+"_2");
			App.main.guiInfoEdificio.FindElement("text_lvl_3").setText("MEJORA_"+edifici.tipo.ToUpper()+"_3");
			App.main.guiInfoEdificio.FindElement("text_lvl_4").setText("MEJORA_"+edifici.tipo.ToUpper()+"_4");
			App.main.guiInfoEdificio.FindElement("text_lvl_5").setText("MEJORA_"+edifici.tipo.ToUpper()+"_5");
		}else{
			App.main.guiInfoEdificio.FindElement("text_lvl_1").visible = false;
			App.main.guiInfoEdificio.FindElement("text_lvl_2").visible = false;
			App.main.guiInfoEdificio.FindElement("text_lvl_3").visible = false;
			App.main.guiInfoEdificio.FindElement("text_lvl_4").visible = false;
			App.main.guiInfoEdificio.FindElement("text_lvl_5").visible = false;
			
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_1").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_2").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_3").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_4").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_full_lvl_5").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_1").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_2").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_3").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_4").visible = false;
			App.main.guiInfoEdificio.FindElement("stars_empty_lvl_5").visible = false;
		}
		
		// Shown only after every element is filled, so the popup never appears with the previous
		// building's data.
		App.screen.showGUI (ScreenManager.guiInfoEdificio);
	}


	
	public override void goBack () {
		OnClickListener("GUIPopupGeneral","btn_cancel",0,0);
	}
}
