/*
 * Holds one team tactic as float settings for line positions, play style and game control, keyed
 * by an integer id. parse builds it from an XML element: it sets the id, loads defaults through
 * initTactic, then assigns each setting from the element attribute of the same name.
 */
using UnityEngine;
using System.Xml;

namespace simulador{
	public class Tactic {
		public int id;
		//distribución del equipo
		public float pos_del;
		public float pos_med;
		public float pos_def;
		//Estilo juego
		public float agresividad;
		public float defensa;
		public float ataque;
		//Control de juego
		public float juego;

		public Tactic(int _id){
			id=_id;

		}
		/// <summary>
		/// The id attribute is read first because the constructor needs it.
		/// </summary>
		public static Tactic parse(XmlElement node){
			int id=ParseXML.getAttributeInt(node,"id");
			Tactic t=new Tactic(id);
			t.initTactic();

			t.pos_del = ParseXML.getAttributeFloat(node,"pos_del");
			t.pos_med = ParseXML.getAttributeFloat(node,"pos_med");
			t.pos_def = ParseXML.getAttributeFloat(node,"pos_def");

			t.agresividad = ParseXML.getAttributeFloat(node,"agresividad");
			t.defensa = ParseXML.getAttributeFloat(node,"defensa");
			t.ataque = ParseXML.getAttributeFloat(node,"ataque");
			t.juego = ParseXML.getAttributeFloat(node,"juego");
			return t;
		}
		/// <summary>
		/// Defaults set before parse reads the attributes; forward lines start higher than
		/// defensive ones.
		/// </summary>
		void initTactic(){
			//distribución del equipo
			pos_del = 60;
			pos_med = 50;
			pos_def = 40;
			//Estilo juego
			agresividad = 50;
			defensa = 50;
			ataque = 50;
			//Control de juego
			juego = 50;

		}


	}

}
