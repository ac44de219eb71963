/*
 * Lists up to four buildings that must be upgraded before the given building can be. Row j uses
 * the elements suffixed with j, and nombresReqs[j-1] remembers that row's building type so that
 * tapping imageN passes that building to createEdificio. The office is checked first, then every
 * type in tier_buildings, and unused rows are hidden.
 */
using UnityEngine;
using System;

public class GUIControllerPopupRequisitos : BravinexGUIController {

	public Main mainController;
	public BravinexGUI gui;
	public static int nextScreen = -1;

	public override void CustomStart () {
	}

	public override void CustomUpdate () {
	}

	string[] nombresReqs;
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		if (element == "btn_accept") {
			App.sound.playSound ("back");
			App.screen.showGUI (ScreenManager.guiEdificio);
		}else if(element=="image1"){
			Edifici b = App.getBuildingByType(nombresReqs[0]);
			App.main.createEdificio(b);
		}else if(element=="image2"){
			Edifici b = App.getBuildingByType(nombresReqs[1]);
			App.main.createEdificio(b);
		}else if(element=="image3"){
			Edifici b = App.getBuildingByType(nombresReqs[2]);
			App.main.createEdificio(b);
		}else if(element=="image4"){
			Edifici b = App.getBuildingByType(nombresReqs[3]);
			App.main.createEdificio(b);
		}else if (element == "btn_cancel" || element == "btn_close") {
			App.screen.showGUI (ScreenManager.guiEdificio);
		}
	}

	public void createRequisites (Edifici edifici) {
		App.sound.playSound("popup_error");

		string text = string.Empty;
		// j is the next free 1-based row; no more than four rows are filled.
		int j = 1;//para las celdas
		nombresReqs = new string[App.sbt.tier_buildings.Count + 1];
		// For any other building, the office is required when its level is at most the target's;
		// for example office 2 with target 2 asks for office level 3.
		if (edifici.tipo != App.oficina.tipo) {
			if(App.oficina.nivel<=edifici.nivel){
				nombresReqs[j-1] = App.oficina.tipo;
				text = LocaleManager.getLiteral("NECESITAS_MEJORAR_EDIFICIO_A", "nombre_edificio", LocaleManager.getLiteral("OFICINA"));
				text = text + " " + (App.oficina.nivel + 1);
				gui.FindElement("stars_empty" + j).visible = true;
				gui.FindElement("stars_full" + j).visible = true;
				App.main.setStars5 (App.oficina.nivel, gui.FindElement("stars_full" + j));
				gui.FindElement("text" + j).visible = true;
				gui.FindElement("text" + j).setFullText(text);
				gui.FindElement("image" + j).visible = true;
				// The image and the number in the text use the level it must reach, one above the
				// current one.
				gui.FindElement("image" + j).setTexture((Texture2D)Resources.Load("edificisGUI/"+ App.oficina.imatge_gui + "0" + (App.oficina.nivel + 1)));
				j++;
			}
		}
		foreach (string k in App.sbt.tier_buildings.Keys) {
			Edifici edificiReq = App.getBuildingByType(k);
			if (edificiReq != null){
				// Skips the target's own type and stops adding rows once four are filled.
				if( k != edifici.tipo && j<=4) {
					bool necesitaEdificioReq = false;
					// A building of lower level is always required; at equal levels the tier
					// values at that level are compared, for example both at level 2 with target
					// tier 3 and other tier 2 makes it required.
					if(edifici.nivel>edificiReq.nivel){
						necesitaEdificioReq = true;
					}else if(edifici.nivel==edificiReq.nivel){
						int req = App.sbt.tier_buildings[edifici.tipo][edifici.nivel];
						int[] tiersReq = App.sbt.tier_buildings[k];
						int req2 = tiersReq[edificiReq.nivel];
						if(req2<req){
							necesitaEdificioReq = true;
						}
					}
					if(necesitaEdificioReq){
						nombresReqs[j-1] = k;
						text = LocaleManager.getLiteral("NECESITAS_MEJORAR_EDIFICIO_A", "nombre_edificio", LocaleManager.getLiteral(k.ToUpper()));
						text = text + " " + (edificiReq.nivel + 1);
						gui.FindElement("stars_full" + j).visible = true;
						gui.FindElement("stars_empty" + j).visible = true;
						App.main.setStars5 (edificiReq.nivel, gui.FindElement("stars_full" + j));
						gui.FindElement("text" + j).visible = true;
						gui.FindElement("text" + j).setFullText(text);
						gui.FindElement("image" + j).visible = true;
						gui.FindElement("image" + j).setTexture((Texture2D)Resources.Load("edificisGUI/"+ edificiReq.imatge_gui + "0" + (edificiReq.nivel + 1)));
						j++;
					}
				}
			}
		}
		// Hides the remaining rows so entries from an earlier call don't stay visible.
		while(j<=4){
			gui.FindElement("stars_full" + j).visible = false;
			gui.FindElement("stars_empty" + j).visible = false;
			gui.FindElement("text" + j).visible = false;
			gui.FindElement("image" + j).visible = false;
			j++;
		}
		App.screen.showGUI (ScreenManager.guiRequisitosPopup);
	}




	public override void goBack () {
		OnClickListener("GUIPopupGeneral","btn_cancel",0,0);
	}
}
