/*
 * Runs a scripted tutorial as a step machine: each call to setNextPaso increments pasoActual and
 * sets up that step's GUI panel, speech-bubble text, character picture, camera target, highlighted
 * building and pointer animations. Update reveals the bubble text a few characters at a time, and
 * finalizarTexto ends the reveal and shows or hides the "next" arrow. Calling setNextPaso while
 * text is still revealing completes the text instead of advancing. setPasoGUI must run before any
 * step touches guiActual, which is why step 1 calls it first. The object survives scene loads so
 * it can load the simulation scene and continue, and at the last step it stores a finished flag
 * and loads the intro scene.
 */
using UnityEngine;

public class MainTutorial : Main
{

    /// <summary>
    /// Panels selected by setPasoGUI; the steps use indices 0 to 11, so at least 12 entries are
    /// needed.
    /// </summary>
    public BravinexGUI[] guiPaso;
    public BravinexGUI loading;

    /// <summary>
    /// Locale keys read by setPasoBocadillo through LocaleManager.getLiteral; steps pass indices up
    /// to 31, so the array needs at least 32 entries, and the empty default would throw on step 1.
    /// </summary>
    public string[] clavePaso = new string[0];
    /// <summary>
    /// Textures chosen by setPasoVicky; steps pass indices up to 14.
    /// </summary>
    public Texture2D[] vickies;
    
    /// <summary>
    /// Starts at 0, so the setNextPaso call in Start moves it to step 1; steps above 34 match no
    /// branch and do nothing.
    /// </summary>
    public int pasoActual = 0;

    /// <summary>
    /// Non-empty only while a reveal is running; setNextPaso and Update both use it as the "text in
    /// progress" flag.
    /// </summary>
    private string textoMostrando = string.Empty;
    private int charCount = 0;
    /// <summary>
    /// Time.timeSinceLevelLoad of the last reveal tick; reset to 0 so the next text starts
    /// revealing on the first frame.
    /// </summary>
    private float timeCount = 0;
    /// <summary>
    /// When true, the next finalizarTexto hides the "next" arrow instead of animating it; it is
    /// cleared there, so it affects only the current step's text.
    /// </summary>
    private bool sinFlechita = false;

    /// <summary>
    /// Stays null until step 1 calls setPasoGUI, so FindElement calls before that would throw.
    /// </summary>
    private BravinexGUI guiActual = null;

    /// <summary>
    /// Its gui is rebound to each new panel in setPasoGUI when that panel has a "next" element.
    /// </summary>
    public BravinexGUIAnimation anim_flecha;
    public BravinexGUIAnimation anim_hide_flecha;
    public BravinexGUIAnimation anim_pointer_alineacion;
    public BravinexGUIAnimation anim_pointer_infiltrar;
    /// <summary>
    /// Steps 11, 17, 25 and 27 point its gui at the current panel before playing; step 7 plays it
    /// on whatever panel it was last bound to.
    /// </summary>
    public BravinexGUIAnimation anim_cobro_oros;
    public BravinexGUIAnimation anim_hospital_home;
    public BravinexGUIAnimation anim_pointer_taquilla;
    public BravinexGUIAnimation anim_pointer_taquilla2;
    public BravinexGUIAnimation anim_pointer_taquilla3;
    public BravinexGUIAnimation anim_pointer_catering1;
    public BravinexGUIAnimation anim_pointer_catering2;
    public BravinexGUIAnimation anim_pointer_catering3;
    public BravinexGUIAnimation anim_pointer_store;

    /// <summary>
    /// Keeps this tutorial alive across Application.LoadLevel, so steps 31 and later still run
    /// after step 30 loads the simulacion scene; step 34 destroys it explicitly.
    /// </summary>
    public override void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public override void Start()
    {
        cameraControl.Setup();
        setNextPaso();
    }

