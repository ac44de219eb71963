/*
 * Sends game analytics events under fixed category strings. Each helper supplies the category
 * literal for one area of the game and passes action, label and value unchanged to trackEvent,
 * which forwards all four to mobileIntegration.trackEvent.
 */
using UnityEngine;

public static class Tracker {
	/// <summary>
	/// Every helper below ends here, and arguments are forwarded without any null or empty checks.
	/// </summary>
	public static void trackEvent(string category, string action, string label, long valor) {
		mobileIntegration.trackEvent (category, action, label, valor);
	}

	public static void trackCity(string action, string label, long valor){
		trackEvent ("Ciudad deportiva", action, label, valor);
	}

	public static void trackTienda(string action, string label, long valor){
		trackEvent ("Tienda", action, label, valor);
	}

	public static void trackDaily(string action, string label, long valor){
		trackEvent ("Recompensa diaria", action, label, valor);
	}

	public static void trackNegociacion(string action, string label, long valor){
		trackEvent ("Negociacion", action, label, valor);
	}

	public static void trackEntrenador(string action, string label, long valor){
		trackEvent ("Entrenador", action, label, valor);
	}
	
	public static void trackClub(string action, string label, long valor){
		trackEvent ("Club", action, label, valor);
	}

	public static void trackGUI(string action, string label, long valor){
		trackEvent ("GUI", action, label, valor);
	}

	public static void trackPartido(string action, string label, long valor){
		trackEvent ("Partido", action, label, valor);
	}

	/// <summary>
	/// The category sent is the literal "Alertas", not the method name.
	/// </summary>
	public static void trackAlert(string action, string label, long valor){
		trackEvent ("Alertas", action, label, valor);
	}
}
