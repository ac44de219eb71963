/*
 * Plays back a recorded match by turning elapsed playback time into turn indices and moving the 22
 * players and the ball between recorded turns. Update advances currentTime by frame time times
 * GameSpeed, and floors currentTime * f_turnoSpeed into turno. From the half-time and full-time
 * event turns it derives the mappings from time to match minutes and to slider percent. A slider
 * drag or a replay request moves currentTime, and goal counts are then added or taken away for the
 * skipped events. Datos is moved with irTurno to several nearby turns to read start, target and
 * look-ahead positions. Nothing is moved until every personalizer reports loaded, at which point
 * the loading view is hidden. A goal chains iTween callbacks: showGoalPanel, shakeGoalPlane,
 * hideGoalPlane, setActiveGoalPlane.
 */
using UnityEngine;

public class webVisualizer : MonoBehaviour {
	
	public VisualizerGUI gui;
	/// <summary>
	/// Multiplier on frame time for playback; toNormalSpeed treats 0.5 as normal speed.
	/// </summary>
	public float GameSpeed;
	/// <summary>
	/// Turns per second of playback time; it converts both ways between currentTime and turn
	/// indices.
	/// </summary>
	public float f_turnoSpeed = 30f;
	public GameObject[] players;
	
	public GameObject ball;
	public GameObject goal_plane_object;
	public ParticleSystem goal_ps;
	
	public bool replay;
	
	private Datos datos;
	private int turno;
	private int lastTurno;
	private InfoPlayer[] infoPlayers;
	private personalizer[] personalizer;
	private AnimationController[] animations;
	
	private Vector3 interpolatedBallPos = Vector3.zero;
	private Vector3 offsetDir = Vector3.zero;
	private Vector3 v_lastBallPos;
	
	
	public float currentTime;
	
	/// <summary>
	/// Stays -1 until both the half-time and the full-time events are found, and Update branches on
	/// that.
	/// </summary>
	private int turnoFinalPartit = -1;
	private int turnoMitjaPart = -1;
	private bool finalPartit;
	private float matchSpeedFirstHalf;
	private float matchSpeedSecondHalf;
	private float finalTime;
	private float mitjaPartTime;
	
	private bool timelineWarp;
	private bool future;
	private bool isReplaying;
	
	/// <summary>
	/// Turn of the offside event found during a replay, or -1 when none is pending.
	/// </summary>
	private int foraDeJocTurno;
	private bool foraDeJocReplayOnce;
	private bool foraDeJocLinies;
	private Transform playerForaDeJoc;
	
	public GameObject shadowBall;
	public GameObject linia;
	
	private int turnoDestinoTutorial = 35000;
	private GameObject team0;
	private GameObject team1;
	
	private Vector3 diffV3;
	
	public AudioController audioController;

	/// <summary>
	/// Makes sure a backward warp clears the GUI event lists only once, on the first frame with a
	/// turn change.
	/// </summary>
	private bool timeWarpOnce = true;
	
	public static bool ready = false;
	void Awake()
	{
		ready = false;
		finalPartit = false;
		timelineWarp = false;
		foraDeJocTurno = -1;
		
		v_lastBallPos = ball.transform.position;
		
		Application.targetFrameRate = 60;
		
		datos = GetComponent<Datos>();
		 
		// The players array needs at least 22 entries; indices 0 and 11 are later driven with
		// keeper animations.
		infoPlayers = new InfoPlayer[22];
		animations = new AnimationController[22]; 
		personalizer = new personalizer[22];
		for(int i = 0;  i < 22; i++)
		{ 
			animations[i] = players[i].GetComponent<AnimationController>();
			infoPlayers[i] = players[i].GetComponent<InfoPlayer>();
			personalizer[i] = players[i].GetComponent<personalizer>();
		}
		
		team0 = GameObject.Find("team0");
		team1 = GameObject.Find("team1");
		
		shadowBall.renderer.enabled = GlobalData.fakeShadowEnabled;
	}
	void Start()
	{
		if(App.screen != null)
		{
			App.screen.hideLoading();
		}
	}
	public void showGoalPanel()
	{
		goal_plane_object.SetActive(true);
		goal_ps.gameObject.SetActive(true);
		goal_ps.Clear();
		goal_ps.Play();
		goal_plane_object.transform.localScale = new Vector3(1f, 1f, 1f);

		// ScaleBy multiplies the scale that was just reset to 1, so the plane grows to 6500 x 2500
		// x 100. Each oncomplete names the next method in the chain, run on this object.
		iTween.ScaleBy(goal_plane_object, iTween.Hash(
			"x",  6500f,
			"y",  2500f,
			"z",  100f,
          "time", 0.6f,
		     "delay", 0.1f,
			"oncompletetarget", gameObject,
			"oncomplete", "shakeGoalPlane"
          ));

		audioController.playSound(AudioController.GOAL, turno, 255);
	}

