/*
 * Runs the footer menu: each footer button opens one of four tab panels or the store, and a second
 * press of the same button closes it again. Panel links close every menu and open a web screen,
 * some only after checking that a club building has a level and an assigned employee, otherwise
 * showing a build alert. The element name of the open footer button is kept in menuActual, and the
 * tab and link handlers clear it so the next footer press opens a panel instead of toggling. On
 * every footer, tab and link path, hideAllMenus runs first, so opening one panel closes any other.
 */
using UnityEngine;

public class GUIControllerMenu : BravinexGUIController
{

	public Main mainController;

	/// <summary>
	/// The tab panels are looked up by child name in CustomStart and stay null until then, which is
	/// why hideAllMenus null-checks each one.
	/// </summary>
	BravinexGUI guiHead, thisGui, pest_competicion, pest_negociacion, pest_club, pest_entrenador;

	/// <summary>
	/// Element name of the footer button whose panel is open, or empty when none is; the toggle in
	/// OnClickListener compares the clicked element against it.
	/// </summary>
	private string menuActual = string.Empty;

	public Color colorEnabled, colorDisabled;

	/// <summary>
	/// Expects children named GUIMenuCompeticion, GUIMenuNegociacion, GUIMenuClub and
	/// GUIMenuEntrenador; if one is missing, FindChild returns null and the GetComponent call on it
	/// throws.
	/// </summary>
	public override void CustomStart ()
	{
		guiHead = mainController.guiHeader;
		thisGui = gameObject.GetComponent<BravinexGUI>();
		pest_competicion = transform.FindChild("GUIMenuCompeticion").GetComponent<BravinexGUI>();
		pest_negociacion = transform.FindChild ("GUIMenuNegociacion").GetComponent<BravinexGUI>();
		pest_club = transform.FindChild ("GUIMenuClub").GetComponent<BravinexGUI>();
		pest_entrenador = transform.FindChild ("GUIMenuEntrenador").GetComponent<BravinexGUI>();
	}

	public override void CustomUpdate ()
	{

	}

	/// <summary>
	/// Restores the home layer and camera clicks; used when a footer button or a panel's tab closes
	/// its panel.
	/// </summary>
	void showBackScreen(){
		App.main.guiHomeLayer.gameObject.SetActive(true);
		App.myCamera.setReadyClick(true);
	}

	/// <summary>
	/// Counterpart of showBackScreen, called when a footer button opens its panel.
	/// </summary>
	void hideBackScreen(){
		App.main.guiHomeLayer.gameObject.SetActive(false);
		App.myCamera.setReadyClick(false);
	}

