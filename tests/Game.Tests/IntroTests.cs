/*
 * Drives the player program with scripted command text, each run on its own data folder, and
 * checks the screens, the output and the server's account that result. Start launches the server
 * the first time it is called, on a free loopback port, then points Application.persistentDataPath
 * at the device's folder and runs the intro scene, returning the captured output. NewDevice wipes
 * a folder so a device starts fresh. SignedInGuest builds on both to leave a device logged in with
 * an alias. User reads back that device's account from the ids kept in the encrypted prefs, so it
 * must run while that device's folder is the current one.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The intro scene from the player's start, against the server stand-in.</summary>
	public class IntroTests
	{
		/// <summary>
		/// Static, so it is shared by every test that goes through Start, including the match
		/// screen tests; once set, later Start calls reuse the same server.
		/// </summary>
		static bool serverStarted;

		/// <summary>A start of the player on a data folder of its own (a device), fed these commands.</summary>
		internal static string Start(string device, string commands)
		{
			if (!serverStarted)
			{
				// Port 0 lets the operating system choose a free port; the listener is stopped
				// straight away so the server can bind to that port.
				System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				free.Start();
				int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				Player.Program.StartServer(port);
				serverStarted = true;
			}
			// Each device name maps to its own folder under the temp directory, so the prefs and
			// saved session of one device are kept apart from every other device.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", device);
			StringWriter output = new StringWriter();
			// The commands are newline-separated; the output gathers what the player prints,
			// including the 'scene' headers and 'show' dumps that tests split and search.
			Player.Program.Run("intro", new StringReader(commands), output);
			return output.ToString();
		}

		internal static string NewDevice(string name)
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", name);
			// The recursive delete means the next Start on this name finds no saved session and no
			// prefs, as on a first launch.
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			return name;
		}

		/// <summary>The tutorial, played on the device, lets a guest choose an alias.</summary>
		internal static string SignedInGuest(string name, string alias)
		{
			string device = NewDevice(name);
			// The path is set here as well as inside Start because the tutorial flag below is
			// written before Start runs, and it must land in this device's folder.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", device);
			PlayerPrefsEncrypted.SetBool("tutorialFakefinished", true);
			// Btn_Entrar is tapped twice: once before the alias is typed and once to submit it,
			// with waits between the steps for the server's answers.
			Start(device, "wait 2\ntap GUILogin Btn_Entrar\nwait 2\ntype GUILogin alias_field " + alias + "\ntap GUILogin Btn_Entrar\nwait 3\n");
			// An account in use: its welcome popups (SocialTests has them) are behind it.
			User().nuevo = 0;
			// The returned name is also the folder name, so later Start calls on it reuse the
			// signed-in data.
			return device;
		}

		/// <summary>The server's account of the device whose data folder is in use.</summary>
		internal static Server.Usuario User()
		{
			// Both prefs default to empty when missing, for example on a device that never signed
			// in.
			return Server.Program.Actual.Buscar(PlayerPrefsEncrypted.GetString("userId", ""), PlayerPrefsEncrypted.GetString("userSession", ""));
		}

		[Fact]
		public void FirstStartShowsLoginAndSecondStartGoesStraightIn()
		{
			// A freshly wiped device ends up on the login screen and is not logged in.
			Start(NewDevice("j2-first"), "wait 2\n");
			Assert.Equal(ScreenManager.guiLogin, App.screen.actualScreen);
			Assert.True(App.main.guiLogin.gameObject.activeSelf);
			Assert.False(App.connection.logged);

			string device = SignedInGuest("j2-second", "Segunda");
			// A second start on a signed-in device logs in from the stored session and restores
			// the alias without showing the login screen.
			Start(device, "wait 3\n");
			Assert.True(App.connection.logged);
			Assert.False(App.main.guiLogin.gameObject.activeSelf);
			Assert.Equal("Segunda", App.sbt.usuario_alias);
		}

		[Fact]
		public void GuestSignsInWithAnAliasAndEmptyAliasIsRefused()
		{
			string device = NewDevice("j3");
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", device);
			PlayerPrefsEncrypted.SetBool("tutorialFakefinished", true);
			string output = Start(device, "wait 2\ntap GUILogin Btn_Facebook\nwait 1\nshow\ntap GUIPopupInfo btn_cancel\nwait 1\ntap GUIBlock btn_close\nwait 2\n"
				+ "tap GUILogin Btn_Google\nwait 1\ntap GUILogin Btn_Entrar\nwait 2\n"
				+ "type GUILogin alias_field \ntap GUILogin Btn_Entrar\nwait 2\nshow\n"
				+ "type GUILogin alias_field Pepa\ntap GUILogin Btn_Entrar\nwait 3\nshow\n");
			// Each 'show' dump follows a 'scene intro' header, so screens[1] holds the Facebook
			// failure popup and screens[2] the screen after the empty alias.
			string[] screens = output.Split("scene intro");
			Assert.Contains("\"Could not log in with Facebook.\"", screens[1]);
			Assert.Contains("[error_text]", screens[2]);
			Assert.False(mobileIntegration.isLoggedGames());
			Assert.True(string.IsNullOrEmpty(App.connection.userFacebook));
			Assert.True(App.connection.logged);
			Assert.Equal("Pepa", App.main.guiHeaderPest.FindElement("text_user").text);
			Assert.Contains("[text_money] (780,15 240x60) \" 1.500.000 €\"", output);
			Assert.Contains("[text_balls] (1040,15 220x60) \"100\"", output);
		}

		[Fact]
		public void HomeShowsTheSessionAndMenusOpenTheirPanels()
		{
			string device = SignedInGuest("j4", "Casa");
			// The speech bubble is tapped four times to step through the post-tutorial dialogue;
			// press takes a full hierarchy path instead of a GUI name and an element.
			string output = Start(device, "wait 3\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\n"
				+ "wait 1\npress MainController/GUINewHome/messagesScrollSnap/arowButtonRight\nwait 1\ntap GUIMenu button_01\nwait 1\nshow\n");
			Assert.Contains("liga position", output);
			Assert.Contains("text \"Atletico Ribera\"", output);
			Assert.True(App.main.guiMenuCompeticion.gameObject.activeInHierarchy);
			// The notice carousel pages through the session's three notices.
			Assert.Equal("2/3", GameObject.Find("MainController/GUINewHome/messagesScrollSnap/numMensajes").GetComponent<UnityEngine.UI.Text>().text);
			// Each team's rating bar shows its own average.
			GUINewHomeMatchBox next = ((GUIControllerNewHome)App.main.guiNewHome.gui_controller).nextMatchBox;
			// Each fill is the team average divided by 99, so an average of 99 fills the bar
			// completely.
			Assert.Equal((float)App.sbt.proximo_partido.media_a / 99f, next.media1.fillAmount);
			Assert.Equal((float)App.sbt.proximo_partido.media_b / 99f, next.media2.fillAmount);
		}

		[Fact]
		public void CityLevelsPushedAsJsonTextReachTheStadium()
		{
			string device = SignedInGuest("j4-levels", "Niveles");
			// The clone is deep, so editing grada1 leaves the account's stored levels untouched
			// until the push.
			JsonObject niveles = (JsonObject)User().valores["cLevels"].DeepClone();
			niveles["grada1"] = "1,1,1,1,1,0,0,0";
			Start(device, "wait 3\n");
			// The levels go out as one JSON string rather than as an object, so the player has to
			// parse that text before the city changes.
			User().Enviar("update", "cLevels", JsonValue.Create(niveles.ToJsonString()));
			// Keeps the player running for a further eight seconds so the update can arrive and be
			// applied.
			Player.Program.Wait(8);
			Assert.Equal(1, App.city.construcciones[1, 4]);
		}

		[Fact]
		public void AMenuPanelsTabGivesTheCityBackAndTheMatchButtonLoadsOnce()
		{
			string device = SignedInGuest("j4-pestanya", "Pestanya");
			Start(device, "wait 3\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\n"
				+ "tap GUIPopupReviewApp btn_cancel\nwait 1\ntap GUIHeader button_stadium\nwait 1\ntap GUIMenu button_01\nwait 1\ntap GUIMenuCompeticion pestanya\nwait 1\n"
				+ "tap zona_hospital\nwait 1\n");
			// The city takes taps again once the panel's tab closes it.
			Assert.Equal(20, App.screen.actualScreen);

			// Cleared so that the single-event check below counts only what the second run tracks.
			mobileIntegration.trackedEvents.Clear();
			Start(device, "wait 3\ntap GUIPopupReviewApp btn_cancel\nwait 1\ntap GUIHeader button_stadium\nwait 1\npress MainController/GUIHomeLayer/matchButton\nwait 2\n");
			// Assert.Single with a value passes only when exactly one tracked event equals it, so
			// a second load of the match would fail here.
			Assert.Single(mobileIntegration.trackedEvents, "Ciudad deportiva|Botones flotantes|Ver partido|1");
			Assert.Equal("partido", Application.loadedLevelName);
		}

		[Fact]
		public void PushIdsReachTheServer()
		{
			string device = SignedInGuest("j14", "Push");
			Server.Usuario user = User();
			// Both ids must be filled in on the server after sign-in alone.
			Assert.False(string.IsNullOrEmpty(user.notId));
			Assert.False(string.IsNullOrEmpty(user.pushToken));
		}
	}
}
