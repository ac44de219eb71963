/*
 * Drives one city building in the scene: loadData copies a server JSON record into fields and
 * employees, updateDisplay picks the texture and the status balloon, and Update checks once per
 * second whether a construction timer has expired. When it has, Update asks the server to finish
 * the build, frees the builder slot and plays the dust effect; constructionEndCallback then stores
 * the new level and prices. fireAction maps an employee's numbered button to a store purchase or a
 * web page, and cobrarDinero collects the building's money. Start must find the coins, dust and
 * globo children before any display method runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class Edifici : MonoBehaviour {

	public const int MAX_LEVEL = 5;
	/// <summary>
	/// Cached result of isEnConstruccion; Update reads this value instead of recomputing it, so it
	/// changes only when isEnConstruccion runs (for instance from updateDisplay) or when Update
	/// clears it.
	/// </summary>
	private bool enConstruccion = false;
	private DateTime timeConstruccion;
	/// <summary>
	/// Level time of the last one-second tick in Update.
	/// </summary>
	private float updateSecondFrames = 0;
	private int nivelconstruyendo;
	//propietats 'server'
	public string imatge_base;
	public string imatge_construction;
	public string imatge_gui;
	public int id_equipo; // : 2,
	public int nivel; // : 1,
	/// <summary>
	/// Unix time in seconds when the build ends; 0 means no build is in progress.
	/// </summary>
	public double fin_construccion; //: 1320157020, //timestamp
	public double dinero; //: 0,
	public int constructor; //: 0,
	public string nombre; //: "Cantina",
	public string tipo; //: "cantina",
	public double precio_next; //: 0,
	public double tiempo_next; //: 0,
	public double num_empleados; //: 0,
	public double total_construccion; //: 0,
	public double time; //: 0
	public double build_total;
	public int balones_agilizar;

	public Empleat empleado1;
	public Empleat empleado2;

	public string[] botones1; //: ["BALONES","EXTRAS","DESPEDIR"],
	public string[] nombres1;
	public string[] iconos1;
	public string[] botones2; //: ["BALONES","EXTRAS","DESPEDIR"],
	public string[] nombres2;
	public string[] iconos2;

	//propietats 'app'
	public GameObject coins;
	public GameObject dust;
	public GameObject globoObj;
	public GloboHome globo;
	Color unclickableColor = new Color(0, 0, 0, 0.2f);

    void Start() {
		if (imatge_gui == null || imatge_gui == string.Empty)
		{
			if (imatge_base != null && imatge_base != string.Empty)
			{
				// Drops the first three characters of imatge_base, so a non-empty imatge_base
				// shorter than three characters throws here.
				imatge_gui = imatge_base.Substring(3);
			}
		}

        // Each child must exist under these exact names, otherwise .gameObject on a null transform
        // throws and the later display code has nothing to show.
        coins = transform.FindChild("coins").gameObject;
        dust = transform.FindChild ("dust").gameObject;
        globoObj = transform.FindChild ("globo").gameObject;
        globo = globoObj.GetComponent<GloboHome>();
    }

	public void loadData(Hashtable valores){
		// parse direct data
            id_equipo = (int)SBT.parseShitData(valores["id_equipo"], "int");
            nivel = (int)SBT.parseShitData(valores["nivel"], "int");
            dinero = (double)SBT.parseShitData(valores["dinero"], "double");
            constructor = (int)SBT.parseShitData(valores["constructor"], "int");
            nombre = (string)SBT.parseShitData(valores["nombre"], "string");
            tipo = (string)SBT.parseShitData(valores["tipo"], "string");
            precio_next = (double)SBT.parseShitData(valores["precio_next"], "double");
            tiempo_next = (double)SBT.parseShitData(valores["tiempo_next"], "double");
            num_empleados = (double)SBT.parseShitData(valores["num_empleados"], "double");
            total_construccion = (double)SBT.parseShitData(valores["total_construccion"], "double");
            time = (double)SBT.parseShitData(valores["time"], "double");
            // Reset before the try so a missing or unparsable end time leaves 0, which
            // isEnConstruccion reads as not building.
            fin_construccion = 0;
            try
            {
                fin_construccion = (double)SBT.parseShitData(valores["fin_construccion"], "double");
            }
            catch (Exception e)
            {
                Slog.Log(e.StackTrace);
            }
            
            // parse employees data
            empleado1 = new Empleat((Hashtable)valores["empleado1"]);
            empleado2 = new Empleat((Hashtable)valores["empleado2"]);
            
            // parse action buttons data
            ArrayList botonesH = (ArrayList)valores["botones"];
            // Each of botones, nombres and iconos holds two arrays, one per employee, and
            // fireAction reads botones and nombres at the same index, so their orders must match.
            ArrayList botones1H = (ArrayList)botonesH[0];
            ArrayList botones2H = (ArrayList)botonesH[1];
            botones1 = new string[botones1H.Count];
            botones2 = new string[botones2H.Count];
            for (int i = 0; i < botones1H.Count; ++i) {
                botones1[i] = UserConnection.DecodeHtmlChars((string)botones1H[i]);
            }
            for (int i = 0; i < botones2H.Count; ++i) {
                botones2[i] = UserConnection.DecodeHtmlChars((string)botones2H[i]);
            }

            // parse action link names data
            ArrayList nombresH = (ArrayList)valores["nombres"];
            ArrayList nombres1H = (ArrayList)nombresH[0];
            ArrayList nombres2H = (ArrayList)nombresH[1];
            nombres1 = new string[nombres1H.Count];
            nombres2 = new string[nombres2H.Count];
            for (int i = 0; i < nombres1H.Count; ++i)
            {
                nombres1[i] = UserConnection.DecodeHtmlChars((string)nombres1H[i]);
            }
            for (int i = 0; i < nombres2H.Count; ++i) {
                nombres2[i] = UserConnection.DecodeHtmlChars((string)nombres2H[i]);
            }
            
            // parse action images data
            ArrayList iconosH = (ArrayList)valores["iconos"];
            ArrayList iconos1H = (ArrayList)iconosH[0];
            ArrayList iconos2H = (ArrayList)iconosH[1];
            iconos1 = new string[iconos1H.Count];
            iconos2 = new string[iconos2H.Count];
            for (int i = 0; i < iconos1H.Count; ++i) {
                iconos1[i] = (string)iconos1H[i];
            }
            for (int i = 0; i < iconos2H.Count; ++i) {
                iconos2[i] = (string)iconos2H[i];
            }

            //It is actually a double
            if (valores.ContainsKey("build_total")) {
                build_total = (double)valores["build_total"];
            }

        // update display
        updateDisplay();
	}

    void Update()
    {
        // Runs the block at most once per second of level time, e.g. ticks at 10.0 s and again
        // only once the level time exceeds 11.0 s.
        if (UnityEngine.Time.timeSinceLevelLoad > updateSecondFrames + 1)
        {
            if (enConstruccion)
            {
                if (fin_construccion>0)
                {
                    // Example: 1320157020 seconds after the Unix epoch gives the end moment
                    // compared with the game clock below.
                    timeConstruccion = SBT.UnixEpoch.AddSeconds(fin_construccion);
                }
                else
                {
                    // A fixed past date: if the flag is set but no end time is known, the
                    // comparison below treats the build as already finished.
                    timeConstruccion = DateTime.Parse("2009-06-01");
                }

                // finalizandoEnServidor stops a second finish request while one is pending;
                // constructionEndCallback clears it.
                if (timeConstruccion < App.sbt.getTimeNow() && !finalizandoEnServidor)
                {
                    Slog.Log("FINALIZANDO CONSTRUCCION");
                    App.connection.getUrl(UserConnection.StrikerUrl + "home_acciones.php?acc=terminar&t=" + tipo, new UserConnection.GeneralCallback(constructionEndCallback));
                    finalizandoEnServidor = true;
					// Keeps the index in range for the array below, e.g. a constructor of 0
					// becomes 1 and frees slot index 0.
					constructor = Mathf.Clamp(constructor, 1, App.sbt.constructores.Length);
					App.sbt.constructores[(constructor) - 1].limpiar();

                    mostrarPolvo();
                    // Local state is cleared at once, before the server answers, so Update will
                    // not send the finish request again even if it fails.
                    enConstruccion = false;
                    fin_construccion = 0;
                    if(tipo == "campo")
                    {
                        App.city.acabarObras();
                    }
                    App.updateDisplayAll();
                }

                // Remaining seconds are taken from timeConstruccion and turn negative once the end
                // time has passed.
                globo.timeText.text = App.formatTime(getConstructionTimeleft());
            }
            else
            {
                timeConstruccion = DateTime.Parse("2009-06-01");
            }
            // Recorded even when nothing was due, so the next check waits another full second.
            updateSecondFrames = UnityEngine.Time.timeSinceLevelLoad;
        }
    }

	/// <summary>
	/// Chooses what the building shows, in priority order: locked level-0 buildings are greyed out
	/// with no balloon, then pending money, then an active build, then employee warnings, else the
	/// balloon hides when money is exactly 0.
	/// </summary>
	public void updateDisplay(){
        
        // show or hide building
        // update edifices
        if (tipo != "campo") {
            // Texture path is "ciutat/" + imatge_base + "0" + nivel, e.g. level 3 loads
            // imatge_base + "03"; the campo building keeps its own look.
            GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("ciutat/" + imatge_base + "0" + nivel);
            GetComponent<Renderer>().material.color = Color.white;
        }


        if(nivel == 0 && App.sbt.requisitos != null && App.sbt.requisitos[tipo] == false && !isEnConstruccion() && tipo != "campo")
        {
            globoObj.SetActive(false);
            GetComponent<Renderer>().material.color = unclickableColor;
        }
        else if (nivel == 0 && App.sbt.requisitos != null && App.sbt.requisitos[tipo] == true && !isEnConstruccion() && tipo != "campo")
        {
            globoObj.SetActive(true);
        }
        else {
            // Sum of warnings across both employees, each skipped when null or without a warnings
            // array.
            int numAvisos = 0;
            if (empleado1 != null && empleado1.avisos != null) numAvisos += empleado1.avisos.Length;
            if (empleado2 != null && empleado2.avisos != null) numAvisos += empleado2.avisos.Length;

            if (dinero > 0)
            {
                globo.setMissatges("-");
                globo.hideConstruction();
                globo.showMoney();
                globoObj.SetActive(true);
                
            }
            else if (isEnConstruccion())
            {
                if(tipo != "campo") {
                    // Level suffix "00" is the under-construction texture; campo instead switches
                    // the city's works display on.
                    GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("ciutat/" + imatge_base + "00");
                } else {
                    App.city.activateObras();
                }
                
                globo.setMissatges("-");
                globo.showConstruction();
                globoObj.SetActive(true);
            } else {
                if(tipo == "campo") {
                    App.city.acabarObras();
                }
                globo.hideConstruction();
                if (numAvisos > 0)
                {
                    globo.setMissatges(numAvisos.ToString());
                    globoObj.SetActive(true);
                }
                else {
                    globo.setMissatges("-");                    
                    
                    // Reached only with dinero <= 0, so a negative amount leaves the balloon's
                    // active state as it was.
                    if (dinero == 0)
                        globoObj.SetActive(false);
                }
            }
        }

        // Called after each refresh so the camera can update its on-screen alert.
        App.myCamera.decideScreenAlertHelper();
	}

    /**
     * Construction end callback
     */
    private void constructionEndCallback(string data, Boolean success) {
        // Cleared first, whatever the outcome, so the flag never stays stuck on a failed request.
        finalizandoEnServidor = false;
        if (success) {
			                
            try {
                Hashtable ht = (Hashtable)MiniJSON.jsonDecode(data);
                double error = (double)ht["error"];
                // Fields change only when the server reports error 0; campo never takes values
                // from this reply.
                if (tipo != "campo" && error == 0) {
                    build_total = (double)ht["build_total"];
                    precio_next = (double)ht["precio_next"];
                    tiempo_next = (double)ht["tiempo_next"];

                    // Parsed through ToString so the level is read whether the JSON holds it as a
                    // number or as text.
                    nivel = int.Parse(ht["nivel"].ToString());

                }
            }
            catch (Exception e) {
                Slog.Log("constructionEndCallback: Parse error: " + e.StackTrace);
            }
		}
        // Runs on failure as well, so the display reflects the already-cleared local construction
        // state.
        updateDisplay();
    }

    private bool finalizandoEnServidor = false;

	public bool isEnConstruccion(){
        // Has a side effect: refreshes the cached flag that Update relies on.
        enConstruccion = (fin_construccion>0);

		return enConstruccion;
	}

    /// <summary>
    /// numEmp 2 selects employee 2 and any other value employee 1; numAction is 1-based, so action
    /// 1 reads index 0 of the button and name arrays.
    /// </summary>
    public void fireAction(int numEmp, int numAction) {
        Empleat emp;
        string[] botones;
        if (numEmp == 2) {
            emp = empleado2;
            botones = botones2;
        }
        else {
            emp = empleado1;
            botones = botones1;
        }
        
        if (emp == null) { //employee is null, in that case we must go to the TIENDA_DE page.
            App.web.showScreen(UserConnection.StrikerUrl + "empleados.php?abrir_extra=" + emp.tipo); //abro la netre.
        }
        else if (emp.id_empleado < 1) { //the employee is vacant so we must go to the TIENDA_DE page.
            App.web.showScreen(UserConnection.StrikerUrl + "empleados.php?abrir_extra=" + emp.tipo); //abro la netre.
        }
        else if (numAction <= botones.Length && botones[numAction-1] != null) 
        {
			string[] nombres;
			if (numEmp == 2) nombres = nombres2;
			else nombres = nombres1;

			// A "BALONES" button whose name is a known store product spends through the store; any
			// other button opens its value as a page under StrikerUrl and is tracked with the
			// building name.
			if (botones [numAction-1] == "BALONES" && Store.productos.ContainsKey (nombres [numAction-1]))
			{
				//Botón de aceleración.
				App.store.gastaOros(nombres [numAction-1], string.Empty, 0, string.Empty, 0, null);
			}
			else
			{
				//Botón genérico.
				App.web.showScreen(UserConnection.StrikerUrl + botones[numAction-1]);
                Tracker.trackCity(nombre, nombres[numAction-1], 1L);
			}
        }
        else { // invalid button index
        }
    }

    /// <summary>
    /// Collects on the client side right away: plays the coin animation, sends the request without
    /// a callback and zeroes dinero before the server replies.
    /// </summary>
    public void cobrarDinero() {
        coins.SetActive(true);
        coins.GetComponent<Animator>().SetTrigger("cobrar");
        App.sound.playSound("money");
        // Invoked by name, so hideCoins must keep this exact name.
        Invoke("hideCoins", 1.2f);
        App.connection.getUrl(UserConnection.StrikerUrl +
                                "home_acciones.php?acc=cobrar&t=" + tipo, null);
        dinero = 0;
        updateDisplay();
    }
    
    void hideCoins() {
        coins.SetActive(false);
    }

    /// <summary>
    /// Dust timeline, all invoked by name: emission starts now, updateDisplay runs at 1.3 s,
    /// emission stops at 2.6 s and the object is hidden 2 s later, at 4.6 s.
    /// </summary>
    public void mostrarPolvo() {
        App.sound.playSound("build");
        dust.SetActive(true);
        dust.GetComponent<ParticleEmitter>().emit = true;
        Invoke("hideDust", 2.6f);
        Invoke("updateDisplay", 1.3f);
    }
    
    void hideDust() {
        dust.GetComponent<ParticleEmitter>().emit = false;
        Invoke("desactiveDust", 2f);
    }
    
    void desactiveDust() {
        dust.SetActive(false);
    }

    /// <summary>
    /// Negative once the end time has passed; whole seconds only.
    /// </summary>
    public int getConstructionTimeleft() {
        return (int)(timeConstruccion - App.sbt.getTimeNow()).TotalSeconds;
    }
}
