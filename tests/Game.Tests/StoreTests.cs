/*
 * Drives the store, gold spending, real-money purchases, the rewarded video, promotions and the
 * daily challenge from the player's start. Balances are checked both on the server's user (Balls)
 * and in the client header (Header). Each test prepares its device with Device, so no popup covers
 * the screens. The promotion test changes the server's shared list, and its finally block restores
 * it.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The store, purchases, the rewarded video, promotions and the daily challenge (J9, J10), from the player's start against the server stand-in.</summary>
	public class StoreTests
	{
		/// <summary>A signed-in guest back on the device after the post-tutorial and the challenge's
		/// tutorial, who has rated the game and done the store's mission (no popup covers the screens).</summary>
		static string Device(string name)
		{
			// The alias is the name with its hyphens removed, e.g. "j9-spend" becomes "j9spend".
			string device = IntroTests.SignedInGuest(name, name.Replace("-", ""));
			PlayerPrefsEncrypted.SetBool("tutorialPostfinished", true);
			PlayerPrefsEncrypted.SetBool("tutorialChallengefinished", true);
			PlayerPrefsEncrypted.SetBool("SM2-userHasReviewedApp", true);
			// This flag goes through plain PlayerPrefs, unlike the encrypted flags above.
			PlayerPrefs.SetInt("mission-1114-acomplished", 1);
			return device;
		}

		static int Balls()
		{
			return (int)IntroTests.User().valores["oros"];
		}

		static string Header()
		{
			// The balance the client shows, which must follow the server's value after each
			// change.
			return App.main.guiHeader.FindElement("text_balls").text;
		}

		[Fact]
		public void SpendingGoldPaysOnTheServerOrOpensTheBallShop()
		{
			string device = Device("j9-spend");
			string output = IntroTests.Start(device, "wait 3\nweb uniwebview://comprarOros?id=CAMBIAR_CAMISETA&id_objeto=0&a=\nwait 1\nshow\n"
				+ "tap GUIPopupGold btn_accept\nwait 4\n");
			Assert.Contains("[info_ball] (540,410 200x50) \"5\"", output);
			Assert.False(App.main.guiPopupGold.gameObject.activeSelf);
			Assert.Equal(95, Balls());
			Assert.Equal("95", Header());

			// With 95 balls left, accepting this item does not pay; it lands on the store's menu
			// screen.
			IntroTests.Start(device, "wait 3\nweb uniwebview://comprarOros?id=PM_1_MES&id_objeto=0&a=\nwait 1\ntap GUIPopupGold btn_accept\nwait 2\n");
			Assert.Equal((int)GUIStore.ID_SCREEN.MENU, App.screen.actualScreen);
			Assert.True(App.main.guiStore.gameObject.activeSelf);
		}

		[Fact]
		public void RealMoneyPurchaseEndsUnpaidAndOnlyATestsPaymentCompletesIt()
		{
			string device = Device("j9-iap");
			const string SKU = "com.melrotia.strikermanager2.tienda_nivel_2";
			// The show happens during the purchase, so the loading panel is caught open. After the
			// wait it is closed again.
			string output = IntroTests.Start(device, "wait 3\ntap GUIHeader text_balls\nwait 1\ntap GUIStore btn_option_02\nshow\nwait 2\n");
			Assert.Contains("GUILoading (panel)", output);
			Assert.False(App.main.guiLoading.gameObject.activeSelf);
			// An unpaid purchase is tracked as a cancel with 0 as its last field.
			Assert.Contains("iap|purchase cancel|" + SKU + "|0", mobileIntegration.trackedEvents);
			Assert.DoesNotContain(SKU, BillingBridge.paidPurchases);

			// Balance taken before the paid purchase, for the comparison at the end.
			int balls = Balls();
			// Arms one payment, so the next purchase request completes.
			BillingBridge.PayNextPurchase();
			IntroTests.Start(device, "wait 3\ntap GUIHeader text_balls\nwait 1\ntap GUIStore btn_option_02\nwait 2\n");
			Assert.Contains(SKU, BillingBridge.paidPurchases);
			Assert.Contains("iap|purchase complete|" + SKU + "|1", mobileIntegration.trackedEvents);
			Assert.False(App.main.guiLoading.gameObject.activeSelf);
			// The client credits nothing: gold only comes from the server.
			Assert.Equal(balls, Balls());
		}

		[Fact]
		public void RewardedVideoRaisesTheBallsTheServerCredits()
		{
			string device = Device("j9-video");
			int balls = Balls();
			IntroTests.Start(device, "wait 3\ntap GUIHeader text_balls\nwait 1\ntap GUIStore btnVerVideoBtn\nwait 5\n");
			// The server credits 5 balls for the video, and the header shows the new total.
			Assert.Equal(balls + 5, Balls());
			Assert.Equal((balls + 5).ToString(), Header());
			// After one view the video button is disabled.
			Assert.False(App.main.guiStore.FindElement("btnVerVideoBtn").enabled);
		}

		[Fact]
		public void PromotionInTheListShowsItsPopupAndATamperedListIsIgnored()
		{
			string device = Device("j9-promo");
			// The server's shared list; any change here must be undone in the finally block below.
			JsonObject lista = Server.Program.Actual.lista;
			// The device first looked for promotions three days ago.
			PlayerPrefsEncrypted.SetString("SM2-CheckIfUserNeedsNewPromoAdvise-init", DateTime.Now.AddDays(-3).ToShortDateString() + " " + DateTime.Now.AddDays(-3).ToShortTimeString());
			try
			{
				lista["promo"] = 7;
				// While the h field is present, the promotion in the list is not taken up and no
				// popup shows.
				lista["h"] = "00000000000000000000000000000000";
				IntroTests.Start(device, "wait 3\ntap GUIHeader button_stadium\nwait 1\n");
				Assert.Null(InAppsStriker2.promocionActiva);
				Assert.False(App.main.guiPopupPromo.gameObject.activeSelf);

				// The same promo 7 without h is accepted; its popup's store button leads to the
				// store menu.
				lista.Remove("h");
				string output = IntroTests.Start(device, "wait 3\ntap GUIHeader button_stadium\nwait 1\nshow\ntap GUIPopupPromo btn_tienda\nwait 1\nshow\n");
				Assert.Equal(7, InAppsStriker2.promocionActiva.id_banner);
				Assert.Contains("GUIPopupPromo (panel)", output);
				Assert.Contains("[text_ball_option] (60,180 170x60) disabled {140 | 660 | 1.900 | 4.300 | 11.500 | 28.600}", output);
				Assert.Equal((int)GUIStore.ID_SCREEN.MENU, App.screen.actualScreen);
			}
			finally
			{
				// Restores the list and the client's static promotion so that later tests start
				// without one.
				lista["promo"] = 0;
				lista.Remove("h");
				InAppsStriker2.promocionActiva = null;
			}
		}

		[Fact]
		public void DailyChallengeGivesARivalPlaysChangesRivalAndPaysAReward()
		{
			string device = Device("j10-daily");
			// One challenge match: play, wait for it to end, then next. The script below repeats
			// it five times.
			string play = "tap GUIChallengePartido btnPlay\nwait 9\ntap GUIChallengePartido btnNext\nwait 2\n";
			string output = IntroTests.Start(device, "wait 3\ntap GUIHeader button_stadium\nwait 1\npress MainController/GUIHomeLayer/dailyButton\nwait 2\nshow\n"
				+ "tap GUIChallengePartido btnChangeRival\nwait 1\ntap GUIPopupGold btn_accept\nwait 3\nshow\n"
				+ play + play + play + play + play + "show\ntap GUIChallengeReward btnOroReward\nwait 6\n");
			string[] screens = output.Split("scene intro");
			Assert.Contains("[btnPlay]", screens[1]);
			// Changing the rival costs 10 balls.
			Assert.Contains("[btnDetailChangeRival] (380,570 90x70) disabled \"10\"", screens[1]);
			Assert.NotEqual(Rival(screens[1]), Rival(screens[2]));
			JsonArray partidos = (JsonArray)IntroTests.User().valores["dailyChallenge"];
			Assert.Equal(5, partidos.Count);
			Assert.Contains("GUIChallengeReward (panel)", screens[3]);
			int wins = 0;
			foreach (JsonNode p in partidos) wins += (int)p["win"];
			// The reward is 3 plus 2 per win; for example, 2 wins give 7 balls and a balance of 90
			// + 7 = 97.
			Assert.Contains("[btnOroReward] (180,310 280x160) \"" + (3 + 2 * wins) + "\"", screens[3]);
			// 100 balls, 10 for the change of rival, then the reward.
			Assert.Equal(90 + 3 + 2 * wins, Balls());
			// The server and the client both mark the reward as paid.
			Assert.Equal("1", IntroTests.User().valores["dailyPay"].ToString());
			Assert.Equal(1, App.sbt.daily_reward_paid);
			Assert.Equal((90 + 3 + 2 * wins).ToString(), Header());
		}

		static string Rival(string screen)
		{
			// Returns the line of the dump from the [nameRight] tag to its end. If the tag or a
			// following newline is missing, the -1 index makes the call throw.
			int i = screen.IndexOf("[nameRight]");
			return screen.Substring(i, screen.IndexOf('\n', i) - i);
		}

		[Fact]
		public void ChangingRivalWithoutEnoughBallsOpensTheBallShop()
		{
			string device = Device("j10-short");
			// Zero balls on the server, so the 10-ball change of rival cannot be paid.
			IntroTests.User().Cambiar("oros", 0);
			string output = IntroTests.Start(device, "wait 3\ntap GUIHeader button_stadium\nwait 1\npress MainController/GUIHomeLayer/dailyButton\nwait 2\n"
				+ "tap GUIChallengePartido btnChangeRival\nwait 1\ntap GUIPopupGold btn_accept\nwait 3\n");
			Assert.Equal((int)GUIStore.ID_SCREEN.MENU, App.screen.actualScreen);
			Assert.True(App.main.guiStore.gameObject.activeSelf);
			// The store replaces the daily challenge panel, and the balance stays at 0.
			Assert.False(App.main.guiDaily.gameObject.activeSelf);
			Assert.Equal(0, Balls());
		}
	}
}