    public override void Update()
    {
        // Each tick, at least 0.05 s after the previous one, adds 3 characters: a 10-character
        // text shows 3, 6, 9, then 10, and at that point finalizarTexto runs.
        if (!string.IsNullOrEmpty(textoMostrando) && timeCount + 0.05f < Time.timeSinceLevelLoad)
        {
            charCount += 3;
            // Clamps so Substring never reads past the end of the text.
            charCount = Mathf.Min(charCount, textoMostrando.Length);
            timeCount = Time.timeSinceLevelLoad;
            guiActual.FindElement("bocadillo").setFullText(textoMostrando.Substring(0, charCount));
            
            if (charCount >= textoMostrando.Length)
            {
                finalizarTexto();
            }
        }
    }

    /// <summary>
    /// Shows the whole text and clears textoMostrando, which ends the reveal in Update and lets the
    /// next setNextPaso advance.
    /// </summary>
    public void finalizarTexto()
    {
        guiActual.FindElement("bocadillo").setFullText(textoMostrando);
        textoMostrando = string.Empty;
        timeCount = 0;
        
        // Only panels that contain a "next" element get the arrow handling.
        if (guiActual.FindElement("next") != null)
        {
            if (sinFlechita)
            {
                guiActual.FindElement("next").visible = false;
                anim_flecha.Stop();
            }
            else
            {
                anim_flecha.PlayAnimation();
            }
        }
        sinFlechita = false;
    }

    /// <summary>
    /// Hides the arrow of the outgoing step; it does nothing before any panel is set.
    /// </summary>
    private void stopFlecha()
    {
        if (guiActual != null)
        {
            if (guiActual.FindElement("next") != null)
            {
                anim_flecha.Stop();
                guiActual.FindElement("next").visible = false;
            }
        }
    }

