/*
 * Builds a match record from two XML documents that the caller fills before calling loadData.
 * outputXml carries the result, the score, the penalty shootout and both team nodes. inputxml
 * carries the position list, attendance, income and extra per-team data. loadData turns each
 * position element into a Posicion labelled through positionNames, creates the two Equipo objects,
 * then passes each input team node to the matching side.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;


public class Partidosimulador {

	public int id_partido;
	public bool jugado;
	public bool encurso;
	public bool suspendido;
	public int asistentes;
	public int ingresos;
	public Equipo local_team;
	public Equipo visiting_team;
	public int local_goals;
	public int visitor_goals;

	public bool penalty_end;
	public int local_penalty_goals;
	public int visitor_penalty_goals;
    public bool loadedData;

    public XmlDocument outputXml;
    public XmlDocument inputxml;

    public List<Posicion> posiciones;
    public Dictionary<int, string> positionNames;
    public Partidosimulador()
    {
        outputXml = new XmlDocument();
        inputxml = new XmlDocument();
        posiciones = new List<Posicion>();
        
        // Maps position ids 1 to 18 to short labels; an input position id outside this set makes
        // the lookup in loadData throw KeyNotFoundException.
        positionNames = new Dictionary<int, string>()
        {
            {1,"PO"},
            {2, "LI"},
            {3, "DFI"},
            {4, "DFC"},
            {5, "DFD"},
            {6, "LD" },
            {7, "MI" },
            {8, "MCI"},
            {9, "MC"},
            {10, "MCD"},
            {11, "MD" },
            {12, "EI"},
            {13, "DLI" },
            {14, "DLC" },
            {15, "DLD" },
            {16, "ED" },
            {17, "MDF" },
            {18, "MOR" },
        };

        loadedData = false;
    }

    public void loadData()
    {
        XmlNode root = outputXml.DocumentElement;
        XmlNode rootinput = inputxml.DocumentElement;

        // If either document has no root element, nothing is read and loadedData stays false.
        if (root == null || rootinput == null)
        {
            return;
        }

        XmlNodeList posicionesinput = rootinput.SelectSingleNode("positions").SelectNodes("position");

        // Positions are appended to the existing list, so each call adds them again.
        foreach (XmlNode posicionnode in posicionesinput)
        {
            int id = int.Parse(posicionnode.Attributes["id"].Value);
            string nombre = positionNames[id];
            int demarcacion = int.Parse(posicionnode.Attributes["demarcacion"].Value);
            int banda = int.Parse(posicionnode.Attributes["banda"].Value);

            posiciones.Add(new Posicion(id,nombre, demarcacion, banda));
        }

        id_partido = int.Parse(root.Attributes["id"].Value);
        local_goals = int.Parse(root.Attributes["local_points"].Value);
        visitor_goals = int.Parse(root.Attributes["visiting_points"].Value);
        
        // An empty asistentes attribute counts as 0; a missing one throws, because the attribute
        // lookup returns null.
        if (rootinput.Attributes["asistentes"].Value == string.Empty)
        {
            asistentes = (0);
        }
        else
        {
            asistentes = (int.Parse(rootinput.Attributes["asistentes"].Value));
        }

        if (rootinput.Attributes["ingresos"].Value == string.Empty)
        {
            ingresos = 0;
        }
        else
        {
            ingresos = (int.Parse(rootinput.Attributes["ingresos"].Value));
        }

        // Only the exact string "1" marks a match decided on penalties; any other value gives
        // false.
        penalty_end = root.Attributes["penalty_end"].Value == "1";
        local_penalty_goals = (int.Parse(root.Attributes["local_penalty_points"].Value));
        visitor_penalty_goals = (int.Parse(root.Attributes["visiting_penalty_points"].Value));

        XmlNode local_rootnode = root.SelectSingleNode("local_team");
        XmlNode visitor_rootnode = root.SelectSingleNode("visiting_team");

        local_team = new Equipo(local_rootnode);
        visiting_team = new Equipo(visitor_rootnode);
        

        XmlNodeList competidoresinput = rootinput.SelectNodes("team");

        foreach (XmlNode team in competidoresinput)
        {
            // A team node whose visitor attribute is "0" fills the local side; any other value,
            // such as "1", fills the visiting side.
            if (team.Attributes["visitor"].Value == "0")
            {
                local_team.rellenaDatosAdicionales(team);
            }
            else
            {
                visiting_team.rellenaDatosAdicionales(team);
            }
        }

        // This is set last, so an exception from any parse above leaves it false.
        loadedData = true;
    }

}

/// <summary>
/// Holds one position's id, its label from positionNames, and the demarcacion and banda integers
/// read from the input XML.
/// </summary>
public class Posicion
{
    public int id;
    public string nombre;
    public int demarcacion;
    public int banda;

    

    public Posicion(int _id, string _nombre, int _demarcacion, int _banda )
    {
        id = _id;
        nombre = _nombre;
        demarcacion = _demarcacion;
        banda = _banda;
    }
}
