using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first-run tutorial (scene tutorial, its match in simulacion, then the city's
	/// post-tutorial and challenge tutorial) from the player's start (J17).</summary>
	public class TutorialTests
	{
		// The step panel and the element each of the steps 1..29 waits for.
		static readonly string[] pasos = {
			"0 bocadillo", "0 bocadillo", "0 bg", "1 bocadillo", "1 bocadillo", "1 boton_oros", "1 bocadillo", "2 bg", "3 bocadillo", "3 boton_oros",
			"3 bg", "4 bg", "4 bg", "5 boton_precio1", "5 precios_hint", "5 boton_oros", "5 bocadillo", "6 bocadillo", "6 bg1", "7 bocadillo",
			"7 boton_oros", "7 text_balls", "8 bocadillo", "8 buy_button", "8 bocadillo", "9 boton_oros", "9 bg_click", "9 bocadillo", "10 bg" };

		/// <summary>A tap while the hint is typing shows it whole; the next one takes the step.</summary>
		static string Paso(string panel, string element)
		{
			string tap = "tap " + panel + " " + element + "\n";
			return tap + tap;
		}

		[Fact]
		public void FirstStartGoesThroughTheTutorialAndItsMatchToTheCity()
		{
			StringBuilder c = new StringBuilder("wait 2\ntap GUILogin Btn_Entrar\nwait 1\nshow\n");
			foreach (string p in pasos) c.Append(Paso("GUIPaso" + p.Split(' ')[0], p.Split(' ')[1]));
			// In the match the hints are already whole when tapped; the speed is turned up to x3.
			c.Append("wait 3\nshow\ntap GUIPaso10 bocadillo\ntap default bg_speed\ntap default bg_speed\nwait 22\nshow\n");
			c.Append("tap GUIPaso10 bocadillo\nwait 1\n" + Paso("GUIPaso11", "bg") + "wait 2\n");
			c.Append("tap GUILogin Btn_Entrar\nwait 2\ntype GUILogin alias_field Tuto\ntap GUILogin Btn_Entrar\nwait 4\nshow\n");
			c.Append(Paso("GUIPostTutorial", "bocadillo") + "wait 1\ntap GUIHeader button_stadium\nwait 1\npress MainController/GUIHomeLayer/dailyButton\nwait 2\nshow\n");
			for (int i = 0; i < 4; i++) c.Append("wait 0.5\ntap GUITutorialChallenge bocadillo\n");
			c.Append("wait 2\nshow\n");
			string output = IntroTests.Start(IntroTests.NewDevice("j17-tutorial"), c.ToString());
			string[] s = output.Split("scene ");
			Assert.StartsWith("tutorial", s[1]);
			Assert.Contains("[bocadillo] (190,580 900x130) \"Welcome", s[1]);
			Assert.Contains("[text_balls] (1040,15 220x60) \"200\"", s[1]);

			// The match, from its last minutes, with the hint over it; it plays once the hint is read.
			Assert.StartsWith("simulacion", s[2]);
			Assert.Contains("\"These are the last minutes of your match. Tap to watch them!\"", s[2]);
			Assert.Contains("[marcador_local] (600,10 40x70) disabled \"2\"", s[2]);
			Assert.Contains("[marcador_visitant] (640,10 40x70) disabled \"1\"", s[2]);
			Assert.StartsWith("simulacion", s[3]);
			Assert.Contains("\"What a match! How your team plays depends on your decisions.\"", s[3]);
			Assert.Contains("[marcador_local] (600,10 40x70) disabled \"3\"", s[3]);
			Assert.Contains("[marcador_visitant] (640,10 40x70) disabled \"2\"", s[3]);

			// The city: the post-tutorial, then the challenge tutorial before the daily challenge.
			Assert.StartsWith("intro", s[4]);
			Assert.Contains("actualScreen 25", s[4]);
			Assert.True(App.tutorialFakefinished);
			Assert.True(PlayerPrefsEncrypted.GetBool("tutorialPostfinished", false));
			Assert.Contains("GUITutorialChallenge (panel)", s[5]);
			Assert.DoesNotContain("GUITutorialChallenge (panel)", s[6]);
			Assert.Contains("GUIChallengePartido (panel)", s[6]);
			Assert.True(PlayerPrefsEncrypted.GetBool("tutorialChallengefinished", false));
		}
	}
}
