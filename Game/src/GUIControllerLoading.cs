/*
 * Shows and hides the loading overlay and spins its two ball graphics while it is visible. show
 * records when it appeared, and CustomUpdate treats more than 30 seconds on screen as stalled.
 * Unless the simulation scene is loaded, it then hides the overlay and loads the intro scene. hide
 * also deactivates the landscape loading layer and stops both sets of spinners.
 */
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerLoading : BravinexGUIController
{
    public GameObject guiObject;
    public BravinexGUI gui;
    private bool is_showing;
    private float lastShow;

    public override void CustomStart()
    {
        this.guiObject = base.gameObject;
    }

    public override void CustomUpdate()
    {
        if (this.is_showing) {
            // For example, if the overlay was shown at 12.0, the fallback fires once
            // timeSinceLevelLoad passes 42.0.
            if (this.lastShow + 30f < Time.timeSinceLevelLoad) {
                if (Application.loadedLevelName != "simulacion") {
                    this.hide();
                    Application.LoadLevel("intro");
                }
            }
        }
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        if (gameobj == "load") {
            return;
        }
        if (element == "Btn_Entrar") {
            App.sound.playSound("back");
            base.gameObject.SetActive(false);
        }
    }

    public void show()
    {
        base.gameObject.SetActive(true);
        App.main.guiLoading.FindElement("bg_ball_detall").rotate(App.loadingRotationSpeed);
        // The outer ball turns the opposite way at half speed: a speed of 90 gives bg_ball_detall
        // 90 and bg_ball -45.
        App.main.guiLoading.FindElement("bg_ball").rotate(-App.loadingRotationSpeed / 2f);
        this.is_showing = true;
        this.lastShow = Time.timeSinceLevelLoad;
    }

    public void hide()
    {
        base.gameObject.SetActive(false);
        App.main.guiLoading.FindElement("bg_ball_detall").rotate(0f);
        App.main.guiLoading.FindElement("bg_ball").rotate(0f);
        App.main.guiLandsLoading.gameObject.SetActive(false);
        App.main.guiLandsLoading.FindElement("bg_ball_detall").rotate(0f);
        App.main.guiLandsLoading.FindElement("bg_ball").rotate(0f);
        this.is_showing = false;
    }

    public bool isShowing()
    {
        return this.is_showing;
    }

    public override void goBack()
    {
    }
}
