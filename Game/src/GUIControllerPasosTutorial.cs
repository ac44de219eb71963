/*
 * Runs a step-by-step tutorial by turning clicks on named GUI elements into advances of a step
 * counter held on a MainTutorial component. CustomStart looks up that component, and a
 * SoundManager if one exists, by scene object name. OnClickListener then checks the current step
 * number against the element that may advance it, plays a sound and calls setNextPaso. A click on
 * any other element during a step changes nothing, while "salir" leaves the tutorial by loading
 * another scene.
 */
using UnityEngine;

public class GUIControllerPasosTutorial : BravinexGUIController {

	private float lastTimeCount;

	public MainTutorial main;

	/// <summary>
	/// Stays null when the scene has no object named SoundManager.
	/// </summary>
	SoundManager sound;
	
   	public override void CustomStart () {
		// GameObject.Find returns null when no object has this name, so the scene must contain a
		// MainController carrying MainTutorial or this line throws.
		main = GameObject.Find("MainController").GetComponent<MainTutorial>();

		if(GameObject.Find ("SoundManager")!=null){
			sound = GameObject.Find ("SoundManager").GetComponent <SoundManager>();
		}
	}

	public override void CustomUpdate ()
	{
		// Moves the marker forward once more than a second has passed; with lastTimeCount 3.0 and
		// level time 4.2, 4.0 is below 4.2, so the marker becomes 4.2.
		if((lastTimeCount+1f)<Time.timeSinceLevelLoad){
			lastTimeCount=Time.timeSinceLevelLoad;
		}
	}

	public override void OnClickListener(string gameobj, string element, int index, int player){
		// This test reads gameobj rather than element, so a "load" click is dropped before any
		// element is compared.
		if(gameobj.Equals ("load")){
			return;
		} else if (element.Equals("awake")) {

		} else if (element.Equals("salir")) {
			// Sound is switched off and the loading object shown before the scene change, so
			// nothing else plays during the load.
			sound.gameObject.SetActive(false);
			main.loading.gameObject.SetActive(true);
			App.idPartidoToShow=-1258;
			Application.LoadLevel("simulacion");
		} else if(main.pasoActual == 1 && (element.Equals("bocadillo"))){
			// Each branch pairs one step number with the one element that advances it; at step 3
			// only "bg" counts, so a "bocadillo" click there matches no branch and does nothing.
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 2 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 3 && (element.Equals("bg"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 4 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 5 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 6 && (element.Equals("boton_oros"))){
			// Steps 6, 10, 16, 21 and 26 advance on "boton_oros" and play "balones" instead of
			// "click".
			sound.playSound ("balones");
			main.setNextPaso();
		} else if(main.pasoActual == 7 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 8 && (element.Equals("bg"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 9 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 10 && (element.Equals("boton_oros"))){
			sound.playSound ("balones");
			main.setNextPaso();

		} else if(main.pasoActual == 11 && (element.Equals("bg"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 12 && (element.Equals("bg"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 13 && (element.Equals("bg"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 14 && (element.Equals("boton_precio1"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 15 && (element.Equals("precios_hint"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 16 && (element.Equals("boton_oros"))){
			sound.playSound ("balones");
			main.setNextPaso();
		} else if(main.pasoActual == 17 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 18 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 19 && (element.Equals("bg1"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 20 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 21 && (element.Equals("boton_oros"))){
			sound.playSound ("balones");
			main.setNextPaso();
		} else if(main.pasoActual == 22 && (element.Equals("text_balls") || element.Equals ("bocadillo"))){
			// Step 22 is the one step that accepts either of two elements, and it plays "money".
			sound.playSound ("money");
			main.setNextPaso();
		} else if(main.pasoActual == 23 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 24 && (element.Equals("buy_button"))){
			sound.playSound ("balones");
			main.setNextPaso();
		} else if(main.pasoActual == 25 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 26 && (element.Equals("boton_oros"))){
			sound.playSound ("balones");
			main.setNextPaso();
		} else if(main.pasoActual == 27 && (element.Equals("bg_click"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 28 && (element.Equals("bocadillo"))){
			sound.playSound ("click");
			main.setNextPaso();
		} else if(main.pasoActual == 29 && (element.Equals("bg"))){
			 // From here on the sound is played only if a SoundManager was found; the step still
			 // advances either way.
			 if(sound!=null) {sound.playSound ("click");}
			 main.setNextPaso();
		} else if(main.pasoActual == 30 && (element.Equals("bocadillo"))){
			 if(sound!=null) {sound.playSound ("click");}
			main.setNextPaso();
		} else if(main.pasoActual == 32 && (element.Equals("bocadillo"))){
			 if(sound!=null) {sound.playSound ("click");}
			main.setNextPaso();
		} else if(main.pasoActual == 33 && (element.Equals("bg"))){
			 if(sound!=null) {sound.playSound ("click");}
			main.setNextPaso();
		}
	}

    /// <summary>
    /// Going back does nothing on this screen.
    /// </summary>
    public override void goBack() { }
}
