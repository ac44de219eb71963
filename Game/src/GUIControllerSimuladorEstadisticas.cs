/*
 * Drives the match statistics panel, which shows one of four states: full stats for a played
 * match, not played or suspended, an older match with score only, or a match in progress.
 * `showData` takes the match from `datos`, sums per-player stats into local and visitor counters
 * (`fillInData`), then writes and colours the labels and builds the scorer list
 * (`showInfoPartido`). The other states blank every stat row, lock the menu through
 * `GUIControllerSimuladorMenu`, and rely on the public team, name and goal fields being set first.
 * Shirt images load in coroutines and are also cached in `GlobalData`. The bonus buttons lead,
 * through an ad video or a gold purchase, to `primarCallback`, which notifies the server and
 * increments the shown bonus count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIControllerSimuladorEstadisticas : BravinexGUIController
{

	public BravinexGUI gui;
	public BravinexGUI guiAlineacion;
	public GameObject guiMenu;
	/// <summary>
	/// Filled in `CustomStart` from the `guiMenu` object; the state methods call it to lock or
	/// unlock the menu icons.
	/// </summary>
	GUIControllerSimuladorMenu controllerMenu;

	GameObject guiobj;
	GameObject guiAliobj;
	/// <summary>
	/// Set only by `showData`; `fillInData`, `showInfoPartido` and `showListGoles` all read it, so
	/// they need `showData` to have run.
	/// </summary>
	Partidosimulador partidosim;
	public GUIControllerSimuladorDatos datos;

	/// <summary>
	/// Text colours used by `setColorWinners`: green for the side that wins a stat row, light grey
	/// for the other side and for ties.
	/// </summary>
	Color32 colorWinner = new Color32(125,230,40,255);
	Color32 colorLoser = new Color32(200,200,200,255);

	/// <summary>
	/// Bonus counts read by `showNoJugado` and `setPrimasValue`: any value above zero shows the
	/// gold button instead of the video button.
	/// </summary>
	public int primas_a = 0;
	public int primas_b = 0;

	/// <summary>
	/// Per-side totals built by `fillInData`. Fields other than possession, corners, penalties and
	/// offsides are running sums over all players, and they are never reset.
	/// </summary>
	private int local_posesion = 0;
	private int local_corners = 0;
	private int local_penaltis = 0;
	private int local_fueras_de_juego = 0;
	private int local_tiros = 0;
	private int local_tirosOk = 0;
	private int local_pases = 0;
	private int local_pasesOk = 0;
	private int local_faltas = 0;
	private int local_amarillas = 0;
	private int local_rojas = 0;
	private int local_recuperaciones = 0;
	/// <summary>
	/// Maps scorer name to goal count. `Add` throws on a repeated key, so two scoring players with
	/// the same name on one side would stop `fillInData`.
	/// </summary>
	Dictionary<string, int> local_autoresGoles = new Dictionary<string, int>();

	private int visitor_posesion = 0;
	private int visitor_corners = 0;
	private int visitor_penaltis = 0;
	private int visitor_fueras_de_juego = 0;
	private int visitor_tiros = 0;
	private int visitor_tirosOk = 0;
	private int visitor_pases = 0;
	private int visitor_pasesOk = 0;
	private int visitor_faltas = 0;
	private int visitor_amarillas = 0;
	private int visitor_rojas = 0;
	private int visitor_recuperaciones = 0;
	Dictionary<string, int> visitor_autoresGoles = new Dictionary<string, int>();

	/// <summary>
	/// Match and team identity used for shirt URLs, for bonus ownership checks and for the bonus
	/// request. `showData` fills the ids; the state methods expect all of these fields to be set
	/// from outside.
	/// </summary>
	public int idPartido;
	public int idEquipo1;
	public int idEquipo2;
	public string nombreEquipo1;
	public string nombreEquipo2;
	public int goles1;
	public int goles2;

	/// <summary>
	/// Set by `showNoJugado`: makes `showSuspendido` show "-" as the score and lets
	/// `setPrimasValue` reveal a bonus button.
	/// </summary>
	bool noJugado = false;
	/// <summary>
	/// Set by `showEncurso`; makes `showInfoPartido` stop after shirts, attendance and revenue, so
	/// the "?" score stays on screen.
	/// </summary>
	bool enCurso = false;

	/// <summary>
	/// Clears the cached shirt textures so this match never shows the previous match's shirts. It
	/// also caches the panel objects and the menu controller; `guiMenu` must carry a
	/// `GUIControllerSimuladorMenu`.
	/// </summary>
	public override void CustomStart() {
		GlobalData.camisetaPartidoA = null;
		GlobalData.camisetaPartidoB = null;
		guiobj = this.gui.gameObject;
		guiAliobj = this.guiAlineacion.gameObject;
		controllerMenu = guiMenu.GetComponent<GUIControllerSimuladorMenu>();
	}

	/// <summary>
	/// Entry point for a played match. It copies the ids first, because the shirt coroutines
	/// started later compare their URLs against `idEquipo1` and `idEquipo2`.
	/// </summary>
	public void showData() 
	{
		partidosim = datos.partidosim;

		idEquipo1 = partidosim.local_team.id;
		idEquipo2 = partidosim.visiting_team.id;
		idPartido = partidosim.id_partido;

		// Bonus controls start hidden; only `showNoJugado` and `setPrimasValue` reveal them again.
		gui.FindElement("prima_local").visible = false;
		gui.FindElement("prima_visitante").visible = false;
		gui.FindElement("btnPrimarVideo").visible = false;
		gui.FindElement("btnPrimarGold").visible = false;
		gui.FindElement("btnPrimarDetail").visible = false;

		// Totals must exist before `showInfoPartido` formats and compares them.
		fillInData();
		showInfoPartido();

		if(App.screen != null) App.screen.hideLoading();
	}

	/// <summary>
	/// Shows the not-played state: it clears attendance and revenue, and sets `noJugado` before
	/// `showSuspendido` so the score shows as "-".
	/// </summary>
	public void showNoJugado() {
		gui.FindElement ("msg_suspendido").setText ("Partido_no_jugado");
		gui.FindElement ("bg_assist").visible = false;
		gui.FindElement ("bg_ingresos").visible = false;
		gui.FindElement ("local_assist").text = string.Empty;
		gui.FindElement ("local_ingresos").text = string.Empty;
		gui.FindElement ("vist_assist").text = string.Empty;
		gui.FindElement ("vist_ingresos").text = string.Empty;
		noJugado = true;
		// showSuspendido hides every bonus button, so it runs before they are enabled below.
		showSuspendido ();
		// Bonus buttons appear only when the player's own team (`App.sbt.id_equipo`) is one of the
		// two sides.
		if(idEquipo1 == App.sbt.id_equipo || idEquipo2 == App.sbt.id_equipo) {
			gui.FindElement("btnPrimarDetail").visible = true;
			if(primas_a > 0 || primas_b > 0)
				gui.FindElement("btnPrimarGold").visible = true;
			else
				gui.FindElement("btnPrimarVideo").visible = true;
		}
	}

	/// <summary>
	/// Suspended view: it hides the lineup panel, disables every menu icon and hides the bonus
	/// controls. The score shows `goles1`/`goles2`, or "-" when `noJugado` is set.
	/// </summary>
	public void showSuspendido() {
		guiAliobj.SetActive (false);
		controllerMenu.partidoSuspendido();

		if(noJugado == false) {
			gui.FindElement("result_local").setFullText(string.Empty + goles1);
			gui.FindElement("result_vist").setFullText(string.Empty + goles2);
		}
		else {
			gui.FindElement("result_local").setFullText("-");
			gui.FindElement("result_vist").setFullText("-");
		}

		//primas
		gui.FindElement("prima_local").visible = false;
		gui.FindElement("prima_visitante").visible = false;
		gui.FindElement ("btnPrimarVideo").visible = false;
		gui.FindElement ("btnPrimarGold").visible = false;
		gui.FindElement("btnPrimarDetail").visible = false;

		//bottom
		gui.FindElement("shirt_local").setFullText(nombreEquipo1);
		gui.FindElement("shirt_vist").setFullText(nombreEquipo2);

		// Shirt URL per team id; `fetchImageAsyncTask` recognises these exact strings to decide
		// which `GlobalData` slot to fill.
		string url = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo1+"&tipo=2";
		string url2 = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo2+"&tipo=2";

		fetchimage(url, gui.FindElement("shirt_local"));
		fetchimage(url2, gui.FindElement("shirt_vist"));

		// Date text comes from `datos` and has its HTML entities decoded before display.
		gui.FindElement("tiempo_fecha").setFullText(UserConnection.DecodeHtmlChars(datos.fechaPartido));

		//show msg suspendido
		gui.FindElement("msg_suspendido").visible = true;
		//hide stats labels
		gui.FindElement ("bg_posesion").visible = false;
		gui.FindElement ("local_posesion").text = string.Empty;
		gui.FindElement ("vist_posesion").text = string.Empty;
		gui.FindElement ("bg_tiros").visible = false;
		gui.FindElement ("local_tiros").text = string.Empty;
		gui.FindElement ("vist_tiros").text = string.Empty;
		gui.FindElement ("bg_pases").visible = false;
		gui.FindElement ("local_pases").text = string.Empty;
		gui.FindElement ("vist_pases").text = string.Empty;
		gui.FindElement ("bg_corners").visible = false;
		gui.FindElement ("local_corners").text = string.Empty;
		gui.FindElement ("vist_corners").text = string.Empty;
		gui.FindElement ("bg_faltas").visible = false;
		gui.FindElement ("local_faltas").text = string.Empty;
		gui.FindElement ("vist_faltas").text = string.Empty;
		gui.FindElement ("bg_amarillas").visible = false;
		gui.FindElement ("local_amarillas").text = string.Empty;
		gui.FindElement ("vist_amarillas").text = string.Empty;
		gui.FindElement ("bg_rojas").visible = false;
		gui.FindElement ("local_rojas").text = string.Empty;
		gui.FindElement ("vist_rojas").text = string.Empty;
		gui.FindElement ("bg_penaltis").visible = false;
		gui.FindElement ("local_penaltis").text = string.Empty;
		gui.FindElement ("vist_penaltis").text = string.Empty;
		gui.FindElement ("bg_fueras_juego").visible = false;
		gui.FindElement ("local_fueras_juego").text = string.Empty;
		gui.FindElement ("vist_fueras_juego").text = string.Empty;
		gui.FindElement ("bg_recuperaciones").visible = false;
		gui.FindElement ("local_recuperaciones").text = string.Empty;
		gui.FindElement ("vist_recuperaciones").text = string.Empty;
		gui.FindElement ("bg_goles").visible = false;
		gui.FindElement ("local_goles").text = string.Empty;
		gui.FindElement ("vist_goles").text = string.Empty;

		// Relayout after many visibility changes, so the hidden rows take no space.
		gui.Recalculate();
	}

	/// <summary>
	/// Same as `showSuspendido` but always shows the numeric score and leaves the bonus controls
	/// and the suspended message untouched.
	/// </summary>
	public void showViejo() {
		guiAliobj.SetActive (false);
		controllerMenu.partidoSuspendido();

		gui.FindElement("result_local").setFullText(string.Empty + goles1);
		gui.FindElement("result_vist").setFullText(string.Empty + goles2);

		//bottom
		gui.FindElement("shirt_local").setFullText(nombreEquipo1);
		gui.FindElement("shirt_vist").setFullText(nombreEquipo2);

		string url = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo1+"&tipo=2";
		string url2 = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo2+"&tipo=2";

		fetchimage(url, gui.FindElement("shirt_local"));
		fetchimage(url2, gui.FindElement("shirt_vist"));

		gui.FindElement("tiempo_fecha").setFullText(UserConnection.DecodeHtmlChars(datos.fechaPartido));
		//hide stats labels
		gui.FindElement ("bg_posesion").visible = false;
		gui.FindElement ("local_posesion").text = string.Empty;
		gui.FindElement ("vist_posesion").text = string.Empty;
		gui.FindElement ("bg_tiros").visible = false;
		gui.FindElement ("local_tiros").text = string.Empty;
		gui.FindElement ("vist_tiros").text = string.Empty;
		gui.FindElement ("bg_pases").visible = false;
		gui.FindElement ("local_pases").text = string.Empty;
		gui.FindElement ("vist_pases").text = string.Empty;
		gui.FindElement ("bg_corners").visible = false;
		gui.FindElement ("local_corners").text = string.Empty;
		gui.FindElement ("vist_corners").text = string.Empty;
		gui.FindElement ("bg_faltas").visible = false;
		gui.FindElement ("local_faltas").text = string.Empty;
		gui.FindElement ("vist_faltas").text = string.Empty;
		gui.FindElement ("bg_amarillas").visible = false;
		gui.FindElement ("local_amarillas").text = string.Empty;
		gui.FindElement ("vist_amarillas").text = string.Empty;
		gui.FindElement ("bg_rojas").visible = false;
		gui.FindElement ("local_rojas").text = string.Empty;
		gui.FindElement ("vist_rojas").text = string.Empty;
		gui.FindElement ("bg_penaltis").visible = false;
		gui.FindElement ("local_penaltis").text = string.Empty;
		gui.FindElement ("vist_penaltis").text = string.Empty;
		gui.FindElement ("bg_fueras_juego").visible = false;
		gui.FindElement ("local_fueras_juego").text = string.Empty;
		gui.FindElement ("vist_fueras_juego").text = string.Empty;
		gui.FindElement ("bg_recuperaciones").visible = false;
		gui.FindElement ("local_recuperaciones").text = string.Empty;
		gui.FindElement ("vist_recuperaciones").text = string.Empty;
		gui.FindElement ("bg_goles").visible = false;
		gui.FindElement ("local_goles").text = string.Empty;
		gui.FindElement ("vist_goles").text = string.Empty;

		gui.Recalculate();
	}

	/// <summary>
	/// In-progress view: the score is "?", and the menu stays enabled with only the match icon
	/// active. `enCurso` also makes a later `showInfoPartido` skip the stats.
	/// </summary>
	public void showEncurso() {
		enCurso = true;
		guiAliobj.SetActive (false);
		controllerMenu.partidoEnCurso();

		gui.FindElement("result_local").setFullText("?");
		gui.FindElement("result_vist").setFullText("?");

		//primas
		gui.FindElement("prima_local").visible = false;
		gui.FindElement("prima_visitante").visible = false;
		gui.FindElement ("btnPrimarVideo").visible = false;
		gui.FindElement ("btnPrimarGold").visible = false;
		gui.FindElement("btnPrimarDetail").visible = false;

		//bottom
		gui.FindElement("shirt_local").setFullText(nombreEquipo1);
		gui.FindElement("shirt_vist").setFullText(nombreEquipo2);

		string url = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo1+"&tipo=2";
		string url2 = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo2+"&tipo=2";

		fetchimage(url, gui.FindElement("shirt_local"));
		fetchimage(url2, gui.FindElement("shirt_vist"));

		gui.FindElement("tiempo_fecha").setText("EN_CURSO");

		//hide stats labels
		gui.FindElement ("bg_posesion").visible = false;
		gui.FindElement ("local_posesion").text = string.Empty;
		gui.FindElement ("vist_posesion").text = string.Empty;
		gui.FindElement ("bg_tiros").visible = false;
		gui.FindElement ("local_tiros").text = string.Empty;
		gui.FindElement ("vist_tiros").text = string.Empty;
		gui.FindElement ("bg_pases").visible = false;
		gui.FindElement ("local_pases").text = string.Empty;
		gui.FindElement ("vist_pases").text = string.Empty;
		gui.FindElement ("bg_corners").visible = false;
		gui.FindElement ("local_corners").text = string.Empty;
		gui.FindElement ("vist_corners").text = string.Empty;
		gui.FindElement ("bg_faltas").visible = false;
		gui.FindElement ("local_faltas").text = string.Empty;
		gui.FindElement ("vist_faltas").text = string.Empty;
		gui.FindElement ("bg_amarillas").visible = false;
		gui.FindElement ("local_amarillas").text = string.Empty;
		gui.FindElement ("vist_amarillas").text = string.Empty;
		gui.FindElement ("bg_rojas").visible = false;
		gui.FindElement ("local_rojas").text = string.Empty;
		gui.FindElement ("vist_rojas").text = string.Empty;
		gui.FindElement ("bg_penaltis").visible = false;
		gui.FindElement ("local_penaltis").text = string.Empty;
		gui.FindElement ("vist_penaltis").text = string.Empty;
		gui.FindElement ("bg_fueras_juego").visible = false;
		gui.FindElement ("local_fueras_juego").text = string.Empty;
		gui.FindElement ("vist_fueras_juego").text = string.Empty;
		gui.FindElement ("bg_recuperaciones").visible = false;
		gui.FindElement ("local_recuperaciones").text = string.Empty;
		gui.FindElement ("vist_recuperaciones").text = string.Empty;
		gui.FindElement ("bg_goles").visible = false;
		gui.FindElement ("local_goles").text = string.Empty;
		gui.FindElement ("vist_goles").text = string.Empty;

		gui.Recalculate();
	}

	/// <summary>
	/// Adds every starter's and every substitute's stats into the side totals; possession, corners,
	/// penalties and offsides are taken per team instead. Example: starters with 3 and 2 shots plus
	/// a substitute with 1 gives `local_tiros` = 6. Because of `+=`, a second call doubles every
	/// summed total.
	/// </summary>
	void fillInData() 
	{
		local_posesion = partidosim.local_team.posesion;
		visitor_posesion = partidosim.visiting_team.posesion;

		local_corners = partidosim.local_team.corners;
		visitor_corners = partidosim.visiting_team.corners;

		local_penaltis = partidosim.local_team.penaltis;
		visitor_penaltis = partidosim.visiting_team.penaltis;

		local_fueras_de_juego = partidosim.local_team.fueradejuego;
		visitor_fueras_de_juego = partidosim.visiting_team.fueradejuego;

		foreach(Jugador jug in partidosim.local_team.jugadores) 
		{
			local_tiros += jug.tiros_total;
			local_tirosOk += jug.tiros_ok;
			local_pases += jug.pases_total;
			local_pasesOk += jug.pases_ok;
			local_faltas += jug.faltas;
			local_amarillas += jug.amarillas;
			local_rojas += jug.rojas;
			local_recuperaciones += jug.recuperaciones;
			// Only players who scored go into the scorer list; the value is their goal count.
			if(jug.goles > 0) local_autoresGoles.Add(jug.name, jug.goles);
		}
		foreach(Jugador jugs in partidosim.local_team.sustitutos) {
			local_tiros += jugs.tiros_total;
			local_tirosOk += jugs.tiros_ok;
			local_pases += jugs.pases_total;
			local_pasesOk += jugs.pases_ok;
			local_faltas += jugs.faltas;
			local_amarillas += jugs.amarillas;
			local_rojas += jugs.rojas;
			local_recuperaciones += jugs.recuperaciones;
			if(jugs.goles > 0) local_autoresGoles.Add(jugs.name, jugs.goles);
		}
		foreach(Jugador jug in partidosim.visiting_team.jugadores) 
		{
			visitor_tiros += jug.tiros_total;
			visitor_tirosOk += jug.tiros_ok;
			visitor_pases += jug.pases_total;
			visitor_pasesOk += jug.pases_ok;
			visitor_faltas += jug.faltas;
			visitor_amarillas += jug.amarillas;
			visitor_rojas += jug.rojas;
			visitor_recuperaciones += jug.recuperaciones;
			if(jug.goles > 0) visitor_autoresGoles.Add(jug.name, jug.goles);
		}
		foreach(Jugador jugs in partidosim.visiting_team.sustitutos) {
			visitor_tiros += jugs.tiros_total;
			visitor_tirosOk += jugs.tiros_ok;
			visitor_pases += jugs.pases_total;
			visitor_pasesOk += jugs.pases_ok;
			visitor_faltas += jugs.faltas;
			visitor_amarillas += jugs.amarillas;
			visitor_rojas += jugs.rojas;
			visitor_recuperaciones += jugs.recuperaciones;
			if(jugs.goles > 0) visitor_autoresGoles.Add(jugs.name, jugs.goles);
		}
	}

	/// <summary>
	/// Signature of a texture result plus a success flag.
	/// </summary>
	delegate void ImageFetchCallback(Texture2D texture, bool success);

	/// <summary>
	/// Downloads an image with `WWW` and waits for it. A failed download leaves both the container
	/// and `GlobalData` unchanged.
	/// </summary>
	IEnumerator fetchImageAsyncTask(string url, BravinexGUI.GUIObject container)
	{
		WWW www_img = new WWW(url);
		yield return www_img;

		bool success = www_img.error == null;
		Texture2D tex = null;
		if (success)
			tex = www_img.texture;

		// A null container is allowed; the texture can still be cached below.
		if (container != null && success)
			container.setTexture(tex);

		// Matches the URL against the two shirt URLs to store the texture as shirt A (local) or B
		// (visitor); any other URL is only shown.
		if (success) {
			if(url == UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo1+"&tipo=2") {
				GlobalData.camisetaPartidoA = tex;
			}
			else if(url == UserConnection.StrikerUrl+"camiseta_equipo.php?id="+idEquipo2+"&tipo=2") {
				GlobalData.camisetaPartidoB = tex;
			}
		}
	}

	/// <summary>
	/// Must run on an active `MonoBehaviour`, since the download is a coroutine.
	/// </summary>
	public void fetchimage(string url, BravinexGUI.GUIObject container)
	{
		StartCoroutine(fetchImageAsyncTask(url, container));
	}

	/// <summary>
	/// Writes team names, shirts, attendance and revenue; then, unless the match is in progress,
	/// the score, the date, every stat row with its colours, and the scorer list.
	/// </summary>
	void showInfoPartido()
	{
		gui.FindElement("shirt_local").setFullText(partidosim.local_team.nombre);
		gui.FindElement("shirt_vist").setFullText(partidosim.visiting_team.nombre);

		string url = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+partidosim.local_team.id+"&tipo=2";
		string url2 = UserConnection.StrikerUrl+"camiseta_equipo.php?id="+partidosim.visiting_team.id+"&tipo=2";

		fetchimage(url, gui.FindElement("shirt_local"));
		fetchimage(url2, gui.FindElement("shirt_vist"));

		// Attendance and revenue go only into the local-side labels.
		gui.FindElement("local_assist").setFullText(string.Empty+partidosim.asistentes);
		gui.FindElement("local_ingresos").setFullText(string.Empty+partidosim.ingresos);

		if(enCurso) {
			gui.Recalculate();
			return;
		}
		
		gui.FindElement ("result_local").setFullText (string.Empty + partidosim.local_goals);
		gui.FindElement ("result_vist").setFullText (string.Empty + partidosim.visitor_goals);


		gui.FindElement("tiempo_fecha").setFullText(UserConnection.DecodeHtmlChars(datos.fechaPartido));
		gui.FindElement("local_posesion").setFullText(string.Empty+local_posesion+"%");
		gui.FindElement("vist_posesion").setFullText(string.Empty+visitor_posesion+"%");
		setColorWinners ("posesion", local_posesion, visitor_posesion);
		// Shown as "on target/total", for example "4/10"; the colour compares only the on-target
		// counts.
		gui.FindElement("local_tiros").setFullText(string.Empty+local_tirosOk+"/"+local_tiros);
		gui.FindElement("vist_tiros").setFullText(string.Empty+visitor_tirosOk+"/"+visitor_tiros);
		setColorWinners ("tiros", local_tirosOk, visitor_tirosOk);
		gui.FindElement("local_pases").setFullText(string.Empty+local_pasesOk+"/"+local_pases);
		gui.FindElement("vist_pases").setFullText(string.Empty+visitor_pasesOk+"/"+visitor_pases);
		setColorWinners ("pases", local_pasesOk, visitor_pasesOk);
		gui.FindElement("local_corners").setFullText(string.Empty+local_corners);
		gui.FindElement("vist_corners").setFullText(string.Empty+visitor_corners);
		setColorWinners ("corners", local_corners, visitor_corners);
		gui.FindElement("local_faltas").setFullText(string.Empty+local_faltas);
		gui.FindElement("vist_faltas").setFullText(string.Empty+visitor_faltas);
		setColorWinners ("faltas", local_faltas, visitor_faltas);
		gui.FindElement("local_amarillas").setFullText(string.Empty+local_amarillas);
		gui.FindElement("vist_amarillas").setFullText(string.Empty+visitor_amarillas);
		// Arguments are swapped for yellows, reds, penalties and offsides, so the side with the
		// lower count gets the winner colour. Example: local 1 yellow, visitor 3 gives
		// `valorLocal` = 3 > 1, so the local label turns green.
		setColorWinners ("amarillas", visitor_amarillas, local_amarillas);
		gui.FindElement("local_rojas").setFullText(string.Empty+local_rojas);
		gui.FindElement("vist_rojas").setFullText(string.Empty+visitor_rojas);
		setColorWinners ("rojas", visitor_rojas, local_rojas);
		gui.FindElement("local_penaltis").setFullText(string.Empty+local_penaltis);
		gui.FindElement("vist_penaltis").setFullText(string.Empty+visitor_penaltis);
		setColorWinners ("penaltis", visitor_penaltis, local_penaltis);
		gui.FindElement("local_fueras_juego").setFullText(string.Empty+local_fueras_de_juego);
		gui.FindElement("vist_fueras_juego").setFullText(string.Empty+visitor_fueras_de_juego);
		setColorWinners ("fueras_juego", visitor_fueras_de_juego, local_fueras_de_juego);
		gui.FindElement("local_recuperaciones").setFullText(string.Empty+local_recuperaciones);
		gui.FindElement("vist_recuperaciones").setFullText(string.Empty+visitor_recuperaciones);
		setColorWinners ("recuperaciones", local_recuperaciones, visitor_recuperaciones);

		// GOLES
		gui.FindElement("local_goles").setFullText(string.Empty+partidosim.local_goals);
		gui.FindElement("vist_goles").setFullText(string.Empty+partidosim.visitor_goals);
		// Uses `partidosim` goals, not `goles1`/`goles2`, which are used by the other state
		// methods.
		setColorWinners ("goles", partidosim.local_goals, partidosim.visitor_goals);
		showListGoles ();

		gui.Recalculate();
	}

	/// <summary>
	/// Builds one row per scorer by cloning the `goals_list` template, local scorers first, then
	/// visitor scorers.
	/// </summary>
	void showListGoles() 
	{
		Texture2D light = this.gui.FindElement ("bg_goals_light").tex;
		Texture2D dark = this.gui.FindElement ("bg_goals_dark").tex;

		BravinexGUI.GUIObject scroll = this.gui.FindElement ("scroll_table");

		// The counter continues across both loops, so names and stripes run unbroken. Example: two
		// local scorers and one visitor scorer give rows `_01`, `_02`, `_03` with light, dark and
		// light backgrounds, and 90 added to the scroll height.
		int i = 1;
		BravinexGUI.GUIObject main = gui.FindElement ("goals_list");
		BravinexGUI.GUIObject cont = gui.FindElement ("bg_goles");
		foreach(KeyValuePair<string, int> entry in local_autoresGoles) 
		{
			BravinexGUI.GUIObject newObj = main.clone();
			newObj.name = main.name+"_0"+i;
			// Each row is parented to the previous row (the first row to `bg_goles`), chaining the
			// rows one below another.
			newObj.parent = cont.name;
			newObj.text = string.Empty+entry.Value+" - "+entry.Key;

			if(i%2 != 0) newObj.tex = light; else newObj.tex = dark;

			newObj.visible = true;
			gui.scene_objects.Add (newObj);
			cont = newObj;

			// Grows the scroll area by 30 per row so every row stays reachable.
			scroll.scrollbox_height += 30;

			i++;
		}

		foreach(KeyValuePair<string, int> entry in visitor_autoresGoles) 
		{
			BravinexGUI.GUIObject newObj = main.clone();
			newObj.name = main.name+"_0"+i;
			newObj.parent = cont.name;

			// Visitor rows are right-aligned and read "name - goals", mirroring the local "goals -
			// name" rows.
			newObj.anchor = TextAnchor.UpperRight;
			newObj.text_anchor = TextAnchor.MiddleRight;
			newObj.text_padding.left = 0;
			newObj.text_padding.right = 20;

			newObj.text = string.Empty+entry.Key+" - "+entry.Value;
			if(i%2 != 0) newObj.tex = light; else newObj.tex = dark;

			newObj.visible = true;
			gui.scene_objects.Add (newObj);
			cont = newObj;

			scroll.scrollbox_height += 30;

			i++;
		}
	}

	/// <summary>
	/// Looks up the `local_`/`vist_` labels by suffix and colours the larger value green and the
	/// other grey; on a tie both are grey.
	/// </summary>
	void setColorWinners (string objectToSet, int valorLocal, int valorVisitor)
	{
		BravinexGUI.GUIObject giLocal = this.gui.FindElement ("local_"+objectToSet);
		BravinexGUI.GUIObject giVisit = this.gui.FindElement ("vist_"+objectToSet);

		if(valorLocal > valorVisitor) {
			giLocal.text_color = colorWinner;
			giVisit.text_color = colorLoser;
		}
		else if(valorLocal < valorVisitor) {
			giLocal.text_color = colorLoser;
			giVisit.text_color = colorWinner;
		}
		else {
			giLocal.text_color = colorLoser;
			giVisit.text_color = colorLoser;
		}
	}

	public override void CustomUpdate(){}
	
	/// <summary>
	/// Events from `load` and `awake` are ignored; the home button goes back to the intro scene.
	/// </summary>
	public override void OnClickListener( string gameobj,  string element,  int index,  int player ){

		if(gameobj == "load") {
			return;
		}

		if(element == "awake") {
			return;
		}

		if(element == "btn_home") {
			Application.LoadLevel ("intro");
		}
		else if(element == "btnPrimarVideo") {
			App.sound.playSound("click");
			// With an ad available, the bonus is granted only when the video reports back; without
			// one, the gold button is shown instead and no bonus is given.
			if(AdVideoManager.isAwardedVideoAvailable()) {
				AdVideoManager.ShowAwardedVideo((string name, int n) => {
					primarCallback(string.Empty, true);
					gui.FindElement("btnPrimarVideo").visible = false;
					gui.FindElement("btnPrimarGold").visible = true;
				});
			}
			else {
				gui.FindElement("btnPrimarVideo").visible = false;
				gui.FindElement("btnPrimarGold").visible = true;
			}
		}
		else if(element == "btnPrimarGold") {
			App.sound.playSound("click");
			// Spends gold on the team bonus; `primarCallback` receives the outcome.
			App.store.gastaOros("PRIMAR_EQUIPO", string.Empty, App.sbt.id_equipo, string.Empty, 0, new UserConnection.GeneralCallback(primarCallback));
		}
	}

	/// <summary>
	/// Applies a bonus after a successful payment or video. It fires the server request without
	/// waiting for its result, then adds one to the shown count of whichever side is the player's
	/// team. The label must hold an integer (as written by `setPrimasValue`), or `int.Parse`
	/// throws; for example "3" becomes "4".
	/// </summary>
	void primarCallback(string data, bool success) {
		if(!success) return;
		StartCoroutine (GUIControllerSimuladorDatos.getUrlAsynk (UserConnection.StrikerUrl+"doprimar.php?p="+idPartido+"&id="+App.sbt.id_equipo, null));
		if(idEquipo1 == App.sbt.id_equipo) 
			gui.FindElement("prima_local").setFullText(string.Empty+(int.Parse(gui.FindElement("prima_local").text)+1));
		else if(idEquipo2 == App.sbt.id_equipo) 
			gui.FindElement("prima_visitante").setFullText(string.Empty+(int.Parse(gui.FindElement("prima_visitante").text)+1));
		Slog.Log("primarCallback");
	}

	/// <summary>
	/// Hides all three bonus buttons.
	/// </summary>
	public void HideBotonPrimar() {
		gui.FindElement ("btnPrimarVideo").visible = false;
		gui.FindElement ("btnPrimarGold").visible = false;
		gui.FindElement("btnPrimarDetail").visible = false;
	}

	/// <summary>
	/// Displays both bonus counts. The button choice reads the `primas_a`/`primas_b` fields, not
	/// the arguments, and happens only in the not-played state.
	/// </summary>
	public void setPrimasValue (int a, int b) {
		
		gui.FindElement ("prima_local").setFullText (string.Empty + a);
		gui.FindElement ("prima_visitante").setFullText (string.Empty + b);

		if(noJugado) {
			if(primas_a > 0 || primas_b > 0)
				gui.FindElement("btnPrimarGold").visible = true;
			else
				gui.FindElement("btnPrimarVideo").visible = true;
		}
	}
	
	public override void goBack (){}
}
