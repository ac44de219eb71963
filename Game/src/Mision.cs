/*
 * Builds missions from parsed JSON and reports completed missions to the server. The reply is
 * handled by storing a per-mission flag in `PlayerPrefs`, so a mission that was paid successfully
 * is never sent again.
 */
using UnityEngine;
using System.Collections;

public class Mision {
	public static string completingMission;
	public const string MISION_VER_TIENDA_BDO = "1114";
	public const string MISION_SIM_PARTIDO = "1145";
		
    public string id;      
    public string nombre;      
    public string descripcion;      
    public string oros;      
    public string dinero;      
    public string puntos;      
    public string accion;      
    public string url;      
    public string texto_boton;      
    public double fecha;      
    public string completada;
	
    /// <summary>
    /// Keys missing from the table leave their fields null, or 0 for fecha; nombre and descripcion
    /// are HTML-decoded, and fecha must be a boxed double.
    /// </summary>
    public Mision(Hashtable json) {
		if(json.ContainsKey("id")) {
			this.id = (string)json["id"];
		}

		if(json.ContainsKey("nombre")) {
			this.nombre = UserConnection.DecodeHtmlChars((string)json["nombre"]);
		}

		if(json.ContainsKey("descripcion")) {
			this.descripcion = UserConnection.DecodeHtmlChars((string)json["descripcion"]);
		}

		if(json.ContainsKey("oros")) {
			this.oros = (string)json["oros"];
		}

		if(json.ContainsKey("dinero")) {
			this.dinero = (string)json["dinero"];
		}

		if(json.ContainsKey("puntos")) {
			this.puntos = (string)json["puntos"];
		}

		if(json.ContainsKey("accion")) {
			this.accion = (string)json["accion"];
		}

		if(json.ContainsKey("url")) {
			this.url = (string)json["url"];
		}

		if(json.ContainsKey("tb")) {
			this.texto_boton = (string)json["tb"];
		}

		if(json.ContainsKey("fecha")) {
			this.fecha = (double)json["fecha"];
		}

		if(json.ContainsKey("completada")) {
			this.completada = (string)json["completada"];
		}
	}
	
    override public string ToString() {   
        string tmp = "Mision " + this.nombre + ":\n";
		tmp += "id: " + this.id + "\n";
		tmp += "descripcion: " + this.descripcion + "\n";
		tmp += "oros: " + this.oros + "\n";
		tmp += "dinero: " + this.dinero + "\n";
		tmp += "puntos: " + this.puntos + "\n";
		tmp += "accion: " + this.accion + "\n";
		tmp += "url: " + this.url + "\n";
		return tmp;
    }	
	public static void sendCompleteMision(string idm) {
		if(App.sbt.misiones == null) {
			return;
		}
		
		// The request is sent only if the mission has no stored flag and is among the first three
		// entries of `App.sbt.misiones`; any other id is ignored.
		int accomplished = PlayerPrefs.GetInt("mission-"+idm+"-acomplished", 0);
		if(accomplished == 0) {
			Mision m1 = null, m2 = null, m3 = null;
			if(App.sbt.misiones.Count > 0) {
				m1 = (Mision)App.sbt.misiones[0];
			}
			if(App.sbt.misiones.Count > 1) {
				m2 = (Mision)App.sbt.misiones[1];				
			}
			if(App.sbt.misiones.Count > 2) {
				m3 = (Mision)App.sbt.misiones[2];
			}
			
			if((m1 != null && m1.id == idm) || (m2 != null && m2.id == idm) || (m3 != null && m3.id == idm)) {
				// Each reply is paired with its own mission, even when a second one completes first.
				App.connection.getUrl(UserConnection.StrikerUrl+"home_acciones.php?acc=complete_logro&idm="+idm, delegate(string data, bool success) {
					completingMission = idm;
					sendMissionCallback(data, success);
				});
			}
		}
	}	
	static void sendMissionCallback(string data, bool success) {
		// Whether the mission is paid depends only on the reply text being "1". Any other reply
		// only logs, leaving the flag unset so a later call retries.
		if(data == "1") {
			PlayerPrefs.SetInt("mission-"+completingMission+"-acomplished", 1);
			Slog.Log("Paying mission "+completingMission+" OK!");
		} else {
			Slog.Log("Paying mission "+completingMission+" error!");
		}
	}
}
