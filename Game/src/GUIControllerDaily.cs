/*
 * Drives the daily challenge screen: a run of up to five quick matches against rivals picked by
 * the server, followed by a choice of one reward. initData picks the starting panel: the tutorial
 * until its saved flag is set, the reward panel once five results exist, and otherwise the match
 * panel, which either restores a rival response kept in encrypted prefs or requests a new one.
 * setRivalData fills the panel from that response, and pressing play builds a FastMatch that
 * CustomUpdate advances every frame with the elapsed time until it reports the end. The reward
 * panel fetches three prize amounts, each raised 15% after a successful share, and a chosen button
 * claims one by type number 1 to 3. CustomUpdate also refreshes the home layer's countdown to
 * midnight about once a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * Clase para el control de los eventos que suceden en el partido rapido
 */
public class GUIControllerDaily : QuimGUIController
{
    /// <summary>
    /// headGui is this object's own QuimGUI and holds the five-row results calendar. The other
    /// three are child panels found by name in initData.
    /// </summary>
    QuimGUI headGui;
    QuimGUI matchGui;
    QuimGUI rewardGui;
    QuimGUI tutorialGui;

    /// <summary>
    /// Channels are written on a 0–255 scale and divided by 255f because Color takes 0–1 floats, so
    /// 122/255f is about 0.478. They colour the win probability and the event texts.
    /// </summary>
    Color green = new Color(122/255f, 185/255f, 0/255f);
    Color yellow = new Color(255/255f, 170/255f, 0/255f);
    Color red = new Color(210/255f, 0/255f, 35/255f);

    /// <summary>
    /// match is the simulation being played back and is null between matches. rivalActual is the
    /// last rival parsed. actualString is the saved raw server response read in initData.
    /// </summary>
    FastMatch match;
    FastMatch.Rival rivalActual;
    string actualString;

    /// <summary>
    /// viewingMatch gates the per-frame simulation. timeControl is the time of the last processed
    /// frame, so each step gets only its own delta. timeCount is the time of the last countdown
    /// refresh. lastMinuteA and lastMinuteB are the minutes of the last shown event on each side.
    /// </summary>
    bool viewingMatch;
    float timeControl;
    float timeCount;
    float lastMinuteA;
    float lastMinuteB;

    /// <summary>
    /// Amounts for the gold, money and energy rewards, in the same order as reward types 1, 2 and 3
    /// in giveMeMyMoney.
    /// </summary>
    double premio1;
    double premio2;
    double premio3;

    /// <summary>
    /// Static, so the values outlive this instance for the life of the process. hasSharedFastMatch
    /// also adds issocial=1 to the claim request. tutorialChallengefinished is reloaded from prefs
    /// on each initData call.
    /// </summary>
    static bool hasSharedFastMatch = false;
    static bool tutorialChallengefinished = false;

    /// <summary>
    /// Set when a share attempt had to open the login. The next share callback that gets past the
    /// login check then posts the Facebook association.
    /// </summary>
    bool silentSaveFacebook = false;

    /// <summary>
    /// Left empty. Setup happens in initData, which fills the panel fields that the click handlers
    /// and match updates depend on.
    /// </summary>
    public override void CustomStart ()
    {
    }

