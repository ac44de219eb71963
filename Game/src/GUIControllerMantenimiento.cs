/*
 * Maintenance screen: every click is logged with the object's name, only Btn_Facebook acts by
 * playing the click sound and opening an external page, and the back action does nothing.
 */
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerMantenimiento : BravinexGUIController
{
    public override void CustomStart()
    {
    }

    public override void CustomUpdate()
    {
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        Slog.Log(base.gameObject.name + " GUI : " + element);
        if (element == "Btn_Facebook") {
            App.sound.playSound("click");
            Application.OpenURL("https://www.facebook.com/examplegamegroup");
        }
    }

    public override void goBack()
    {
    }
}
