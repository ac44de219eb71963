/*
 * Runs the floating buttons on the home layer. About once a second it refreshes a countdown to the
 * daily reward and shows the reward button while the reward is unpaid, hiding it otherwise. The
 * missions, daily-reward and match buttons each play a click sound, switch screen or load the
 * match scene, and send a tracking event. showMostAppropiateMatch chooses between the last and the
 * next match before loading. The back action opens an exit popup whose callbacks either return
 * home or quit the app.
 */
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerHomeLayer : BravinexGUIController
{
    /// <summary>
    /// Time.timeSinceLevelLoad at the last countdown refresh. It throttles CustomUpdate to about
    /// one pass per second.
    /// </summary>
    private float timeCount;
    public UnityEngine.UI.Button dailyButton;
    public UnityEngine.UI.Text dailyText;
    public UnityEngine.UI.Button vickyButton;
    public UnityEngine.GameObject vickyDetail;
    public UnityEngine.UI.Text vickyNum;
    public UnityEngine.UI.Button matchButton;
    public UnityEngine.GameObject arrowLeft;
    public UnityEngine.GameObject arrowRight;

    public override void CustomStart()
    {
    }

    public override void CustomUpdate()
    {
        // Does nothing until App.sbt, App.main and its home layer all exist.
        if (this.timeCount + 1f < Time.timeSinceLevelLoad && App.sbt != null && App.main != null && App.main.guiHomeLayer != null) {
            // Seconds left until midnight of the time returned by getTimeNow. At 22:00:00 this is
            // 86400 - 79200 = 7200.
            int dailyTime = 86400 - (int)App.sbt.getTimeNow().TimeOfDay.TotalSeconds;
            if (dailyTime > 0 && App.sbt.daily_reward_paid != 1) {
                this.dailyText.text = App.formatTimeCounter(dailyTime);
                if (this.dailyButton != null) {
                    // Activates the button only if it is inactive, so the call is not repeated
                    // every second.
                    if (!this.dailyButton.gameObject.activeSelf){
                        this.dailyButton.gameObject.SetActive(true);
                    }
                }
            } else {
                if (this.dailyButton != null && this.dailyButton.gameObject.activeSelf) {
                    this.dailyButton.gameObject.SetActive(false);
                }
            }
            this.timeCount = Time.timeSinceLevelLoad;
        }
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
    }

    public void ButtonVicky()
    {
        App.sound.playSound("click");
        App.screen.showGUI(ScreenManager.guiMissions);
        Tracker.trackCity("Botones flotantes", "Misiones", 1L);
    }

    public void ButtonDaily()
    {
        App.sound.playSound("click");
        App.screen.showGUI(ScreenManager.guiDaily);
        Tracker.trackCity("Botones flotantes", "Recompensa diaria", 1L);
    }

    public void ButtonPartido()
    {
        App.sound.playSound("click");
        this.showMostAppropiateMatch();
    }

    public void showBotonPartido()
    {
        this.matchButton.gameObject.SetActive(true);
    }

    public void hideBotonPartido()
    {
        this.matchButton.gameObject.SetActive(false);
    }

    public void featureBotonPartido()
    {
    }

    /// <summary>
    /// Defaults to the last match. It switches to the next match only when the last one began more
    /// than 12 hours before now and the next one has a positive numeric id. With the last match at
    /// 10:00, a click at 23:00 picks the next match, while a click at 21:00 keeps the last. Both
    /// ids must parse as integers.
    /// </summary>
    private void showMostAppropiateMatch()
    {
        App.screen.showLoading();
        App.idPartidoToShow = int.Parse(App.sbt.ultimo_partido.id_partido);
        if ((App.sbt.ultimo_partido.fechaDate.AddHours(12.0) < App.sbt.getTimeNow()) && ((App.sbt.proximo_partido != null) && !string.IsNullOrEmpty(App.sbt.proximo_partido.id_partido))) {
            int val = int.Parse(App.sbt.proximo_partido.id_partido);
            if (val > 0) {
                App.idPartidoToShow = val;
            }
        }
        // Hides the match button before the scene change starts.
        this.hideBotonPartido();
        Tracker.trackCity("Botones flotantes", "Ver partido", 1L);
        Application.LoadLevel("partido");
    }
    
    public override void goBack()
    {
         // Passes continuePlayingCallback and exitCallback, which either reopen the home screen or
         // quit the app.
         App.main.createGeneralPopup("SALIR_APP", "ESTAS_A_PUNTO_DE_SALIR", "SEGUIR_JUGANDO", "ADIOS", continuePlayingCallback, exitCallback);
    }
    
    private void continuePlayingCallback()
    {
        App.screen.showGUI(ScreenManager.home);
    }
    
    private void exitCallback()
    {
        App.exitApp();
    }
}
