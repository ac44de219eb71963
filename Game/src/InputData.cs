/*
 * Reads a match XML into the static match: each team element becomes a CDTeam with its attributes
 * and name text, and its player elements become CDPlayer records. load must run before either
 * lookup, as both scan match directly. Calling load again replaces match as a whole.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The viewer's copy of the match's input.xml: both teams with their colours and players (starters
/// and substitutes), all as the file's strings.
/// </summary>
public class InputData {

	public class CDMatch {
		public CDTeam[] teams;
	}

	public class CDTeam {
		public string id;
		public string name;
		public string type;
		public string color1;
		public string color2;
		public string color3;
		public bool visitor;
		public CDPlayer[] players;
	}

	public class CDPlayer {
		public string id;
		public string name;
		public string lineup;
		public string number;
		public string hair;
		public string skin;
		public bool hasBeenClickedDuringMatch;
	}

	public static CDMatch match;

	public static void load(string xml) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		List<CDTeam> teams = new List<CDTeam>();
		foreach (XmlElement t in doc.DocumentElement.SelectNodes("team")) {
			CDTeam team = new CDTeam();
			team.id = t.GetAttribute("id");
			team.name = t.SelectSingleNode("name").InnerText;
			team.type = t.GetAttribute("tipo");
			team.color1 = t.GetAttribute("color1");
			team.color2 = t.GetAttribute("color2");
			team.color3 = t.GetAttribute("color3");
			// Any value but "0" marks the visitor, including a missing attribute, which
			// GetAttribute reads as an empty string.
			team.visitor = t.GetAttribute("visitor") != "0";
			List<CDPlayer> players = new List<CDPlayer>();
			// The union selects starters and substitutes together, in the order they appear in the
			// file.
			foreach (XmlElement p in t.SelectNodes("players/player|substitutes/player")) {
				CDPlayer player = new CDPlayer();
				player.id = p.GetAttribute("id");
				player.name = p.InnerText.Trim();
				player.lineup = p.GetAttribute("lineup");
				// With no dorsal attribute the shirt number falls back to the player's id.
				player.number = p.HasAttribute("dorsal") ? p.GetAttribute("dorsal") : player.id;
				player.hair = p.GetAttribute("pelo");
				player.skin = p.GetAttribute("piel");
				players.Add(player);
			}
			team.players = players.ToArray();
			teams.Add(team);
		}
		match = new CDMatch();
		match.teams = teams.ToArray();
	}

	public static CDPlayer getPlayerWithId(int id) {
		foreach (CDTeam team in match.teams) {
			foreach (CDPlayer player in team.players) {
				// Ids are compared as text, so "007" in the file never matches 7.
				if (player.id == id.ToString()) return player;
			}
		}
		return null;
	}

	public static CDTeam getTeamWithId(int id) {
		foreach (CDTeam team in match.teams) {
			if (team.id == id.ToString()) return team;
		}
		return null;
	}
}