    /// <summary>
    /// Advances the tutorial by one step. A call during a reveal only completes the text, so the
    /// player needs two calls to skip ahead.
    /// </summary>
    public void setNextPaso()
    {
        if (textoMostrando != string.Empty)
        {
            finalizarTexto();
            return;
        }
        
        // The arrow is hidden before the step number changes, while guiActual is still the old
        // panel.
        stopFlecha();
        pasoActual++;
        
        if (pasoActual == 1) // Al club
        {
            setPasoGUI(0);
            setPasoBocadillo(0);
        }
        else if (pasoActual == 2) // briefing y ayuda ataque
        {
            // Reuses the panel from step 1 and only changes the text.
            setPasoBocadillo(1);
        }
        else if (pasoActual == 3) // Enseño el entreno
        {
            setPasoVicky(10);
            setPasoBocadillo(2);
            // The camera is sent toward x 300, and paso3Delayed blocks camera movement one second
            // later.
            cameraControl.cameraDest.x = 300;
            // showBuilding also sets sinFlechita, so this step's text ends without the arrow.
            showBuilding("zona_entreno_high");            
            Invoke("paso3Delayed", 1.0f);
        }
        else if (pasoActual == 4)
        {
            hideBuilding("zona_entreno_high");
            setPasoGUI(1);
            setPasoBocadillo(3);
        }
        else if (pasoActual == 5)
        {            
            setPasoVicky(5);
            setPasoBocadillo(4);
            guiActual.FindElement("bg2").visible = true;
            BravinexGUI.GUIObject pos = guiActual.FindElement("scroll");
            // Lerp with t 1 returns the target, so the scroll jumps straight to 548 rather than
            // easing there.
            pos.scrollPositionY.y = Mathf.Lerp(pos.scrollPositionY.y, 548, 1.0f);
        }
        else if (pasoActual == 6)
        {            
            setPasoBocadillo(5);
            guiActual.FindElement("fila1").visible = false;
            guiActual.FindElement("reclamo2").visible = true;
            anim_pointer_alineacion.PlayAnimation();
            guiActual.FindElement("boton_oros2").enabled = false;
            guiActual.FindElement("texto_oros2").enabled = false;
            // The player is pointed at "reclamo2", so no next arrow is shown.
            sinFlechita = true;
        }
        else if (pasoActual == 7)
        {
            setPasoBocadillo(6);            
            setPasoVicky(12);
            anim_pointer_alineacion.Stop();
            guiActual.FindElement("fila1").visible = false;
            guiActual.FindElement("fila2").visible = false;
            guiActual.FindElement("reclamo2").visible = false;
            guiActual.FindElement("fila3").visible = true;
            guiActual.FindElement("boton_oros").visible = false;
            guiActual.FindElement("texto_oros").visible = false;

            // cobro balas
            string sBalls = guiHeader.FindElement("text_balls").text;
            // The deduction only edits the header text: "100" becomes "75". int.Parse throws if
            // the text is not a plain integer.
            int nBalls = int.Parse(sBalls) - 25;
            guiHeader.FindElement("text_balls").setFullText(string.Empty + nBalls);
            
            anim_cobro_oros.PlayAnimation();
        }
        else if (pasoActual == 8)
        {
            // Movement is unblocked so the camera can travel to x -300; paso8Delayed blocks it
            // again after one second.
            cameraControl.blockedMovement = false;
            setPasoBocadillo(7);
            setPasoGUI(2);
            cameraControl.cameraDest.x = -300;
            Invoke("paso8Delayed", 1.0f);
            showBuilding("zona_hospital_high");            
        }
        else if (pasoActual == 9)
        {
            setPasoGUI(3);
            setPasoBocadillo(8);
            hideBuilding("zona_hospital_high");            
        }
        else if (pasoActual == 10)
        {
            setPasoBocadillo(9);
            setPasoVicky(5);
            guiActual.FindElement("reclamo3").visible = true;
            anim_pointer_infiltrar.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 11)
        {
            setPasoBocadillo(10);
            setPasoVicky(4);
            anim_pointer_infiltrar.Stop();
            
            // cobro oros
            string sOros = guiHeader.FindElement("text_balls").text;
            // Same header counter, this time reduced by 75.
            int nOros = int.Parse(sOros) - 75;
            guiHeader.FindElement("text_balls").setFullText(string.Empty+nOros);

            // Rebinds the coin animation to the current panel before playing it.
            anim_cobro_oros.gui = guiActual;
            anim_cobro_oros.PlayAnimation();

            guiActual.FindElement("reclamo3").visible = false;
            guiActual.FindElement("boton_oros").visible = false;
            guiActual.FindElement("texto_oros").visible = false;

            // enfoques para curar
            guiActual.FindElement("bg2").visible = true;
            guiActual.FindElement("upper_player2").visible = true;
            guiActual.FindElement("texto_cama3").visible = true;
            guiActual.FindElement("reclamo4").visible = true;

            anim_hospital_home.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 12)
        {
            // Clears the hospital highlights from step 11 before switching to panel 4.
            anim_hospital_home.Stop();
            guiActual.FindElement("bg2").visible = false;
            guiActual.FindElement("upper_player2").visible = false;
            guiActual.FindElement("texto_cama3").visible = false;
            guiActual.FindElement("reclamo4").visible = false;
            setPasoBocadillo(11);
            setPasoGUI(4);
        }
        else if (pasoActual == 13)
        {
            setPasoVicky(10);
            setPasoBocadillo(12);
            showBuilding("zona_estadi_high");
            // Unblocks the camera for the move to x 0; no delayed re-block is scheduled here.
            cameraControl.blockedMovement = false;
            cameraControl.cameraDest.x = 0;
        }
        else if (pasoActual == 14)
        {
            setPasoBocadillo(13);
            setPasoGUI(5);
            hideBuilding("zona_estadi_high");
            anim_pointer_taquilla.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 15)
        {
            setPasoBocadillo(14);
            // Locks the first price button while the price hint is shown.
            guiActual.FindElement("boton_precio1").enabled = false;
            guiActual.FindElement("reclamo4").visible = false;
            guiActual.FindElement("bg_precios").visible = true;
            guiActual.FindElement("precios_hint").visible = true;
            guiActual.FindElement("reclamo5").visible = true;
            anim_pointer_taquilla.Stop();
            anim_pointer_taquilla2.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 16)
        {
            setPasoBocadillo(15);
            setPasoVicky(10);
            guiActual.FindElement("bg_precios").visible = false;
            guiActual.FindElement("precios_hint").visible = false;
            guiActual.FindElement("reclamo5").visible = false;
            // The first price button now displays the value taught in the previous step.
            guiActual.FindElement("boton_precio1").setFullText("$20");
            guiActual.FindElement("reclamo6").visible = true;
            guiActual.FindElement("boton_oros").enabled = true;
            guiActual.FindElement("texto_oros").enabled = true;
            anim_pointer_taquilla2.Stop();
            anim_pointer_taquilla3.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 17)
        {
            setPasoVicky(7);
            setPasoBocadillo(16);

            anim_pointer_taquilla3.Stop();
            guiActual.FindElement("boton_oros").enabled = false;
            guiActual.FindElement("texto_oros").enabled = false;
            guiActual.FindElement("reclamo6").visible = false;
            // Re-enables all four price buttons after the hint and fills in the remaining three
            // labels.
            guiActual.FindElement("boton_precio1").enabled = true;
            guiActual.FindElement("boton_precio2").enabled = true;
            guiActual.FindElement("boton_precio3").enabled = true;
            guiActual.FindElement("boton_precio4").enabled = true;
            guiActual.FindElement("boton_precio2").setFullText("$34");
            guiActual.FindElement("boton_precio3").setFullText("$62");
            guiActual.FindElement("boton_precio4").setFullText("$106");

            // cobro oros
            string sOros = guiHeader.FindElement("text_balls").text;
            // Reduces the header counter by 25 again.
            int nOros = int.Parse(sOros) - 25;
            guiHeader.FindElement("text_balls").setFullText(string.Empty + nOros);
            anim_cobro_oros.gui = guiActual;
            anim_cobro_oros.PlayAnimation();
        }
        else if (pasoActual == 18)
        {
            setPasoGUI(6);
            setPasoBocadillo(17);
        }
        else if (pasoActual == 19)
        {
            setPasoBocadillo(18);
            setPasoVicky(1);
            showBuilding("zona_restaurant_high");
            // Unblocks the camera to reach the restaurant at x -300; it is not blocked again
            // afterwards.
            cameraControl.blockedMovement = false;
            cameraControl.cameraDest.x = -300;
        }
        else if (pasoActual == 20)
        {
            hideBuilding("zona_restaurant_high");
            setPasoBocadillo(19);
            setPasoGUI(7);
        }
        else if (pasoActual == 21)
        {
            setPasoBocadillo(20);
            guiActual.FindElement("bg2").visible = true;
            guiActual.FindElement("bg1").visible = true;            
            BravinexGUI.GUIObject pos = guiActual.FindElement("scroll");
            // Jumps the scroll to 465, for the same reason as in step 5.
            pos.scrollPositionY.y = Mathf.Lerp(pos.scrollPositionY.y, 465, 1.0f);
            guiActual.FindElement("reclamo7").visible = true;
            anim_pointer_catering1.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 22)
        {
            setPasoVicky(2);
            setPasoBocadillo(21);
            guiActual.FindElement("boton_oros").enabled = false;
            guiActual.FindElement("texto_oros").enabled = false;
            guiActual.FindElement("reclamo7").visible = false;
            anim_pointer_catering1.Stop();
            guiActual.FindElement("reclamo8").visible = true;
            anim_pointer_catering2.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 23)
        {
            anim_pointer_catering2.Stop();
            guiActual.FindElement("reclamo8").visible = false;
            setPasoBocadillo(22);
            setPasoGUI(8);
        }
        else if (pasoActual == 24)
        {
            setPasoBocadillo(23);
            setPasoVicky(3);
            guiActual.FindElement("bg2").visible = true;
            guiActual.FindElement("bg3").visible = true; 
            guiActual.FindElement("reclamo9").visible = true;
            anim_pointer_store.PlayAnimation();
            sinFlechita = true;
        }
        else if (pasoActual == 25)
        {
            setPasoBocadillo(24);
            setPasoVicky(12);
            anim_pointer_store.Stop();
            guiActual.FindElement("reclamo9").visible = false;
            guiActual.FindElement("bg2").visible = false;
            guiActual.FindElement("bg3").visible = false;

            // cobro oros
            string sOros = guiHeader.FindElement("text_balls").text;
            // This step adds 225 to the header counter instead of deducting.
            int nOros = int.Parse(sOros) + 225;
            guiHeader.FindElement("text_balls").setFullText(string.Empty+nOros);
            anim_cobro_oros.gui = guiActual;
            anim_cobro_oros.PlayAnimation();
        }
        else if (pasoActual == 26)
        {
            setPasoBocadillo(25);
            setPasoGUI(9);

            BravinexGUI.GUIObject pos = guiActual.FindElement("scroll");
            // Jumps the scroll to 600 and points again at "reclamo7" using the first catering
            // pointer.
            pos.scrollPositionY.y = Mathf.Lerp(pos.scrollPositionY.y, 600, 1.0f);

            guiActual.FindElement("boton_oros").enabled = true;
            guiActual.FindElement("texto_oros").enabled = true;
            guiActual.FindElement("reclamo8").visible = false;
            guiActual.FindElement("reclamo7").visible = true;
            anim_pointer_catering1.PlayAnimation();
            sinFlechita = true;
            

        } else if (pasoActual == 27)
        {
            setPasoBocadillo(26);            
            setPasoVicky(12);

            // cobro oros
            string sOros = guiHeader.FindElement("text_balls").text;
            // Reduces the header counter by 100.
            int nOros = int.Parse(sOros) - 100;
            guiHeader.FindElement("text_balls").setFullText(string.Empty + nOros);
            anim_cobro_oros.gui = guiActual;
            anim_cobro_oros.PlayAnimation();

            BravinexGUI.GUIObject pos = guiActual.FindElement("scroll");
            // Jumps the scroll back to the top.
            pos.scrollPositionY.y = Mathf.Lerp(pos.scrollPositionY.y, 0, 1.0f);
            anim_pointer_catering1.Stop();
            guiActual.FindElement("reclamo7").visible = false;
            guiActual.FindElement("reclamo10").visible = true;
            anim_pointer_catering3.PlayAnimation();
            guiActual.FindElement("boton_oros").enabled = false;
            guiActual.FindElement("texto_oros").enabled = false;
            guiActual.FindElement("bg2").visible = false;
            guiActual.FindElement("bg3").visible = true;
            guiActual.FindElement("bg4").visible = true;
            sinFlechita = true;
        }
        else if (pasoActual == 28)
        {
            setPasoBocadillo(27);
            setPasoVicky(11);
            guiActual.FindElement("fila1").visible = true;
            guiActual.FindElement("texto_cola3").visible = true;
            guiActual.FindElement("texto_cola4").visible = true;
            guiActual.FindElement("bg3").visible = false;
            guiActual.FindElement("bg4").visible = false;
            BravinexGUI.GUIObject pos = guiActual.FindElement("scroll");
            // Jumps the scroll to 350 after the catering pointer sequence ends.
            pos.scrollPositionY.y = Mathf.Lerp(pos.scrollPositionY.y, 350, 1.0f);
            anim_pointer_catering3.Stop();
            guiActual.FindElement("reclamo10").visible = false;
        }
        else if (pasoActual == 29)
        {
            setPasoGUI(10);
            setPasoBocadillo(28);
            setPasoVicky(13);
            showBuilding("zona_estadi_high");
            cameraControl.blockedMovement = false;
            cameraControl.cameraDest.x = 0;
            sinFlechita = true;
        }
        else if (pasoActual == 30)
        {
            // Shows the loading panel, then loadSimulacion switches scenes after half a second.
            loading.gameObject.SetActive(true);
            Invoke("loadSimulacion", 0.5f);
        }
        else if (pasoActual == 31)
        {
            // Runs after the simulacion scene has loaded; this object persists because of Awake.
            playSimulacion();
        }
        else if (pasoActual == 32)
        {
            setPasoBocadillo(30);
            setPasoVicky(14);
            // playSimulacion hid the panel, so it is shown again here for the closing text.
            guiActual.gameObject.SetActive(true);
        }
        else if (pasoActual == 33)
        {
            setPasoGUI(11);
            setPasoBocadillo(31);
        }
        else if (pasoActual == 34)
        {
            // Saves the finished flag both in encrypted prefs and in App, then removes the
            // persistent tutorial object before loading the intro scene.
            PlayerPrefsEncrypted.SetBool("tutorialFakefinished", true);
            App.tutorialFakefinished = true;
            DestroyImmediate(this.gameObject);
            Application.LoadLevel("intro");
        }
    }

