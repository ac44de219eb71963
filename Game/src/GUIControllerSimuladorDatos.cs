/*
 * Loads one simulated match for display and decides which screen the statistics controller shows.
 * On the first update it requests the match summary as JSON, or reads bundled tutorial files;
 * preloadData then routes to the suspended, in-progress or not-played screen, or, for a played
 * match, fetches the input and output XML. Once both XML documents arrive, CustomUpdate calls
 * partidosim.loadData once and copies each player's rating from the JSON into the matching
 * Jugador. On a later update, when partidosim.loadedData is set, guiEst shows the data and the
 * loading overlay hides 0.3 seconds afterwards.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

using UnityEngine;

public class GUIControllerSimuladorDatos: BravinexGUIController {
    
    /// <summary>
    /// Folder path built from the match id by parseUrlFromId, appended to urlData to locate the XML
    /// files.
    /// </summary>
    private string urlId;
	private string urlData;
    private string urlPreData;
	
    private bool preloadedData = false;
    private bool preloadSuccess = false;
	/// <summary>
	/// Set by loadInput and loadOutput; both must be true before loadData runs, whichever download
	/// finishes first.
	/// </summary>
	private bool loadedInput = false;
	private bool loadedOutput = false;
	/// <summary>
	/// Keep loadData and the switch to the data screen from repeating on later frames.
	/// </summary>
	private bool hasnotLoaded = true;
    private bool hasnotShown = true;
    /// <summary>
    /// JSON summary decoded by preloadData; CustomUpdate reads it again after the XML has loaded.
    /// </summary>
    private Hashtable result;

    /// <summary>
    /// Makes the first-update setup run once.
    /// </summary>
    private bool scriptLoad = false;

    public Partidosimulador partidosim;
    public GUIControllerSimuladorEstadisticas guiEst;
    /// <summary>
    /// Date text with the time appended by calcularFechaPartido.
    /// </summary>
    public string fechaPartido = string.Empty;
   
    public override void CustomStart()
    {
		// CustomUpdate builds its requests from these URLs, so CustomStart has to run before the
		// first update.
		urlData = UserConnection.StrikerUrl + "ficheros/partidos/";
        urlPreData = UserConnection.StrikerUrl + "partido.php?";
    }
    
    public override void CustomUpdate()
    {
        // Runs once: resets the XML flags, creates a fresh Partidosimulador and starts loading the
        // summary.
        if (!scriptLoad) {

            loadedInput = false;
            loadedOutput = false;

            partidosim = new Partidosimulador();
            int id;

            //Tutorial
            if (App.idPartidoToShow == -1258) {
                // The tutorial skips the network: the bundled summary goes straight to
                // preloadData, and no folder path is built.
                id = 0;
                
                TextAsset txt = (TextAsset)Resources.Load("xml/datos_tutorial");
                preloadData(txt.text, true);

            } else {
                id = App.idPartidoToShow;
                // urlId is computed now so preloadData can build the XML URLs when the summary
                // arrives.
                urlId = parseUrlFromId(id);


                string url = urlPreData + "id=" + id + "&info=1";
                // preloadData runs as the callback when the request ends, receiving an empty
                // string and false on failure.
                StartCoroutine(getUrlAsynk(url, preloadData));
            }


			scriptLoad = true;
		}

        
        // Both XML documents are in: parse them once, then merge the per-player ratings.
        if (loadedInput && loadedOutput && hasnotLoaded){
            partidosim.loadData();

			hasnotLoaded = false;

            // Stops before the rating merge when the summary is missing, reports an error, or
            // describes a match not played or suspended; loadData has already run by then.
            if (result == null
                || (result.ContainsKey("error") && (result["error"] as string) == "1")
                || ((int.Parse((string)result["jugado"]) != 1)
                || (int.Parse((string)result["suspendido"]) == 1))){
                return;
            }


            Slog.Log(result.toJson());

            // equipo_a is not always the local side: when its id_equipo equals local_team.id its
            // players are the local list, otherwise equipo_b's are.
            Hashtable team_a = (Hashtable)result["equipo_a"];
            Hashtable team_b = (Hashtable)result["equipo_b"];

            int team_a_id = int.Parse(team_a["id_equipo"].ToString());
            ArrayList team_local;
            ArrayList team_visitor;
            if (team_a_id == partidosim.local_team.id)
            {
                team_local = (ArrayList)team_a["jugadores"];
                team_visitor = (ArrayList)team_b["jugadores"];
            }
            else
            { 
                team_local = (ArrayList)team_b["jugadores"];
                team_visitor = (ArrayList)team_a["jugadores"];
            }

            bool isStarter = false;

            // Each JSON player carries string id and val fields; the rating goes to the starter
            // with that id, substitutes are searched only when no starter matched, and JSON
            // players with no match are skipped.
            foreach (Hashtable pl in team_local)
            {
                isStarter = false;
                foreach (Jugador p in partidosim.local_team.jugadores)
                {
                    if (int.Parse((string)pl["id"]) == p.id)
                    {
                        p.valoracion = int.Parse((string)pl["val"]);
                        isStarter = true;
                    }
                }
                if (!isStarter)
                {
                    foreach (Jugador p in partidosim.local_team.sustitutos)
                    {
                        if (int.Parse((string)pl["id"]) == p.id)
                        {
                            p.valoracion = int.Parse((string)pl["val"]);
                        }
                    }
                }
            }

            // Same matching for the visiting side: starters first, then substitutes.
            foreach (Hashtable pl in team_visitor)
            {
                isStarter = false;
                foreach (Jugador p in partidosim.visiting_team.jugadores)
                {
                    if (int.Parse((string)pl["id"]) == p.id)
                    {
                        p.valoracion = int.Parse((string)pl["val"]);
                        isStarter = true;
                    }
                }
                if (!isStarter)
                {
                    foreach (Jugador p in partidosim.visiting_team.sustitutos)
                    {
                        if (int.Parse((string)pl["id"]) == p.id)
                        {
                            p.valoracion = int.Parse((string)pl["val"]);
                        }
                    }
                }
            }
            
		}
        
        else if (partidosim.loadedData && hasnotShown)
        {
            // Reached on a later frame once the parsed data is ready; endLoad hides the overlay
            // 0.3 s after the data screen appears.
            guiEst.showData();
            Invoke("endLoad", 0.3f);
            hasnotShown = false;
        }
    }

    /// <summary>
    /// Callback for the input XML download: on success stores the parsed document and sets
    /// loadedInput for CustomUpdate. LoadXml throws on malformed text, in which case the flag stays
    /// unset.
    /// </summary>
    public void loadInput(string data, bool success)
    {
        if (success)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(data);
            partidosim.inputxml = xmldoc;
            loadedInput = true;
        }
        else
        {
            // A failed input or output file shows the old-match screen instead of the data.
            guiEst.showViejo();
            GameObject.Find("GUI_GLOBAL/GUILoading").SetActive(false);
        }
	}

    /// <summary>
    /// Same as loadInput for the output XML, setting loadedOutput.
    /// </summary>
    public void loadOutput(string data, bool success)
    {
		if(success)
		{
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.LoadXml(data);
			partidosim.outputXml = xmldoc;
			loadedOutput = true;
		}
		else
		{
			guiEst.showViejo();
			GameObject.Find("GUI_GLOBAL/GUILoading").SetActive(false);
		}
	}

    /// <summary>
    /// Callback for the match summary. Undecodable JSON or an error value of 1 sends the player
    /// back to the intro scene. Otherwise it stores both bonus values and takes one of three paths:
    /// played and not suspended starts the XML loads, suspended shows the final scores, and
    /// anything else shows the in-progress or not-played screen.
    /// </summary>
    public void preloadData(string data, bool success)
    {
        if (!success) {
            showLoadError();
        }
        else {
            // Cleared first so a decode exception leaves result null and the check below treats it
            // as a load error.
            result = null;
            try
            {
                result = (Hashtable)MiniJSON.jsonDecode(data);
            }
            catch(Exception e)
            {
                Slog.Log(e.Message + " " + e.StackTrace);
            }
            guiEst.HideBotonPrimar();
            if (result == null)
            {
                showLoadError();
            }
            else
            {
                if (result.ContainsKey("error") && (double)SBT.parseShitData(result["error"],"double") == 1)
                {
                    showLoadError();
                }
                else
                {
                    Slog.Log(result.toJson());
                    
                    guiEst.primas_a = (int)SBT.parseShitData(result["primado_a"], "int");
                    guiEst.primas_b = (int)SBT.parseShitData(result["primado_b"],"int");

                    guiEst.setPrimasValue(guiEst.primas_a,guiEst.primas_b);

                    // Only this branch loads XML; the other two fill guiEst straight from the
                    // summary and hide the loading overlay at once, since no data screen follows.
                    if (((int)SBT.parseShitData(result["jugado"],"int") == 1)
                        && ((int)SBT.parseShitData(result["suspendido"],"int") != 1))
                    {
                        partidosim.jugado = true;

                        // The tutorial feeds both XML files from bundled resources synchronously,
                        // so both flags are set before this method returns.
                        if (App.idPartidoToShow == -1258) { //Tutorial
                            TextAsset txt = (TextAsset)Resources.Load("xml/input_tutorial");
                            loadInput(txt.text, true);

                            txt = (TextAsset)Resources.Load("xml/output_tutorial");
                            loadOutput(txt.text, true);
                        }
                        else { 
                            // For id 1234567 the input file is urlData followed by
                            // "001/234/567/input.xml".
                            string urlInput = urlData + urlId + "input.xml";
                            string urlOutput = urlData + urlId + "output.xml";

                            StartCoroutine(getUrlAsynk(urlInput, loadInput));
                            StartCoroutine(getUrlAsynk(urlOutput, loadOutput));
                        }

                        int encurso = (int)SBT.parseShitData(result["encurso"], "int");
                        // An encurso value of 1 marks the match as the current one.
                        GlobalData.isPartidoActual = (encurso == 1 ? true : false);

                        fechaPartido = (string)SBT.parseShitData(result["fecha"], "string");
                        double time = (double)SBT.parseShitData(result["time"], "double");

                        fechaPartido = calcularFechaPartido(fechaPartido, time);

                    }
                    else if ((int)SBT.parseShitData(result["suspendido"], "int") == 1)
                    {
                        // A suspended match also counts as played, and its scores come from
                        // goles_a and goles_b.
                        partidosim.jugado = true;
                        partidosim.suspendido = true;

                        fechaPartido = (string)SBT.parseShitData(result["fecha"], "string");
                        double time = (double)SBT.parseShitData(result["time"], "double");
                        fechaPartido = calcularFechaPartido(fechaPartido, time);


                        guiEst.idPartido = (int)SBT.parseShitData(result["id_partido"], "int");
                        // A missing team shows id 0 and the localized empty-slot text.
                        if (result.ContainsKey("equipo_a"))
                        {
                            Hashtable eqA = (Hashtable)result["equipo_a"];
                            guiEst.idEquipo1 = (int)SBT.parseShitData(eqA["id_equipo"], "int");
                            guiEst.nombreEquipo1 = (string)SBT.parseShitData(eqA["nombre"], "string");
                        }
                        else
                        {
                            guiEst.idEquipo1 = 0;
                            guiEst.nombreEquipo1 = LocaleManager.getLiteral("PLAZA_VACIA");
                        }
                        guiEst.goles1 = (int)SBT.parseShitData(result["goles_a"], "int");
                        if (result.ContainsKey("equipo_b"))
                        {
                            Hashtable eqB = (Hashtable)result["equipo_b"];
                            guiEst.idEquipo2 = (int)SBT.parseShitData(eqB["id_equipo"], "int");
                            guiEst.nombreEquipo2 = (string)SBT.parseShitData(eqB["nombre"], "string");
                        }
                        else
                        {
                            guiEst.idEquipo2 = 0;
                            guiEst.nombreEquipo2 = LocaleManager.getLiteral("PLAZA_VACIA");
                        }
                        guiEst.goles2 = (int)SBT.parseShitData(result["goles_b"], "int");

                        guiEst.showSuspendido();
                        GameObject.Find("GUI_GLOBAL/GUILoading").SetActive(false);
                    }
                    else
                    {
                        fechaPartido = (string)SBT.parseShitData(result["fecha"], "string");
                        double time = (double)SBT.parseShitData(result["time"], "double");

                        fechaPartido = calcularFechaPartido(fechaPartido, time);

                        guiEst.idPartido = (int)SBT.parseShitData(result["id_partido"], "int");
                        if (result.ContainsKey("equipo_a"))
                        {
                            Hashtable eqA = (Hashtable)result["equipo_a"];
                            guiEst.idEquipo1 = (int)SBT.parseShitData(eqA["id_equipo"], "int");
                            guiEst.nombreEquipo1 = (string)SBT.parseShitData(eqA["nombre"], "string");
                        }
                        else
                        {
                            guiEst.idEquipo1 = 0;
                            guiEst.nombreEquipo1 = LocaleManager.getLiteral("PLAZA_VACIA");
                        }
                        // Not played yet, so both scores are 0.
                        guiEst.goles1 = 0;
                        if (result.ContainsKey("equipo_b"))
                        {
                            Hashtable eqB = (Hashtable)result["equipo_b"];
                            guiEst.idEquipo2 = (int)SBT.parseShitData(eqB["id_equipo"], "int");
                            guiEst.nombreEquipo2 = (string)SBT.parseShitData(eqB["nombre"], "string");
                        }
                        else
                        {
                            guiEst.idEquipo2 = 0;
                            guiEst.nombreEquipo2 = LocaleManager.getLiteral("PLAZA_VACIA");
                        }
                        guiEst.goles2 = 0;

                        // The not-played screen appears only when encurso is not "1" and
                        // partido_visible is "1"; every other combination shows the in-progress
                        // screen.
                        if(((string)SBT.parseShitData(result["encurso"], "string") == "1")
                            || ((string)SBT.parseShitData(result["partido_visible"],"string") != "1"))
                        {
                            partidosim.encurso = true;
                            guiEst.showEncurso();
                        }
                        else
                        {
                            guiEst.showNoJugado();
                        }
                        GameObject.Find("GUI_GLOBAL/GUILoading").SetActive(false);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Invoked 0.3 s after the data screen is shown; Find returns null when the overlay is not
    /// found, hence the check.
    /// </summary>
    void endLoad()
    {
        GameObject ps = GameObject.Find("GUI_GLOBAL/GUILoading"); 
		if(ps)     {
			ps.SetActive(false);
		}
    }

    /// <summary>
    /// Every summary failure ends here: log, then return to the intro scene.
    /// </summary>
    void showLoadError()
    {
        Slog.Log("Error al cargar el partido");
        Application.LoadLevel("intro");
    }

    /// <summary>
    /// Turns a match id into three zero-padded three-digit folders, most significant first, each
    /// ending in a slash. For 1234567 the loop collects 567, 234 and 001, and the reverse pass
    /// gives "001/234/567/". Digits above the ninth are dropped, since only three groups are taken.
    /// </summary>
    public string parseUrlFromId(int id)
    {
        List<string> parts = new List<string>();

        string padding = string.Empty;


        //Load last 3
        for (int i = 0; i < 3; i++)
        {
            int part = id % 1000;

            // Pads each group to three digits: 5 becomes 005 and 42 becomes 042.
            if (part < 10)
            {
                padding = "00";
            }
            else if (part < 100)
            {
                padding = "0";
            }
            else
            {
                padding = string.Empty;
            }

            parts.Add(padding + part);

            id = id / 1000;
        }

        //order
        string urlId = string.Empty;
        for (int i = parts.Count - 1; i >= 0; i--)
        {
            // The += also changes the list entry, which does no harm because parts is not used
            // again.
            urlId = urlId + (parts[i] += "/");
        }

        return urlId;
    }

    public override void OnClickListener (string gameobj, string element, int index, int player)
	{
		if(gameobj == "load") {return;}
		
		#region console
		if(element == "awake"){
		}
        else if (element == "btn_home")
        {
            Application.LoadLevel("intro");
        }
        #endregion
    }

	public override void goBack()
	{

	}

	/// <summary>
	/// Shared download coroutine: sends a GET with the connection's headers, logs the outcome, and
	/// on success passes the HTML-decoded body to the callback. On failure the callback still runs
	/// with an empty string and false, so each caller handles both outcomes in one place.
	/// </summary>
	public static IEnumerator getUrlAsynk(string url, UserConnection.GeneralCallback callback)
	{
		WWW www_get = new WWW(url, null, UserConnection.headers);
		yield return www_get;

		string data = string.Empty;
		bool success = www_get.error == null;
        Slog.Log(success + ": " + url);
        if (!success) {
            Slog.Log(www_get.error);
        }
        else {
		    data = UserConnection.DecodeHtmlChars(www_get.text);
        }

        if(callback != null)
        {
		    callback(data, success);
        }
	}

    /// <summary>
    /// Appends the time to the date text: hora is added as seconds to SBT.UnixEpoch, passed through
    /// SBT.transformToNow and formatted as 24-hour HH:mm, so a fecha of "Sabado" becomes "Sabado,
    /// 18:30".
    /// </summary>
    public string calcularFechaPartido(string fecha, double hora) {

        DateTime date = SBT.transformToNow(SBT.UnixEpoch.AddSeconds(hora));
        fecha = fecha + ", " + date.ToString("HH:mm");

        return fecha;
    }
}
