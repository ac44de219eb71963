/*
 * Runs the match simulator directly on XML files from the test data folder and checks its events,
 * teams and moving pieces. Play starts a match and steps turns until nextTurn returns false,
 * saving a snapshot each turn, then flattens the events into 'turn:type:player:team' items joined
 * by '|', so two runs can be compared as strings. The simulator keeps its state in static members
 * such as Program.scn, GameStates and EventData, which is why the assembly turns off test
 * parallelization. Several tests rewrite the XML text with Replace or a regex before calling
 * Program.Main.
 */
using System.IO;
using System.Linq;
using simulador;
using simuladordev;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class SimulatorTests
	{
		internal static string Match(string file)
		{
			// Reads a file from the data folder copied next to the test binaries.
			return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", file));
		}

		static string Play(string xml, int minutes)
		{
			Program.Main(xml, minutes);
			while (Program.nextTurn())
			{
				Snapshot.saveSnapShot(null);
			}
			// The event type is cast to int, so the string records the enum's number.
			return string.Join("|", EventData.getEvents().Select(e => e.turno + ":" + (int)e.eventTipo + ":" + e.jugadorID + ":" + e.equipoID));
		}

		[Fact]
		public void MatchPlaysToItsEndEventAndRepeats()
		{
			string xml = Match("match_77.xml");
			string first = Play(xml, 10);
			EventData.CDEventData end = EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.FINA_FINAL);
			Assert.NotNull(end);
			// The final event falls on the last turn of the match.
			Assert.Equal(end.turno, Datos.maxTurn);
			// The slots are back in the data's order for the report.
			Assert.Equal(Program.md.teams[0].team_id, Program.scn.teams[0].tprefs.team_id);
			foreach (Team team in Program.scn.teams)
			{
				// The GOL events for each team must add up to that team's own goal count.
				int goals = EventData.getEvents().Count(e => e.eventTipo == EventData.CDEventData.EVENT_TYPE.GOL && e.equipoID == team.tprefs.team_id);
				Assert.Equal(team.goals, goals);
			}
			// The same XML played twice yields an identical event string, while a different match
			// file yields a different one.
			Assert.Equal(first, Play(xml, 10));
			Assert.NotEqual(first, Play(Match("match_91.xml"), 10));
		}
	
		[Fact]
		public void UnreadableOrOneTeamMatchStartsNothing()
		{
			string xml = Match("match_77.xml");
			// Cutting the text before the second team's element and closing the root leaves a
			// well-formed match with only one team.
			int cut = xml.IndexOf("<team id=\"200\"");
			string oneTeam = xml.Substring(0, cut) + "</match>";
			foreach (string bad in new[] { "<match id=\"1\"", "<match id=\"1\" type=\"1\"/>", oneTeam })
			{
				// A valid match is loaded first on each pass, so a null scn shows that the bad
				// input cleared it rather than leaving it unset.
				Program.Main(xml, 10);
				Program.Main(bad, 10);
				Assert.Null(Program.scn);
			}
		}

		[Fact]
		public void EventTextKeepsEveryEventOfATurn()
		{
			// Lines read 'turn#event;event' with comma-separated fields; blank lines and a lone
			// carriage return are skipped, turn 3 holds two events and the turn-9 event has only
			// three fields, yet all four events are kept.
			Assert.True(EventData.parseText("\n3#1,5,100,0;3,7,200,0\n9#8,6,100\n12#40,0,100,0\n\r\n"));
			Assert.Equal(4, EventData.getEvents().Length);
			Assert.Equal(2, EventData.getEvents(3).Length);
			Assert.Equal(12, EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.FINA_FINAL).turno);
			Assert.Null(EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.CORNER));
		}

		[Fact]
		public void UnknownFormationAndTacticFallBackToSlotZero()
		{
			// Neither 9 nor 8 is a known formation or tactic, so both fall back: the ids read 0,
			// while the objects in use are the entries stored at index 1.
			string xml = Match("match_77.xml").Replace("default_formation=\"1\" default_tactic=\"1\"", "default_formation=\"9\" default_tactic=\"8\"");
			Program.Main(xml, 10);
			foreach (Team team in GameStates.teams)
			{
				Assert.Equal(0, team.id_formation);
				Assert.Equal(0, team.id_tactica);
				Assert.Same(team.tprefs.formations[1], team.formation);
				Assert.Same(team.tprefs.tactics[1], team.tactic);
			}
		}

		[Fact]
		public void AdvancedTacticsFireOnTheirWindowsInDocumentOrder()
		{
			AdvancedTactic at = new AdvancedTactic(1);
			at.time = 30;
			// With time 30 the window opens at minute 30 and covers 30 and 31, and the interval
			// runs from 30 up to 44.
			Assert.True(at.isTheTime(30) && at.isTheTime(31) && !at.isTheTime(32));
			Assert.True(at.isTheInterval(44) && !at.isTheInterval(45) && !at.isTheInterval(29));
			at.time = 2;
			// With time 2 the same checks shift to 46 for the window and up to 59 for the
			// interval.
			Assert.True(at.isTheTime(46) && at.isTheInterval(59) && !at.isTheInterval(60));
			at.state = 4;
			Assert.True(at.isTheResult(5, 0) && !at.isTheResult(2, 0));
			at.state = 6;
			Assert.True(at.isTheResult(0, 3) && !at.isTheResult(1, 2));
			at.state = 7;
			Assert.False(at.isTheResult(1, 1));

			string rules = "<advanced_tactics>"
				+ "<advanced_tactic id=\"5\" time=\"0\" state=\"1\" id_formation=\"2\" id_tactic=\"0\" id_jugador1=\"0\" id_suplente1=\"0\" id_jugador2=\"0\" id_suplente2=\"0\" id_jugador3=\"0\" id_suplente3=\"0\"/>"
				+ "<advanced_tactic id=\"3\" time=\"0\" state=\"0\" id_formation=\"0\" id_tactic=\"2\" id_jugador1=\"0\" id_suplente1=\"0\" id_jugador2=\"0\" id_suplente2=\"0\" id_jugador3=\"0\" id_suplente3=\"0\"/>"
				+ "</advanced_tactics>";
			// The non-greedy regex replaces the file's tactic block with two rules, id 5 placed
			// before id 3, so document order is being tested.
			string xml = System.Text.RegularExpressions.Regex.Replace(Match("match_77.xml"), "<advanced_tactics>.*?</advanced_tactics>", rules);
			Program.Main(xml, 10);
			Team team = GameStates.teams[0];
			// The returned value together with the team's formation and tactic after each call
			// shows which rule was applied.
			Assert.Equal(1, team.updateAdvancedTactics(true, 1, 30));
			Assert.Equal(1, team.id_formation);
			Assert.Equal(2, team.id_tactica);
			Assert.Equal(2, team.updateAdvancedTactics(true, 0, 30));
			Assert.Equal(2, team.id_formation);
			Assert.Same(team.tprefs.formations[2], team.formation);
		}

		[Fact]
		public void PowerUpsAndElementTextAreRead()
		{
			// Renaming the power-up gives a player pase_preciso 2, and his pase is then rebuilt
			// from pase0 using his average at his default position.
			MatchData md = ParseXML.getMatchData(Match("match_77.xml").Replace("ROMPE_REDES", "PASE_PRECISO"));
			PlayerPreferences p = md.teams.SelectMany(t => t.main_players.Concat(t.substitutes)).First(j => j.pase_preciso == 2);
			Assert.Equal(p.medias[p.default_pos] / (p.medias[p.default_pos] + 1) * p.pase0 + 10, p.pase);
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml("<team><name>Home</name></team>");
			Assert.Equal("Home", ParseXML.getChildNodeText(doc.DocumentElement, "name"));
		}

		[Fact]
		public void PiecesOfTheMatchMoveAndChooseAsTheirRulesSay()
		{
			Program.Main(Match("match_77.xml"), 10);
			Team local = GameStates.teams[0], rival = GameStates.teams[1];
			// A fresh filter after reset() holds both teams.
			Assert.Equal(local.main_players.Length + rival.main_players.Length - 1, new PlayersFilter().reset().eliminame(local.main_players[0]).Lista.Length);
			// Team 0 defends the goal at MAXY: a larger y is behind the rival.
			simulador.Player p = local.main_players[1];
			rival.player_controlado = rival.main_players[1];
			p.y = rival.player_controlado.y + 100;
			Assert.True(new PlayerConditions(p).BehindRival.resultado);
			// A referee made with only a position runs to the ball.
			Referee arbitro = new Referee(100, 300);
			arbitro.updateStatus(0, 0, 0);
			arbitro.commitStatus(0);
			// The referee's cylinder starts 10 units to the left of its x.
			Assert.True(arbitro.x > 100 && arbitro.Cillinder.x1 == arbitro.x - 10);

			// The keeper in lateral guard steps toward a new x; a pantera dive west goes further west.
			Keeper k = local.keeper;
			float x0 = k.x;
			k.dest_x = x0 + 30;
			k.updateStatus(0, GameStates.ball, 0);
			Assert.True(k.x > x0);
			float[] vx = new float[2];
			for (int pantera = 0; pantera < 2; pantera++)
			{
				k.prefs.pantera = pantera * 10;
				k.libre = false;
				k.accion = Keeper.ACCION_SALTO_LARGO;
				k.dir = 5;
				k._num = 2;
				k.updateStatus(0, GameStates.ball, 0);
				vx[pantera] = k.vx;
			}
			// Both dives move west, with negative vx, and the one with pantera 10 moves faster.
			Assert.True(vx[1] < vx[0] && vx[0] < 0);

			// A forward stood still too long with no unmarked teammate behind him passes back all the same.
			simulador.Player del = local.main_players.First(j => j._rol == 4);
			// All local players stand at y 600 with a rival at distance 0, so none of them is
			// free; the rivals stand at 300.
			foreach (simulador.Player j in local.main_players) { j.y = 600; j.distancia_rival = 0; }
			foreach (simulador.Player j in rival.main_players) j.y = 300;
			del.x = 30;
			del.y = 400;
			del.distancia_rival = 1000;
			del.turnos_parado = 60;
			GameStates.player_has_ball = del;
			local.control.update(del, GameStates.STATE_PLAYING, GameStates.STATE_PLAYING, 100);
			Assert.EndsWith("pasar atras", GameStates.ultima_accion);

			// The predicted landing of a curled shot is where the ball lands.
			GameStates.player_has_ball = null;
			BallGameObject balon = new BallGameObject(500, 1000);
			balon.chutar(60, 1, 0.5f, 0, -1, p);
			balon.updateStatus(1, new StaticGameObject[0]);
			float[] bote = { balon.destination_x, balon.destination_y };
			// -10000 marks 'no bounce yet'; stepping until it changes finds the first bounce,
			// which must equal the destination predicted after the first update.
			balon.x_first_bote = balon.y_first_bote = -10000;
			while (balon.y_first_bote == -10000) balon.updateStatusInside(1, new StaticGameObject[0]);
			Assert.Equal(bote, new[] { balon.x_first_bote, balon.y_first_bote });
		}
	}
}
