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
			return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", file));
		}

		static string Play(string xml, int minutes)
		{
			Program.Main(xml, minutes);
			while (Program.nextTurn())
			{
				Snapshot.saveSnapShot(null);
			}
			return string.Join("|", EventData.getEvents().Select(e => e.turno + ":" + (int)e.eventTipo + ":" + e.jugadorID + ":" + e.equipoID));
		}

		[Fact]
		public void MatchPlaysToItsEndEventAndRepeats()
		{
			string xml = Match("match_77.xml");
			string first = Play(xml, 10);
			EventData.CDEventData end = EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.FINA_FINAL);
			Assert.NotNull(end);
			Assert.Equal(end.turno, Datos.maxTurn);
			foreach (Team team in Program.scn.teams)
			{
				int goals = EventData.getEvents().Count(e => e.eventTipo == EventData.CDEventData.EVENT_TYPE.GOL && e.equipoID == team.tprefs.team_id);
				Assert.Equal(team.goals, goals);
			}
			Assert.Equal(first, Play(xml, 10));
			Assert.NotEqual(first, Play(Match("match_91.xml"), 10));
		}
	
		[Fact]
		public void UnreadableOrOneTeamMatchStartsNothing()
		{
			string xml = Match("match_77.xml");
			int cut = xml.IndexOf("<team id=\"200\"");
			string oneTeam = xml.Substring(0, cut) + "</match>";
			foreach (string bad in new[] { "<match id=\"1\"", "<match id=\"1\" type=\"1\"/>", oneTeam })
			{
				Program.scn = null;
				Program.Main(bad, 10);
				Assert.Null(Program.scn);
			}
		}

		[Fact]
		public void EventTextKeepsEveryEventOfATurn()
		{
			Assert.True(EventData.parseText("\n3#1,5,100,0;3,7,200,0\n9#8,6,100\n12#40,0,100,0\n\r\n"));
			Assert.Equal(4, EventData.getEvents().Length);
			Assert.Equal(2, EventData.getEvents(3).Length);
			Assert.Equal(12, EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.FINA_FINAL).turno);
			Assert.Null(EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.CORNER));
		}

		[Fact]
		public void UnknownFormationAndTacticFallBackToSlotZero()
		{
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
			Assert.True(at.isTheTime(30) && at.isTheTime(31) && !at.isTheTime(32));
			Assert.True(at.isTheInterval(44) && !at.isTheInterval(45) && !at.isTheInterval(29));
			at.time = 2;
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
			string xml = System.Text.RegularExpressions.Regex.Replace(Match("match_77.xml"), "<advanced_tactics>.*?</advanced_tactics>", rules);
			Program.Main(xml, 10);
			Team team = GameStates.teams[0];
			Assert.Equal(1, team.updateAdvancedTactics(true, 1, 30));
			Assert.Equal(1, team.id_formation);
			Assert.Equal(2, team.id_tactica);
			Assert.Equal(2, team.updateAdvancedTactics(true, 0, 30));
			Assert.Equal(2, team.id_formation);
			Assert.Same(team.tprefs.formations[2], team.formation);
		}
	}
}
