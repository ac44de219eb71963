using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Web sections, chat, social popups and settings from the intro scene, against the server stand-in.</summary>
	public class SocialTests
	{
		/// <summary>
		/// Script prefix that waits for the home and dismisses the post-tutorial hint: the first
		/// tap completes the typing hint and the second takes the step.
		/// </summary>
		const string HOME = "wait 3\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\nwait 1\n";

		[Fact]
		public void SectionsOfThreeMenusLoadAndTheBackKeyClosesThem()
		{
			// The second argument is the alias; the first names the device.
			string device = IntroTests.SignedInGuest("w7-web", "Lector");
			string output = IntroTests.Start(device, HOME
				+ "tap GUIMenu button_01\nwait 1\ntap GUIMenuCompeticion link_02\nwait 1\nshow\nback\nwait 1\nshow\n"
				+ "tap GUIMenu button_03\nwait 1\ntap GUIMenuEntrenador link_01\nwait 1\nshow\nback\nwait 1\n"
				+ "tap GUIHeader avatar_head\nwait 1\ntap GUIHeaderPest btn_ranking\nwait 1\nshow\n");
			// Four shows give screens[1] to screens[4]: the league page, the same screen after
			// back, the lineup page and the rankings page.
			string[] screens = output.Split("scene intro");
			Assert.Contains("actualScreen 18", screens[1]);
			Assert.Contains("liga.php \"liga\"", screens[1]);
			// After back, actualScreen has moved from 18 to 19 and no webview is listed.
			Assert.Contains("actualScreen 19", screens[2]);
			Assert.DoesNotContain("webview", screens[2]);
			Assert.Contains("alineacion.php \"alineacion\"", screens[3]);
			Assert.Contains("rankings.php \"rankings\"", screens[4]);
		}

		[Fact]
		public void PageMessagesOpenAPopupAndAMatch()
		{
			string device = IntroTests.SignedInGuest("w7-msg", "Mensajero");
			string output = IntroTests.Start(device, HOME
				+ "tap GUIMenu button_01\nwait 1\ntap GUIMenuCompeticion link_01\nwait 1\n"
				+ "web uniwebview://generalPopup?ti=ALERT&te=Offer%20accepted&w1=&w2=\nwait 1\nshow\ntap GUIPopup btn_cancel\nwait 1\n"
				+ "tap GUIMenu button_01\nwait 1\ntap GUIMenuCompeticion link_01\nwait 1\nweb uniwebview://partido?id=9000\nwait 2\nshow\n");
			Assert.Contains("\"Offer accepted\"", output);
			Assert.Equal(9000, App.idPartidoToShow);
			Assert.Equal("partido", Application.loadedLevelName);
			Assert.Contains("scene partido", output);
		}

		[Fact]
		public void ChatMessageComesBackThroughTheUpdatesAndIsInTheNextJoinersBacklog()
		{
			string first = IntroTests.SignedInGuest("w7-chat-a", "Charla");
			// The first show comes before the send button is pressed. The wait 6 gives the message
			// time to arrive through the updates rather than being echoed locally.
			string sent = IntroTests.Start(first, HOME + "press MainController/ButtonChat\nwait 1\n"
				+ "type MainController/GUIChat inputField Hello from the bench\nwait 1\nshow\npress MainController/GUIChat/buttonSend\nwait 6\nshow\n");
			string[] screens = sent.Split("scene intro");
			Assert.DoesNotContain("Hello from the bench", screens[1]);
			Assert.Contains("text \"Hello from the bench\"", screens[2]);
			// Sending also empties the chat input field.
			Assert.Equal("", ((GUIControllerChat)App.main.guiChat.gui_controller).inputField.text);
			// Read while the first guest is still the device's user; SignedInGuest on the next
			// line replaces userId.
			string author = PlayerPrefsEncrypted.GetString("userId", "");

			string second = IntroTests.SignedInGuest("w7-chat-b", "Oyente");
			// Three dumps: the general room on joining, the mercado room, then the result of
			// tapping the message box after going back to general without a show.
			string joined = IntroTests.Start(second, HOME + "press MainController/ButtonChat\nwait 1\nshow\n"
				+ "press MainController/GUIChat/ButtonRoom_mercado\nwait 1\nshow\npress MainController/GUIChat/ButtonRoom_general\n"
				+ "press MainController/GUIChat/content/boxPrefab(Clone)\nwait 1\nshow\n");
			screens = joined.Split("scene intro");
			// The backlog on joining carries both the first guest's alias and the message.
			Assert.Contains("text \"Charla\"", screens[1]);
			Assert.Contains("text \"Hello from the bench\"", screens[1]);
			Assert.DoesNotContain("Hello from the bench", screens[2]);
			// Tapping the message opens the author's profile page, identified by the userId read
			// above.
			Assert.Contains("usuario.php?id=" + author + " \"usuario\"", screens[3]);
		}

		[Fact]
		public void FinishedBuildingsPopupShowsShareTakesTheNotSignedInPathAndCloseIsReported()
		{
			string device = IntroTests.SignedInGuest("w7-social", "Social");
			// Set after sign-in so the post-tutorial and review prompts stay off; that is why the
			// script below has no HOME prefix.
			PlayerPrefsEncrypted.SetBool("tutorialPostfinished", true);
			PlayerPrefsEncrypted.SetBool("SM2-userHasReviewedApp", true);
			Server.Usuario user = IntroTests.User();
			// The station builds in 3 s of the machine's clock; its popup comes with a poll and shows on the home.
			System.IO.StringWriter output = new System.IO.StringWriter();
			// Runs the player directly with a keyboard script, not through IntroTests.Start. It
			// upgrades the station, waits past its 3 s build, returns home, then presses share.
			Player.Program.Run("intro", new CityTests.Teclado("wait 3\ntap GUIHeader button_stadium\nwait 1\ntap zona_estacio\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\n"
				+ "tap GUIAmpliar btn_ampliar\nwait 1\n#pausa\nwait 6\ntap GUIHeader button_home\nwait 1\nshow\ntap GUIPopupSocialConstruct btnSocial\nwait 1\nshow\n"), output);
			string[] screens = output.ToString().Split("scene intro");
			Assert.Contains("[title] (310,150 600x50) \"New building: Station\"", screens[1]);
			// The popup offers 2 balls for sharing.
			Assert.Contains("[bgSocialOro] (490,390 300x60) \"2\"", screens[1]);
			// Sharing with no Facebook session ends in the login failure message.
			Assert.Contains("\"Could not log in with Facebook.\"", screens[2]);
			// The share reported nothing: the next session offers it again; closing it is reported.
			string closed = IntroTests.Start(device, "wait 3\nshow\ntap GUIPopupSocialConstruct btn_close\nwait 1\n");
			Assert.Contains("\"New building: Station\"", closed);
			// No social entry was recorded and the balance stays at its initial 100, so nothing
			// was paid for the share or the close.
			Assert.Empty(user.valores["socials"].AsArray());
			Assert.Equal(100, (int)user.valores["oros"]);
		}

		[Fact]
		public void AccountLinkPopupLinksTheGoogleIdAndReloadsTheSession()
		{
			string device = IntroTests.SignedInGuest("w7-link", "Enlace");
			PlayerPrefsEncrypted.SetString("userGoogle", "g-enlace-1");
			PlayerPrefsEncrypted.SetBool("SM2-userHasReviewedApp", true);
			// Baseline for the session-load counter, taken before the start so that the assertion
			// below counts only this test's loads.
			int loads = PlayerPrefsEncrypted.GetInt("SM2-getNumTriesToReview", 0);
			IntroTests.Start(device, HOME + "web uniwebview://asociarPopup\nwait 3\n");
			// The server now finds this same user object under the "gg" network with the stored
			// Google id.
			Assert.Same(IntroTests.User(), Server.Program.Actual.BuscarSocial("gg", "g-enlace-1"));
			// The start's own session load, then the reload after the answer "1".
			Assert.Equal(loads + 2, PlayerPrefsEncrypted.GetInt("SM2-getNumTriesToReview", 0));
			Assert.True(App.connection.logged);
			Assert.Equal(ScreenManager.home, App.screen.actualScreen);
		}

		[Fact]
		public void MusicToggleStopsAndRestartsTheSourceAndIsRemembered()
		{
			string device = IntroTests.SignedInGuest("w7-music", "Musica");
			IntroTests.Start(device, HOME + "tap GUIHeader avatar_head\nwait 1\ntap GUIHeaderPest btn_music\nwait 1\n");
			Assert.False(App.sound.GetComponent<AudioSource>().isPlaying);
			Assert.False(App.sound.musicEnabled);
			// A session with no taps keeps the music off, so the disabled setting persisted across
			// starts.
			IntroTests.Start(device, "wait 3\n");
			Assert.False(App.sound.GetComponent<AudioSource>().isPlaying);
			// The same taps toggle the music back on.
			IntroTests.Start(device, HOME + "tap GUIHeader avatar_head\nwait 1\ntap GUIHeaderPest btn_music\nwait 1\n");
			Assert.True(App.sound.GetComponent<AudioSource>().isPlaying);
			Assert.True(App.sound.musicEnabled);
		}

		[Fact]
		public void SessionAnswerInMaintenanceShowsTheMaintenanceScreen()
		{
			string device = IntroTests.SignedInGuest("w7-maint", "Mantenido");
			// Set on the server user before the start, so the session answer itself carries the
			// maintenance flag.
			IntroTests.User().valores["mantenimiento"] = 1;
			string output = IntroTests.Start(device, "wait 3\nshow\n");
			Assert.Equal(ScreenManager.guiMantenimiento, App.screen.actualScreen);
			Assert.Contains("\"The game is under maintenance. Please come back in a few minutes.\"", output);
			// The maintenance answer leaves the connection not logged in.
			Assert.False(App.connection.logged);
		}
	}
}