	/// <summary>
	/// Dispatches on element and on gameobj, the name of the GUI that raised the click, because
	/// links such as link_01 exist in several panels and only gameobj tells them apart.
	/// </summary>
	public override void OnClickListener(string gameobj, string element, int index, int player){
		if (gameobj == "load") {
		}
		
		// Toggle, traced: with nothing open, button_01 finds menuActual empty, opens the
		// competition panel and stores "button_01". Pressing it again closes the panel in
		// hideAllMenus, finds the names equal, clears menuActual and restores the home layer.
		// Pressing button_02 instead closes competition and opens negotiation.
		if (element == "button_01" && gameobj == "GUIMenu") {
			// Must run before the panel is activated, because hideAllMenus deactivates all four
			// panels and would hide the one just opened.
			hideAllMenus();
			if (menuActual != element){
				pest_competicion.gameObject.SetActive(true);
				menuActual = element;
				hideBackScreen();
			}
			else {
				menuActual = string.Empty;
				showBackScreen();
			}

			App.sound.playSound ("click");
			// The banner is hidden whether this press opened or closed the panel.
			AdsManager.hideBanner();
			Tracker.trackGUI("Footer","Competicion",1);
		} else if (element == "button_02" && gameobj == "GUIMenu") {
			hideAllMenus();
			if (menuActual != element){
				pest_negociacion.gameObject.SetActive(true);
				menuActual = element;
				hideBackScreen();
			}
			else {
				menuActual = string.Empty;
				showBackScreen();
			}
			App.sound.playSound ("click");
			AdsManager.hideBanner();
			Tracker.trackGUI("Footer","Negociacion",1);
		} else if (element == "button_03" && gameobj == "GUIMenu") {
			hideAllMenus();
			if (menuActual != element){
				pest_entrenador.gameObject.SetActive(true);
				menuActual = element;
				hideBackScreen();
			}
			else {
				menuActual = string.Empty;
				showBackScreen();
			}
			App.sound.playSound ("click");
			AdsManager.hideBanner();
			Tracker.trackGUI("Footer","Entrenador",1);
		} else if (element == "button_04" && gameobj == "GUIMenu") {
			hideAllMenus();
			if (menuActual != element){
				pest_club.gameObject.SetActive(true);
				menuActual = element;
				hideBackScreen();
			}
			else {
				menuActual = string.Empty;
				showBackScreen();
			}
			App.sound.playSound ("click");
			AdsManager.hideBanner();
			Tracker.trackGUI("Footer","Club",1);
		} else if (element == "button_05" && gameobj == "GUIMenu") {
			hideAllMenus();
			if (menuActual != element){
				// The store is not one of the four child panels, so it is opened through the
				// screen manager after hideAllMenus has deactivated App.main.guiStore.
				App.screen.showGUI(ScreenManager.guiStore);
				menuActual = element;
				hideBackScreen();
			}
			else {
				menuActual = string.Empty;
				showBackScreen();
			}
			App.sound.playSound("click");
			AdsManager.hideBanner();
			Tracker.trackGUI("Footer","Store",1);
		}else if (element == "button_home" && gameobj == "GUIMenu") {
			// Unlike the other footer buttons, this one neither closes open panels nor changes
			// menuActual.
			App.screen.showGUI (ScreenManager.home);
			App.sound.playSound ("click");
		}

		else if (element == "pestanya") {
			hideAllMenus();
			menuActual = string.Empty;
			showBackScreen();

			App.sound.playSound ("click");
			Tracker.trackGUI("Footer","Close",1);
		}
		
		else if (element == "link_01" && gameobj == "GUIMenuCompeticion") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_CALENDARIO);
			App.sound.playSound("click");
			Tracker.trackGUI("Competicion","Calendario",1);
		} else if (element == "link_02" && gameobj == "GUIMenuCompeticion") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_LIGA);
			App.sound.playSound("click");
			Tracker.trackGUI("Competicion","Liga",1);
		} else if (element == "link_03" && gameobj == "GUIMenuCompeticion") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_LIGA_PRIVADA);
			App.sound.playSound("click");
			Tracker.trackGUI("Competicion","Liga Privada",1);
		} else if (element == "link_04" && gameobj == "GUIMenuCompeticion") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_COPA);
			App.sound.playSound("click");
			Tracker.trackGUI("Competicion","Copa",1);
		} else if (element == "link_05" && gameobj == "GUIMenuCompeticion") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_AMISTOSOS);
			App.sound.playSound("click");
			Tracker.trackGUI("Competicion","Amistosos",1);
		}
		
		else if (element == "link_01" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;

			// The four office-gated links, SCREEN_FICHAJES through SCREEN_OJEADOR, need an office
			// level of at least 1 and a first employee with a nonzero id. For example, level 0 or
			// employee id 0 shows the build-office alert instead.
			if (App.oficina.nivel >= 1 && App.oficina.empleado1.id_empleado != 0) {
					App.web.showScreen(WebController.SCREEN_FICHAJES);
			} else {
					App.main.createInfoPopup ("ALERT","aviso_construir_oficina",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","Fichajes",1);
		} else if (element == "link_02" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;
			
			if (App.oficina.nivel >= 1 && App.oficina.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_MERCADO);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_oficina",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","Mercado",1);
		} else if (element == "link_03" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.oficina.nivel >= 1 && App.oficina.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_CARTERA);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_oficina",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","Cartera",1);
		} else if (element == "link_04" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.oficina.nivel >= 1 && App.oficina.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_OJEADOR);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_oficina",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","secretario tecnico",1);
		} else if (element == "link_05" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;

			// These two links check only the stadium's first employee, not its level.
			if (App.estadi.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_ACCESORIOS);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_estadio",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","Accesorios",1);
		} else if (element == "link_06" && gameobj == "GUIMenuNegociacion") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.estadi.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_VALLAS);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_estadio",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Negcociacion","Vallas",1);
		}
		
		else if (element == "link_01" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_ALINEACION);	
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Alineacion",1);
		} else if (element == "link_02" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_PLANTILLA);	
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Plantilla",1);
		} else if (element == "link_03" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_JUVENILES);	
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Juveniles",1);
		} else if (element == "link_04" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;

			// Gated like the office links but on App.entreno; the next link uses App.masia in the
			// same way.
			if (App.entreno.nivel >= 1 && App.entreno.empleado1.id_empleado != 0) {
					App.web.showScreen(WebController.SCREEN_ENTRENO);
			} else {
					App.main.createInfoPopup ("ALERT","aviso_construir_entreno",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Entreno seniors",1);
		} else if (element == "link_05" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.masia.nivel >= 1 && App.masia.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_ENTRENO_JUVES);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_masia",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Entreno Senior",1);
		} else if (element == "link_06" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;

			// The gym check uses empleado2, not empleado1, and link_06 in GUIMenuClub repeats the
			// same check.
			if (App.gimnas.nivel >= 1 && App.gimnas.empleado2.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_CAR);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_gimnas",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","CAR",1);
		} else if (element == "link_07" && gameobj == "GUIMenuEntrenador") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_TACTICA);	
			App.sound.playSound("click");
			Tracker.trackGUI("Entrenador","Tactica",1);
		} 

		else if (element == "link_01" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_EMPLEADOS);	
			App.sound.playSound("click");
			Tracker.trackGUI("Club","Empleados",1);
		} else if (element == "link_02" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;

			// Club links 2, 3, 6 and 7 are gated on their own building (tenda, restaurant, gimnas,
			// hospital), while links 1, 4 and 5 open their screens directly.
			if (App.tenda.nivel >= 1 && App.tenda.empleado1.id_empleado != 0) {
					App.web.showScreen(WebController.SCREEN_TIENDA);
			}
			else {
				App.main.createInfoPopup ("ALERT","aviso_construir_tenda",ScreenManager.guiStadium);
			}

			App.sound.playSound("click");
			Tracker.trackGUI("Club","Tienda",1);
		} else if (element == "link_03" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.restaurant.nivel >= 1 && App.restaurant.empleado1.id_empleado != 0) {
					App.web.showScreen(WebController.SCREEN_CATERING);
			} else {
					App.main.createInfoPopup ("ALERT","aviso_construir_restaurant",ScreenManager.guiStadium);
			}
			
			App.sound.playSound("click");
			Tracker.trackGUI("Club","Catering",1);
		} else if (element == "link_04" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_CAJA);	
			App.sound.playSound("click");
			Tracker.trackGUI("Club","Caja",1);
		} else if (element == "link_05" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;
			App.web.showScreen(WebController.SCREEN_ESTADIO);	
			App.sound.playSound("click");
			Tracker.trackGUI("Club","Taquilla",1);
		} else if (element == "link_06" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.gimnas.nivel >= 1 && App.gimnas.empleado2.id_empleado != 0) {
					App.web.showScreen(WebController.SCREEN_ESCUELAS);
			} else {
					App.main.createInfoPopup ("ALERT","aviso_construir_gimnas",ScreenManager.guiStadium);
			}
			App.sound.playSound("click");
			Tracker.trackGUI("Club","Escuelas",1);
		} else if (element == "link_07" && gameobj == "GUIMenuClub") {
			hideAllMenus();
			menuActual = string.Empty;

			if (App.hospital.nivel >= 1 && App.hospital.empleado1.id_empleado != 0) {
				App.web.showScreen(WebController.SCREEN_HOSPITAL);
			} else {
				App.main.createInfoPopup ("ALERT","aviso_construir_hospital",ScreenManager.guiStadium);
			}

			App.sound.playSound("click");
			Tracker.trackGUI("Club","Hospital",1);
		}

		else if (element == "link_tienda") {
			hideAllMenus();
			menuActual = string.Empty;
			App.store.Show();

			App.sound.playSound("click");
			Tracker.trackGUI("Tienda", "Comprar balones",1);
		}

	}

	

	/// <summary>
	/// Closes the four tab panels, the store and pack GUIs and any webview, and re-enables the
	/// header. It leaves menuActual and the home layer alone, so callers set those themselves.
	/// </summary>
	public void hideAllMenus() {

		if (pest_competicion != null) {
			pest_competicion.gameObject.SetActive(false);
		}
		if (pest_negociacion != null) {
			pest_negociacion.gameObject.SetActive(false);
		}
		if (pest_club != null) {
			pest_club.gameObject.SetActive(false);
		}
		if (pest_entrenador != null) {
			pest_entrenador.gameObject.SetActive(false);
		}
		
		App.main.guiStore.gameObject.SetActive(false);
		App.main.guiPack.gameObject.SetActive(false);
		
		
		// Reactivated on every close, so any menu change undoes a hidden header.
		App.main.guiHeader.gameObject.SetActive(true);
		
		// Null-checked, unlike guiStore and guiPack, which are used without a check.
		if (App.webview != null) {
			App.webview.Hide();
		}
		

	}

	/// <summary>
	/// Closes every menu but leaves menuActual and the home layer as they are.
	/// </summary>
	public override void goBack ()
	{
		App.sound.playSound ("back");
		hideAllMenus ();
	}

}
