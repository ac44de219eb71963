/*
 * Holds one player's data read from an XML node: base skills (fields ending in 0), power-up
 * levels, per-position averages, and the working skills that updateAverages derives from the base
 * ones. parse fills all of it and then calls updateAverages for the default position. Calling
 * updateAverages again with another position rescales the working skills and records that position
 * as playing_pos.
 */
using System;
using System.Xml;

namespace simulador
{
	public class PlayerPreferences
	{
	public int id;
	public int lineup;
	public int default_pos;
	public int playing_pos;
	public int initial_pos;
	public float value0;
	public float pase0;
	public float tiro0;
	public float regate0;
	public float velocidad0;
	public float robo0;
	public float paradas0;
	public float resistencia0;
	public float tecnica0;
	public float agresividad0;
	public float liderazgo0;
	public float energia0;
	public float forma0;
	public float moral0;
	public float experiencia0;
	public float value;
	public float pase;
	public float tiro;
	public float regate;
	public float velocidad;
	public float robo;
	public float paradas;
	public float resistencia;
	public float tecnica;
	public float agresividad;
	public float liderazgo;

	public float energia;
	public float forma;
	public float moral;
	public float experiencia;

	public int skin;
	public int hair;
	public bool capitan;
	public bool penaltis;
	public bool faltas;
	public bool corners;

	public string name;
	public string nick;

	public float tiro_penaltis;
	public float cambio_de_ritmo;
	public float correr_con_balon;
	public float pulmon_de_acero;
	public float rompe_redes;
	public float pantera;
	public float juego_aereo;
	public float entrada_deslizante;
	public float pase_preciso;
	public float as_del_eslalom;
	public float mediatico;
	public float muro_defensivo;

	/// <summary>
	/// Indexed by position number: entry 0 is fixed at 0, and entries 1..18 come from attributes
	/// A1..A18.
	/// </summary>
	public float[] medias = new float[19];

	public PlayerPreferences()
	{

	}