    /// <summary>
    /// Resets the reveal to zero characters; the text starts appearing on the next Update tick.
    /// </summary>
    public void setPasoBocadillo(int index)
    {
        charCount = 0;
        textoMostrando = LocaleManager.getLiteral(clavePaso[index]);
    }

    /// <summary>
    /// Deactivates the previous panel, activates the new one, hides its arrow and rebinds both
    /// arrow animations to it.
    /// </summary>
    public void setPasoGUI(int index)
    {
        if (guiActual != null)
        {
            guiActual.gameObject.SetActive(false);
        }

        guiActual = guiPaso[index];
        guiActual.gameObject.SetActive(true);

        BravinexGUI.GUIObject flecha = guiActual.FindElement("next");
        if (flecha != null)
        {
            flecha.visible = false;
            anim_flecha.gui = guiActual;
            anim_hide_flecha.gui = guiActual;
        }
    }

    /// <summary>
    /// Sets the element's scale factors as its size over the texture size: an element 200 wide with
    /// a 400-wide texture gets 0.5.
    /// </summary>
    public void setPasoVicky(int index)
    {
        BravinexGUI.GUIObject vicky = guiActual.FindElement("vicky");
        vicky.percentWidth = (float)vicky.width / (float)vickies[index].width;
        vicky.percentHeight = (float)vicky.height / (float)vickies[index].height;
        vicky.setTexture(vickies[index]);
    }

