/*
 * Parses the player's team summary from a JSON table whose numbers arrive as strings. Every field
 * is optional: a key that is absent or null keeps its default, and the name, stadium, supporters
 * and private-league texts fall back to localized literals. The texts are then HTML-decoded, and
 * the category and group choose the league chat room written into Chat's shared room list.
 */
using UnityEngine;
using System.Collections;
using System;

public class EquipoData
{
	/// <summary>
	/// Empty strings rather than null, so readers get a usable value when the server omits a
	/// colour.
	/// </summary>
	public string color1 = string.Empty;
	public string color2 = string.Empty;
	public string color3 = string.Empty;

    //Extra info for backbutton
    public int id;
    public string nombre;
	public string estadio;
	public string aficion;
	public int camiseta;
	public int id_pais;
	public int socios;
	public int aficionados;
	public int media;
	public int id_liga;
    public string liga = string.Empty;
    public int liga_pos;
    public int liga_change;
    /// <summary>
    /// categoria and grupo default to 1, so a table without them still yields the room "bliga_1_1".
    /// </summary>
    public int categoria = 1;
    public int grupo = 1;
    public int ronda_copa;
    public int id_privada;
    public string privada;
    public int privada_pos;
    public int privada_change;

    public EquipoData(Hashtable valores) {
        if(valores == null)
			return;
			
        // One try around the whole parse: the first bad value stops it, fields read earlier keep
        // their values, later ones stay at defaults and the chat room is not updated.
        try {
            if (valores.ContainsKey("id") && valores["id"] != null) { id = int.Parse((string)valores["id"]); }
            if (valores.ContainsKey("col1") && valores["col1"] != null) { color1 = (string)valores["col1"]; }
            if (valores.ContainsKey("col2") && valores["col2"] != null) { color2 = (string)valores["col2"]; }
            if (valores.ContainsKey("col3") && valores["col3"] != null) { color3 = (string)valores["col3"]; }
            if (valores.ContainsKey("camiseta") && valores["camiseta"] != null) { camiseta = int.Parse((string)valores["camiseta"]); }
            if (valores.ContainsKey("id_pais") && valores["id_pais"] != null) { id_pais = int.Parse((string)valores["id_pais"]); }
            if (valores.ContainsKey("socios") && valores["socios"] != null) { socios = int.Parse((string)valores["socios"]); }
            if (valores.ContainsKey("aficionados") && valores["aficionados"] != null) { aficionados = int.Parse((string)valores["aficionados"]); }
            if (valores.ContainsKey("media") && valores["media"] != null) { media = int.Parse((string)valores["media"]); }
            if (valores.ContainsKey("id_liga") && valores["id_liga"] != null) {id_liga = int.Parse((string)valores["id_liga"]); }
            if (valores.ContainsKey("ronda_copa") && valores["ronda_copa"] != null) { ronda_copa = int.Parse((string)valores["ronda_copa"]); }
            if (valores.ContainsKey("id_privada") && valores["id_privada"] != null) { id_privada = int.Parse((string)valores["id_privada"]); }
			
            if (valores.ContainsKey("liga") && valores["liga"] != null) { liga = (string)valores["liga"]; }
            if (valores.ContainsKey("liga_pos") && valores["liga_pos"] != null) { liga_pos = int.Parse((string)valores["liga_pos"]); }
            if (valores.ContainsKey("liga_change") && valores["liga_change"] != null) { liga_change = int.Parse((string)valores["liga_change"]); }
            // The JSON key "div" feeds categoria.
            if (valores.ContainsKey("div") && valores["div"] != null) { categoria = int.Parse((string)valores["div"]); }
            if (valores.ContainsKey("grupo") && valores["grupo"] != null) { grupo = int.Parse((string)valores["grupo"]); }
			
            // Missing names are replaced by localized literals, so nombre, estadio and aficion are
            // only null when the parse stops before reaching here.
            if (valores.ContainsKey("nombre") && valores["nombre"] != null) { nombre = (string)valores["nombre"]; } else { nombre = LocaleManager.getLiteral("SIN_EQUIPO"); }
			if (valores.ContainsKey("estadio") && valores["estadio"] != null) { estadio = (string)valores["estadio"]; } else { estadio = LocaleManager.getLiteral("ESTADIO"); }
			if (valores.ContainsKey("aficion") && valores["aficion"] != null) { aficion = (string)valores["aficion"]; } else { aficion = LocaleManager.getLiteral("AFICION"); }

            if (valores.ContainsKey("privada") && valores["privada"] != null) {
	            privada = (string)valores["privada"];
                // The private-league position and change are read only when a private league name
                // is present.
                if (valores.ContainsKey("privada_pos") && valores["privada_pos"] != null) {
                    privada_pos = int.Parse((string)valores["privada_pos"]);
                }
                if (valores.ContainsKey("privada_change") && valores["privada_change"] != null) {
                    privada_change = int.Parse((string)valores["privada_change"]);
                }
            }else{
                privada = LocaleManager.getLiteral("SIN_LIGA");
            }

            // Runs after the fallbacks, so the localized literals also pass through the HTML
            // decoder.
            nombre = UserConnection.DecodeHtmlChars(nombre);
            estadio = UserConnection.DecodeHtmlChars(estadio);
            aficion = UserConnection.DecodeHtmlChars(aficion);
            privada = UserConnection.DecodeHtmlChars(privada);

            // Example: categoria 2 and grupo 3 give "bliga_2_3". The array is static, so the most
            // recently built EquipoData decides which league room the next conectar joins.
            string categoriaStr = "bliga_" + categoria + "_" + grupo;
            Chat.salasActivas[2] = categoriaStr; //Field right after "mercado"
        }catch(Exception e) {
            Slog.Log("EquipoData: Parse error: " + e.StackTrace);
        }
    }
}
