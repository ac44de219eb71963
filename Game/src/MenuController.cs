using UnityEngine;

/// <summary>
/// The controller of the match viewer's HUD: each touch of an element is told to whoever listens,
/// as "panel!element" with the item index.
/// </summary>
public class MenuController : BravinexGUIController {

	public delegate void ClickedButton(string s, int index);

	public static event ClickedButton clickedButton;

	public override void OnClickListener(string gameobj, string element, int index, int player) {
		if (gameobj == "load" || element == "awake") return;
		if (clickedButton != null) clickedButton(gameobj + "!" + element, index);
	}
}
