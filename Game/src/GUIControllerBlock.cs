/*
 * Handles a blocking screen: every click is logged, and btn_close plays a sound and restarts the
 * connection routines.
 */
using UnityEngine;

public class GUIControllerBlock : BravinexGUIController
{
	public Main mainController;

	public static int nextScreen = -1;

	public override void CustomStart()
	{
	}

	public override void CustomUpdate()
	{
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		Slog.Log(base.gameObject.name + " GUI : " + element);

		if (gameobj == "load")
		{
		}
		// This is a separate if rather than an else-if, so the element is checked even when
		// gameobj is "load".
		if (element == "btn_close")
		{
			App.sound.playSound("click");
			App.connection.startConnectionRoutines();
		}
	}

	public override void goBack()
	{
		OnClickListener("GUIPopupGeneral", "btn_cancel", 0, 0);
	}
}