	private void shakeGoalPlane()
	{
		iTween.ShakeScale(goal_plane_object, iTween.Hash(
			"amount", Vector3.zero,
          "time", 0.9f,
		  	"ignoretimescale", false,
			"oncompletetarget", gameObject,
			"oncomplete", "hideGoalPlane"
          ));
	}

	private void hideGoalPlane()
	{
		iTween.ScaleTo(goal_plane_object, iTween.Hash(
			"x", 1,
			"y", 1,
			"z", 1,
			"time", 0.4f,
			"oncompletetarget", gameObject,
			"oncomplete", "setActiveGoalPlane"
		));
	}

	private void setActiveGoalPlane()
	{
		goal_plane_object.SetActive(false);
	}
	
	private void rotateBall()
	{
		// The squared distance between the ball's current spot and its new interpolated spot
		// drives the spin. GlobalData.ballVelocity gets that value per second.
		diffV3 = ball.transform.position - interpolatedBallPos;
		float multVel = diffV3.sqrMagnitude;
		// Guards the division below against a zero frame time.
		if(Time.deltaTime <=0) return;
		
		
		GlobalData.ballVelocity = multVel / Time.deltaTime;
		
		multVel *= 24f;
		
		// Spin is squared distance * 24 / 3 degrees. A 0.5 unit step gives 0.25 * 8 = 2 degrees,
		// and since that is under 10 the ball does not turn to face its direction.
		ball.transform.Find("ball").Rotate(multVel / 3f,0,0);
		
		if(GlobalData.fakeShadowEnabled)
		{
			shadowBall.transform.rotation = Quaternion.Euler(90,0,0);
		}

		
		if(multVel < 10) return;

		ball.transform.LookAt(interpolatedBallPos);
	}
	
	/**
	 * Oculta la loading view y arranca el audio de la grada
	 */
	void hideLoadingView()
	{
		GlobalReferences referencias = MyUnitySingleton.GetInstance().gameObject.GetComponent<GlobalReferences>();
		Slog.Log("EndLoadingSimulador");
		// Si lo ha encontrado...
		if(referencias != null)
		{
			// Desactiva la animacion...
			if(referencias.loadingScreen != null)
				referencias.loadingScreen.SetActive(false);
        }
		
		audio.volume = GlobalData.max_grada/3f; 
		audio.Play();
	}
	
	
	
	/// <summary>
	/// Invoked 5 seconds after the offside slowdown; it restores speed and clears the offside
	/// state.
	/// </summary>
	private void toNormalSpeed()
	{
		GameSpeed = 0.5f;
		gui.updateAnimSpeed();
		gui.faster();
		foraDeJocTurno = -1;
		foraDeJocLinies = false;
	}
	
	
	private void getOutOfSimulador()
	{

	    Application.LoadLevel("partido");
	    
	}

