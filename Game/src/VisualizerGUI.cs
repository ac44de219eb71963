/*
 * Runs the match viewer's on-screen controls and overlays for a webVisualizer. Start looks up
 * named DefaultGUI elements and textures, and menu clicks arrive through the static
 * MenuController.clickedButton as "gui!button" strings that are dispatched to the speed, pause,
 * sound, info, replay, camera and close actions. Playback speed lives in visualizer.GameSpeed,
 * lastGameSpeed holds the speed to resume after a pause, and every speed change is pushed to the
 * cached player animators. Update runs an energy meter that drains over time and is refilled by
 * clicking the viewer's own players, and it also re-lays out the GUI every 0.4 seconds. Other code
 * feeds score, clock, slider and match event updates through the public methods.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class VisualizerGUI : MonoBehaviour 
{
	// -- public variables ----------------------------------------------
	
	public webVisualizer visualizer;
	
	// -- private variables ---------------------------------------------

	Texture2D pauseNormalIcon;
	Texture2D pauseOverIcon;
	Texture2D playNormalIcon;
	Texture2D playOverIcon;
	Texture2D soundOnIcon;
    Texture2D soundOffIcon;
	Texture2D infoOnIcon;
    Texture2D infoOffIcon;

	Texture2D cornerBig;
	Texture2D faltaBig;
	Texture2D fuerajuegoBig;
	Texture2D rojaBig;
	Texture2D amarillaBig;
	Texture2D balonIcon;

    DefaultGUI.GUIObject localShortName;
    DefaultGUI.GUIObject visitorShortName;
    DefaultGUI.GUIObject pause;
    DefaultGUI.GUIObject black;
    DefaultGUI.GUIObject visualizaElPartido;
    DefaultGUI gui;

    DefaultGUI.GUIObject marcadorVisitant;
    DefaultGUI.GUIObject marcadoLocal;
    DefaultGUI.GUIObject rapid;
    DefaultGUI.GUIObject fullscreen;
    DefaultGUI.GUIObject myAudio;
    DefaultGUI.GUIObject infoButton;
    DefaultGUI.GUIObject time;
    DefaultGUI.GUIObject slider;
    DefaultGUI.GUIObject clickslider;
    DefaultGUI.GUIObject speeder;

    DefaultGUI.GUIObject eventLocal;
    DefaultGUI.GUIObject eventLocalBigIcon;
    DefaultGUI.GUIObject eventVisitantBigIcon;
    DefaultGUI.GUIObject eventLocalBigText;
    DefaultGUI.GUIObject eventVisitantBigText;
    

    bool visible;
    bool animating;
    bool animatingDown;
    /// <summary>
    /// This is the speed restored on resume. While paused, changeSpeed, faster and slower step this
    /// value instead of GameSpeed.
    /// </summary>
    float lastGameSpeed;
    bool infoEnabled;
    bool audioEnabled;
    bool fullScreen;
    Rect rBlackBG;

    CameraController cController;

    AnimationController[] animations;
    /// <summary>
    /// Click energy, kept between 0 and 100 by wasteClick. The click slider shows it divided by 10.
    /// </summary>
    float energyBuilder;
    StringBuilder sb;

    Resolution defaultResolution;

    public static bool bDefaultGUI;
    bool isTutorial;

    bool eventIsEntering;
    bool eventAnimation;

    /// <summary>
    /// These flags make sure each energy milestone is reported once. Nothing shown resets them.
    /// </summary>
    bool reached25;
    bool reached50;
    bool reached75;
    bool isCooling;
    /// <summary>
    /// Highest time slider value seen so far, on the 0 to 100 scale. Update uses it to tell the
    /// latest point of the match from an earlier one.
    /// </summary>
    float maxMinuteSeen;

    int numberOfClicks;

    /// <summary>
    /// Real time at which Update next forces gui.Recalculate.
    /// </summary>
    float nextRecalculate;

    void loadTextures(string type)
	{

        // The hover variants load the same assets as the normal icons.
        pauseNormalIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/pausePartido");
		pauseOverIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/pausePartido");
		playNormalIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/playPartido");
		playOverIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/playPartido");
		soundOnIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/soundOnPartido");
		soundOffIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/soundOffPartido");
		infoOnIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/infoOnPartido");
		infoOffIcon = (Texture2D)Resources.Load("Match GUI/newSimulador/infoOffPartido");
		
		balonIcon = (Texture2D)Resources.Load("MatchEvents/balonIcon");
		cornerBig = (Texture2D)Resources.Load("MatchEvents/cornerIcon");
		faltaBig = (Texture2D)Resources.Load("MatchEvents/faltaIcon");
		fuerajuegoBig = (Texture2D)Resources.Load("MatchEvents/fuerajuegoIcon");
		rojaBig = (Texture2D)Resources.Load("MatchEvents/targetVermellaIcon");
		amarillaBig = (Texture2D)Resources.Load("MatchEvents/targetGrogaIcon");
		
	}

    private void OnDestroy()
    {
        // Removes the handler added in Start. Because the event is static, it would otherwise keep
        // calling into a destroyed component.
        MenuController.clickedButton -= menButtonClicked;
    }

	// Use this for initialization
	void Start () {

        // Initial control state is info off, sound on and a resume speed of x1.
        infoEnabled = false;
        audioEnabled = true;
        fullScreen = false;
        lastGameSpeed = 1.0f;
        visible = true;
        animating = false;

        sb = new StringBuilder(string.Empty);
        bDefaultGUI = true;

        MenuController.clickedButton += menButtonClicked;

        // All lookups below go through this child's DefaultGUI by element name, so these strings
        // must match the element names in the layout.
        gui = transform.FindChild("default").GetComponent<DefaultGUI>();

        loadTextures("default");
        cController = GameObject.Find("Main Camera").GetComponent<CameraController>();

        visualizaElPartido = gui.FindElement("visualiza_el_partido");

        black = gui.FindElement("black");
        pause = gui.FindElement("play_pause");

        marcadoLocal = gui.FindElement("marcador_local");
	    marcadorVisitant = gui.FindElement("marcador_visitant");

        rapid = gui.FindElement("rapid");
        fullscreen = gui.FindElement("fullscreen");
        myAudio = gui.FindElement("sound");
        infoButton = gui.FindElement("info");

        localShortName = gui.FindElement("nombre_local");
        visitorShortName = gui.FindElement("nombre_visitant");

	    time = gui.FindElement("time");
	    slider = gui.FindElement("timeSlider");
	    clickslider = gui.FindElement("clickSlider");

	    speeder = gui.FindElement("speed");

        eventLocalBigIcon = gui.FindElement("event_local_bigicon");
	    eventVisitantBigIcon = gui.FindElement("event_visitant_bigicon");
	    eventLocalBigText = gui.FindElement("event_local_bigtext");
	    eventVisitantBigText = gui.FindElement("event_visitant_bigtext");

	    if (GlobalData.camisetaPartidoA != null)
	    {
	        DefaultGUI.GUIObject elem = gui.FindElement("camisetaA");
	        // Fits the kit texture to the element's height and applies the same scale to both
	        // axes, which keeps its aspect. For example, a 64-unit element with a 128-pixel
	        // texture gets 0.5.
	        float scale = (float) elem.height/GlobalData.camisetaPartidoA.height;
	        elem.percentHeight = scale;
	        elem.percentWidth = scale;
	        elem.setTexture(GlobalData.camisetaPartidoA);
	    }

	    if (GlobalData.camisetaPartidoB != null)
	    {
	        DefaultGUI.GUIObject elem = gui.FindElement("camisetaB");
	        float scale = (float)elem.height / GlobalData.camisetaPartidoB.height;
	        elem.percentHeight = scale;
	        elem.percentWidth = scale;
	        elem.setTexture(GlobalData.camisetaPartidoB);
	    }

	    rBlackBG = new Rect(0, 0, Screen.width, Screen.height);
	    fullscreen.enabled = false;
        fullscreen.clickable = false;
        defaultResolution = Screen.currentResolution;

        // Caches the animators of the first 22 entries of visualizer.players, so that array needs
        // at least 22 players. updateAnimSpeed later sets their time scale.
        animations = new AnimationController[22];

        for (int i = 0; i < 22; i++)
        {
            animations[i] = visualizer.players[i].GetComponent<AnimationController>();
            animations[i].setAnimationTimeScale(1.0f);
        }

        // Until the tutorial flag is set, the info button, time slider and close button stay
        // hidden and the speed resets to x1.
        if (!App.tutorialFakefinished)
        {
            infoButton.visible = false;
            slider.visible = false;
            gui.FindElement("btn_close").visible = false;

            lastGameSpeed = 1.0f;
            speeder.text = "x1";
        }

	    // The info overlay starts off, matching infoEnabled.
	    GlobalData.infoGUIEnabled = false;
        infoButton.tex = infoOffIcon;
    }

    public void setIsTutorial(bool _istutorial)
    {
        isTutorial = _istutorial;
    }

    public void changeSpeed()
    {
        // Cycles 1 → 2 → 4 → 8 → 1, labelled x1 to x4. Any other speed, such as 0.5 or 1.5 from
        // faster or slower, returns to 1. While paused, lastGameSpeed is cycled instead, so the
        // pause holds and the new speed applies on resume.
        if (visualizer.GameSpeed == 0.0f)
        {
            if (lastGameSpeed == 1.0f)
            {
                lastGameSpeed = 2.0f;
                speeder.text = "x2";
            }
            else if (lastGameSpeed == 2.0f)
            {
                lastGameSpeed = 4.0f;
                speeder.text = "x3";
            }
            else if (lastGameSpeed == 4.0f)
            {
                lastGameSpeed = 8.0f;
                speeder.text = "x4";
            }
            else if (lastGameSpeed == 8.0f)
            {
                lastGameSpeed = 1.0f;
                speeder.text = "x1";
            }
            else
            {
                lastGameSpeed = 1.0f;
                speeder.text = "x1";
            }
        }
        else if (visualizer.GameSpeed == 1.0f)
        {
            visualizer.GameSpeed = 2.0f;
            speeder.text = "x2";
        }
        else if (visualizer.GameSpeed == 2.0f)
        {
            visualizer.GameSpeed = 4.0f;
            speeder.text = "x3";
        }
        else if (visualizer.GameSpeed == 4.0f)
        {
            visualizer.GameSpeed = 8.0f;
            speeder.text = "x4";
        }
        else if (visualizer.GameSpeed == 8.0f)
        {
            visualizer.GameSpeed = 1.0f;
            speeder.text = "x1";
        }
        else
        {
            visualizer.GameSpeed = 1.0f;
            speeder.text = "x1";
        }

        // When paused, GameSpeed is still 0 here, so the animators stay frozen.
        updateAnimSpeed();
    }


	public void faster(){
		// Steps 0.5 → 1 → 1.5 → 2 and disables the rapid button on reaching 2. This method then
		// does nothing until slower re-enables it. A speed of 0.05, or any speed outside these
		// steps, is left unchanged.
		if(rapid.enabled == false || visualizer.GameSpeed == 0.05f)
			return;
		
		rapid.enabled = true;
				
		// While paused, the step applies to lastGameSpeed so that it takes effect on resume.
		if(visualizer.GameSpeed == 0.0f)
		{
		    if (lastGameSpeed == 0.5f)
		    {
		        lastGameSpeed = 1.0f;
		    }
		    else if (lastGameSpeed == 1.5f)
		    {
		        lastGameSpeed = 2.0f;
		        rapid.enabled = false;
		    }
		    else if (lastGameSpeed == 1.0f)
		    {
		        lastGameSpeed = 1.5f;
		    }
		}
		else if (visualizer.GameSpeed == 0.5f)
        {
            visualizer.GameSpeed = 1.0f;
        }
        else if (visualizer.GameSpeed == 1.5f)
        {
            visualizer.GameSpeed = 2.0f;
            rapid.enabled = false;
        }
        else if (visualizer.GameSpeed == 1.0f)
        {
            visualizer.GameSpeed = 1.5f;
        }

        updateAnimSpeed();
    }

	public void slower(){
		// Steps 2 → 1.5 → 1 → 0.5 and stops at 0.5, adjusting lastGameSpeed instead while paused.
		// Unless the speed is 0.05, it re-enables the rapid button every time.
		if(visualizer.GameSpeed == 0.05f)
			return;
		
		rapid.enabled  = true;
		
		if(visualizer.GameSpeed == 0.0f)
		{
		    if (lastGameSpeed == 2.0f)
		    {
		        lastGameSpeed = 1.5f;
		    }
		    else if (lastGameSpeed == 1.5f)
		    {
		        lastGameSpeed = 1.0f;
		    }
		    else if (lastGameSpeed == 1.0f)
		    {
		        lastGameSpeed = 0.5f;
		    }
		}
		else if (visualizer.GameSpeed == 2.0f)
        {
            visualizer.GameSpeed = 1.5f;
        }
        else if (visualizer.GameSpeed == 1.5f)
        {
            visualizer.GameSpeed = 1.0f;
        }
        else if (visualizer.GameSpeed == 1.0f)
        {
            visualizer.GameSpeed = 0.5f;
        }

	    updateAnimSpeed();
	}

    public void updateAnimSpeed()
    {
        // Sets each cached animator's time scale to GameSpeed, so a pause at 0 freezes them. Empty
        // slots are skipped.
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i] == null) continue;
            animations[i].setAnimationTimeScale(visualizer.GameSpeed);
        }
    }

    void menButtonClicked(string s, int index)
    {
        // The id has the form "guiname!buttonname", and only the button part selects the action.
        // Each recognised action is also reported to Tracker.
        string[] elements = s.Split('!');

        if(elements[0] == null || elements[1] == null )
        {
            return;
        }

        string guiname = elements[0];
        string buttonname = elements[1];

        if (buttonname == "bg_play_pause")
        {
            btn_pause_play();

            Tracker.trackPartido("GUI Simulador", "Play/pause", 1);
        }
        else if (buttonname == "bg_speed")
        {
            changeSpeed();

            Tracker.trackPartido("GUI Simulador", "Change speed", 1);
        }
        else if (buttonname == "bg_rapid")
        {
            faster();

            Tracker.trackPartido("GUI Simulador", "Change speed bis", 1);
        }
        // A second if chain starts here. A button name matches at most one branch, so only one
        // action runs per click.
        if (buttonname == "bg_sound")
        {
            btn_audio();

            Tracker.trackPartido("GUI Simulador", "Sound", 1);
        }
        else if (buttonname == "bg_info")
        {
            btn_info();

            Tracker.trackPartido("GUI Simulador", "Players info", 1);
        }
        else if (buttonname == "bg_replay")
        {
            btn_replay();

            Tracker.trackPartido("GUI Simulador", "Replay", 1);
        }
        else if (buttonname == "bg_camSwitch")
        {
            btn_camara();

            Tracker.trackPartido("GUI Simulador", "Switch camera", 1);
        }
        else if (buttonname == "bg_btn_close")
        {
            btn_cerrar();

            Tracker.trackPartido("GUI Simulador", "Exit", 1);
        }
		
    }

    

    public void btn_camara()
    {
        cController.swapCameraType();
    }

    public void btn_replay()
    {
        visualizer.replay = true;
    }

    public void btn_cerrar()
    {
	    // If an interstitial video is ready for the zone, it is shown first. The screen then turns
	    // to portrait, the loading screen appears, and cargaCiudad loads the "partido" level 0.25
	    // seconds later.
	    if (AdVideoManager.isInterstitialVideoAvailable("YOUR_INTERSTITIAL_ZONE_ID"))
	    {
	        AdVideoManager.ShowInterstitialVideo("YOUR_INTERSTITIAL_ZONE_ID");
	    }

        Screen.orientation = ScreenOrientation.Portrait;
        App.screen.showLoading();
        Invoke("cargaCiudad", 0.25f);
    }
    
    public void btn_info()
    {
        // Toggles the overlay and publishes the state through GlobalData.infoGUIEnabled, with the
        // icon matching it.
        infoEnabled = !infoEnabled;
        if(infoEnabled == true)
        {
           infoButton.tex = infoOnIcon;
           GlobalData.infoGUIEnabled = true;
        }else
        {
           infoButton.tex = infoOffIcon;
           GlobalData.infoGUIEnabled = false;
        }
    }
    
    public void btn_audio()
    {
        // Muting both pauses the AudioListener and sets its volume to 0, and turning sound back on
        // undoes both.
        audioEnabled = !audioEnabled;
        if (audioEnabled == true)
        {
            myAudio.tex = soundOnIcon;
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        else
        {
            myAudio.tex = soundOffIcon;
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
    }

    public void btn_pause_play()
    {
        // Resuming restores lastGameSpeed, and pausing saves the current speed first. At speed
        // 0.05 neither branch runs. The button shows pause icons while running and play icons
        // while paused.
        if (visualizer.GameSpeed == 0)
        { // Si esta pausada --> reaunudamos
            visualizer.GameSpeed = lastGameSpeed;
            pause.tex = pauseNormalIcon;
            pause.tex_pressed = pauseOverIcon;
            updateAnimSpeed();
        }
        else if (visualizer.GameSpeed != 0.05f)
        { // Si esta en marcha --> pausamos
            lastGameSpeed = visualizer.GameSpeed;
            visualizer.GameSpeed = 0;
            updateAnimSpeed();
            pause.tex = playNormalIcon;
            pause.tex_pressed = playOverIcon;
        }

    }
  
	void cargaCiudad(){
		Application.LoadLevel("partido");
	}

	public void addGoalLocal()
	{
        // The label text is the score itself: it is parsed, changed and written back, so it must
        // hold an integer, as fillInitialInformation sets it with "0".
        int marcador = int.Parse(marcadoLocal.text);
		marcador++;
        marcadoLocal.text = marcador.ToString();
    }

	public void addGoalVisitor()
	{
	    int marcador = int.Parse(marcadorVisitant.text);
	    marcador++;
	    marcadorVisitant.text = marcador.ToString();
	}
	
	public void substractGoalVisitor()
	{
	    int marcador = int.Parse(marcadorVisitant.text);
	    marcador--;
	    marcadorVisitant.text = marcador.ToString();
	}
	
	public void substractGoalLocal()
	{
        int marcador = int.Parse(marcadoLocal.text);
		marcador--;
        marcadoLocal.text = marcador.ToString();
	}

	public void wasteClick(float percent)
	{
	    if (clickslider == null || gui == null) return;

	    // Adds a fifth of the argument, clamps the total to 0..100 and shows it on the click
	    // slider as 0..10. A player click passes 10, which adds 2 energy, or 0.2 on the slider.
	    energyBuilder += percent/5;

	    if (energyBuilder > 100) energyBuilder = 100;
        if (energyBuilder < 0) energyBuilder = 0;

        clickslider.sliderValue = energyBuilder/10;
        gui.Recalculate();
	}

    public void setSliderValue(float percent)
    {
        // The value is clamped before the null check. The slider stores a tenth of it, so 40
        // becomes 4.
        percent = Mathf.Clamp(percent, 0, 100);

        if (slider == null || gui == null) return;
        slider.sliderValue = percent/10;
        gui.Recalculate();

        // Each milestone is reported the first time the value reaches it. A jump from 10 to 80
        // reports all three in one call.
        if (!reached25 && percent >= 25)
        {
            Tracker.trackPartido("Potenciador", "25% energia", 1);
            reached25 = true;
        }

        if (!reached50 && percent >= 50)
        {
            Tracker.trackPartido("Potenciador", "50% energia", 1);
            reached50 = true;
        }

        if (!reached75 && percent >= 75)
        {
            Tracker.trackPartido("Potenciador", "75% energia", 1);
            reached75 = true;
        }
    }

    public float getSliderValue()
    {
        // Converts back to the 0 to 100 scale, and returns 0 if the element is missing.
        if (slider == null) return 0f;
        return slider.sliderValue * 10;
    }

	public void deleteEventsLocal()
	{
        // setEventLocal and setEventVisitant call this by name through Invoke, 3.3 seconds after
        // showing an event.
        eventLocalBigIcon.tex = null;
        eventLocalBigText.text = string.Empty;

		gui.Recalculate();
	}

	public void deleteEventsVisitant()
	{
        eventVisitantBigIcon.tex = null;
        eventVisitantBigText.text = string.Empty;

		gui.Recalculate();
	}

    void eraseEventLocal()
    {
        eventLocalBigIcon.tex = null;
        eventLocalBigText.text = string.Empty;

        gui.Recalculate();
    }

    void eraseEventVisitor()
    {
        eventVisitantBigIcon.tex = null;
        eventVisitantBigText.text = string.Empty;

        gui.Recalculate();
    }

	public void setEventLocal(EventData.CDEventData myEvent, InputData.CDPlayer player, int min)
	{
        // Positive local events (goals, own goals, corners) go in the local slot, while fouls,
        // offsides and cards go in the visitor slot. isEventGood records which slot was filled.
        bool isEventGood = true;
        switch (myEvent.eventTipo)
        {
            case EventData.CDEventData.EVENT_TYPE.GOL:
            case EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA:
                eventLocalBigIcon.tex = balonIcon;
                break;
            case EventData.CDEventData.EVENT_TYPE.CORNER:
                eventLocalBigIcon.tex = cornerBig;
                break;
            case EventData.CDEventData.EVENT_TYPE.FALTA:
                eventVisitantBigIcon.tex = faltaBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.FORA_DE_JOC:
                eventVisitantBigIcon.tex = fuerajuegoBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.TARGET_GROGA:
                eventVisitantBigIcon.tex = amarillaBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.TARAGETA_VERMELLA:
                eventVisitantBigIcon.tex = rojaBig;
                isEventGood = false;
                break;
            default:
                break;
        }

        // An unlisted type leaves both icons untouched. This branch then runs only if an earlier
        // local icon is still showing, and it replaces that icon's text and restarts its timer.
        if (isEventGood && eventLocalBigIcon.tex != null)
        {
            eventLocalBigText.text = getEventText(myEvent, player, min).Trim();

            // An empty caption, which comes from having no player, hides the icon as well, so the
            // icon is not left up without text.
            if (string.IsNullOrEmpty(eventLocalBigText.text))
            {
                eventLocalBigIcon.tex = null;
            }

            gui.Recalculate();

            // Cancelling first restarts the 3.3-second clear, so a newer event stays up its full
            // time instead of being cleared by the older timer.
            CancelInvoke("deleteEventsLocal");
            Invoke("deleteEventsLocal", (3.3f));
        }
        else if (!isEventGood && eventVisitantBigIcon.tex != null)
        {
            eventVisitantBigText.text = getEventText(myEvent, player, min).Trim();

            if (string.IsNullOrEmpty(eventVisitantBigText.text))
            {
                eventVisitantBigIcon.tex = null;
            }

            gui.Recalculate();

            CancelInvoke("deleteEventsVisitant");
            Invoke("deleteEventsVisitant", (3.3f));
        }

	}

	public void setEventVisitant(EventData.CDEventData myEvent, InputData.CDPlayer player, int min)
	{
        // Same scheme with the sides swapped: positive visitor events use the visitor slot, and
        // negative ones use the local slot.
        bool isEventGood = true;
        switch (myEvent.eventTipo)
        {
            case EventData.CDEventData.EVENT_TYPE.GOL:
            case EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA:
                eventVisitantBigIcon.tex = balonIcon;
                break;
            case EventData.CDEventData.EVENT_TYPE.CORNER:
                eventVisitantBigIcon.tex = cornerBig;
                break;
            case EventData.CDEventData.EVENT_TYPE.FALTA:
                eventLocalBigIcon.tex = faltaBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.FORA_DE_JOC:
                eventLocalBigIcon.tex = fuerajuegoBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.TARGET_GROGA:
                eventLocalBigIcon.tex = amarillaBig;
                isEventGood = false;
                break;
            case EventData.CDEventData.EVENT_TYPE.TARAGETA_VERMELLA:
                eventLocalBigIcon.tex = rojaBig;
                isEventGood = false;
                break;
            default:
                break;
        }


        if (isEventGood && eventVisitantBigIcon.tex != null)
        {
            eventVisitantBigText.text = getEventText(myEvent, player, min).Trim();

            if (string.IsNullOrEmpty(eventVisitantBigText.text))
            {
                eventVisitantBigIcon.tex = null;
            }

            gui.Recalculate();

            CancelInvoke("deleteEventsVisitant");
            Invoke("deleteEventsVisitant", (3.3f));
        }
        else if (!isEventGood && eventLocalBigIcon.tex != null)
        {
            eventLocalBigText.text = getEventText(myEvent, player, min).Trim();

            if (string.IsNullOrEmpty(eventLocalBigText.text))
            {
                eventLocalBigIcon.tex = null;
            }

            gui.Recalculate();

            CancelInvoke("deleteEventsLocal");
            Invoke("deleteEventsLocal", (3.3f));
        }

	}
	
	string getEventText(EventData.CDEventData myEvent, InputData.CDPlayer player, int min)
	{
		// Builds the player's name, a space, the minute and an apostrophe, so minute 23 ends in "
		// 23'". Without a player the result is empty, and the caller then clears the icon.
		if( player != null )
        {
            return GuiStaticFunctions.fixEncoding(player.name) + " " + min.ToString() + "'";
        }
	
		return string.Empty;
	}

    void coolEnergy()
    {
        // Update schedules this 2 seconds after energy reaches 100 at the latest slider point.
        // Subtracting 0.1 gives 99.9, so the per-frame drain takes over again, and clearing
        // isCooling allows the next scheduling.
        energyBuilder -= 0.1f;
        isCooling = false;
    }

	void Update()
	{
	    // maxMinuteSeen only grows, so a slider value below it means an earlier point of the match
	    // is on screen.
	    if (getSliderValue() > maxMinuteSeen)
	    {
		    maxMinuteSeen = getSliderValue();
	    }
	    

        // At the latest point with energy under 100, energy drains by 0.01 times the game speed
        // each frame. That is 0.02 at speed 2 and nothing while paused.
        if (energyBuilder < 100 && maxMinuteSeen <= getSliderValue())
        {
            energyBuilder -= 2*0.005f * (visualizer.GameSpeed);
        }
        else
        {
	        // Full energy at the latest point schedules one coolEnergy and returns early. This
	        // frame then skips the slider sync, click handling and the timed recalculation.
	        if (maxMinuteSeen <= getSliderValue())
	        {
		        if (!isCooling)
		        {
					Invoke("coolEnergy", 2.0f);
					isCooling = true;
				}
		        return;
	        }
	        else if (energyBuilder <= 1)
	        {
		        // Viewing an earlier point stops the drain, and the click slider hides once energy
		        // is 1 or less.
		        clickslider.visible = false;
	        }
        }

	    // The slider is updated only when energy has changed. It reappears once energy exceeds 1,
	    // and then the layout is recalculated.
	    if (clickslider.sliderValue != energyBuilder/10)
	    {
	        clickslider.sliderValue = energyBuilder/10;
            clickslider.sliderThumbStyle = new GUIStyle();

            if (energyBuilder > 1)
            {
                clickslider.visible = true;
            }

            gui.Recalculate();

	    }
        
		if ((Input.GetMouseButtonDown(0)))
		{
		    InputData.CDMatch match = InputData.match;
		    InputData.CDTeam teamA = match.teams[0];
		    InputData.CDTeam teamB = match.teams[1];

		    // Clicks only count on the team whose id equals App.sbt.id_equipo. Team 0 is used when
		    // App.sbt is null or matches neither team.
		    int visualTeam = 0;
            if (App.sbt != null)
            {
                if (App.sbt.id_equipo == int.Parse(teamA.id)) visualTeam = 0;
                else if (App.sbt.id_equipo == int.Parse(teamB.id)) visualTeam = 1;
            }

			Camera cam1=Camera.main;    
	        Ray ray = cam1.ScreenPointToRay(Input.mousePosition);
			int touchCount = Input.touchCount;

			// Clicks are handled only in the current match or in the tutorial.
			if (GlobalData.isPartidoActual || isTutorial)
			{
                RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
				        // Player colliders sit under a parent named "team0" or "team1", and that
				        // name is compared with visualTeam.
				        string teamName = hit.collider.gameObject.transform.parent.name;
					    if((teamName == "team0" && visualTeam == 0) || (teamName == "team1" && visualTeam == 1))
					    {
						    if(hit.collider.gameObject.name.StartsWith("player"))
						    {
	                            // Each hit on one of the viewer's own players adds 2 energy, plays
	                            // the player's click particles, marks the player data as clicked
	                            // and counts the click.
	                            wasteClick(10);
							    ParticleSystem  plusone = hit.collider.gameObject.transform.FindChild("clickParticles").GetComponent<ParticleSystem>();
							    InputData.CDPlayer player = hit.collider.gameObject.GetComponent<InfoPlayer>().getPlayer();
							    player.hasBeenClickedDuringMatch = true;
							    numberOfClicks++;

                                Slog.Log("Nom: " + player.name);

							    plusone.Play();
						    }
					    }
				}
			}
		}
        // Recalculation is throttled to once per 0.4 seconds of real time, which Time.timeScale
        // does not affect.
        if (Time.realtimeSinceStartup >= nextRecalculate)
        {
            gui.Recalculate();
            nextRecalculate = Time.realtimeSinceStartup + 0.4f;
        }
	}

    void hideEvent()
    {
        eventIsEntering = false;
        eventAnimation = true;
    }

    public void fillInitialInformation()
    {
        // The GUI is resolved again, and the key elements are looked up if any is still unset, so
        // this works whether or not Start has run.
        gui = transform.FindChild("default").GetComponent<DefaultGUI>();

        if (localShortName == null || visitorShortName == null || marcadoLocal == null || time == null)
        {
            localShortName = gui.FindElement("nombre_local");
            visitorShortName = gui.FindElement("nombre_visitant");
            time = gui.FindElement("time");
            marcadoLocal = gui.FindElement("marcador_local");
            marcadorVisitant = gui.FindElement("marcador_visitant");
        }

        InputData.CDMatch match = InputData.match;
        // Each team name goes to the local or the visitor label according to its visitor flag.
        // Afterwards both scores reset to "0" and the clock to "00:00".
        foreach(InputData.CDTeam team in match.teams)
        {
            if (!team.visitor)
            {
                string teamName = GuiStaticFunctions.fixEncoding(team.name);
                localShortName.text = teamName;
            }
            else
            {
                string teamName = GuiStaticFunctions.fixEncoding(team.name);
                visitorShortName.text = teamName;
            }
        }

        marcadoLocal.text = marcadorVisitant.text = "0";
        time.text = "00:00";
    }

    string Truncate(string value, int maxLength)
    {
        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }

    public void setTimeAndUpdate(float matchTime)
    {
        try
        {
            // matchTime is in minutes with a fraction, so 12.5 gives 12 minutes and 30 seconds,
            // shown as "12:30" with two-digit padding. Minutes of 100 or more print three digits.
            // The shared StringBuilder is emptied and reused on each call.
            int _minutes = Mathf.FloorToInt(matchTime);
            float fraction = matchTime - _minutes;
            int _seconds = Mathf.FloorToInt(fraction*60);
            sb.Remove(0, sb.Length);
            sb.Append(_minutes.ToString("D2"));
            sb.Append(":");
            sb.Append(_seconds.ToString("D2"));
            time.text = sb.ToString();
        }
        catch (System.IndexOutOfRangeException e)
        {
            Slog.Log("Error @ visualizerGUI Line 566: " + e.Message);
        }
    }

    public void setHalfTime()
    {
        time.text = "45:00";
    }
}
