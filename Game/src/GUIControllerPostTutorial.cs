/*
 * Shows a speech bubble after the tutorial that moves through textos one click at a time. After
 * totalPasos clicks it marks the tutorial as finished in App and in stored prefs, goes to the home
 * screen and sets the home layer's indicator to "!" and shows its detail.
 */
using UnityEngine;

public class GUIControllerPostTutorial : BravinexGUIController
{
	/// <summary>
	/// Counts bubble clicks from 0 and is also the index into textos for the next text.
	/// </summary>
	private int pasos;
	private int totalPasos = 2;
	public string[] textos = new string[]{"TUTORIAL_POST_01", "TUT_37_AÑADIDO"};
	public override void CustomStart ()
	{}
	public override void CustomUpdate()
	{
	}
	
	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if(gameobj == "load")
		{}
		else if(element == "bocadillo")
		{
			// With totalPasos 2, the first click makes pasos 1 and shows textos[1]; the second
			// makes pasos 2 and finishes.
			pasos++;
			if(pasos >= totalPasos)
			{
				App.tutorialPostfinished = true;
				PlayerPrefsEncrypted.SetBool("tutorialPostfinished", true);
				
				App.sound.playSound("click");
				App.myCamera.setReadyClick(false);
				
				App.screen.showGUI(ScreenManager.home);
				((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).vickyNum.text = "!";
				((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).vickyDetail.SetActive(true);
			}
			else
			{
				App.sound.playSound("click");
				App.main.guiPostTutorial.FindElement("bocadillo").setText(textos[pasos]);
			}

		}
		
	}
	
	public override void goBack()
	{
	}
}
