/*
 * Builds a match team from XML in two passes. The constructor reads team stats and sorts player
 * nodes into starters and substitutes, and rellenaJugadores adds Jugador objects to those lists.
 * rellenaDatosAdicionales then fills names and colours, applies the default formation through
 * guardaFormacion and completes each known player by id, so it must run after the constructor has
 * filled the lists.
 */
using System.Xml;
using System.Collections.Generic;

public class Equipo
{
	public int id;
	public string nombre;
	public string color1;
	public string color2;
	public string color3;
	public string tipo;
	public List<Jugador> jugadores;
	public List<Jugador> sustitutos;
	public int posesion;
	public int corners;
	public int penaltis;
	public int fueradejuego;
	public Dictionary<int, int> formation;
	
	public Equipo( XmlNode team)
	{
		jugadores = new List<Jugador>();
		sustitutos = new List<Jugador>();
		// Identity layout, slot n holding position n for n = 1 to 11, used until a formation is
		// applied.
		Dictionary<int, int> formacionBase = new Dictionary<int, int>();
		formacionBase.Add(1, 1);
		formacionBase.Add(2, 2);
		formacionBase.Add(3, 3);
		formacionBase.Add(4, 4);
		formacionBase.Add(5, 5);
		formacionBase.Add(6, 6);
		formacionBase.Add(7, 7);
		formacionBase.Add(8, 8);
		formacionBase.Add(9, 9);
		formacionBase.Add(10, 10);
		formacionBase.Add(11, 11);
		formation = formacionBase;


		if (team != null)
		{
			// Each attribute is required when team is given; a missing one makes the lookup null
			// and throws.
			id = int.Parse(team.Attributes["id"].Value);
			posesion = int.Parse( team.Attributes["posesion"].Value);
			corners = int.Parse(team.Attributes["corners"].Value);
			penaltis = int.Parse(team.Attributes["penaltis"].Value);
			fueradejuego = int.Parse(team.Attributes["fueras_de_juego"].Value);
	
			XmlNodeList players = team.SelectNodes( "player");
		
			rellenaJugadores(players);
		}



	}
	
	public void rellenaJugadores( XmlNodeList players)
	{
		foreach (XmlNode node in players)
		{
			Jugador jugador = new Jugador(node);
			// The Jugador's titular flag decides the list, so every player lands in exactly one of
			// the two.
			if (jugador.titular)
				jugadores.Add(jugador);
			else
				sustitutos.Add(jugador);
		}
	}

	public void rellenaDatosAdicionales( XmlNode datosEquipo)
	{
		nombre = datosEquipo.SelectSingleNode( "name").InnerXml;
		// InnerXml keeps CDATA markers, so they are stripped to leave the plain team name.
		nombre = nombre.Replace("<![CDATA[", string.Empty);
		nombre = nombre.Replace("]]>", string.Empty);
		color1 = datosEquipo.Attributes["color1"].Value;
		color2 = datosEquipo.Attributes["color2"].Value;
		color3 = datosEquipo.Attributes["color3"].Value;
		tipo = datosEquipo.Attributes["tipo"].Value;
		string formacion = datosEquipo.Attributes["default_formation"].Value;

		XmlNodeList formations = datosEquipo.SelectSingleNode( "formations").SelectNodes( "formation");
		foreach( XmlNode node in formations)
		{
			string formationID= node.Attributes["id"].Value;
			// Only the formation whose id equals default_formation is applied; if none match, the
			// identity layout stays.
			if (formationID == formacion)
				guardaFormacion(node);
		}
		XmlNodeList players = datosEquipo.SelectSingleNode( "players").SelectNodes( "player");
		XmlNodeList substitutes = datosEquipo.SelectSingleNode( "substitutes").SelectNodes( "player");

		// Players are matched by id against the lists built by the constructor; a node with no
		// matching player is ignored.
		foreach( XmlNode node in players)
		{
			foreach( Jugador j in jugadores)
			{
				if (int.Parse(node.Attributes["id"].Value) == j.id)
				{
					j.fillInData(node);
					break;
				}
			}

		}

		foreach( XmlNode node in substitutes)
		{
			foreach( Jugador j in sustitutos)
			{
				if (int.Parse(node.Attributes["id"].Value) == j.id)
				{
					j.fillInData(node);
					break;
				}
			}
			
		}
	}


	public void guardaFormacion( XmlNode formationToSave)
	{
		// Example: "4,3,2" sets formation[1]=4, formation[2]=3 and formation[3]=2; slots not
		// listed keep their values, and entries past the eleventh add new keys.
		string formacionString = formationToSave.Attributes["positions"].Value;
		string[] formacion = formacionString.Split(',');
		
		int i = 1;
		foreach ( string posicion in formacion)
		{
			formation[i] = int.Parse(posicion);
			i++;
		}
	}
}
