/*
 * Controls the pre-match menu bar. It switches between the lineup, statistics and MVP panels so
 * that only one panel is active, tracks each choice, and starts the simulation scene.
 * `GUIControllerSimuladorEstadisticas` calls `partidoSuspendido` or `partidoEnCurso` to lock the
 * menu; `isMenuEnabled` gates both panel switching and starting the simulation.
 */
using UnityEngine;

public class GUIControllerSimuladorMenu : BravinexGUIController {

	public BravinexGUI guiAlineacion;
	public BravinexGUI guiEstadisticas;
	public BravinexGUI guiMVP;
	public BravinexGUI guiMenu;

	private GameObject objAlineacion;
	private GameObject objEstadisticas;
	private GameObject objMVP;

	public Main mainController;
	public GameObject loadingScreen;
	
	public bool isMenuEnabled = true;

	public override void CustomStart(){

		objAlineacion = this.guiAlineacion.gameObject;
		objEstadisticas = this.guiEstadisticas.gameObject;
		objMVP = this.guiMVP.gameObject;

		isMenuEnabled = true;
		guiMenu.FindElement ("icn_datos").enabled = true;
		guiMenu.FindElement ("icn_mvp").enabled = true;
		guiMenu.FindElement ("icn_alineaciones").enabled = true;
		guiMenu.FindElement ("icn_partido").enabled = true;

		AdsManager.hideBanner ();
	}

	public override void CustomUpdate(){}
	
	public override void OnClickListener( string gameobj,  string element,  int index,  int player ){

		if(gameobj == "load") {
			return;
		}

		if(element == "awake") {
			return;
		}

		// Each button opens its panel through `abreVentana` and records a tracking event.
		if(element == "btn_alineaciones") {
			abreVentana(this.guiAlineacion);
			Tracker.trackPartido("Pantalla Pre-partido", "Alinaciones", 1);
		}
		else if(element == "btn_datos") {
			abreVentana(this.guiEstadisticas);
			Tracker.trackPartido("Pantalla Pre-partido", "Estadisticas", 1);
		}
		else if(element == "btn_mvp") {
			abreVentana(this.guiMVP);
			Tracker.trackPartido("Pantalla Pre-partido", "MVP", 1);
		}
		else if(element == "btn_partido") {
			Tracker.trackPartido("Pantalla Pre-partido", "Simulacion", 1);
			// Shows the loading screen, then loads the scene 0.2 seconds later through `Invoke`,
			// which calls `obreSimulacion` by name.
			if(isMenuEnabled) {
				GlobalReferences gr = MyUnitySingleton.GetInstance().gameObject.GetComponent<GlobalReferences>();
				Slog.Log("StartLoadingSimulador");
				gr.loadingScreen.SetActive(true);
				Invoke("obreSimulacion", 0.2f);
			}
		}
		else if(element == "btn_back") {
			Tracker.trackPartido("Pantalla Pre-partido", "Volver", 1);
			Application.LoadLevel ("intro");
		}
	}

	public void partidoSuspendido() {
		isMenuEnabled = false;
		guiMenu.FindElement ("icn_datos").enabled = false;
		guiMenu.FindElement ("icn_mvp").enabled = false;
		guiMenu.FindElement ("icn_alineaciones").enabled = false;
		guiMenu.FindElement ("icn_partido").enabled = false;
	}

	/// <summary>
	/// Keeps `isMenuEnabled` true, so the simulation can still start, while only the match icon
	/// stays enabled.
	/// </summary>
	public void partidoEnCurso() {
		isMenuEnabled = true;
		guiMenu.FindElement ("icn_datos").enabled = false;
		guiMenu.FindElement ("icn_mvp").enabled = false;
		guiMenu.FindElement ("icn_alineaciones").enabled = false;
		guiMenu.FindElement ("icn_partido").enabled = true;
	}

	void obreSimulacion() {
		// Sets a `PlayerPrefs` flag when the player has the mission with id "1145", before the
		// scene changes.
		foreach(Mision m in App.sbt.misiones) {
			Slog.Log("Mision id:"+m.id);
			if(m.id == "1145") {
				PlayerPrefs.SetInt("MISION_SIM_PARTIDO", 1);
				PlayerPrefs.Save();
			}
		}
		Application.LoadLevel("simulacion");
	}

	/// <summary>
	/// Deactivates all three panels, then activates the requested one; it does nothing while the
	/// menu is locked.
	/// </summary>
	void abreVentana(BravinexGUI guiAabrir) {
		if(isMenuEnabled) {
			objAlineacion.SetActive(false);
			objEstadisticas.SetActive(false);
			objMVP.SetActive(false);
			guiAabrir.gameObject.SetActive(true);
		}
	}


	public override void goBack (){
		Application.LoadLevel ("intro");
	}
}
