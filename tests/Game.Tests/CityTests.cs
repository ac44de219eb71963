/*
 * Drives the game through scripted command lines (wait, tap, press, show, back) and checks the
 * text printed by show and the state left in App's static fields and in the stored user's valores
 * JSON. Most tests get a guest from IntroTests.SignedInGuest under their own device string, may
 * edit that user's values before the run, and start from the CIUDAD prefix. Splitting the output
 * on "scene intro" puts the text after each occurrence in screens[1], screens[2] and so on, which
 * the tests read as the first and second show. Some tests start a second session on the same
 * device to check what the next load brings.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The city from the player's start: buildings, their works, the stadium remodel and missions (J5-J8).</summary>
	public class CityTests
	{
		// From a stored session to the city: the post-tutorial bubble and the review popup come first.
		const string CIUDAD = "wait 3\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\n"
			+ "tap GUIPopupReviewApp btn_cancel\nwait 1\ntap GUIHeader button_stadium\nwait 1\n";

		/// <summary>Commands typed by a person who waits a few real seconds at each "#pausa" line.</summary>
		internal class Teclado : TextReader
		{
			/// <summary>
			/// The command lines still to hand out, in order; a trailing "\n" in the commands
			/// leaves one empty line before the end.
			/// </summary>
			readonly Queue<string> lineas;
			public Teclado(string comandos) { lineas = new Queue<string>(comandos.Split('\n')); }
			public override string ReadLine()
			{
				// Null tells the reader the input has ended.
				if (lineas.Count == 0) return null;
				string l = lineas.Dequeue();
				// The "#pausa" line itself is still returned after the five-second sleep, so the
				// reader sees it too.
				if (l == "#pausa") Thread.Sleep(5000);
				return l;
			}
		}

		[Fact]
		public void CollectingABuildingsIncomeRaisesTheHeaderMoney()
		{
			string device = IntroTests.SignedInGuest("city-cobrar", "Cobro");
			string output = IntroTests.Start(device, CIUDAD + "tap zona_restaurant\nwait 12\nshow\n");
			// After the tap and 12 seconds, the restaurant's income is 0 in memory and on the
			// server and its "globo" child is hidden. The header text is matched whole: name,
			// position, size and the dot-grouped amount.
			Assert.Equal(0, App.restaurant.dinero);
			Assert.False(App.restaurant.transform.FindChild("globo").gameObject.activeSelf);
			Assert.Contains("[text_money] (780,15 240x60) \" 1.501.200 €\"", output);
			Assert.Equal("0", IntroTests.User().valores["home_restaurant"]["dinero"].ToString());
		}

		[Fact]
		public void BuildingPanelShowsStaffAndNoticesThatAreDeletedAndFollowed()
		{
			string device = IntroTests.SignedInGuest("city-avisos", "Avisos");
			string output = IntroTests.Start(device, CIUDAD + "tap zona_hospital\nwait 1\ntap GUIEmpleado1 icon_mail\nwait 1\nshow\n"
				+ "tap GUIMensajes1 btn_delete\nwait 1\nshow\ntap GUIMensajes1 btn_accion\nwait 2\n");
			// screens[1] is the hospital panel with the first employee's notice open; screens[2]
			// is the same panel after the delete.
			string[] screens = output.Split("scene intro");
			Assert.Contains("[text_name_edificio] (110,80 700x50) \"Hospital\"", screens[1]);
			Assert.Contains("[text_name] (680,200 380x40) \"Dr. Ramos\"", screens[1]);
			Assert.Contains("[text_body] (610,360 480x160) \"Two players are injured. See them\"", screens[1]);
			// After the delete, the counter reads 1 and the other notice text is shown.
			Assert.Contains("[text_next] (860,310 60x40) \"1\"", screens[2]);
			Assert.Contains("\"The physio asks for a new massage table.\"", screens[2]);
			// Following the remaining notice's action switches to screen 18 and opens the web view
			// at a URL ending with id 8103 and accion=redirect; the stored list keeps one notice.
			Assert.Equal(18, App.screen.actualScreen);
			Assert.EndsWith("inicio2_avisos.php?id=8103&accion=redirect", App.webview.currentUrl);
			Assert.Single((JsonArray)IntroTests.User().valores["home_hospital"]["empleado1"]["avisos"]);

			// The home's notice box deletes its own notice (a copy of the box prefab).
			IntroTests.Start(device, "wait 3\ntap GUIPopupReviewApp btn_cancel\ntap GUIHeader button_home\nwait 1\npress MainController/GUINewHome/messagesContainer/messagePrefab(Clone)/borrar\nwait 1\n");
			// The hospital's notice list is now empty while the training ground's keeps its one,
			// so the delete reached only its own building.
			Assert.Empty((JsonArray)IntroTests.User().valores["home_hospital"]["empleado1"]["avisos"]);
			Assert.Single((JsonArray)IntroTests.User().valores["home_entreno"]["empleado1"]["avisos"]);
		}

		[Fact]
		public void BuildingWithTheFirstBuilderCountsDownToTheNewLevel()
		{
			string device = IntroTests.SignedInGuest("city-construir", "Obras");
			StringWriter output = new StringWriter();
			// Run is called directly with Teclado so the "#pausa" line sleeps five real seconds
			// after the second show. After that sleep the building is expected at level 1 with the
			// first builder free.
			Player.Program.Run("intro", new Teclado(CIUDAD + "tap zona_estacio\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\nshow\n"
				+ "tap GUIAmpliar btn_ampliar\nwait 1\nshow\n#pausa\nwait 3\nback\nwait 1\ntap zona_estacio\nwait 1\n"), output);
			string[] screens = output.ToString().Split("scene intro");
			// The upgrade panel shows the 10.000 € price and level 1 as the next level.
			Assert.Contains("[money] (260,470 300x40) \" 10.000 €\"", screens[1]);
			Assert.Contains("[next_text_name] (780,315 300x40) \"Level 1\"", screens[1]);
			// Right after the upgrade is sent, the countdown reads 1 to 3 seconds.
			Assert.Matches("construct_time .* text \"00:0[1-3]\"", screens[2]);
			Assert.Equal(1, App.estacio.nivel);
			Assert.False(App.sbt.constructores[0].en_obras);
			// Its first visit at level 1, with no employee, shows the hint.
			Assert.True(App.main.guiEdificio.transform.FindChild("GUITutorial").gameObject.activeSelf);
			Server.Usuario u = IntroTests.User();
			Assert.Equal("1", u.valores["home_17_parking"]["nivel"].ToString());
			Assert.Equal("1490000", u.valores["dinero"].ToString());
		}

		[Fact]
		public void SpeedingUpWithBallsEndsTheWorks()
		{
			string device = IntroTests.SignedInGuest("city-agilizar", "Prisa");
			string output = IntroTests.Start(device, CIUDAD + "tap zona_hospital\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIAmpliar btn_ampliar\nwait 2\n"
				+ "tap zona_hospital\nwait 1\ntap GUIBackground btn_agilizar\nwait 1\nshow\ntap GUIPopupGold btn_accept\nwait 7\nshow\n");
			// The price of the hour left (50 balls, 49 a second later): the popup's, and what the server takes by its clock.
			Assert.Matches("\\[info_ball\\] \\S+ \\S+ \"(49|50)\"", output);
			// After the accept and 7 seconds, the hospital is at level 2 with no works, and the
			// server stores level 2.
			Assert.Equal(2, App.hospital.nivel);
			Assert.False(App.hospital.isEnConstruccion());
			// With the 100 balls the mission test implies (105 after a 5-ball reward), 50 or 51
			// remain once 50 or 49 have been taken.
			Assert.Matches("\\[text_balls\\] \\S+ \\S+ \"5[01]\"", output);
			Assert.Equal("2", IntroTests.User().valores["home_hospital"]["nivel"].ToString());
		}

		[Fact]
		public void SpeedingUpWithoutEnoughBallsOpensTheBallShopAndTheWorksGoOn()
		{
			string device = IntroTests.SignedInGuest("city-agilizar-pobre", "Lento");
			// The user's balls ("oros") are set to 20 before the session starts, too few for the
			// speed-up price.
			IntroTests.User().Cambiar("oros", 20);
			IntroTests.Start(device, CIUDAD + "tap zona_hospital\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIAmpliar btn_ampliar\nwait 2\n"
				+ "tap zona_hospital\nwait 1\ntap GUIBackground btn_agilizar\nwait 1\ntap GUIPopupGold btn_accept\nwait 3\n");
			// The refused speed-up switches to the store screen, the info popup is closed, and the
			// works and their stored end time stay.
			Assert.Equal(ScreenManager.guiStore, App.screen.actualScreen);
			Assert.False(App.main.guiPopupInfo.gameObject.activeSelf);
			Assert.True(App.hospital.isEnConstruccion());
			Assert.NotEqual("0", IntroTests.User().valores["home_hospital"]["fin_construccion"].ToString());
		}

		[Fact]
		public void TheSecondBuilderWithoutEnoughBallsIsRefused()
		{
			string device = IntroTests.SignedInGuest("city-constructor2", "Pobre");
			IntroTests.User().Cambiar("oros", 20);
			// After the training-ground upgrade, the gym upgrade is tried through
			// btn_ampliar_balones with the same 20 balls.
			string output = IntroTests.Start(device, CIUDAD + "tap zona_entreno\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIAmpliar btn_ampliar\nwait 6\n"
				+ "tap zona_gimnas\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\nshow\ntap GUIAmpliar btn_ampliar_balones\nwait 1\ntap GUIPopupGold btn_accept\nwait 2\n");
			// Expected result: the balls warning text, screen 22, no works on the gym, the
			// server's balls still at 20 and the gym's end time still 0.
			Assert.Contains("[text_aviso_balones]", output);
			Assert.Equal(22, App.screen.actualScreen);
			Assert.False(App.gimnas.isEnConstruccion());
			Server.Usuario u = IntroTests.User();
			Assert.Equal("20", u.valores["oros"].ToString());
			Assert.Equal("0", u.valores["home_gym"]["fin_construccion"].ToString());
		}

		[Fact]
		public void RequirementsAndInfoPopupsShowTheBuildingsToUpgradeFirst()
		{
			string device = IntroTests.SignedInGuest("city-requisitos", "Requisitos");
			// Tapping image2 of the requirements popup opens screen 26; tapping imgEdificio there
			// opens the info of the building that is listed.
			string output = IntroTests.Start(device, CIUDAD + "tap zona_masia\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\nshow\n"
				+ "tap GUIRequisitosPopup image2\nwait 1\ntap GUIBackground imgEdificio\nwait 1\nshow\n");
			string[] screens = output.Split("scene intro");
			// screens[1] is the requirements popup, listing each building to upgrade first with
			// its level.
			Assert.Contains("[text1] (340,140 760x50) \"Upgrade Office to level 2\"", screens[1]);
			Assert.Contains("[text2] (340,250 760x50) \"Upgrade Station to level 1\"", screens[1]);
			Assert.Equal(26, App.screen.actualScreen);
			// screens[2] is the Station's info screen with its name, description and caption.
			Assert.Contains("[text_name_edificio] (160,70 860x50) \"Station\"", screens[2]);
			Assert.Contains("\"Brings fans by train to your stadium.\"", screens[2]);
			Assert.Contains("\"A stop near the stadium\"", screens[2]);
		}

		[Fact]
		public void StadiumRemodelSendsItsPlanAndTheServersAnswerShows()
		{
			string device = IntroTests.SignedInGuest("city-estadio", "Estadio");
			// Two taps on btn_pie then btn_ampliar give the not-enough-money popup. After it is
			// cancelled, one more btn_pie gives the plan that is sent.
			string output = IntroTests.Start(device, CIUDAD + "tap zona_estadi\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\n"
				+ "tap GUIRemodelar btn_pie\ntap GUIRemodelar btn_pie\ntap GUIRemodelar btn_ampliar\nwait 1\nshow\n"
				+ "tap GUIPopupInfo btn_cancel\nwait 1\ntap GUIRemodelar btn_pie\nwait 1\nshow\ntap GUIRemodelar btn_ampliar\nwait 1\n");
			string[] screens = output.Split("scene intro");
			Assert.Contains("\"You do not have enough money for these works\"", screens[1]);
			// The 970.000 € total and the 530000 left on the server add up to 1500000.
			Assert.Contains("[total_price] (1080,570 140x50) \" 970.000 €\"", screens[2]);
			Assert.Equal(19, App.screen.actualScreen);
			JsonNode niveles = IntroTests.User().valores["cLevels"];
			// The plan is stored as eight comma-separated values per key; the 1 at index 4 of inc1
			// lines up with construcciones[1, 4] being -1 in the next session.
			Assert.Equal("1,1,1,1,1,0,0,0", (string)niveles["grada1"]);
			Assert.Equal("0,0,0,0,1,0,0,0", (string)niveles["inc1"]);
			Assert.Equal("530000", IntroTests.User().valores["dinero"].ToString());

			// The next session loads the stand under works.
			IntroTests.Start(device, "wait 3\n");
			Assert.True(App.connection.logged);
			Assert.Equal(-1, App.city.construcciones[1, 4]);
		}

		[Fact]
		public void NoticesAndActionButtonsFollowTheSelectedEmployee()
		{
			string device = IntroTests.SignedInGuest("city-empleados", "Plantilla");
			// Employee 1 of the training ground gets a second notice (id 8104) and employee 2 one
			// (id 8105), edited in the stored user before the session starts.
			JsonNode entreno = IntroTests.User().valores["home_entreno"];
			entreno["empleado1"]["avisos"].AsArray().Add(JsonNode.Parse("{\"id\":\"8104\",\"t\":\"Second notice.\",\"b\":\"\",\"uf\":\"\"}"));
			entreno["empleado2"]["avisos"].AsArray().Add(JsonNode.Parse("{\"id\":\"8105\",\"t\":\"Ana's notice.\",\"b\":\"\",\"uf\":\"\"}"));
			IntroTests.Start(device, CIUDAD + "tap zona_entreno\nwait 1\ntap GUIEmpleado1 icon_mail\nwait 1\ntap GUIMensajes1 detail_cross\nwait 1\n");
			// Closing the first employee's notices leaves the second one's action hidden.
			BravinexGUI empleado2 = App.main.guiEdificio.transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();
			Assert.False(empleado2.FindElement("btn_01").visible);
			// Second session: move to the next notice, switch to employee 2, open its notices and
			// delete the one shown.
			IntroTests.Start(device, CIUDAD + "tap zona_entreno\nwait 1\ntap GUIEmpleado1 icon_mail\nwait 1\ntap GUIMensajes1 right_clickzone\nwait 1\n"
				+ "tap GUIEmpleado2 text_title\nwait 1\ntap GUIEmpleado2 icon_mail\nwait 1\ntap GUIMensajes2 btn_delete\nwait 1\n");
			// Employee 2's list empties, and employee 1 keeps its original notice plus the added
			// one: 1 + 1 = 2.
			Assert.Empty((JsonArray)IntroTests.User().valores["home_entreno"]["empleado2"]["avisos"]);
			Assert.Equal(2, ((JsonArray)IntroTests.User().valores["home_entreno"]["empleado1"]["avisos"]).Count);
		}

		[Fact]
		public void WithEveryBuilderBusyTheUpgradeCannotBeSent()
		{
			string device = IntroTests.SignedInGuest("city-sin-constructor", "Ocupado");
			// All three builders are marked busy in the stored user before the session.
			foreach (string c in new[] { "constructor1", "constructor2", "constructor3" })
				IntroTests.User().valores[c]["en_obras"] = true;
			IntroTests.Start(device, CIUDAD + "tap zona_hospital\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIAmpliar btn_ampliar\nwait 2\n");
			// The upgrade is not sent: the game is on screen 10 and the hospital has no works.
			Assert.Equal(10, App.screen.actualScreen);
			Assert.False(App.hospital.isEnConstruccion());
		}

		[Fact]
		public void RemodelCountsPlannedVipStandsAndLoadsACompleteStadium()
		{
			string device = IntroTests.SignedInGuest("city-vip", "Vip");
			// The fifth stand value is set to 3 before the session, and box_vip counts it as 1
			// planned VIP stand.
			IntroTests.User().valores["cLevels"]["grada1"] = "1,1,1,1,3,0,0,0";
			string output = IntroTests.Start(device, CIUDAD + "tap zona_estadi\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIRemodelar btn_vip\nwait 1\nshow\n");
			Assert.Matches("\\[box_vip\\] \\S+ \\S+ \"1\"", output);

			// With nivel_completo at 4, the next session loads the stand at index 4 as 3, not as
			// under works.
			IntroTests.User().valores["cLevels"]["nivel_completo"] = 4;
			IntroTests.Start(device, "wait 3\n");
			Assert.True(App.connection.logged);
			Assert.Equal(3, App.city.construcciones[1, 4]);
		}

		[Fact]
		public void CancellingAMissionsDeletionLeavesLaterPopupsTheirOwnButtons()
		{
			string device = IntroTests.SignedInGuest("city-cancelar", "Cancela");
			// The mission deletion is cancelled, then the remodel's not-enough-money popup is
			// opened and cancelled, to check that each popup's buttons still act on their own
			// popup.
			IntroTests.Start(device, CIUDAD + "press MainController/GUIHomeLayer/vickyButton\nwait 1\ntap GUIMissions btn_cancelar_02\nwait 1\ntap GUIPopup btn_cancel\nwait 1\ntap GUIHeader button_stadium\nwait 1\n"
				+ "tap zona_estadi\nwait 1\ntap GUIBackground btn_upgrade\nwait 1\ntap GUIRemodelar btn_pie\ntap GUIRemodelar btn_pie\ntap GUIRemodelar btn_ampliar\nwait 1\n"
				+ "tap GUIPopupInfo btn_cancel\nwait 1\n");
			// The not-enough-money popup goes back to the remodel.
			Assert.True(App.main.guiRemodelar.gameObject.activeSelf);
			// Both missions remain stored after the cancelled deletion.
			Assert.Equal(2, ((JsonArray)IntroTests.User().valores["misiones"]).Count);
		}

		[Fact]
		public void MissionsAreListedOpenedAndDeleted()
		{
			string device = IntroTests.SignedInGuest("city-misiones", "Misiones");
			// The first mission has no deadline (a daily one, fecha 0): no countdown.
			IntroTests.User().valores["misiones"][0]["fecha"] = 0;
			// The list is shown, the second mission is deleted with accept, and after 6 seconds
			// the list is shown again; btn_01 then opens the first mission.
			string output = IntroTests.Start(device, CIUDAD + "press MainController/GUIHomeLayer/vickyButton\nwait 1\nshow\n"
				+ "tap GUIMissions btn_cancelar_02\nwait 1\ntap GUIPopup btn_accept\nwait 6\npress MainController/GUIHomeLayer/vickyButton\nwait 1\nshow\n"
				+ "tap GUIMissions btn_01\nwait 2\n");
			string[] screens = output.Split("scene intro");
			Assert.Contains("[title_01] (120,155 700x40) \"Visit the store\"", screens[1]);
			Assert.Contains("[reward_money_02] (900,370 140x40) \" 50.000 €\"", screens[1]);
			// Besides having no countdown, the mission with fecha 0 must not read "Finished".
			Assert.DoesNotContain("\"Finished\"", screens[1]);
			// After the delete, only the first mission is listed and stored, and opening it sends
			// the web view to the store page.
			Assert.DoesNotContain("Watch a match", screens[2]);
			Assert.Single((JsonArray)IntroTests.User().valores["misiones"]);
			Assert.EndsWith("/tienda.php", App.webview.currentUrl);
		}

		[Fact]
		public void ACompletedMissionShowsItsPopupAndPaysItsReward()
		{
			string device = IntroTests.SignedInGuest("city-logro", "Logro");
			// button_05 of the menu and then the store's cancel are followed by the completed
			// mission's popup; accepting it pays the reward.
			string output = IntroTests.Start(device, "wait 3\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\ntap GUIPostTutorial bocadillo\n"
				+ "tap GUIPopupReviewApp btn_cancel\nwait 1\ntap GUIMenu button_05\nwait 6\ntap GUIStore btn_cancel\nwait 1\nshow\ntap GUIMissionPopup btn_accept\nwait 6\nshow\n");
			string[] screens = output.Split("scene intro");
			// screens[1] is the popup with the mission title and the 5-ball reward; screens[2] is
			// the header afterwards showing 105 balls.
			Assert.Contains("[text_title] (310,150 660x50) \"Visit the store\"", screens[1]);
			Assert.Contains("[box_reward_ball] (770,410 180x60) \"5\"", screens[1]);
			Assert.Contains("[text_balls] (1040,15 220x60) \"105\"", screens[2]);
			Server.Usuario u = IntroTests.User();
			Assert.Equal("105", u.valores["oros"].ToString());
			// The server's balls match the header, and its list of completed missions is empty
			// once the reward is taken.
			Assert.Empty((JsonArray)u.valores["p_missions"]);
		}
	}
}
