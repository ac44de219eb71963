/*
 * Lists up to three missions from App.sbt.misiones in fixed slots 1 to 3 and keeps the first
 * slot's countdown current. initData fills each slot through addMission or hides its elements, and
 * CustomUpdate then refreshes the slot-1 timer about once a second through updateTiempoDisplay.
 * Slot buttons open the mission's web screen, and missions in slots 2 and 3 can be deleted after a
 * confirm popup. Only slot 1 has a timer element; slots 2 and 3 have a title_reward element
 * instead.
 */
using UnityEngine;
using System;

public class GUIControllerMissionsActive : BravinexGUIController {
		
		public BravinexGUI GUI;
		public Main mainController;
		
		private int fadingOff = 0, fadingIn = 0;

		/// <summary>
		/// Time.timeSinceLevelLoad at the last timer refresh; because the comparison below is
		/// strict, refreshes come just over one second apart.
		/// </summary>
		float lastTimeCount = 0f;
			
		public override void CustomStart ()
		{
		}
		
		public override void CustomUpdate ()
		{
			if ((lastTimeCount+1f) < Time.timeSinceLevelLoad) {
				updateTiempoDisplay();
				lastTimeCount = Time.timeSinceLevelLoad;
			}
		}
		
		public override void OnClickListener(string gameobj, string element, int index, int player){
			if (gameobj == "load") {
			}
			else if (element == "btn_01") {
				controlClick(1);
			}
			else if (element == "btn_02"){
				controlClick(2);
			}
			else if (element == "btn_03"){
				controlClick(3);
			} else if (element == "btn_cancelar_02"){
				deleteMision(2);
			} else if (element == "btn_cancelar_03"){
				deleteMision(3);
			} else if (element == "btn_close"){
				// Stores the close time on the store controller before closing.
				App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime = Time.realtimeSinceStartup;
				goBack();
			}
		}
		
		public override void goBack ()
		{
			App.sound.playSound("back");
			App.screen.closePopups();
		}
		
		
		public void initData(){
			
			// Slot mi shows misiones[mi-1] when the list has at least mi entries; for example,
			// with two missions slot 3 is hidden.
			for (int mi=1; mi<=3; mi++) {
				if (App.sbt.misiones.Count >= mi) {
					addMission((Mision) App.sbt.misiones[mi-1], mi);
				}
				else {
					
					GUI.FindElement("title_0"+mi).visible = false;
					
					// Slot 1 has time_mision_01 where the other slots have title_reward_0N, so the
					// element hidden here depends on the slot.
					if (mi > 1){
					GUI.FindElement("title_reward_0"+mi).visible = false;
					} else {
						GUI.FindElement("time_mision_01").visible = false;
					}

					GUI.FindElement("bg0"+mi).visible = false;
					GUI.FindElement("reward_balls_0"+mi).visible = false;
					GUI.FindElement("reward_points_0"+mi).visible = false;
					GUI.FindElement("reward_money_0"+mi).visible = false;
					GUI.FindElement("text_mision_0"+mi).visible = false;
					
					GUI.FindElement("btn_0"+mi).visible = false;
				}
			}
		}
		
