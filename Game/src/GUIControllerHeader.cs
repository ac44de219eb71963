/*
 * Drives the top header bar and its drop-down panel. A click on a named element opens an in-game
 * screen, a web screen, the store or the match scene, and most of them also play a click sound and
 * send a tracking event. The panel's open state lives in isPanelOpen, and togglePest flips it and
 * swaps which layers are active. While the panel is open, CustomUpdate refreshes its clock and
 * date about once a second. CustomStart matches the sound and music buttons to the current
 * settings and loads a cached avatar, and UpdateAlertStadium shows an alert icon when any building
 * is still unbuilt but its requirement is met.
 */
using System;
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerHeader : BravinexGUIController
{
    /// <summary>
    /// True while the drop-down panel is shown. Only togglePest changes it, and CustomUpdate reads
    /// it to decide whether the clock needs refreshing.
    /// </summary>
    private bool isPanelOpen;
    /// <summary>
    /// Header layer itself, which holds the detail_pestanya tab graphic and the stadium alert icon.
    /// guiHeaderPest below is the drop-down panel.
    /// </summary>
    public BravinexGUI GUI;
    public BravinexGUI guiHeaderPest;
    public Main mainController;
    public GUIControllerChat chat;
    /// <summary>
    /// Time.timeSinceLevelLoad at the last clock refresh. It starts at 0, so the first refresh
    /// comes once more than a second has passed since the level loaded.
    /// </summary>
    private float lastTimeCount;
    /// <summary>
    /// Team name read from PlayerPrefs each time the avatar is clicked.
    /// </summary>
    private string nombreEquipo;

    public override void CustomStart()
    {
        // Texture 2 is the one the click handler sets when an option is switched off, so a
        // disabled setting starts with the matching look. An enabled setting leaves the button's
        // existing texture untouched.
        if (!App.sound.soundEnabled) {
            App.main.guiHeaderPest.FindElement("btn_sound").setTexture(2);
        }
        if (!App.sound.musicEnabled) {
            App.main.guiHeaderPest.FindElement("btn_music").setTexture(2);
        }
        preloadUserImage();
    }

    public override void CustomUpdate()
    {
        if (this.isPanelOpen) {
            // Throttles the refresh to about once per second. With lastTimeCount at 10.0, the next
            // update waits until timeSinceLevelLoad passes 11.0.
            if (this.lastTimeCount + 1f < Time.timeSinceLevelLoad) {
                this.updateFechaDisplay();
                this.lastTimeCount = Time.timeSinceLevelLoad;
            }
        }
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        // Events whose gameobj is "load" are dropped before any element is matched.
        if (gameobj == "load") {
            return;
        }
        if (element == "avatar_head" || element == "detail_avatar") {
            // The stored team name replaces text_equip only when it is non-empty, so an unset
            // preference keeps the element's current text.
            this.nombreEquipo = PlayerPrefs.GetString("nombre_equipo", string.Empty);
            if (this.nombreEquipo != string.Empty) {
                this.guiHeaderPest.FindElement("text_equip").setFullText(this.nombreEquipo);
            }
            this.togglePest();
        } else if (element == "button_home") {
            App.screen.showGUI(ScreenManager.home);
            App.sound.playSound("click");
            Tracker.trackGUI("Menu inicio", "Home", 1L);
            return;
        } else if (element == "button_stadium") {
            App.screen.showGUI(ScreenManager.guiStadium);
            App.sound.playSound("click");
            Tracker.trackGUI("Menu inicio", "guiStadium", 1L);
            return;
        } else if (element == "btn_text_user") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_USUARI);
            Tracker.trackGUI("Desplegable", "Usuario", 1L);
        } else if (element == "btn_text_equip") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_EQUIP);
            Tracker.trackGUI("Desplegable", "Equipo", 1L);
        } else if (element == "shirt" || element == "btnShirtMore") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_EQUIP);
            Tracker.trackGUI("Desplegable", "Equipo", 1L);
        } else if (element == "btn_next_partido") {
            App.sound.playSound("click");
            App.screen.showLoading();
            // Needs proximo_partido to be set with a numeric id, since int.Parse throws on
            // anything else. The loading screen is shown before the id is read.
            App.idPartidoToShow = int.Parse(App.sbt.proximo_partido.id_partido);
            Application.LoadLevel("partido");
            Tracker.trackGUI("Desplegable", "Proximo partido", 1L);
        } else if (element == "text_last_result") {
            App.sound.playSound("click");
            App.screen.showLoading();
            // Same precondition as the next-match branch, applied to ultimo_partido.
            App.idPartidoToShow = int.Parse(App.sbt.ultimo_partido.id_partido);
            Application.LoadLevel("partido");
            Tracker.trackGUI("Desplegable", "Ultimo Partido", 1L);
        } else if (element == "text_info_pos_liga" || element == "btn_more_liga") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_LIGA);
            Tracker.trackGUI("Desplegable", "Liga", 1L);
        } else if (element == "text_info_copa" || element == "btn_more_copa") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_COPA);
            Tracker.trackGUI("Desplegable", "Copa", 1L);
        } else if (element == "text_info_pos_privada" || element == "btn_more_privada") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_LIGA_PRIVADA);
            Tracker.trackGUI("Desplegable", "Liga privada", 1L);
        } else if (element == "btn_mensajes") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_MENSAJES);
            Tracker.trackGUI("Desplegable", "Mensajes", 1L);
        } else if (element == "btn_chat") {
            App.sound.playSound("click");
            // Closes the panel first, which restores the menu and home layers and re-enables
            // camera clicks before the chat opens.
            this.closePest();
            this.chat.ButtonOpenPestanya();
        } else if (element == "btn_foro") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_FORO);
            Tracker.trackGUI("Desplegable", "Foro", 1L);
        } else if (element == "btn_logros") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_USUARI);
            Tracker.trackGUI("Desplegable", "Logros", 1L);
        } else if (element == "btn_misiones") {
            App.sound.playSound("click");
            App.screen.showGUI(ScreenManager.guiMissions);
            Tracker.trackGUI("Desplegable", "Misiones", 1L);
        } else if (element == "btn_logout") {
            App.sound.playSound("click");
            App.screen.showLoading();
            App.idPartidoToShow = 587;
            Application.LoadLevel("partido");
        } else if (element == "btn_partido") {
            App.sound.playSound("click");
            App.screen.showLoading();
            App.idPartidoToShow = 587;
            Application.LoadLevel("partido");
        } else if (element == "avatar" || element == "btnAvatarMore") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_USUARI);
            Tracker.trackGUI("Desplegable", "Usuario", 1L);
        } else if (element == "text_balls") {
            App.sound.playSound("click");
            App.store.Show();
            Tracker.trackGUI("Desplegable", "Store", 1L);
        } else if (element == "btn_missions") {
            App.sound.playSound("click");
            App.screen.showGUI(ScreenManager.guiMissions);
            Tracker.trackGUI("Desplegable", "Missions", 1L);
        } else if (element == "text_money") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_CAJA);
            Tracker.trackGUI("Desplegable", "Caja", 1L);
        } else if (element == "btn_ranking") {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_RANKING);
            Tracker.trackGUI("Desplegable", "Ranking", 1L);
        } else if (element == "vicky") {
            App.sound.playSound("click");
            // Acts only while the web view is visible and the current screen is not home.
            if (!App.webview.isHidden() && App.screen.actualScreen != ScreenManager.home) {
                string url = App.webview.currentUrl;
                // Adds the tutorial flag as one more query parameter. For example, "liga.php?x=1"
                // becomes "liga.php?x=1&tutorial=1", while "liga.php" becomes
                // "liga.php?tutorial=1".
                if (App.webview.currentUrl.Contains("?")) {
                    url = url + "&tutorial=1";
                } else {
                    url = url + "?tutorial=1";
                }
                App.webview.Hide();
                AdsManager.hideBanner();
                App.web.showScreen(url);
                // The tracking label is the URL up to ".php" with StrikerUrl removed, so
                // StrikerUrl + "liga.php?tutorial=1" yields "liga". The URL must contain ".php",
                // or Substring receives -1 and throws.
                string s = url.Substring(0, url.IndexOf(".php"));
                s = s.Replace(UserConnection.StrikerUrl, string.Empty);
                Tracker.trackGUI("Vicky tutorial", s, 1L);
            }
        } else if (element == "btn_sound") {
            // The texture is picked from the state before toggling: switching sound off shows
            // texture 2 and switching it on shows texture 1. setSoundState then stores the negated
            // value.
            if (App.sound.soundEnabled) {
                App.main.guiHeaderPest.FindElement("btn_sound").setTexture(2);
                Tracker.trackGUI("Desplegable", "Sound OFF", 1L);
            } else {
                App.main.guiHeaderPest.FindElement("btn_sound").setTexture(1);
                Tracker.trackGUI("Desplegable", "Sound ON", 1L);
            }
            App.sound.setSoundState(!App.sound.soundEnabled);
        } else if (element == "btn_music") {
            // Music also stops or starts playing at once, not only when its setting is saved.
            if (App.sound.musicEnabled) {
                App.main.guiHeaderPest.FindElement("btn_music").setTexture(2);
                App.sound.stopMusic();
                Tracker.trackGUI("Desplegable", "Music OFF", 1L);
            } else {
                App.main.guiHeaderPest.FindElement("btn_music").setTexture(1);
                App.sound.playMusic();
                Tracker.trackGUI("Desplegable", "Music ON", 1L);
            }
        }
    }

    /// <summary>
    /// Flips isPanelOpen and makes the panel and the normal layers mutually exclusive. While it is
    /// open, the menu and home layers are hidden, the panel is shown and camera clicks are turned
    /// off through setReadyClick. Closing reverses each of these steps.
    /// </summary>
    private void togglePest()
    {
        App.sound.playSound("click");
        this.isPanelOpen = !this.isPanelOpen;
        mainController.guiMenu.gameObject.SetActive(!this.isPanelOpen);
        mainController.guiHeaderPest.gameObject.SetActive(this.isPanelOpen);
        App.myCamera.setReadyClick(!this.isPanelOpen);
        App.main.guiHomeLayer.gameObject.SetActive(!this.isPanelOpen);
        // The web view is null-checked but the ad banner is hidden unconditionally, so both are
        // out of the way whichever direction the toggle goes.
        if (App.webview != null) {
            App.webview.Hide();
        }
        AdsManager.hideBanner();
        // Enables the missions button only when there is at least one mission. This requires
        // App.sbt.misiones to be non-null.
        this.guiHeaderPest.FindElement("btn_misiones").enabled = (App.sbt.misiones.Count > 0);
        // Tab graphic uses texture 2 when the panel is open and texture 1 when it is closed.
        this.GUI.FindElement("detail_pestanya").setTexture(this.isPanelOpen ? 2 : 1);
        // Both layouts are recalculated after the element changes above so that they take effect.
        this.GUI.Recalculate();
        this.guiHeaderPest.Recalculate();
    }

    /// <summary>
    /// Does nothing when the panel is already closed, so callers can use it without checking the
    /// state.
    /// </summary>
    public void closePest()
    {
        if (this.isPanelOpen) {
            this.togglePest();
        }
    }

    /// <summary>
    /// Restores the last avatar from a base64 string in encrypted prefs and returns early when
    /// nothing is cached. Convert.FromBase64String throws on malformed data. The 64x64 size is only
    /// the starting size, because LoadImage resizes the texture to the decoded image.
    /// </summary>
    private void preloadUserImage()
    {
        string userImage = PlayerPrefsEncrypted.GetString("strikermanager2-last_user_image_cache", string.Empty);
        if (string.IsNullOrEmpty(userImage)) {
            return;
        }
        byte[] imageBytes = Convert.FromBase64String(userImage);
        Texture2D userTexture = new Texture2D(64, 64);
        userTexture.LoadImage(imageBytes);
        App.SetUserImage(userTexture, true);
    }

    /// <summary>
    /// Starts the native image picker. The chosen texture arrives later through
    /// ResolveChangeUserImage.
    /// </summary>
    public void startChangeUserImage()
    {
        // The handler is removed before it is added, so repeated calls keep one subscription.
        mobileIntegration.OnPickImageReturn -= new mobileIntegration.PickImageDelegate(ResolveChangeUserImage);
        mobileIntegration.OnPickImageReturn += new mobileIntegration.PickImageDelegate(ResolveChangeUserImage);
        mobileIntegration.startSearchingImage();
        Slog.Log("change image called");
    }

    private void ResolveChangeUserImage(Texture2D img)
    {
        // Applies the picked texture with the same true flag that the cached preload uses.
        App.SetUserImage(img, true);
    }

    /// <summary>
    /// Writes the offset-adjusted current time as zero-padded HH:mm, so 9:05 shows as "09:05". The
    /// date is written as the day followed by the localised month, so 3 March gives "3 " plus the
    /// literal for "MARZO".
    /// </summary>
    private void updateFechaDisplay()
    {
        DateTime today = App.sbt.getTimeNowWithOffset();
        string hour = today.Hour + string.Empty;
        if (today.Hour < 10) {
            hour = "0" + hour;
        }
        string min = today.Minute + string.Empty;
        if (today.Minute < 10) {
            min = "0" + min;
        }
        guiHeaderPest.FindElement("text_hora").setFullText(hour + ":" + min);
        // DateTime.Month is always 1 to 12, so the switch below assigns every case and this
        // initial value only serves definite assignment.
        string mes = "ENERO";
        switch (today.Month) {
        case 1:
            mes = "ENERO";
            break;
        case 2:
            mes = "FEBRERO";
            break;
        case 3:
            mes = "MARZO";
            break;
        case 4:
            mes = "ABRIL";
            break;
        case 5:
            mes = "MAYO";
            break;
        case 6:
            mes = "JUNIO";
            break;
        case 7:
            mes = "JULIO";
            break;
        case 8:
            mes = "AGOSTO";
            break;
        case 9:
            mes = "SEPTIEMBRE";
            break;
        case 10:
            mes = "OCTUBRE";
            break;
        case 11:
            mes = "NOVIEMBRE";
            break;
        case 12:
            mes = "DICIEMBRE";
            break;
        }
        // Month names act as locale keys, and LocaleManager turns them into the displayed text.
        string localisedMes = LocaleManager.getLiteral(mes);
        guiHeaderPest.FindElement("text_fecha").setFullText(today.Day + " " + localisedMes);
    }

    /// <summary>
    /// Shows the stadium alert when any of the nine buildings is at level 0, has its requirement
    /// met in requisitos (indexed by the building's tipo) and is not under construction. When
    /// requisitos is null the icon is hidden.
    /// </summary>
    public void UpdateAlertStadium()
    {
        bool visible = false;
        if (App.sbt.requisitos != null) {
            if (App.hospital.nivel == 0 && App.sbt.requisitos[App.hospital.tipo] && !App.hospital.isEnConstruccion()) {
                visible = true;
            }
            if (App.entreno.nivel == 0 && App.sbt.requisitos[App.entreno.tipo] && !App.entreno.isEnConstruccion()) {
                visible = true;
            }
            if (App.masia.nivel == 0 && App.sbt.requisitos[App.masia.tipo] && !App.masia.isEnConstruccion()) {
                visible = true;
            }
            if (App.gimnas.nivel == 0 && App.sbt.requisitos[App.gimnas.tipo] && !App.gimnas.isEnConstruccion()) {
                visible = true;
            }
            if (App.oficina.nivel == 0 && App.sbt.requisitos[App.oficina.tipo] && !App.oficina.isEnConstruccion()) {
                visible = true;
            }
            if (App.estacio.nivel == 0 && App.sbt.requisitos[App.estacio.tipo] && !App.estacio.isEnConstruccion()) {
                visible = true;
            }
            if (App.parking.nivel == 0 && App.sbt.requisitos[App.parking.tipo] && !App.parking.isEnConstruccion()) {
                visible = true;
            }
            if (App.restaurant.nivel == 0 && App.sbt.requisitos[App.restaurant.tipo] && !App.restaurant.isEnConstruccion()) {
                visible = true;
            }
            if (App.tenda.nivel == 0 && App.sbt.requisitos[App.tenda.tipo] && !App.tenda.isEnConstruccion()) {
                visible = true;
            }
        }
        this.GUI.FindElement("icon_alerts_stadium").visible = visible;
    }

    public override void goBack()
    {
        App.screen.showGUI(ScreenManager.home);
    }
}