	public static PlayerPreferences parse( XmlElement node )
	{
		PlayerPreferences ppref = new PlayerPreferences( );
		ppref.id = ParseXML.getAttributeInt( node, "id" );
		// Stored zero-based, one below the attribute value.
		ppref.lineup = ParseXML.getAttributeInt( node, "lineup" )-1;
		ppref.default_pos = ParseXML.getAttributeInt( node, "defaultpos" );
		ppref.playing_pos = ppref.default_pos;
		ppref.initial_pos = ppref.playing_pos;
		ppref.value = ParseXML.getAttributeFloat( node, "value" );
		XmlElement skills = ParseXML.getChildNode( node, "skills" );
		XmlElement averages = ParseXML.getChildNode( node, "averages" );
		XmlElement[] powerups = ParseXML.getChildNodesByName( node, "powerups" );
		// Only the powerup children of the first powerups element are read, so the node needs at
		// least one powerups element.
		XmlElement[] powerup_nodes = ParseXML.getChildNodesByName( powerups[0], "powerup" );
	
		ppref.pase0 = ParseXML.getAttributeFloat( skills, "pase" );
		ppref.tiro0 = ParseXML.getAttributeFloat( skills, "tiro" );
		ppref.regate0 = ParseXML.getAttributeFloat( skills, "regate" );
		ppref.velocidad0 = ParseXML.getAttributeFloat( skills, "velocidad" );
		ppref.robo0 = ParseXML.getAttributeFloat( skills, "robo" );
		ppref.paradas0 = ParseXML.getAttributeFloat( skills, "paradas" );
		ppref.resistencia0 = ParseXML.getAttributeFloat( skills, "resistencia" );
		ppref.tecnica0 = ParseXML.getAttributeFloat( skills, "tecnica" );
		ppref.agresividad0 = ParseXML.getAttributeFloat( skills, "agresividad" );
		ppref.liderazgo0 = ParseXML.getAttributeFloat( skills, "liderazgo" );
		ppref.experiencia0 = ParseXML.getAttributeFloat( skills, "experiencia" );
		// energia, forma and moral go straight into the working fields; their 0 counterparts keep
		// their defaults, and updateAverages doesn't change them.
		ppref.energia = ParseXML.getAttributeFloat( skills, "energia" );
		ppref.forma = ParseXML.getAttributeFloat( skills, "forma" );
		ppref.moral = ParseXML.getAttributeFloat( skills, "moral" );
		ppref.skin = ParseXML.getAttributeInt( node, "piel" );
		ppref.hair = ParseXML.getAttributeInt( node, "pelo" );
		ppref.capitan = ( ParseXML.getAttributeInt( node, "capitan" ) == 1 );
		ppref.penaltis = ( ParseXML.getAttributeInt( node, "penaltis" ) == 1 );
		ppref.faltas = ( ParseXML.getAttributeInt( node, "faltas" ) == 1 );
		ppref.corners = ( ParseXML.getAttributeInt( node, "corners" ) == 1 );
		// InnerText joins the text of every descendant node, so any text inside skills, averages
		// or powerups also ends up in the name.
		ppref.name = node.InnerText;

		ppref.medias[0] = 0;
		for ( int i = 1; i <= 18; ++i )
		{
			ppref.medias[i] = ParseXML.getAttributeFloat( averages, "A" + i );
		}

		// Names must match exactly. Unknown names are ignored, a repeated name keeps the last
		// level, and integer levels are stored as floats.
		for ( int i = 0; i < powerup_nodes.Length; ++i )
		{
			string powerup = ParseXML.getAttributeString( powerup_nodes[i], "nombre" );
			int level = ParseXML.getAttributeInt( powerup_nodes[i], "nivel" );
			
			if (powerup.Equals("TIRO_PENALTIS"))
			ppref.tiro_penaltis = level;
			if (powerup.Equals("CAMBIO_DE_RITMO"))
			ppref.cambio_de_ritmo = level;
			if (powerup.Equals("CORRER_CON_BALON"))
			ppref.correr_con_balon = level;
			if (powerup.Equals("PULMON_DE_ACERO"))
			ppref.pulmon_de_acero = level;
			if (powerup.Equals("ROMPE_REDES"))
			ppref.rompe_redes = level;
			if (powerup.Equals("PANTERA"))
			ppref.pantera = level;
			if (powerup.Equals("JUEGO_AEREO"))
			ppref.juego_aereo = level;
			if (powerup.Equals("ENTRADA_DESLIZANTE"))
			ppref.entrada_deslizante = level;
			if (powerup.Equals("PASE_PRECISO"))
			ppref.pase_preciso = level;
			if (powerup.Equals("AS_DEL_ESLALOM"))
			ppref.as_del_eslalom = level;
			if (powerup.Equals("MEDIATICO"))
			ppref.mediatico = level;
			if (powerup.Equals("MURO_DEFENSIVO"))
			ppref.muro_defensivo = level;
		
		}

		// After the power-ups, so the adjusted skills carry their bonuses.
		ppref.updateAverages( ppref.default_pos );

		return ppref;
	}

	/// <summary>
	/// The weight is the target position's average divided by the default position's average plus
	/// one; the +1 keeps the divisor nonzero when that average is 0. With medias[default_pos] = 79,
	/// medias[pos] = 39, pase0 80 and pase_preciso 2, the weight is 0.4875 and pase becomes 39 + 10
	/// = 49. Bonuses are added after weighting, so they aren't scaled. At the default position the
	/// weight is m/(m+1), just under 1.
	/// </summary>
	public virtual void updateAverages( int pos )
	{
		float weight = (medias[pos] / (medias[default_pos]+1));
		pase = weight * pase0 + (pase_preciso*5);
		tiro = weight * tiro0;
		regate = weight * regate0 + (cambio_de_ritmo*5);
		velocidad = weight * velocidad0 + (as_del_eslalom*2);
		robo = weight * robo0 + (muro_defensivo*5);
		paradas = weight * paradas0;
		resistencia = weight * resistencia0 + (pulmon_de_acero*5);
		tecnica = weight * tecnica0;
		agresividad = weight * agresividad0;
		liderazgo = weight * liderazgo0;
		experiencia = weight * experiencia0;

		playing_pos = pos;
	}
	}
}
