/*
 * Shows a popup for a newly reached mission and records it both locally and on the server. For
 * each mission id, createMissionPopup fills the popup only once, guarded by a PlayerPrefs flag. It
 * registers acceptButtonMission as Main's accept callback and sends the take_logro request; a
 * mission that is already flagged only repeats the request. When the user accepts,
 * acceptButtonMission closes the popup, logs the mission type and clears actualMision.
 */
using UnityEngine;

public class GUIControllerMission : BravinexGUIController {
		
		public BravinexGUI GUI;
		public Main mainController;
		
		/// <summary>
		/// Set by createMissionPopup and cleared either by acceptButtonMission or by the
		/// already-flagged branch; acceptButtonMission reads it, so it must still be set when
		/// accept fires.
		/// </summary>
		public Mision actualMision;
			
		public override void CustomStart ()
		{
		}
		
		public override void CustomUpdate ()
		{
	
		}
		
		public override void OnClickListener(string gameobj, string element, int index, int player){
			if (gameobj == "load") {
			}

			if (element == "btn_accept") {
				Main.acceptPopup();
				App.sound.playSound("click");


			}


		}
		
		public override void goBack ()
		{

			App.screen.closePopups();


		}


		public void acceptButtonMission() {

			App.screen.closePopups();

			string tipo_mision = "Unica";

			// A fecha of zero or below marks a daily mission, and any positive value counts as a
			// one-off.
			if (actualMision.fecha <= 0) {
					tipo_mision = "Diaria";
			}	

			Tracker.trackEvent("Misiones", tipo_mision, actualMision.id+ "-" + actualMision.nombre, 1);

			actualMision = null;

		}
		
		public void createMissionPopup(Mision mision) {
			
			actualMision = mision;
				
			// Per-mission PlayerPrefs flag: 0, the default, means not yet shown. It is set to 1
			// after the popup opens, so a later call with the same id takes the else branch.
			if (PlayerPrefs.GetInt ("completed_missions_num_" + actualMision.id, 0) == 0) {
			
				GUI.FindElement ("text_title").setText (mision.nombre);
				GUI.FindElement ("text").setText (mision.descripcion);
				GUI.FindElement ("text_title_reward").setText ("REWARD");
				
				// A reward value of "0" or empty means none, and such a box is both hidden and set
				// to a faded dash. For example, puntos "250" is parsed and shown through
				// App.formatNumber at full opacity.
				bool pointsReward = (mision.puntos != "0" && mision.puntos != string.Empty);
				bool moneyReward = (mision.dinero != "0" && mision.dinero != string.Empty);
				bool ballsReward = (mision.oros != "0" && mision.oros != string.Empty);
				
				GUI.FindElement ("box_reward_points").visible = pointsReward;
				GUI.FindElement ("box_reward_money").visible = moneyReward;
				GUI.FindElement ("box_reward_ball").visible = ballsReward;
				
				
				if (pointsReward) {
					fullColorMissionReward("box_reward_points", App.formatNumber(double.Parse (mision.puntos)));
				} else {
					fadeMissionReward("box_reward_points");
				}
				
				if (moneyReward) {
					fullColorMissionReward("box_reward_money", App.formatMoney(double.Parse(mision.dinero)));
				} else {
					fadeMissionReward("box_reward_money");
				}
				
				if (ballsReward) {
					fullColorMissionReward("box_reward_ball", App.formatNumber(double.Parse(mision.oros)));
				} else {
					fadeMissionReward("box_reward_ball");
				}
				
				
				
				Main.acceptCallback = new Main.acceptButton(acceptButtonMission);

					GUI.Recalculate ();

					App.screen.showGUI (ScreenManager.guiMissionPopup);
					PlayerPrefs.SetInt ("completed_missions_num_" + actualMision.id, 1);
					App.connection.getUrl (UserConnection.StrikerUrl +"home_acciones.php?acc=take_logro&il="+actualMision.id, null);
					
					App.sbt.pending_misiones.Remove(actualMision);


			} 
			else {
				
				//poner como que esta cerrada para que no pueda empezar de neuvo
				App.connection.getUrl(UserConnection.StrikerUrl+"home_acciones.php?acc=take_logro&il="+actualMision.id,null);
				// The mission leaves pending_misiones in both branches, shown or not.
				App.sbt.pending_misiones.Remove(actualMision);
				
				actualMision = null;
			}
			if (actualMision != null) {
				Slog.Log(actualMision.ToString());
			}

			
		}
		
		private void fullColorMissionReward(string rewardToFade, string rewardValue) {
			GUI.FindElement(rewardToFade).text = rewardValue;
			// Alpha 255 here versus 50 in fadeMissionReward is what marks a reward as present or
			// absent.
			GUI.FindElement(rewardToFade).color_tint = (Color)new Color32((byte)255, (byte)255, (byte)255, (byte)255);
		}
		
		private void fadeMissionReward(string rewardToFade) {
			GUI.FindElement(rewardToFade).text = "-";
			GUI.FindElement(rewardToFade).color_tint = (Color)new Color32((byte)255, (byte)255, (byte)255, (byte)50);
		}
}
