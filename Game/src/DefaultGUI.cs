using UnityEngine;

/// <summary>
/// The match viewer's HUD panel: the same framework as BravinexGUI; its touches go to the
/// MenuController beside it.
/// </summary>
public class DefaultGUI : BravinexGUI {
}
