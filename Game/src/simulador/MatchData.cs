/*
 * Builds one match description from XML. It reads demarcacion and banda values for each position
 * id, the match's id, type and ingresos attributes, and one TeamPreferences per team child
 * element, in document order.
 */
using System.Collections.Generic;
using System.Xml;

namespace simulador {
    public class MatchData {
        public int id;
        public int tipo;
        public float ingresos;
        public int asistentes;
        public TeamPreferences[] teams;
        public Dictionary<int, int> demarcaciones;
        public Dictionary<int, int> bandas;

        public MatchData() {
        }


        public static MatchData parse(XmlElement node) {
            MatchData result = new MatchData();
            result.demarcaciones = new Dictionary<int, int>();
            result.bandas = new Dictionary<int, int>();
            XmlElement section = ParseXML.getChildNode(node, "positions");
            XmlElement[] xmls_data = ParseXML.getChildNodesByName(section, "position");
            for (int i = 0; i < xmls_data.Length; i++) {
                int id = ParseXML.getAttributeInt(xmls_data[i], "id");
                int demarcacion = ParseXML.getAttributeInt(xmls_data[i], "demarcacion");
                // The indexer is used rather than Add, so a repeated position id overwrites the
                // earlier entry instead of throwing.
                result.demarcaciones[id] = demarcacion;
                int banda = ParseXML.getAttributeInt(xmls_data[i], "banda");
                result.bandas[id] = banda;
            }
            result.id = ParseXML.getAttributeInt(node, "id");
            result.tipo = ParseXML.getAttributeInt(node, "type");
            result.ingresos = ParseXML.getAttributeFloat(node, "ingresos");
            XmlElement[] xmls = ParseXML.getChildNodesByName(node, "team");
            // The array is sized by the number of team elements found, so it can hold any count,
            // including none.
            result.teams = new TeamPreferences[xmls.Length];
            for (int i = 0; i < xmls.Length; i++) {
                result.teams[i] = TeamPreferences.parse(xmls[i]);
            }
            return result;
        }
    }
}