		public void addMission(Mision mision, int nummission){
			
			if(mision == null)
				return;

			GUI.FindElement("bg0"+nummission).visible = true;	
			GUI.FindElement("title_0"+nummission).visible = true;	
			GUI.FindElement("text_mision_0"+nummission).visible = true;	
			GUI.FindElement("btn_0"+nummission).visible = true;	
			
			if (nummission <= 1) {
				GUI.FindElement("time_mision_01").visible = true;	
			}
			
			GUI.FindElement("title_0"+nummission).setText(mision.nombre);
			GUI.FindElement("text_mision_0"+nummission).setText(mision.descripcion);
			
			if (nummission > 1) {
				GUI.FindElement("btn_0"+nummission).visible = true;
			} else {

				if (mision.completada == "true") {
					GUI.FindElement("time_mision_01").setText("COMPLETED");
					GUI.FindElement("btn_01").visible = false;
				} else {
					
					// Counts down only when fecha is above zero, as updateTiempoDisplay does.
					if (mision.fecha > 0) {
						
						
						// The deadline is one day after the Unix time in fecha. For example, fecha
						// 1000 with now at 1000 + 3600 s leaves 86400 - 3600 = 82800 s, shown as
						// 23:00:00.
						DateTime deadline = SBT.UnixEpoch.AddSeconds(mision.fecha).AddDays(1);
						TimeSpan tspan = deadline.Subtract(App.sbt.getTimeNow());
						
						if (tspan.Ticks < 0){
							GUI.FindElement("time_mision_01").setText("FINISHED");
						}
						else {
							
							// The "c" format gives hh:mm:ss, followed by .fffffff when there are
							// fractional seconds, and the first 8 characters keep hh:mm:ss; for
							// example, "05:03:07.5000000" becomes "05:03:07".
							string timeForDisplay = string.Format("{0:c}", tspan).Substring(0, 8);
							GUI.FindElement("time_mision_01").setFullText(timeForDisplay);
						}
					} else {
						GUI.FindElement("time_mision_01").setFullText(string.Empty);
					}
					
				}
			}
			
			// A null, empty or "0" value is treated as no reward and shows a faded dash without
			// parsing.
			bool pointsReward = (mision.puntos != "0" && mision.puntos != string.Empty && mision.puntos != null);
			bool moneyReward = (mision.dinero != "0" && mision.dinero != string.Empty && mision.dinero != null);
			bool ballsReward = (mision.oros != "0" && mision.oros != string.Empty && mision.oros != null);
			
			
			if (pointsReward) {
				fullColorMissionReward("reward_points_0"+nummission, App.formatNumber(double.Parse(mision.puntos)));
			} else {
				fadeMissionReward("reward_points_0"+nummission);
			}
			
			if (moneyReward) {
				fullColorMissionReward("reward_money_0"+nummission, App.formatMoney(double.Parse(mision.dinero)));
			} else {
				fadeMissionReward("reward_money_0"+nummission);
			}
			
			if (ballsReward) {
				fullColorMissionReward("reward_balls_0"+nummission, App.formatNumber(double.Parse(mision.oros)));
			} else {
				fadeMissionReward("reward_balls_0"+nummission);
			}
			
			
		}
		
		public void controlClick(int num_mi) {
			// Slot numbers are 1-based, while misiones is indexed from 0.
			Mision mision_action = (Mision) App.sbt.misiones[num_mi-1];

				App.web.showScreen(UserConnection.StrikerUrl + mision_action.url);
				App.sound.playSound("click");
			
			((GUIControllerHomeLayer) App.main.guiHomeLayer.gui_controller).vickyDetail.SetActive(false);
			
			
		}

		public void deleteMision(int num_mi) {

			// The mission is read here, so the confirm callback deletes this mission even if the
			// list changes before Accept is pressed.
			Mision mision_to_delete = (Mision) App.sbt.misiones[num_mi-1];

			App.main.createPopup(LocaleManager.getLiteral("ALERT"),
			                     LocaleManager.getLiteral("CONFIRM_DELETE_MISION"), 
			                     "Accept", "Cancel", 
			                     delegate { // accept pressed callback
						// Only sends the delete request and closes popups; the slots are not
						// refreshed here.
						App.connection.getUrl (UserConnection.StrikerUrl + "home_acciones.php?acc=deleteMision&mid=" + mision_to_delete.id, null);
						App.screen.closePopups();
						}, 
			                     delegate { // cancel pressed callback
						App.screen.closePopups();
						});
		}

		private void fullColorMissionReward(string rewardToFade, string rewardValue) {
			GUI.FindElement(rewardToFade).setFullText(rewardValue);
			GUI.FindElement(rewardToFade).color_tint = (Color)new Color32((byte)255, (byte)255, (byte)255, (byte)255);
		}
		
		private void fadeMissionReward(string rewardToFade) {
			GUI.FindElement(rewardToFade).setFullText("-");
			GUI.FindElement(rewardToFade).color_tint = (Color)new Color32((byte)255, (byte)255, (byte)255, (byte)50);
		}
		
		void updateTiempoDisplay()
		{

			if (App.sbt != null ) {
				
				if(App.sbt.misiones != null && App.sbt.misiones.Count > 0) {
					
					// Only the first mission has a timer. A fecha of zero or less leaves the text
					// as addMission set it.
					if (((Mision)App.sbt.misiones[0]).completada == "true") {
						GUI.FindElement("time_mision_01").setText ("COMPLETED");
					}
					else
					{
						if(((Mision)App.sbt.misiones[0]).fecha > 0) {
							
							DateTime deadline = SBT.UnixEpoch.AddSeconds(((Mision)App.sbt.misiones[0]).fecha).AddDays(1);
							TimeSpan tspan = deadline.Subtract(App.sbt.getTimeNow());
							
							// Here a span of exactly zero already counts as finished, whereas
							// addMission needs a negative span.
							if (tspan.Ticks <= 0){
								GUI.FindElement("time_mision_01").setText("FINISHED");
							}
							else {
								string timeForDisplay = string.Format("{0:c}", tspan).Substring(0, 8);
								GUI.FindElement("time_mision_01").setFullText(timeForDisplay);
							}
						}
					}
				}
			}


		
		}
}
