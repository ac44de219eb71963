/*
 * Shows the match's most valuable player once the simulated match data has loaded. CustomUpdate
 * polls datosPartido until partidosim reports loadedData, then runs detectMvp and showInfo a
 * single time, guarded by hasLoadedData. showInfo fills the stat fields and starts a coroutine
 * that downloads the player's bust image into the avatar element.
 */
using UnityEngine;
using System.Collections;

public class GUIControllerMvp : BravinexGUIController {

	public GUIControllerSimuladorDatos datosPartido;
	public BravinexGUI gui;
	/// <summary>
	/// Set by detectMvp and read by showInfo, so detection must run first.
	/// </summary>
	Jugador mvp;
	string nombreEquipo;
	bool hasLoadedData = false;

	public override void CustomStart (){
	
	}

	void showInfo(){

		//FOTO
		string url = UserConnection.StrikerUrl + "busto_jugador.php?id="+mvp.id;
		
		BravinexGUI.GUIObject contenedor = gui.FindElement ("avatar");
		
		fetchimage(url, contenedor);
		
		//NOMBRE JUGADOR
		gui.FindElement("text_dorsal").setFullText("" + mvp.dorsal);
		gui.FindElement("text_name").setFullText("" + mvp.name);
		gui.FindElement("text_equip").setFullText("" + nombreEquipo);

		gui.FindElement ("level_valor").setFullText ("" + mvp.media);
		gui.FindElement ("text_valoracion").setFullText ("" + mvp.valoracion);

		string posicion = string.Empty;
		// A defaultpos missing from positionNames leaves posicion null, which the concatenation
		// shows as an empty string.
		datosPartido.partidosim.positionNames.TryGetValue (mvp.defaultpos, out posicion);    
		gui.FindElement("val_posicion").setText("" + posicion);
		gui.FindElement("val_goles").setFullText("" + mvp.goles);
		gui.FindElement("val_tiros").setFullText("" + mvp.tiros_ok + " / " + mvp.tiros_total);
		gui.FindElement("val_pases").setFullText("" + mvp.pases_ok + " / " + mvp.pases_total);
		gui.FindElement("val_minutos").setFullText("" + mvp.minutos);
		gui.FindElement("val_titular").setText(mvp.titular ? "Si" : "No");
		gui.FindElement("val_faltas").setFullText("" + mvp.faltas);
		gui.FindElement("val_amarillas").setFullText("" + mvp.amarillas);
		gui.FindElement("val_rojas").setFullText("" + mvp.rojas);
		gui.FindElement("val_asistencias").setFullText("" + mvp.asistencias);
		gui.FindElement("val_recus").setFullText("" + mvp.recuperaciones);
		gui.FindElement("val_perdidas").setFullText("" + mvp.perdidas);
		
		gui.Recalculate();

	}

	private IEnumerator fetchImageAsyncTask(string url, BravinexGUI.GUIObject container){

		WWW www_img = new WWW(url);
		yield return www_img;

		// On a download error no texture is set, so the avatar keeps whatever it showed before.
		bool success =  (www_img.error == null);

		Texture2D tex = null;

		if (success){
			tex = www_img.texture;
		}
		
		if (container != null && success) {

			container.setTexture(tex);
		}

	}

	public void fetchimage(string url, BravinexGUI.GUIObject container){
	
		StartCoroutine(fetchImageAsyncTask(url,container));
		
	}

	public Jugador detectMvp()
	{
		// The highest valoracion wins. Because of >=, a tie goes to the later player, so a
		// visiting player tied with the best local one replaces them; for example, local best 7
		// and visiting 7 picks the visiting player.
		int valoracion = 0;
		
		// Expects at least one local player. If every rating is below 0, this first local player
		// is kept and nombreEquipo is not set.
		Jugador jugador = datosPartido.partidosim.local_team.jugadores [0];
		
		foreach (Jugador auxJugador in datosPartido.partidosim.local_team.jugadores)
		{ 
			if (auxJugador.valoracion >= valoracion)
			{
				jugador = auxJugador;
				valoracion = auxJugador.valoracion;
				nombreEquipo = datosPartido.partidosim.local_team.nombre;
			}

		}
		
		foreach (Jugador auxJugador in datosPartido.partidosim.visiting_team.jugadores)
		{ 
			if (auxJugador.valoracion >= valoracion)
			{
				jugador = auxJugador;
				valoracion = auxJugador.valoracion;
				nombreEquipo = datosPartido.partidosim.visiting_team.nombre;
			}

		}
		mvp = jugador;
		return jugador;
	}

	public override void CustomUpdate (){
	
		if (hasLoadedData == false && datosPartido.partidosim != null && datosPartido.partidosim.loadedData) {
			detectMvp();
			showInfo();
			hasLoadedData = true;
		}
	}

	public override void OnClickListener(string gameobj, string element, int index, int player){
		if (gameobj == "load") {
		}
		else if(element == "Btn_Entrar"){
			App.sound.playSound("click");
			gameObject.SetActive(false);
		}
		else if(element == "btn_home"){
		
			// Leaves the match screen by loading the intro scene.
			Application.LoadLevel("intro");
		
		}
	}

	
	public override void goBack (){
	
	}

}
