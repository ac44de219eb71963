using UnityEngine;

/// <summary>
/// The match viewer's data, on the Globals object beside webVisualizer.
/// </summary>
public class Datos : MonoBehaviour {

	public static int maxTurn;
}