	void Update ()
	{
		if (GlobalData.bMatchLoaded) {
			// Until both events exist, this branch retries every frame.
			if (turnoFinalPartit == -1) {
				EventData.CDEventData evtMitjaTemps = EventData.getEventWithType (EventData.CDEventData.EVENT_TYPE.MITJA_PART);
				EventData.CDEventData evtFinalPartit = EventData.getEventWithType (EventData.CDEventData.EVENT_TYPE.FINAL_PARTIT);
			
				if (evtMitjaTemps != null && evtFinalPartit != null) {
					turnoMitjaPart = evtMitjaTemps.turno;
					// Example with f_turnoSpeed 30: half-time at turn 27000 gives 900 s, so the
					// first half runs at 45 / 900 = 0.05 match minutes per second.
					mitjaPartTime = (float)turnoMitjaPart / f_turnoSpeed;
					matchSpeedFirstHalf = 45.0f / mitjaPartTime;
				
					turnoFinalPartit = evtFinalPartit.turno;
					finalTime = (float)turnoFinalPartit / f_turnoSpeed;
					matchSpeedSecondHalf = 45.0f / (finalTime - mitjaPartTime);
				}
			
				float pct = currentTime / finalTime * 100f;
				gui.setSliderValue (pct); 
			}
			else { // ja coneixem el temps. El podem calcular bé
			
				// Reaching the FINA_FINAL turn outside the tutorial stops the clock and loads the
				// "partido" level 3 seconds later.
				EventData.CDEventData evtAfterFinalPartit = EventData.getEventWithType (EventData.CDEventData.EVENT_TYPE.FINA_FINAL);
				if(turno >= evtAfterFinalPartit.turno && !datos.isTutorial)
				{
					finalPartit = true;
					Invoke("getOutOfSimulador",3);
				}
				else finalPartit = false;
			
				float pct = currentTime / finalTime * 100f;
				// A gap of one percentage point or more between slider and clock counts as a drag.
				// With finalTime 1800, a slider at 50 sets currentTime to 900, and future records
				// whether the jump went forward.
				if (Mathf.Abs (gui.getSliderValue () - pct) >= 1.0f) {
					currentTime = gui.getSliderValue () * finalTime / 100.0f;
				
					timelineWarp = true;
				    timeWarpOnce = true;
					future = gui.getSliderValue () - pct > 0;
				
					pct = gui.getSliderValue ();
					gui.setSliderValue (pct);
				} else {
					gui.setSliderValue (pct);
				}

				if (replay) {
					replay = false;
					isReplaying = true;
					foraDeJocReplayOnce = false; 
					timelineWarp = true;
				    timeWarpOnce = true;
					future = false;
				
					// A replay rewinds 5 seconds of playback time from the slider position and
					// clamps at 0; pct2 stays 0 in that case.
					currentTime = gui.getSliderValue () * finalTime / 100.0f;
					currentTime -= 5;
				
					float pct2 = 0;
				
					if (currentTime > 0) {
						pct2 = 100f * currentTime / finalTime;
					} else {
						currentTime = 0;
					}
				
					gui.setSliderValue (pct2);
				}
			}
			
			if (!finalPartit) {
				currentTime += Time.deltaTime * GameSpeed;
			}
			
			
			
			// In the tutorial, passing this playback time advances the tutorial only while it
			// waits on step 31.
			if(currentTime > 1235 && datos.isTutorial)
			{
				GameObject mainTutorial = GameObject.Find("MainController");
				if(mainTutorial != null)
				{
					MainTutorial t = mainTutorial.GetComponent<MainTutorial>();
					if(t.pasoActual == 31)
					{
						t.setNextPaso();
					}
				}
			}
            
			GlobalData.timeScale = Mathf.Abs(GameSpeed);
			lastTurno = datos.turnoTotal;
			// Example: currentTime 10.05 at 30 turns per second gives 301.5, floored to turn 301.
			turno = (int)Mathf.Floor(currentTime * f_turnoSpeed);
			datos.turnoTotal = turno;
			
			
			/**
			 * Control de tiempo
			 */
			if(foraDeJocTurno != -1 && foraDeJocTurno - turno <30 && GameSpeed == 0.5f && !foraDeJocReplayOnce)
			{
				foraDeJocLinies = true;
				foraDeJocReplayOnce = true;
				GameSpeed = 0.05f;
				gui.updateAnimSpeed();
				Invoke("toNormalSpeed",5f);
			}
			
			
			// Once playback passes the offside turn, the pending turn is dropped.
			if(turno > foraDeJocTurno)
			{
				foraDeJocTurno = -1;
			}
			
			
			// Han avançat... Toca actualitzar!
			if (datos.turnoTotal != lastTurno) {
				
				if(timelineWarp && !future && timeWarpOnce)
				{
					timeWarpOnce = false;
					gui.deleteEventsLocal();
					gui.deleteEventsVisitant();
				}
				
				// Events between the previous and the current turn. After a forward warp their
				// goals are added to the score, and after a backward warp they are taken away.
				EventData.CDEventData[] myEvents = EventData.getEvents (lastTurno, datos.turnoTotal);
				if (myEvents != null) {
				
					if(timelineWarp)
					{
						timelineWarp = false;
						if(future)
						{
							EventData.CDEventData lastGoal = null;
							for(int i =0; i < myEvents.Length; ++i)
							{
								if(myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL || myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA)
								{
									Slog.Log(myEvents[i].turno + "| addGoalWithEvent " + i);
									addGoalWithEvent(myEvents[i]);
									
									lastGoal = myEvents[i];
								}
							}
						}
						else
						{
							for(int i =0; i < myEvents.Length; ++i)
							{
								if(myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL || myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA)
								{
									substractGoalWithEvent(myEvents[i]);
								}
							}
						}
					}
					else {
						// In normal playback each goal shows the panel and counts, half-time
						// updates the GUI, and only the batch's last event goes into the event
						// list.
						for (int i = 0; i < myEvents.Length; ++i) {
							if(myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL || myEvents[i].eventTipo == EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA)
							{
								showGoalPanel();
								Slog.Log("addGoalWithEvent2 " + i);
								addGoalWithEvent(myEvents[i]);
							}
							else if (myEvents [i].eventTipo == EventData.CDEventData.EVENT_TYPE.MITJA_PART) {
								gui.setHalfTime ();
							}
						}
						
						showEvent (myEvents [myEvents.Length - 1]);
					}
					
					
					if(isReplaying)
					{
						isReplaying = false;
						int idxForaDeJoc = -1;
						// Keeps the index of the last offside event in the batch.
						for(int i = 0; i < myEvents.Length; ++i)
						{
							if (myEvents [i].eventTipo == EventData.CDEventData.EVENT_TYPE.FORA_DE_JOC) {
								idxForaDeJoc = i;
							}
						}
						
						if(idxForaDeJoc != -1)
						{
							foraDeJocTurno = myEvents[idxForaDeJoc].turno;
							int id = myEvents[idxForaDeJoc].jugadorID;
							int teamIndex = -1;
							// The event's player id is matched against each InfoPlayer id as a
							// string to find the model to track.
							for( int i= 0; i < infoPlayers.Length; ++i)
							{
								if(infoPlayers[i].getPlayer().id == id.ToString())
								{
									teamIndex = i;
									break;
								}
							}
							
							if(teamIndex != -1)
							{
								playerForaDeJoc = players[teamIndex].transform;
							}
							else
							{
								playerForaDeJoc = null;
							}
						}
					}
					
					
				}
				else {
					timelineWarp = false;
				}
			}
			
			//COMPROVAR SI ESTA TOT LOADED
			if(!ready)
			{
				bool allLoaded = true;
				int part = 0;
				for(int i =0;  i < 22 ; ++i)
				{
					if(!personalizer[i].loaded)
					{
						allLoaded = false;
					}
					else part++;
				}
				
				// Integer division runs first: 11 loaded gives 80 + 220 / 22 = 90.
				int loaderValue = Mathf.FloorToInt(80f + (float)(part * 20 / 22));
				
				if(allLoaded)
				{
					ready = true;
					Invoke("hideLoadingView",.1f);
					// The tutorial jumps to turn 35000, and the slider gets 100 * 35000 / 37500 in
					// integers, which is 93.
					if(datos.isTutorial)
					{
						gui.setIsTutorial(datos.isTutorial);
						turno = turnoDestinoTutorial;
						gui.setSliderValue(100 * turno / 37500);
						MainTutorial mainTutorial = GameObject.Find("MainController").GetComponent<MainTutorial>();
						mainTutorial.loading.gameObject.SetActive(false);
						mainTutorial.setPasoBocadillo(29);
						mainTutorial.setPasoGUI(10);
						mainTutorial.pasoActual = 30;
					}
					
					else if(AdVideoManager.isInterstitialVideoAvailable("YOUR_AD_ZONE_ID"))
				    {
				    	AdVideoManager.ShowInterstitialVideo("YOUR_AD_ZONE_ID");
				    }
				}
			}
			
			//UPDATE DATA
			if (!finalPartit && ready) {
			
				/**
				 * Actualitza el temps del partit i la pilota
				 */
			
				if (currentTime < mitjaPartTime) {
					// The match clock runs at the first-half rate before half-time; afterwards it
					// adds 45 to the minutes since half-time.
					gui.setTimeAndUpdate (currentTime * matchSpeedFirstHalf); 
				} else {
					gui.setTimeAndUpdate ((currentTime - mitjaPartTime) * matchSpeedSecondHalf + 45.0f); 
				}
			
				datos.irTurno (turno);
				// Player targets come from even turns. At 301.5 turns, start is 300 and end is
				// 302, so the blend factor is 1.5 / 2 = 0.75. The ball blends turn 301 into 302 by
				// 0.5.
				int turnoPositionDecodeStart = turno - (turno % 2);
				int turnoPositionDecodeEnd = turnoPositionDecodeStart + 2;
			
				float interpolatedBetweenPairTurns = (currentTime * f_turnoSpeed - turnoPositionDecodeStart) / (turnoPositionDecodeEnd - turnoPositionDecodeStart);
				float interpolatedPairNonePair = (currentTime * f_turnoSpeed - turno) / 1.0f;
				
				Vector3 ballPos; 
			
				ballPos = new Vector3(datos.getBallXPlayer(), datos.getBallYPlayer() + 4, datos.getBallZPlayer());
			
				for (int i = 0; i < 22; ++i) {
					// Start positions and energy are read at turno, before Datos is moved to the
					// target turn.
					animations [i].initpos = new Vector3 (datos.getXPlayer (i), 0, datos.getZPlayer (i));
					infoPlayers [i].setEnergy (datos.getEnergy (i));
				}
			
				datos.irTurno (turnoPositionDecodeEnd);
			
				for (int i = 0; i < 22; ++i) {
					animations [i].setPlayerPosition (new Vector3 (datos.getXPlayer (i), 0, datos.getZPlayer (i)), interpolatedBetweenPairTurns);
					
					if(i == 0 || i == 11)
					{
						animations[i].setStateKeeper(datos.getAnimKeeper(i));
					}
					 
					else animations [i].setState (datos.getAnim (i));
				}
				// Facing targets are read two turns past the movement target.
				datos.irTurno (turnoPositionDecodeEnd + 2);
			
				for (int i = 0; i < 22; ++i) {
					animations [i].setLookat (new Vector3 (datos.getXPlayer (i), 0, datos.getZPlayer (i)), interpolatedBetweenPairTurns, datos.getDir(i));
				}
			
				datos.irTurno (turno + 1);
				Vector3 ballPos2 = new Vector3 (datos.getBallXPlayer (), datos.getBallYPlayer () + 4, datos.getBallZPlayer ());

				interpolatedBallPos = Vector3.Lerp(ballPos, ballPos2, interpolatedPairNonePair);
				
				
				// rotateBall has to run before the assignment below, since it measures from the
				// ball's old position.
				if(ball.transform.position != interpolatedBallPos)
				{
					rotateBall();
				}
            
				if(GlobalData.fakeShadowEnabled)
				{
				   	float ballPlayerEffectScaleY = interpolatedBallPos.y / 200.0f;
					if(ballPlayerEffectScaleY> 1.0f) ballPlayerEffectScaleY = 1.0f;
					// Height / 200 is clamped to 1, then maps 0.2 down to 0.03. A ball at y 100
					// gives 0.5, which is a scale of 0.115.
					ballPlayerEffectScaleY = Mathf.Lerp(0.2f,0.03f,ballPlayerEffectScaleY);
					diffV3.x = ballPlayerEffectScaleY;
					diffV3.y = ballPlayerEffectScaleY;
					diffV3.z = 1.0f;
					shadowBall.transform.localScale = diffV3;
				}
				
				v_lastBallPos = ball.transform.position;
				ball.transform.position = interpolatedBallPos;
				
				
				if(GlobalData.fakeShadowEnabled)
				{
					// The shadow keeps the ball's x and z and sits at y 0.5. The ball itself was
					// already placed, and interpolatedBallPos is computed again next frame.
					interpolatedBallPos.y = 0.5f;
					
					shadowBall.transform.position = interpolatedBallPos;
				}
				
				
				audioController.playSound(datos.turno.audio1, turno, datos.turno.volumen1);
				audioController.playSound(datos.turno.audio2, turno, datos.turno.volumen2);
				
				// Looks 5 turns past the target. A player about to shoot already turns toward the
				// ball, and a player leaving BAND turns toward the ball through setLookatBand.
				datos.irTurno (turnoPositionDecodeEnd + 5);
				
				for (int i = 0; i < 22; ++i) {
					if (datos.getAnim (i) == AnimationController.SHOOTING) {
						animations [i].setState (datos.getAnim (i));
						animations [i].setLookat (new Vector3 (datos.getBallXPlayer (), 0, datos.getBallZPlayer ()), interpolatedBetweenPairTurns, 0);
					}
					else if(animations[i].actualAnimation == AnimationController.BAND)
					{
						if(datos.getAnim(i) != AnimationController.BAND)
						{
							animations[i].setLookatBand(new Vector3 (datos.getBallXPlayer (), 0, datos.getBallZPlayer ()), interpolatedBetweenPairTurns, 0);
						}

					}	
				}
		    }
		}
	}
	
	
	private void showEvent(EventData.CDEventData myEvent) {
		int playerId = myEvent.jugadorID;
		int equipoId = myEvent.equipoID;
		InputData.CDPlayer player = InputData.getPlayerWithId (playerId);
		InputData.CDTeam team = InputData.getTeamWithId (equipoId);
		
		if (team.visitor) {
			gui.setEventVisitant (myEvent, player, convertTurnoToMinute (myEvent.turno));
		}
		else {
			gui.setEventLocal (myEvent, player, convertTurnoToMinute (myEvent.turno));
		}
	}
	
