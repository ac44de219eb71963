/*
 * Holds one player's identity, position and match statistics read from XML attributes, plus
 * rating, shirt number and fitness values read from a second node by `fillInData`. The two calls
 * fill separate sets of fields.
 */
using UnityEngine;
using System.Xml;

public class Jugador {
	public int id;
	public string name;
	public bool is_captain;
	public int media;
	public int lineup;
	public int defaultpos;
	public int initial_position;
	public int position;
	public int dorsal;
	public int demarcacion;
	public int banda;
	
	public int minutos;
	public int goles;
	public int asistencias;
	public int tiros_ok;
	public int tiros_total;
	public int pases_ok;
	public int pases_total;
	public int recuperaciones;
	public int perdidas;
	public int faltas;
	public int rojas;
	public int amarillas;
	public int fueradejuego;
	public int semanaslesion;
	public int energia;
	public int resistencia;
	public int forma;
	public int valoracion;
	public bool titular;
	
	/// <summary>
	/// With a null node every field keeps its default. Otherwise each attribute read here and the
	/// stats child must exist, or the access throws.
	/// </summary>
	public Jugador(XmlNode player) {
		if(player == null) {
			return;
		}
		id = int.Parse(player.Attributes["id"].Value);
		name = player.Attributes["name"].Value;
		initial_position = int.Parse(player.Attributes["initial_position"].Value);
		position = int.Parse(player.Attributes["position"].Value);
		demarcacion = int.Parse(player.Attributes["demarcacion"].Value);
		banda = int.Parse(player.Attributes["banda"].Value);

		XmlNode futbolero_stats = player.SelectSingleNode("stats");
		
		minutos = int.Parse(futbolero_stats.Attributes["minutos"].Value);
		goles = int.Parse(futbolero_stats.Attributes["goles"].Value);
		asistencias = int.Parse(futbolero_stats.Attributes["asistencias"].Value);
		tiros_ok = int.Parse(futbolero_stats.Attributes["tiros_ok"].Value);
		tiros_total = int.Parse(futbolero_stats.Attributes["tiros_total"].Value);
		pases_ok = int.Parse(futbolero_stats.Attributes["pases_ok"].Value);
		pases_total = int.Parse(futbolero_stats.Attributes["pases_total"].Value);
		recuperaciones = int.Parse(futbolero_stats.Attributes["recuperaciones"].Value);
		perdidas = int.Parse(futbolero_stats.Attributes["perdidas"].Value);
		faltas = int.Parse(futbolero_stats.Attributes["faltas"].Value);
		rojas = int.Parse(futbolero_stats.Attributes["rojas"].Value);
		amarillas = int.Parse(futbolero_stats.Attributes["amarillas"].Value);
		fueradejuego = int.Parse(futbolero_stats.Attributes["fuera_de_juego"].Value);
		semanaslesion = int.Parse(futbolero_stats.Attributes["semanas_lesion"].Value);
		
		valoracion = int.Parse(futbolero_stats.Attributes["valoracion"].Value);
		titular = futbolero_stats.Attributes["titular"].Value == "1";
	}
	
	public void fillInData(XmlNode inputData) {
		// These values are parsed as float and truncated, so "72.9" gives 72. If there is no
		// dorsal attribute, the shirt number falls back to the node's id.
		media = (int)float.Parse(inputData.Attributes["value"].Value);
		if (inputData.Attributes["dorsal"] != null) {
			dorsal = (int)float.Parse(inputData.Attributes["dorsal"].Value);
		} else {
			dorsal = (int)float.Parse(inputData.Attributes["id"].Value);
		}
		// Only the exact string "1" counts as captain.
		is_captain = inputData.Attributes["capitan"].Value == "1";
		lineup = (int)float.Parse(inputData.Attributes["lineup"].Value);
		defaultpos = (int)float.Parse(inputData.Attributes["defaultpos"].Value);

		XmlNode skills = inputData.SelectSingleNode("skills");

		energia = (int)float.Parse(skills.Attributes["energia"].Value);
		resistencia = (int)float.Parse(skills.Attributes["resistencia"].Value);
		forma = (int)float.Parse(skills.Attributes["forma"].Value);
	}
}