    /**
     * Metodo encargado de inicializar la interfaz
     */
    public void initData(){
        // The panel fields must be assigned before the branches below, because both showRewards
        // and startFetchingMatch toggle these panels.
        headGui = GetComponent<QuimGUI>();
        matchGui = transform.FindChild("GUIChallengePartido").GetComponent<QuimGUI>();
        rewardGui = transform.FindChild("GUIChallengeReward").GetComponent<QuimGUI>();
        tutorialGui = transform.FindChild("GUITutorialChallenge").GetComponent<QuimGUI>();

        tutorialChallengefinished = PlayerPrefsEncrypted.GetBool("tutorialChallengefinished", false);
        
    	// The tutorial takes precedence even when five matches are already recorded. Five or more
    	// results lead to the rewards, and anything else opens the match panel.
    	if(!tutorialChallengefinished){
    		tutorialGui.gameObject.SetActive(true);
    	}else if(App.sbt.dailyChallenge.Count >= 5){
    		showRewards();
    	}else{
            setUserInfo();

            // A non-empty saved response means a rival was shown but never played. Reusing it
            // keeps the same rival after the screen is reopened. acceptProposedMatch and a failed
            // parse both clear it.
            actualString = PlayerPrefsEncrypted.GetString("daily-match-rival-active", string.Empty);
            if(!string.IsNullOrEmpty(actualString)){
                startFetchingMatch(true);
            }else{                
                startFetchingMatch(false);
            }            
            
        }

        // Runs on every branch, including the tutorial, so the change-rival button always carries
        // its gold price.
        string changeRivalCost = App.formatNumber(Store.productos["DAILY_CAMBIA_RIVAL"].getPrecio());
    	matchGui.FindElement("btnDetailChangeRival").setFullText(changeRivalCost);
    }