    /// <summary>
    /// Brings the named building forward to z -60 and turns on its "flecha" child. A name that is
    /// not found leaves the scene unchanged.
    /// </summary>
    public void showBuilding(string name)
    {
        GameObject building = GameObject.Find(name);
        if (building != null)
        {
            Vector3 pos = building.transform.position;
            pos.z = -60;
            building.transform.position = pos;
            building.transform.FindChild("flecha").gameObject.SetActive(true);
            sinFlechita = true;
        }
    }

    /// <summary>
    /// Returns the building to z 0 and turns its arrow child off, undoing showBuilding.
    /// </summary>
    public void hideBuilding(string name)
    {
        GameObject building = GameObject.Find(name);
        if (building != null)
        {
            Vector3 pos = building.transform.position;
            pos.z = 0;
            building.transform.position = pos;
            building.transform.FindChild("flecha").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called through Invoke one second after step 3 so the camera can move before it is locked.
    /// </summary>
    public void paso3Delayed()
    {
        cameraControl.blockedMovement = true;
    }

    /// <summary>
    /// Same delayed lock for step 8.
    /// </summary>
    public void paso8Delayed()
    {
        cameraControl.blockedMovement = true;
    }

    public void loadSimulacion()
    {
        // Stores the match id in App before the simulacion scene loads.
        App.idPartidoToShow = -1258;

        Application.LoadLevel("simulacion");
    }

    public void playSimulacion()
    {
        // Starts playback at speed 1 and hides the tutorial panel only if a "Globals" object
        // exists; otherwise it does nothing.
        if (GameObject.Find("Globals") != null)
        {
            webVisualizer wv = GameObject.Find("Globals").GetComponent<webVisualizer>();
            wv.GameSpeed = 1;
            guiActual.gameObject.SetActive(false);
        }
    }
}
