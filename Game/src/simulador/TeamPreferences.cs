using System.Collections.Generic;
using System.Xml;

namespace simulador {
    /// <summary>
    /// One &lt;team&gt; of the match input: its name and ids, formations, tactics, advanced tactics,
    /// starters and bench.
    /// </summary>
    public class TeamPreferences {
        public string name;
        public int team_id;
        public bool visitor;
        public int camiseta;
        public int tactica;
        public int formation;
        public Slots<Formation> formations = new Slots<Formation>();
        public Slots<Tactic> tactics = new Slots<Tactic>();
        public Dictionary<int, AdvancedTactic> advanced_tactics = new Dictionary<int, AdvancedTactic>();
        public PlayerPreferences[] main_players;
        public PlayerPreferences[] substitutes;

        /// <summary>
        /// Starters go to main_players by lineup, so [0] is the keeper. Slot 0 of formations and
        /// tactics holds the first one listed unless one has id 0, so the fallback of
        /// Team.updateTactic always finds one. Advanced tactics keep their document order.
        /// </summary>
        public static TeamPreferences parse(XmlElement node) {
            TeamPreferences result = new TeamPreferences();
            result.team_id = ParseXML.getAttributeInt(node, "id");
            result.visitor = ParseXML.getAttributeInt(node, "visitor") == 1;
            result.camiseta = ParseXML.getAttributeInt(node, "camiseta");
            result.formation = ParseXML.getAttributeInt(node, "default_formation");
            result.tactica = ParseXML.getAttributeInt(node, "default_tactic");
            result.name = ParseXML.getChildNode(node, "name").InnerText;

            foreach (XmlElement xml in ParseXML.getChildNodesByName(node, "formation")) {
                Formation f = Formation.parse(xml);
                result.formations[f.id] = f;
                if (result.formations[0] == null) result.formations[0] = f;
            }
            foreach (XmlElement xml in ParseXML.getChildNodesByName(node, "tactic")) {
                Tactic t = Tactic.parse(xml);
                result.tactics[t.id] = t;
                if (result.tactics[0] == null) result.tactics[0] = t;
            }
            foreach (XmlElement xml in ParseXML.getChildNodesByName(node, "advanced_tactic")) {
                AdvancedTactic at = AdvancedTactic.parse(xml);
                result.advanced_tactics[at.id] = at;
            }

            XmlElement[] players = ParseXML.getChildNodesByName(ParseXML.getChildNode(node, "players"), "player");
            result.main_players = new PlayerPreferences[players.Length];
            foreach (XmlElement xml in players) {
                PlayerPreferences p = PlayerPreferences.parse(xml);
                result.main_players[p.lineup] = p;
            }
            XmlElement[] bench = ParseXML.getChildNodesByName(ParseXML.getChildNode(node, "substitutes"), "player");
            result.substitutes = new PlayerPreferences[bench.Length];
            for (int i = 0; i < bench.Length; i++) {
                result.substitutes[i] = PlayerPreferences.parse(bench[i]);
            }
            return result;
        }

        /// <summary>
        /// Items by id; an id that is not there gives null.
        /// </summary>
        public class Slots<T> : Dictionary<int, T> where T : class {
            public new T this[int id] {
                get { T value; TryGetValue(id, out value); return value; }
                set { base[id] = value; }
            }
        }
    }
}
