using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The match viewer (scene simulacion, J16) from the player's start, against the server stand-in.</summary>
	public class ViewerTests
	{
		/// <summary>The played match's screen (the server's match 9000) on a signed-in device, then its
		/// watch button; the viewer's Datos set to a match of that many minutes.</summary>
		static StringWriter Ver(int minutos)
		{
			string device = IntroTests.SignedInGuest("j16-watch", "Mira");
			IntroTests.Start(device, "wait 3\nweb uniwebview://partido?id=9000\nwait 3\nquit\n");
			PlayerLoop.SceneBuilder = name =>
			{
				Player.Scenes.Build(name);
				if (name == "simulacion") GameObject.Find("Globals").GetComponent<Datos>().minutos = minutos;
			};
			PlayerLoop.quit = false;
			StringWriter output = new StringWriter();
			Tap("GUISimuladorMenu", "btn_partido", output);
			Player.Program.Wait(1);
			return output;
		}

		static DefaultGUI.GUIObject Hud(string element)
		{
			return GameObject.Find("default").GetComponent<DefaultGUI>().FindElement(element);
		}

		static void Tap(string element, StringWriter output)
		{
			Tap("default", element, output);
		}

		static void Tap(string panel, string element, StringWriter output)
		{
			Player.Program.Tap(panel, element, 0, output);
		}

		[Fact]
		public void BallBackInTheGoalKeepsItsNetOn()
		{
			PlayerLoop.Reset();
			GameObject goal = new GameObject("porteria_local");
			goal.AddComponent<BoxCollider>().size = new Vector3(100, 40, 20);
			goal.GetComponent<BoxCollider>().isTrigger = true;
			GameObject net = new GameObject("red");
			InteractiveCloth cloth = net.AddComponent<InteractiveCloth>();
			goal.AddComponent<Porteria>().clothObj = net;
			GameObject ball = new GameObject("ball");
			ball.AddComponent<SphereCollider>().radius = 6.1f;
			ball.transform.position = new Vector3(0, 0, 100);
			Player.Program.Wait(0.5f);
			ball.transform.position = Vector3.zero;
			Player.Program.Wait(1);
			ball.transform.position = new Vector3(0, 0, 100);
			Player.Program.Wait(3);
			ball.transform.position = Vector3.zero;
			Player.Program.Wait(4);
			Assert.True(cloth.enabled);
			Assert.Equal(20, ball.GetComponent<SphereCollider>().radius);
		}

		[Fact]
		public void WatchingAPlayedMatchPlaysItAndEachControlDoesItsPart()
		{
			StringWriter output = Ver(8);
			// The simulator's own run of the served match: the local keeper early in each half, the first goal.
			string xml = new System.Net.Http.HttpClient().GetStringAsync(UserConnection.StrikerUrl + "ficheros/partidos/000/009/000/input.xml").Result;
			simuladordev.Program.Main(xml, 8);
			System.Collections.Generic.List<Vector3> portero = new System.Collections.Generic.List<Vector3>();
			while (simuladordev.Program.nextTurn())
			{
				simulador.Team local = simulador.GameStates.teams.First(t => !t.tprefs.visitor);
				portero.Add(new Vector3(local.keeper.x - 500, 0, local.keeper.y - 690));
			}
			int[] turnos = { 100, EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.MITJA_PART).turno + 200 };
			EventData.CDEventData gol = EventData.getEventWithType(EventData.CDEventData.EVENT_TYPE.GOL);
			InputData.load(xml);
			bool golLocal = !InputData.getTeamWithId(gol.equipoID).visitor;

			Assert.Equal("simulacion", Application.loadedLevelName);
			Assert.True(GlobalData.bMatchLoaded);
			Datos datos = GameObject.Find("Globals").GetComponent<Datos>();
			webVisualizer visor = GameObject.Find("Globals").GetComponent<webVisualizer>();
			foreach (int t in turnos)
			{
				datos.irTurno(t);
				Assert.Equal(portero[t], new Vector3(datos.getXPlayer(0), 0, datos.getZPlayer(0)));
			}
			InteractiveCloth[] redes = { GameObject.Find("campo/porteria_local/red").GetComponent<InteractiveCloth>(), GameObject.Find("campo/porteria_visitante/red").GetComponent<InteractiveCloth>() };
			Assert.DoesNotContain(redes, r => r.enabled);
			Assert.Equal("Striker FC", Hud("nombre_local").text);
			Assert.Equal("Union Costa", Hud("nombre_visitant").text);

			// At the fastest speed up to just after the first goal: the score, the banner, the players
			// where the record has them.
			Tap("bg_speed", output);
			Tap("bg_speed", output);
			Tap("bg_speed", output);
			Assert.Equal("x4", Hud("speed").text);
			Player.Program.Wait(((gol.turno + 30) / 30f - visor.currentTime) / 8);
			Assert.Equal("1", Hud(golLocal ? "marcador_local" : "marcador_visitant").text);
			Assert.True(visor.goal_plane_object.activeSelf);
			Assert.True(redes[visor.ball.transform.position.z > 0 ? 1 : 0].enabled);
			Assert.NotEqual("00:00", Hud("time").text);
			datos.irTurno(datos.turnoTotal - datos.turnoTotal % 2 + 2);
			Assert.Equal(datos.getXPlayer(5), visor.players[5].transform.position.x, 0);

			// Pause stops the clock, play goes on; the speed comes round to x1.
			Tap("bg_play_pause", output);
			string reloj = Hud("time").text;
			Player.Program.Wait(2);
			Assert.Equal(reloj, Hud("time").text);
			Tap("bg_play_pause", output);
			Tap("bg_speed", output);
			Assert.Equal("x1", Hud("speed").text);
			// From the fine speed button's x1.5 too.
			Tap("bg_rapid", output);
			Tap("bg_speed", output);
			float antes = visor.currentTime;
			Player.Program.Wait(1);
			Assert.Equal(antes + 1, visor.currentTime, 1);

			// Sound, names and camera.
			Tap("bg_sound", output);
			Assert.True(AudioListener.pause);
			Tap("bg_sound", output);
			Assert.False(AudioListener.pause);
			Tap("bg_info", output);
			Assert.True(GlobalData.infoGUIEnabled);
			Assert.Equal("Hugo Serra", GameObject.Find("team0/player 1").GetComponent<InfoPlayer>().getPlayer().name);
			Tap("bg_camSwitch", output);
			Assert.Equal(CameraController.TYPE.TV, GameObject.Find("Main Camera").GetComponent<CameraController>().getCameraType());

			// Replay goes five seconds back; close returns to the match screens.
			antes = visor.currentTime;
			Tap("bg_replay", output);
			Player.Program.Wait(0.1f);
			Assert.InRange(visor.currentTime, antes - 5, antes - 4.5f);
			Tap("bg_btn_close", output);
			Player.Program.Wait(1);
			Assert.Equal("partido", Application.loadedLevelName);

			// Watched again at the fastest speed, the match's end goes back to the match screens.
			Player.Program.Wait(2);
			Tap("GUISimuladorMenu", "btn_partido", output);
			Player.Program.Wait(1);
			Assert.Equal("simulacion", Application.loadedLevelName);
			for (int i = 0; i < 3; i++) Tap("bg_speed", output);
			Player.Program.Wait(Datos.maxTurn / 30f / 8 + 4);
			Assert.Equal("partido", Application.loadedLevelName);
		}
	}
}
