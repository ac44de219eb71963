/*
 * Closes the hospital panel: a click on the cross plays the back sound and deactivates this
 * object, load events are ignored, and the back action returns to the stadium screen.
 */
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerHospital : BravinexGUIController
{
    public override void CustomStart()
    {
    }

    public override void CustomUpdate()
    {
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        if (gameobj == "load") {
            return;
        }
        if (element == "cross") {
            App.sound.playSound("back");
            base.gameObject.SetActive(false);
        }
    }

    public override void goBack()
    {
        App.screen.showGUI(ScreenManager.guiStadium);
    }
}