	/// <summary>
	/// Same mapping as the match clock, floored. With the example rates, turn 36000 is 1200 s, and
	/// (1200 - 900) * 0.05 + 45 gives minute 60.
	/// </summary>
	private int convertTurnoToMinute(int turno) {
		float time = (float)turno / f_turnoSpeed;
		
		int minute = -1;
		if (time < mitjaPartTime) {
			minute = Mathf.FloorToInt (time * matchSpeedFirstHalf);
		} else {
			minute = Mathf.FloorToInt((time - mitjaPartTime) * matchSpeedSecondHalf + 45.0f);
		}
		
		return minute;
	}
	
	/// <summary>
	/// Own goals are also credited to the side named by the event's equipoID; the team's visitor
	/// flag picks the counter.
	/// </summary>
	private void addGoalWithEvent(EventData.CDEventData myEvent) {
		if(myEvent.eventTipo != EventData.CDEventData.EVENT_TYPE.GOL &&
			myEvent.eventTipo != EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA)
		{
			return;
		}
		int playerId = myEvent.jugadorID;
		int equipoId = myEvent.equipoID;
		InputData.CDTeam team = InputData.getTeamWithId (equipoId);
		
		if (team.visitor) {
			gui.addGoalVisitor();
		}
		else {
			gui.addGoalLocal();
		}	
	}
	
	/// <summary>
	/// Mirror of addGoalWithEvent, used when a warp goes backward over goals.
	/// </summary>
	private void substractGoalWithEvent(EventData.CDEventData myEvent) {
		if(myEvent.eventTipo != EventData.CDEventData.EVENT_TYPE.GOL &&
			myEvent.eventTipo != EventData.CDEventData.EVENT_TYPE.GOL_EN_PROPIA)
		{
			return;
		}
		
		int playerId = myEvent.jugadorID;
		int equipoId = myEvent.equipoID;
		InputData.CDTeam team = InputData.getTeamWithId (equipoId);
		
		if (team.visitor) {
			gui.substractGoalVisitor();
		}
		else {
			gui.substractGoalLocal();
		}
	}
}