    /**
     * Metodo q controla el update de la interfaz fuera del manejo de ciclo de vida
     */
    public override void CustomUpdate ()
    {
        // timeControl is reset after each step, so frames at 10.00 s and 10.02 s pass 0.02 to the
        // simulation.
        if(viewingMatch){
            float currentTime = Time.timeSinceLevelLoad - timeControl;
            updateMatchVisualization(currentTime);
            timeControl = Time.timeSinceLevelLoad;
        }

        // Runs at most about once per second. At 23:00:00 the time of day is 82800 s, so seg is
        // 3600. The button is hidden once daily_reward_paid is 1 or seg is not positive, and
        // SetActive(false) is called only while it is still active.
        if(timeCount + 1f < Time.timeSinceLevelLoad){
            int seg = 86400 - (int)App.sbt.getTimeNow().TimeOfDay.TotalSeconds;
            int numMatches = App.sbt.dailyChallenge.Count;
            if(seg > 0 && App.sbt.daily_reward_paid != 1){                
                ((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).dailyText.text = App.formatTimeCounter(seg);
                ((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).dailyButton.gameObject.SetActive(true);
            }else if(((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).dailyButton.gameObject.activeSelf){
                ((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).dailyButton.gameObject.SetActive(false);
            }
            timeCount = Time.timeSinceLevelLoad;
        }
    }
    
    /**
     * Metodo encargado de definir el comportamiento de los botones
     */
    public override void OnClickListener (string gameobj, string element, int index, int player)
    {
        // Lifecycle notifications are ignored.
        if((element == "awake") || (gameobj == "load")){

        }else if(element == "btnChangeRival"){            
            // Charges the gold price of the change-rival product. Only a successful charge reaches
            // the refresh in cambiarConOrosCallback.
            App.store.gastaOros("DAILY_CAMBIA_RIVAL", string.Empty, 0, string.Empty, 0, cambiarConOrosCallback);
        }else if(element == "btnNext"){
            // Shown only after a match ends. Once the fifth result exists it moves to the rewards;
            // otherwise it requests a new rival. In both cases the finished match is dropped.
            if(App.sbt.dailyChallenge.Count >= 5)
                showRewards();
            else
                startFetchingMatch(false);
            match = null;
        }else if(element == "btnPlay"){
            // The count is checked again so that a play press with five results already recorded
            // opens the rewards instead of a sixth match.
            if(App.sbt.dailyChallenge.Count >= 5){
                showRewards();
            }else{
                Tracker.trackDaily("Botones", "Jugar partido", 1);
                acceptProposedMatch();
            }
        }else if(element == "btnOroReward"){
            // A claim is sent only while daily_reward_paid is 0. The number passed selects gold
            // (1), money (2) or energy (3).
            if(App.sbt.daily_reward_paid == 0){
                giveMeMyMoney(1);
            }
        }else if(element == "btnMoneyReward"){
            if(App.sbt.daily_reward_paid == 0){
                giveMeMyMoney(2);
            }
        }else if(element == "btnEnergyReward"){
            if(App.sbt.daily_reward_paid == 0){
                giveMeMyMoney(3);
            }
        }else if (element == "btn_close") {
            App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime = Time.realtimeSinceStartup;
            goBack ();
            Tracker.trackDaily("Botones", "Cancelar", 1);
        }else if(element == "btnSocial"){
            openFacebookShareDialog();
        }
    }

    /// <summary>
    /// Only a paid change reshows the screen and requests a new rival; an unpaid one leaves what
    /// the store showed (the ball shop when gold is short).
    /// </summary>
    void cambiarConOrosCallback(string data, bool success){
        if(!success) return;
        App.screen.showGUI(ScreenManager.guiDaily);
        // The loading overlay is hidden again in setRivalData whatever the response.
        App.screen.showLoading();
        startFetchingMatch(false);
    }

    /**
     * Metodo encargado de volver atras en la interfaz
     */
    public override void goBack ()
    {
        App.screen.showGUI(ScreenManager.guiStadium);
    }


    /// <summary>
    /// Fills the player's side. Names longer than 15 characters become their first 13 plus "...",
    /// so a 20-character name is shown as 16 characters.
    /// </summary>
    private void setUserInfo(){
        setAvatarA(App.sbt.userImage, true);
        setShirtA(App.sbt.teamShirt, true);
        matchGui.FindElement("mediaLeft").setFullText(App.sbt.equipo.media + string.Empty);
        string nombre = App.sbt.nombre_equipo;
        if(nombre.Length > 15)
            nombre = nombre.Substring(0, 13) + "...";
        matchGui.FindElement("nameLeft").setFullText(nombre);
        matchGui.Recalculate();        
    }

    /// <summary>
    /// Used as a fetchimage callback. It scales the texture to the element's current height with
    /// the same ratio on both axes, so a 128-pixel texture in a 64-high element gets 0.5. A null
    /// texture or a failed fetch leaves the old image in place.
    /// </summary>
    private void setShirtA(Texture2D texture, bool success){
        if(texture != null && success){
            QuimGUI.GUIObject left = matchGui.FindElement("camisetaLeft");
            float h = left.height;
            left.setTexture(texture);
            left.percentHeight = h / texture.height;
            left.percentWidth = h / texture.height;
        }
    }
    /// <summary>
    /// Same scaling for the rival's shirt.
    /// </summary>
    private void setShirtB(Texture2D texture, bool success){
        if(texture != null && success){
            QuimGUI.GUIObject right = matchGui.FindElement("camisetaRight");
            float h = right.height;
            right.setTexture(texture);
            right.percentHeight = h / texture.height;
            right.percentWidth = h / texture.height;
        }
    }

    /// <summary>
    /// Same scaling for the player's avatar.
    /// </summary>
    private void setAvatarA(Texture2D texture, bool success){
        if(texture != null && success){
            QuimGUI.GUIObject left = matchGui.FindElement("avatarUserLeft");
            float h = left.height;
            left.setTexture(texture);
            left.percentHeight = h / texture.height;
            left.percentWidth = h / texture.height;
        }
    }

    /// <summary>
    /// Same scaling for the rival's avatar. setRivalData also calls it directly with the bundled
    /// player-none image when the rival has no photo.
    /// </summary>
    private void setAvatarB(Texture2D texture, bool success){
        if(texture != null && success){
            QuimGUI.GUIObject right = matchGui.FindElement("avatarUserRight");
            float h = right.height;
            right.setTexture(texture);
            right.percentHeight = h / texture.height;
            right.percentWidth = h / texture.height;
        }
    }

    /// <summary>
    /// Redraws the five calendar rows from dailyChallenge. Each row is first enabled. Played rows
    /// then get scores, shirts and a tick or cross, the first unplayed row gets the ball marker,
    /// and later rows are hidden. With two results, rows 0–1 show them, row 2 the ball, and rows
    /// 3–4 are hidden.
    /// </summary>
    private void updatePlayerMatches(){        
        Slog.Log("updatePlayerMatches");
        List<QuimGUI.GUIObjectData> leftScore = headGui.FindElement("resultLeftCalendario").array_data;
        List<QuimGUI.GUIObjectData> rightScore = headGui.FindElement("resultRightCalendario").array_data;
        List<QuimGUI.GUIObjectData> leftShirt = headGui.FindElement("shirtLeftCalendario").array_data;
        List<QuimGUI.GUIObjectData> rightShirt = headGui.FindElement("shirtRightCalendario").array_data;
        List<QuimGUI.GUIObjectData> detailGui = headGui.FindElement("bgDetailCalendario").array_data;
        List<QuimGUI.GUIObjectData> icon = headGui.FindElement("detailCalendario").array_data;

        bool first = true;
        for(int i = 0; i < 5 ; i ++){
            leftScore[i].enabled = true;
            rightScore[i].enabled = true;
            leftShirt[i].enabled = true;
            rightShirt[i].enabled = true;
            detailGui[i].visible = true;
            icon[i].visible = true;
            Hashtable match = null;
            if(i < App.sbt.dailyChallenge.Count){
                match = (Hashtable)App.sbt.dailyChallenge[i];
                // Each entry holds cami (the rival's shirt image), ide (the rival's id), res (a
                // score such as "3-1") and win (1 for a victory).
                string user_camiseta = (string)match["cami"];
                double id_user = (double)match["ide"];
                string result = (string)match["res"];
                double win = (double)match["win"];

                // The rival's shirt loads asynchronously straight into the row data. The left
                // shirt is always the player's own.
                App.connection.fetchimage(user_camiseta, rightShirt[i]);

                leftShirt[i].tex = App.sbt.teamShirt;
                leftShirt[i].payload = id_user + string.Empty;
                leftScore[i].payload = result;
                // The player's goals come first: "3-1" shows 3 on the left and 1 on the right.
                string[] arr_result = result.Split('-');
                leftScore[i].text = arr_result[0];
                rightScore[i].text = arr_result[1];

                if(win == 1){
                    icon[i].tex = (Texture2D)UnityEngine.Resources.Load("newGUI/ChallengeTickCalendario");
                }else {
                    icon[i].tex = (Texture2D)UnityEngine.Resources.Load("newGUI/ChallengeCrossCalendario");
                }
            }else{
                if(first){
                    rightShirt[i].tex = null;
                    icon[i].tex = (Texture2D)UnityEngine.Resources.Load("newGUI/ChallengeBallCalendario");
                    first = false;
                }else{
                    leftScore[i].enabled = false;
                    rightScore[i].enabled = false;
                    leftShirt[i].enabled = false;
                    rightShirt[i].enabled = false;
                    detailGui[i].visible = false;
                    icon[i].visible = false;
                    leftShirt[i].tex = null;
                    rightShirt[i].tex = null;
                    icon[i].tex = null;
                }
                leftScore[i].text = "-";
                rightScore[i].text = "-";
            }
            headGui.Recalculate();
        }
    }

    /// <summary>
    /// Shows the match panel and hides all four action buttons until a rival has been parsed.
    /// setRivalData then shows change-rival and play again.
    /// </summary>
    private void startFetchingMatch(bool withSaved){
        matchGui.gameObject.SetActive(true);
        rewardGui.gameObject.SetActive(false);
        updatePlayerMatches();        

        matchGui.FindElement("btnChangeRival").visible = false;
        matchGui.FindElement("btnDetailChangeRival").visible = false;
        matchGui.FindElement("btnNext").visible = false;
        matchGui.FindElement("btnPlay").visible = false;
            
        // A saved response is parsed again without any request. setRivalData still calls
        // hideLoading even though no loading was shown here.
        if(withSaved){
            setRivalData(actualString, true);
        }else{
            App.screen.showLoading();
            string lista = string.Empty;
            // Sends the ids of rivals already faced this day, comma separated; a zero or negative
            // id is left out.
            foreach(Hashtable match in App.sbt.dailyChallenge){
                if((double)match["ide"] > 0){
                    if(lista.Length > 0){
                        lista += ",";
                    }
                    // Ids 12 and 40 produce "12,40".
                    lista += (double)match["ide"] + string.Empty;
                }
            }
            
            App.connection.getUrl(UserConnection.StrikerUrl + "daily_challenge.php?a=ge&l=" + lista, setRivalData);
        }
    }

    /// <summary>
    /// A failed request shows a popup leading home. A nonzero err shows the server's msg. Any
    /// exception while parsing (missing key, bad cast, bad number) clears the saved response and
    /// returns to the stadium. Loading is hidden in every case.
    /// </summary>
    private void setRivalData(string data, bool success){
        if(success){
            try{
                Hashtable json = (Hashtable)MiniJSON.jsonDecode(data);
                // A response counts as valid when err is absent or 0.
                if(!json.ContainsKey("err") || (double)json["err"] == 0){
                    Hashtable equipo = (Hashtable)json["equipo"];
                    rivalActual = new FastMatch.Rival();
                    // Most numeric fields arrive as strings and are parsed. prob is a JSON number,
                    // read as double and truncated to int.
                    rivalActual.id_equipo = int.Parse((string)equipo["id_equipo"]);
                    rivalActual.nombre = UserConnection.DecodeHtmlChars((string)equipo["nombre"]);
                    rivalActual.camiseta = (string)equipo["camiseta"];
                    rivalActual.user_alias = UserConnection.DecodeHtmlChars((string)equipo["user_alias"]);
                    rivalActual.user_id = double.Parse((string)equipo["user_id"]);
                    rivalActual.user_foto = (string)equipo["user_foto"];
                    rivalActual.media = int.Parse((string)equipo["media"]);
                    rivalActual.mymedia = int.Parse((string)equipo["mymedia"]);
                    rivalActual.prob = (int)(double)equipo["prob"];

                    // Images load asynchronously. With no shirt URL the right shirt is cleared;
                    // with no photo the default avatar is used.
                    if(!string.IsNullOrEmpty(rivalActual.camiseta)){
                        App.connection.fetchimage(rivalActual.camiseta, setShirtB);
                    }else{
                        matchGui.FindElement("camisetaRight").setTexture(null);
                    }
                    if(!string.IsNullOrEmpty(rivalActual.user_foto))
                        App.connection.fetchimage(rivalActual.user_foto, setAvatarB);
                    else{
                        setAvatarB((Texture2D)UnityEngine.Resources.Load("newGUI/player-none"), true);
                    }
                    matchGui.FindElement("mediaRight").setFullText(rivalActual.media + string.Empty);
                    string nombre = rivalActual.nombre;
                    if(nombre.Length > 15)
                        nombre = nombre.Substring(0, 13) + "...";
                    matchGui.FindElement("nameRight").setFullText(nombre);

                    matchGui.FindElement("btnChangeRival").visible = true;
                    matchGui.FindElement("btnDetailChangeRival").visible = true;
                    matchGui.FindElement("btnNext").visible = false;
                    matchGui.FindElement("btnPlay").visible = true;
                    
                    // Above 60 is green, below 40 is red, and 40 to 60 inclusive stays yellow, so
                    // 60 is yellow and 61 green. Alpha is forced to 1.
                    Color probColor = yellow;
                    if(rivalActual.prob > 60){
                        probColor = green;
                    }else if(rivalActual.prob < 40){
                        probColor = red;
                    }
                    probColor.a = 1;
                    matchGui.FindElement("probability").text_color = probColor;
                    matchGui.FindElement("probability").setFullText(rivalActual.prob + "%");
                    
                    // Stored only after the whole parse has succeeded, so a reopened screen
                    // restores this rival.
                    PlayerPrefsEncrypted.SetString("daily-match-rival-active", data);
                    // Scores must start at "0", because goals are added by parsing the current
                    // text.
                    matchGui.FindElement("resultadoRight").setFullText("0");
                    matchGui.FindElement("resultadoLeft").setFullText("0");
                }else{
                    App.screen.showPopup("ALERT", UserConnection.DecodeHtmlChars((string)json["msg"]), ScreenManager.home);
                }
            }catch(Exception e){
                Slog.Log(e.Message + " " + e.StackTrace);
                PlayerPrefsEncrypted.SetString("daily-match-rival-active", string.Empty);
                App.screen.showGUI(ScreenManager.guiStadium);
            }
            
        }else{
            App.screen.showPopup("ALERT", "AHORA_NO_HAY_PARTIDOS", ScreenManager.home);
        }
        App.screen.hideLoading();
    }

    /// <summary>
    /// Clears the saved rival so that a reopened screen requests a new one instead of restoring
    /// this one.
    /// </summary>
    private void acceptProposedMatch(){
        matchGui.FindElement("btnChangeRival").visible = false;
        matchGui.FindElement("btnDetailChangeRival").visible = false;
        matchGui.FindElement("btnNext").visible = false;
        matchGui.FindElement("btnPlay").visible = false;
        match = new FastMatch(rivalActual);
        PlayerPrefsEncrypted.SetString("daily-match-rival-active", string.Empty);
        // With four or more earlier results this is the fifth match. The wins are totalled,
        // including this match, whose outcome won() already knows before playback. Earlier wins 1,
        // 0, 1, 1 plus a win give "4-wins". On the line after the loop, match is the field again,
        // because the loop variable is out of scope.
        if(App.sbt.dailyChallenge.Count >= 4){
            int vic = 0;
            foreach(Hashtable match in App.sbt.dailyChallenge){
                vic += (int)SBT.parseShitData(match["win"], "int");
            }
            vic += match.won()?1:0;
            Tracker.trackDaily("Resultados", vic + "-wins", 1);
        }
        // Starts the clock at the press, so the first delta does not include the time spent before
        // playing.
        timeControl = Time.timeSinceLevelLoad;
        viewingMatch = true;
    }

    /// <summary>
    /// Each call advances the match by elapsedTime. The returned table holds the player's event
    /// (eventA), the rival's event (eventB), each null when nothing happened, plus the current
    /// minute and an end flag.
    /// </summary>
    private void updateMatchVisualization(float elapsedTime){

        Hashtable eventsData = match.updateTimeData(elapsedTime);
        FastMatch.Event eventA = (FastMatch.Event)eventsData["eventA"];
        FastMatch.Event eventB = (FastMatch.Event)eventsData["eventB"];
        int currentMinute = (int)eventsData["minute"];
        bool end = (bool)eventsData["end"];

        // The minute is zero-padded: 7 becomes "07'" and 45 stays "45'".
        string minString = currentMinute + "'";
        if(currentMinute < 10){
            minString = "0" + minString;
        }
        matchGui.FindElement("bgSlide").setFullText(minString);        
        matchGui.FindElement("slide").percentWidth = (currentMinute / FastMatch.TOTAL_MINUTES);

        if(eventA != null){
            if(eventA.type == FastMatch.TIPO_GOL){//GOL
                // A goal adds one to the number currently shown, which relies on the "0" set in
                // setRivalData.
                int previusResult = int.Parse(matchGui.FindElement("resultadoLeft").text);
                matchGui.FindElement("resultadoLeft").setFullText((previusResult + 1) + string.Empty);
                App.sound.playSound("partido_pito");
                App.sound.playSound("partido_gol");
            }else{
                App.sound.playSound("partido_casi");
            }
            matchGui.FindElement("textEventLeft").text_color = green;
            matchGui.FindElement("textEventLeft").setFullText(UserConnection.DecodeHtmlChars(LocaleManager.getLiteral(eventA.text)));
            lastMinuteA = (float)currentMinute;
        }

        // Text is cleared once more than 10 minutes have passed since the event, so an event at
        // minute 30 is cleared at minute 41. Setting 90 then stops repeated clears unless the
        // minute passes 100.
        if(lastMinuteA + 10f < currentMinute){
            matchGui.FindElement("textEventLeft").setFullText(string.Empty);
            lastMinuteA = 90;
        }

        if(eventB != null){
            if(eventB.type == FastMatch.TIPO_GOL){//GOL
                int previusResult = int.Parse(matchGui.FindElement("resultadoRight").text);
                matchGui.FindElement("resultadoRight").setFullText((previusResult + 1) + string.Empty);
                App.sound.playSound("partido_pito");
            }else{
                App.sound.playSound("partido_casi_rival");
            }
            // Rival events have their own text element, coloured red.
            matchGui.FindElement("textEventRight").text_color = red;
            matchGui.FindElement("textEventRight").setFullText(UserConnection.DecodeHtmlChars(LocaleManager.getLiteral(eventB.text)));
            lastMinuteB = (float)currentMinute;
        }

        if(lastMinuteB + 10f < currentMinute){
            matchGui.FindElement("textEventRight").setFullText(string.Empty);
            lastMinuteB = 90;
        }
        
        // At the end only btnNext stays visible, the calendar is redrawn, and viewingMatch stops
        // the per-frame updates.
        if(end){            
            App.sound.playSound("partido_fin");
            matchGui.FindElement("textEventLeft").setFullText(string.Empty);
            matchGui.FindElement("textEventRight").setFullText(string.Empty);
            matchGui.FindElement("btnChangeRival").visible = false;
            matchGui.FindElement("btnDetailChangeRival").visible = false;
            matchGui.FindElement("btnPlay").visible = false;
            matchGui.FindElement("btnNext").visible = true;

            updatePlayerMatches();

            viewingMatch = false;
        }

        matchGui.Recalculate();    
    }

    /// <summary>
    /// Switches to the reward panel and requests the prize amounts. setDailyRewardsCallback fills
    /// them in and hides the loading overlay.
    /// </summary>
    private void showRewards(){
        App.screen.showLoading();
        string lista = string.Empty;
        foreach(Hashtable match in App.sbt.dailyChallenge){
            if((double)match["ide"] > 0){
                if(lista.Length > 0){
                    lista += ",";
                }
                lista += (double)match["ide"] + string.Empty;
            }
        }
        App.connection.getUrl(UserConnection.StrikerUrl + "daily_challenge.php?a=pp", setDailyRewardsCallback);

        matchGui.gameObject.SetActive(false);
        rewardGui.gameObject.SetActive(true);

        updatePlayerMatches();
    }

    /// <summary>
    /// A failed request shows a popup leading home. A nonzero err shows the server message. An
    /// exception is only logged, and loading is hidden anyway.
    /// </summary>
    private void setDailyRewardsCallback(string data, bool success){
        if(success){
            Slog.Log(data);
            try{
                Hashtable json = (Hashtable)MiniJSON.jsonDecode(data);
                if(!json.ContainsKey("err") || (double)json["err"] == 0){
                    premio1 = (double)json["t1"];
                    premio2 = (double)json["t2"];
                    premio3 = (double)json["t3"];

                    if(!hasSharedFastMatch){
                        rewardGui.FindElement("btnSocial").visible = true;
                        rewardGui.FindElement("textSocial").visible = true;
                    }else{
                        rewardGui.FindElement("btnSocial").visible = false;
                        rewardGui.FindElement("textSocial").visible = false;
                        // Each amount rises by 15%, rounded down but at least 1: 100 becomes 115,
                        // and 5 becomes 6 because floor(0.75) is 0.
                        premio1 += Math.Max(1, Math.Floor(premio1 * 0.15));
                        premio2 += Math.Max(1, Math.Floor(premio2 * 0.15));
                        premio3 += Math.Max(1, Math.Floor(premio3 * 0.15));
                    }

                    rewardGui.FindElement("btnOroReward").setFullText(premio1 + string.Empty);
                    rewardGui.FindElement("btnMoneyReward").setFullText(App.formatMoney(premio2));
                    rewardGui.FindElement("btnEnergyReward").setFullText(premio3 + string.Empty);
                }else{
                    App.screen.showPopup("ALERT", UserConnection.DecodeHtmlChars((string)json["msg"]), ScreenManager.home);
                }
            }catch(Exception e){
                Slog.Log(e.Message + " " + e.StackTrace);
            }
            
        }else{
            App.screen.showPopup("ALERT", "VUELVE_MAS_TARDE", ScreenManager.home);
        }
        App.screen.hideLoading();
    }

    /// <summary>
    /// Sends the claim for the chosen type, with issocial=1 after a share. Tracking records the
    /// amount shown, truncated to long.
    /// </summary>
    private void giveMeMyMoney(int tipo){
        App.screen.showLoading();
        string fb = hasSharedFastMatch?"&issocial=1":string.Empty;
        App.connection.getUrl(UserConnection.StrikerUrl + "daily_challenge.php?a=rp&t=" + tipo + fb, giveMeMyMoneyCallback);

        if(tipo == 1){
            Tracker.trackDaily("Recompensa", "Balones de oro", (long)premio1);
        }else if(tipo == 2){
            Tracker.trackDaily("Recompensa", "Dinero", (long)premio2);
        }else if(tipo == 3){
            Tracker.trackDaily("Recompensa", "Energia", (long)premio3);
        }
    }

    /// <summary>
    /// Whatever the outcome, it only hides the loading overlay, runs the review check and logs the
    /// response.
    /// </summary>
    private void giveMeMyMoneyCallback(string data, bool success){
        App.screen.hideLoading();
        App.CheckIfUserNeedsToReview();
        Slog.Log(data);
    }

    /**
     * Metodo encargado de lanzar el dialogo de compartir en Facebook
     */
    private void openFacebookShareDialog(){
        // Opens a feed post with a localized title and text. The outcome is handled in
        // openFacebookShareCallback.
        FacebookCore.GetInstance().feed(LocaleManager.getLiteral("EVENT_RETO_DIARIO_FB_T"), LocaleManager.getLiteral("EVENT_RETO_DIARIO_FB"), openFacebookShareCallback);
    }

    /**
     * Callback del dialog de Facebook de compartir
     */
    private void openFacebookShareCallback(FBResult res){
        // A "not logged in" result opens the login and sets silentSaveFacebook, and no reward
        // raise happens on that attempt.
        if (res.Error == "not logged in" || res.Text == "{\"error\":\"not logged in\"}") {
            FacebookCore.GetInstance().Login ();
            silentSaveFacebook = true;
        } else {
            // The share counts as done only with no error and no cancel. The local raise is soon
            // replaced: showRewards fetches fresh amounts, and because the static flag is now set,
            // the same 15% is applied to them.
            if (string.IsNullOrEmpty (res.Error) && res.Text != "{\"cancelled\":true}") {
                rewardGui.FindElement("btnSocial").visible = false;
                rewardGui.FindElement("textSocial").visible = false;
                premio1 += Math.Max(1, Math.Floor(premio1 * 0.15));
                premio2 += Math.Max(1, Math.Floor(premio2 * 0.15));
                premio3 += Math.Max(1, Math.Floor(premio3 * 0.15));

                hasSharedFastMatch = true;
                showRewards();
            }

            // After a login that a share prompted, the next callback past the login check posts
            // the Facebook id to associarfb.php without a callback, then clears the flag.
            if(silentSaveFacebook) {
                WWWForm loginForm = new WWWForm();
                loginForm.AddField("accion", "ok");
                loginForm.AddField("f", App.connection.userFacebook);
                App.connection.postUrl(UserConnection.StrikerUrl + "associarfb.php", loginForm, null);
                silentSaveFacebook = false;
            }
        }
    }
}
