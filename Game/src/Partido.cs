/*
 * Builds a match record from a parsed JSON table. Common fields are always read, and the kind of
 * record chosen by tipo_sbt decides which extra fields are read. Any failure during parsing is
 * logged, and the fields read so far are kept.
 */
using UnityEngine;
using System.Collections;

public class Partido {
	public string camiseta_a;
	public string camiseta_b;
	public double fecha;
	public System.DateTime fechaDate;
	public string tipo;
	public string nombre_equipo_a;
	public string nombre_equipo_b;
	public string id_partido;
	public double media_a;
	public double media_b;
	
	public string id_equipo_a = string.Empty;
	public string id_equipo_b = string.Empty;
	
	public int clasificacion_a;
	public int clasificacion_b;
	public int classificacion_cambio_a;
	public int classificacion_cambio_b;
	public int racha_partidos_a;
	public int racha_partidos_b;
	
	public int goles_equipo_a;
	public int goles_equipo_b;
	
	public float ingresos;
	
	public string mvp_id = "0";
	public string mvp_nombre = string.Empty;
	public string partido_visible = "0";
	
	public Partido(Hashtable json, string tipo_sbt) {
		try {
		// The `Hashtable` indexer gives null for a missing key, so each check skips both absent
		// and null values and leaves the field's default.
		if(json["camiseta_a"] != null) {
			this.camiseta_a = (string)json["camiseta_a"];
		}
		if(json["camiseta_b"] != null) {
			this.camiseta_b = (string)json["camiseta_b"];
		}
		if(json["tipo"] != null) {
			this.tipo = (string)json["tipo"];
		}
		if(json["nombre_equipo_a"] != null) {
			this.nombre_equipo_a = (string)json["nombre_equipo_a"];
		}
		if(json["nombre_equipo_b"] != null) {
			this.nombre_equipo_b = (string)json["nombre_equipo_b"];
		}
		if(json["id_equipo_a"] != null) {
			this.id_equipo_a = (string)json["id_equipo_a"];
		}
		if(json["id_equipo_b"] != null) {
			this.id_equipo_b = (string)json["id_equipo_b"];
		}
		if(json["id_partido"] != null) {
			this.id_partido = (string)json["id_partido"];
		}
		if(json["media_a"] != null) {
			this.media_a = (double)json["media_a"];
		}
		if(json["media_b"] != null) {
			this.media_b = (double)json["media_b"];
		}			
		// fecha is read as seconds since the Unix epoch; without it, fechaDate is the epoch
		// itself, never `DateTime.MinValue`.
		if(json["fecha"] != null) {
			this.fecha = (double)json["fecha"];
			this.fechaDate = SBT.UnixEpoch.AddSeconds(this.fecha);
		} else {
			this.fechaDate = SBT.UnixEpoch;
		}
		
		// En los proximos partidos
		if(tipo_sbt == "proximo_partido") {
			if(json["clasificacion_a"] != null) {
				this.clasificacion_a = int.Parse((string)json["clasificacion_a"]);
			}
			if(json["clasificacion_b"] != null) {
				this.clasificacion_b = int.Parse((string)json["clasificacion_b"]);
			}
			if(json["classificacion_cambio_a"] != null) {
				this.classificacion_cambio_a = int.Parse((string)json["classificacion_cambio_a"]);
			}
			if(json["classificacion_cambio_b"] != null) {
				this.classificacion_cambio_b = int.Parse((string)json["classificacion_cambio_b"]);
			}
			if(json["racha_partidos_a"] != null) {
				this.racha_partidos_a = int.Parse((string)json["racha_partidos_a"]);
			}
			if(json["racha_partidos_b"] != null) {
				this.racha_partidos_b = int.Parse((string)json["racha_partidos_b"]);
			}
		}
		// En los Ultimos partidos
		else if(tipo_sbt == "ultimo_partido") {
			if(json["clasificacion_a"] != null) {
				this.clasificacion_a = int.Parse((string)json["clasificacion_a"]);
			}
			if(json["clasificacion_b"] != null) {
				this.clasificacion_b = int.Parse((string)json["clasificacion_b"]);
			}
			if(json["classificacion_cambio_a"] != null) {
				this.classificacion_cambio_a = int.Parse((string)json["classificacion_cambio_a"]);
			}
			if(json["classificacion_cambio_b"] != null) {
				this.classificacion_cambio_b = int.Parse((string)json["classificacion_cambio_b"]);
			}
			if(json["goles_equipo_a"] != null) {
				this.goles_equipo_a = int.Parse((string)json["goles_equipo_a"]);
			}
			if(json["goles_equipo_b"] != null) {
				this.goles_equipo_b = int.Parse((string)json["goles_equipo_b"]);
			}
			if(json["ingresos"] != null) {
				this.ingresos = float.Parse((string)json["ingresos"]);
			}
			if(json["mvp_id"] != null) {
				this.mvp_id = (string)json["mvp_id"];
			}
			if(json["mvp_nombre"] != null) {
				this.mvp_nombre = (string)json["mvp_nombre"];
			}
			if(json["partido_visible"] != null) {
				this.partido_visible = (string)json["partido_visible"];
			}
		}
		} catch (System.Exception e) {
			Slog.Log("Partido ("+tipo+"): Parse error: "+e.StackTrace);
		}
	}
	
}
