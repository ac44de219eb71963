/*
 * Opens match screens through uniwebview partido links after a guest sign-in and reads the printed
 * screen dumps. The output is split at 'scene ' headers, one part per show, and Line picks the
 * first row of an element by its bracketed name, so most checks look at the end of that row. Some
 * tests first move a data file aside or change the account's gold, then check the screen, the
 * loaded level and the server's values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The match screens (scene partido) reached from the intro scene, against the server stand-in's matches 9000 (played) and 9001 (not yet played).</summary>
	public class MatchScreenTests
	{
		/// <summary>The line of a shown element in one screen of the output.</summary>
		static string Line(string screen, string element)
		{
			// Lines are trimmed before matching the '[name]' prefix; an empty result means the
			// element was not printed, which tests use to check that something is hidden.
			return screen.Split('\n').FirstOrDefault(l => l.Trim().StartsWith("[" + element + "]")) ?? "";
		}

		[Fact]
		public void PlayedMatchShowsItsOutputAndTheMenuSwitchesPanels()
		{
			string device = IntroTests.SignedInGuest("j15-played", "Jugado");
			string output = IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9000\nwait 3\nshow\n"
				+ "tap GUISimuladorMenu btn_alineaciones\nwait 0.5\nshow\ntap GUISimuladorAlineacion box_label_visitor\nwait 0.2\nshow\n"
				+ "tap GUISimuladorMenu btn_mvp\nwait 0.5\nshow\ntap GUISimuladorMenu btn_back\nwait 2\nshow\n");
			// The leading newline lets the first header split too; s[0] is the text before the
			// first show, and s[1] onward each begin with the scene name of one show.
			string[] s = ("\n" + output).Split("\nscene ");
			Assert.StartsWith("partido", s[1]);
			Assert.EndsWith("\"2\"", Line(s[1], "result_local"));
			Assert.EndsWith("\"1\"", Line(s[1], "result_vist"));
			Assert.EndsWith("\"23000\"", Line(s[1], "local_assist"));
			Assert.EndsWith("\"125000\"", Line(s[1], "local_ingresos"));
			Assert.EndsWith("\"52%\"", Line(s[1], "local_posesion"));
			Assert.EndsWith("\"4/15\"", Line(s[1], "local_tiros"));
			Assert.EndsWith("\"2\"", Line(s[1], "vist_rojas"));
			Assert.EndsWith("\"1 - Adrian Soler\"", Line(s[1], "goals_list_01"));
			Assert.EndsWith("\"1 - Oscar Bravo\"", Line(s[1], "goals_list_02"));
			Assert.EndsWith("\"Kike Luna - 1\"", Line(s[1], "goals_list_03"));
			Assert.DoesNotContain("GUILoading", s[1]);

			// The local table: the keeper's 71 is orange like any row under 75, the first row too.
			Assert.EndsWith("\"Pablo Vidal\"", Line(s[2], "nombre"));
			Assert.EndsWith("<notification-bg-yellow>", Line(s[2], "val"));
			Assert.EndsWith("\"Oscar Bravo\"", Line(s[2], "nombre_sus_01"));
			Assert.EndsWith("\"PO - 84\"", Line(s[2], "text_chapa_01"));
			Assert.DoesNotContain("GUISimuladorEstadisticas", s[2]);
			Assert.Contains("GUISimuladorAlineacionVisitor", s[3]);
			Assert.EndsWith("\"Kike Luna\"", Line(s[3], "nombre_08"));
			// Any row at all means red_04 is shown in the visitor table.
			Assert.NotEqual("", Line(s[3], "red_04"));

			// s[4] is the dump taken after the MVP button.
			Assert.EndsWith("\"Pablo Vidal\"", Line(s[4], "text_name"));
			Assert.EndsWith("\"71\"", Line(s[4], "text_valoracion"));
			Assert.EndsWith("\"3 / 9\"", Line(s[4], "val_pases"));
			// After btn_back the fifth dump is in the intro scene again.
			Assert.StartsWith("intro", s[5]);
		}

		[Fact]
		public void PlayedMatchWhoseOutputFileFailsIsNotLeftLoading()
		{
			string device = IntroTests.SignedInGuest("j15-old", "Viejo");
			// Match 9000's output file; it is moved aside so that loading the played match fails.
			string fichero = System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "ficheros", "partidos", "000", "009", "000", "output.xml");
			System.IO.File.Move(fichero, fichero + ".aparte");
			try
			{
				string output = IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9000\nwait 3\nshow\n");
				// Keeps only the text from the last scene header onward, which is the single show
				// in this script.
				string partido = output.Substring(output.LastIndexOf("scene "));
				Assert.StartsWith("scene partido", partido);
				Assert.DoesNotContain("GUILoading", partido);
			}
			finally
			{
				// The file is put back even when an assertion fails, so the other tests still find
				// match 9000 played.
				System.IO.File.Move(fichero + ".aparte", fichero);
			}
		}

		[Fact]
		public void MatchNotPlayedOffersTheBonusAndTheVideoGivesIt()
		{
			string device = IntroTests.SignedInGuest("j15-bonus", "Prima");
			// The match is opened three times: for the video bonus, for the gold bonus (cancelled
			// once, then accepted), and once more afterwards.
			string output = IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9001\nwait 2\nshow\ntap GUISimuladorEstadisticas btnPrimarVideo\nwait 1\n"
				+ "tap GUISimuladorMenu btn_back\nwait 3\nweb uniwebview://partido?id=9001\nwait 2\nshow\ntap GUISimuladorEstadisticas btnPrimarGold\nwait 1\ntap GUIPopupGold btn_cancel\nwait 1\n"
				+ "tap GUISimuladorEstadisticas btnPrimarGold\nwait 1\nshow\n"
				+ "tap GUIPopupGold btn_accept\nwait 2\ntap GUISimuladorMenu btn_back\nwait 3\nweb uniwebview://partido?id=9001\nwait 2\n");
			// Same split as above: s[1] is before the video, s[2] after reopening, s[3] the gold
			// popup.
			string[] s = ("\n" + output).Split("\nscene ");
			Assert.StartsWith("partido", s[1]);
			Assert.EndsWith("\"-\"", Line(s[1], "result_local"));
			Assert.EndsWith("\"Atletico Ribera\"", Line(s[1], "shirt_vist"));
			Assert.Contains("disabled", Line(s[1], "icn_datos"));
			Assert.EndsWith("\"Bonus for a video\"", Line(s[1], "btnPrimarVideo"));
			Assert.Equal("", Line(s[1], "btnPrimarGold"));
			// The server counts the bonus: with one given, gold is the way to give another.
			Assert.StartsWith("partido", s[2]);
			Assert.EndsWith("\"Bonus with gold balls\"", Line(s[2], "btnPrimarGold"));
			Assert.Equal("", Line(s[2], "btnPrimarVideo"));
			// The gold bonus: a cancel leaves the screen as it was; the price list's name and price, paid, and a second bonus the server counts.
			Assert.EndsWith("\"Team bonus\"", Line(s[3], "text_title"));
			Assert.EndsWith("\"50\"", Line(s[3], "info_ball"));
			// Read from the server's account rather than from the screen.
			Assert.Equal(50, (int)IntroTests.User().valores["oros"]);
			// prima_local counts the bonuses given: one for the video and one paid in gold.
			Assert.Equal("2", GameObject.Find("GUISimuladorEstadisticas").GetComponent<BravinexGUI>().FindElement("prima_local").text);
		}

		[Fact]
		public void GoldBonusWithoutEnoughBallsOpensTheBallShopAndGivesNoBonus()
		{
			string device = IntroTests.SignedInGuest("j15-pobre", "SinOro");
			// 20 balls is below the 50-ball price shown in the bonus test.
			IntroTests.User().Cambiar("oros", 20);
			IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9001\nwait 2\ntap GUISimuladorEstadisticas btnPrimarVideo\nwait 1\n"
				+ "tap GUISimuladorEstadisticas btnPrimarGold\nwait 1\ntap GUIPopupGold btn_accept\nwait 2\n");
			// The store screen replaces the payment; the bonus count stays at the video's one and
			// no balls are taken.
			Assert.Equal(ScreenManager.guiStore, App.screen.actualScreen);
			Assert.Equal("1", GameObject.Find("GUISimuladorEstadisticas").GetComponent<BravinexGUI>().FindElement("prima_local").text);
			Assert.Equal(20, (int)IntroTests.User().valores["oros"]);
		}

		[Fact]
		public void UnknownMatchGoesBackToTheCity()
		{
			string device = IntroTests.SignedInGuest("j15-unknown", "Nadie");
			IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=4242\nwait 1\n");
			// partido.php answers an error: the data screen loads the city again.
			Assert.Equal("intro", Application.loadedLevelName);
			// The intro level was loaded again after the first three seconds and less than 1.5 s
			// before the run ended, so the city came back rather than remaining from the first
			// load.
			Assert.True(Time.timeSinceLevelLoad < 1.5f && Time.time > 3.5f);
		}

		[Fact]
		public void WatchLoadsTheViewerWithTheLoadingScreen()
		{
			string device = IntroTests.SignedInGuest("j15-watch", "Mirar");
			// show runs straight after the tap and before the wait, so the loading screen is still
			// up when it is dumped.
			string output = IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9000\nwait 3\ntap GUISimuladorMenu btn_partido\nshow\nwait 0.3\n");
			Assert.Contains("loadingScreen position (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00) text \"Loading...\"", output);
			Assert.Equal("simulacion", Application.loadedLevelName);
			Assert.Equal(9000, App.idPartidoToShow);
		}
	}
}
