/*
 * Drives two shop screens, the ball store (GUIStore) and the Pack Manager store (GUIPack), and
 * tells them apart by the gameobj argument of OnClickListener. CustomStart fills ball amounts, the
 * video button state and prices, and UpdatePrices runs again on each tab switch. Each buy button
 * maps to an InAppBase product ID. Several Pack Manager buttons swap to another ID while
 * InAppsStriker2.promocionActiva has a matching id_banner, and UpdatePrices makes the same swaps
 * so the shown price belongs to the product bought. startRealPurchase sends the purchase request
 * and then reports it to Tracker.
 */
using UnityEngine;

public class GUIControllerStore : BravinexGUIController
{
    //===============================================
    // --- Static Vars ---
    //===============================================

    
    public Main mainController;

    /// <summary>
    /// Pack Manager products in button order, rebuilt by UpdatePrices; slots 1 to 4 hold the promo
    /// product while its banner is active.
    /// </summary>
    InAppBase.InAppProduct[] productsPack;
    /// <summary>
    /// Ball products for the six GUIStore buttons; product ID 3 is not among them, so slots 3 to 5
    /// hold IDs 4 to 6.
    /// </summary>
    InAppBase.InAppProduct[] productsBalls;
    //Productos a la vente

    public float lastCloseButtonTime;
    
    //Solo importa el parentesis Start() y Update() son propios -- Opcional borrar funcion en caso de no querer usarla
    //Se ejecuta al crear la clase, para coger variables que se han tenido que crear durante el Awake()
    public override void CustomStart()
    {
        // fillInData hides the offer badges and UpdatePrices may show them again, so this order
        // keeps the banner 7 badges visible.
        fillInData();
        UpdatePrices();

        // Reports mission "1114" as completed whenever CustomStart runs.
        Mision.sendCompleteMision("1114");
    }

    //Se ejecuta todos los frames
    public override void CustomUpdate()
	{
       
    }

    
    //===============================================
    // --- On click ---
    //===============================================
    //This function is called when an element of the GUI is clicked, element parameter is the name in
    //the hierarchy and in the editor
    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        Slog.Log("GUI : " + element +": "+gameobj);

        //Actualizamos el tiempo del pack manager
        if(element == "awake")
        {
            // With an active supporter status the box shows the time left until finSimpatizante in
            // one color; otherwise it shows the not-active literal in another.
            if(App.sbt != null && App.sbt.esSimpatizante())
            {
                System.TimeSpan resta = App.sbt.finSimpatizante.Subtract(App.sbt.getTimeNow());

                // TotalSeconds is cut to whole seconds; e.g. 1 h 30 min 20.7 s becomes 5420 before
                // formatTime.
                App.main.guiPack.FindElement("boxTimePack").setFullText(App.formatTime((int)resta.TotalSeconds));
                App.main.guiPack.FindElement("boxTimePack").text_color = new Color(0.92941177f, 0.8392157f, 0f);
            }
            else if(App.main != null && App.main.guiPack != null)
            {
                App.main.guiPack.FindElement("boxTimePack").setText("PACK_MANAGER_NO_ACTIVO");
                App.main.guiPack.FindElement("boxTimePack").text_color = new Color(0.6078431f, 0.13725491f, 0.13725491f);
            }
        }   

        //Call this when a button is clicked
        if(element == "btn_cancel")
        {
            // Cancel returns home from either store screen, since gameobj is not checked.
            App.screen.showGUI(ScreenManager.home);
            App.sound.playSound("back");

        }
        else if(element == "pestanya_disabled" && gameobj == "GUIStore")
        {
            // The same tab element moves in opposite directions depending on which screen raised
            // it; prices are refreshed first so the target screen shows the current promo
            // products.
            UpdatePrices();
            App.screen.showGUI(ScreenManager.guiPack);
        }
        else if(element == "pestanya_disabled" && gameobj == "GUIPack")
        {
            UpdatePrices();
            App.screen.showGUI(ScreenManager.guiStore);
        }

        //Ball Shop
        else if(element == "btn_option_01" && gameobj == "GUIStore")
        {
            // The first three ball buttons buy IDs 0 to 2.
            startRealPurchase(0);

            App.sound.playSound("click");
        }
        else if(element == "btn_option_02" && gameobj == "GUIStore")
        {
            startRealPurchase(1);
   
            App.sound.playSound("click");
        }
        else if(element == "btn_option_03" && gameobj == "GUIStore")
        {
            startRealPurchase(2);
            App.sound.playSound("click");
        }
        else if(element == "btn_option_04" && gameobj == "GUIStore")
        {
            // ID 3 is skipped: buttons 4 to 6 buy IDs 4 to 6, matching the productsBalls order in
            // UpdatePrices.
            startRealPurchase(4);
            App.sound.playSound("click");
        }
        else if(element == "btn_option_05" && gameobj == "GUIStore")
        {
            startRealPurchase(5);
            App.sound.playSound("click");
        }
        else if(element == "btn_option_06" && gameobj == "GUIStore")
        {
            startRealPurchase(6);
            App.sound.playSound("click");
        }

        //Pack Manager Shop
        else if(element == "btn_option_01" && gameobj == "GUIPack")
        {
            // Pack buttons start at product 11; buttons 2 to 5 default to 12 to 15 unless a promo
            // banner swaps them.
            startRealPurchase(11);
            App.sound.playSound("click");
        }
        else if(element == "btn_option_02" && gameobj == "GUIPack")
        {
            // Banner 1 or 6 replaces product 12 with 16 or 21; UpdatePrices makes the same swap in
            // slot 1, so both places must change together.
            if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 1)
            {
                startRealPurchase(16);
            }
            else if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 6)
            {
                startRealPurchase(21);
            }
            else
            {
                startRealPurchase(12);
            }
            
            App.sound.playSound("click");
        } 
        else if(element == "btn_option_03" && gameobj == "GUIPack")
        {
            // Banner 2 buys 17 and banner 4 buys 19 in place of 13.
            if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 2)
            {
                startRealPurchase(17);
            }
            else if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 4)
            {
                startRealPurchase(19);
            }
            else
            {
                startRealPurchase(13);
            }
            App.sound.playSound("click");
        }
        else if(element == "btn_option_04" && gameobj == "GUIPack")
        {
            Debug.Log("packs p");
            if(InAppsStriker2.promocionActiva != null)
                Debug.Log(InAppsStriker2.promocionActiva.id_banner);

            // Only banner 8 changes this button, to product 23.
            if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 8)
            {
                startRealPurchase(23);
            }
            else
            {
                startRealPurchase(14);
            }

            App.sound.playSound("click");
        }
        else if(element == "btn_option_05" && gameobj == "GUIPack")
        {
            // Banner 5 buys 20 in place of 15.
            if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 5)
            {
                startRealPurchase(20);
            }
            else
            {
                startRealPurchase(15);
            }

            App.sound.playSound("click");
        }
        else if(element == "btnVerVideoBtn") {
            App.sound.playSound("click");

            //View store video
            Slog.Log("clicked video");
            // When no rewarded video is ready, no video is shown; either way the button is turned
            // off below.
            if(AdVideoManager.isAwardedVideoAvailable()) {
                Slog.Log("showing video");

                App.screen.showLoading();

                // The reward ignores the callback's name and amount and grants 5 oros with the
                // "app-video" source.
                AdVideoManager.ShowAwardedVideo(delegate(string name, int amount) {
                    Slog.Log("Video seen, won:"+amount);
                    App.store.awardOros(5, "app-video");
                    
                    // Saved with the invariant culture so fillInData can parse it back and keep
                    // the button off for two hours.
                    PlayerPrefsEncrypted.SetString("sm2-last-video-date", App.sbt.getTimeNow().ToString(System.Globalization.CultureInfo.InvariantCulture));
                });
            }
            else {
                App.screen.hideLoading();
            }
            
            // Turned off right after the click; fillInData decides again from the stored date when
            // it comes back on.
            App.main.guiStore.FindElement("btnVerVideoBtn").enabled = false;
        }
        else if(element == "btnGratis") {
            // btnGratis only plays the click sound.
            App.sound.playSound("click");   
        }
    }

    /// <summary>
    /// Sends a store purchase for an InAppBase product ID and, once the request is made, reports it
    /// to Tracker under the category and tier matching that ID.
    /// </summary>
    public void startRealPurchase(int type_id)
    {
        Slog.Log("startRealPurchase: "+type_id);

        // An unknown ID gives null, and then nothing is bought or tracked.
        InAppBase.InAppProduct p = InAppBase.getProductByID(type_id);

        string url = UserConnection.StrikerUrl + "verify.php";
        // Verification value: the user ID, a "|:|" separator, then an MD5 of the verify URL, the
        // product ID, a fixed string and the current tick count, so the hash changes with the time
        // of the request.
        string val = App.sbt.id_usuario + "|:|" + UserConnection.Md5Sum(url + type_id + "PURCHASE_SALT_PLACEHOLDER" + App.sbt.getTimeNow().Ticks);

        if(p != null)
        {
            InAppBase.RequestPurchase(p.name_id, url, val);
            App.screen.showLoading();
        }
        else
        {
            Slog.Log("product not correctly recovered");
            return;
        }

        // IDs 0 to 2 and 4 to 6 report coin tiers 1 to 6, with the same gap at 3 as the buttons.
        if(type_id == 0)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_1);
        }
        else if(type_id == 1)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_2);
        }
        else if(type_id == 2)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_3);
        }
        else if(type_id == 4)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_4);
        }
        else if(type_id == 5)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_5);
        }
        else if(type_id == 6)
        {
            Tracker.trackTienda("Balones de oro", p.name_id, GlobalData.INAPP_COINS_TIER_6);
        }

        // IDs 11 to 15 report Pack Manager time tiers 1 to 5; the three chains are separate ifs,
        // but no ID matches more than one of them.
        if(type_id == 11)
        {
            Tracker.trackTienda("Pack Manager", p.name_id, GlobalData.PACK_TIME_TIER_1);
        }
        else if(type_id == 12)
        {
            Tracker.trackTienda("Pack Manager", p.name_id, GlobalData.PACK_TIME_TIER_2);
        }
        else if(type_id == 13)
        {
            Tracker.trackTienda("Pack Manager", p.name_id, GlobalData.PACK_TIME_TIER_3);
        }
        else if(type_id == 14)
        {
            Tracker.trackTienda("Pack Manager", p.name_id, GlobalData.PACK_TIME_TIER_4);
        }
        else if(type_id == 15)
        {
            Tracker.trackTienda("Pack Manager", p.name_id, GlobalData.PACK_TIME_TIER_5);
        }

        // Promo IDs report a Pack Manager time tier, with 17 and 19, both on the third Pack
        // button, reporting tier 3; IDs with no branch in any chain, such as 3, 18 or 22, are
        // bought but not tracked.
        if(type_id == 16)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_1);
        }
        else if(type_id == 17)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_3);
        }
        else if(type_id == 19)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_3);
        }
        else if(type_id == 20)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_5);
        }
        else if(type_id == 21)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_2);
        }
        else if(type_id == 23)
        {
            Tracker.trackTienda("Pack Manager Promo", p.name_id, GlobalData.PACK_TIME_TIER_4);
        }
    }

    //Overrided from extend class
    //You need to define how the screen back button will works, take out or edit this
    //cuidadin, si les GUI especials s'han de sobreescriure la de BravinexGUIController.cs aquesta no s'executará!
    public override void goBack()
    {                
        // The back button always returns home, the same target as btn_cancel.
        App.screen.showGUI(ScreenManager.home);
    }

    static AdVideoManager.OnVideoViewed di;


    /// <summary>
    /// Sets the ball amounts, hides every offer badge on the ball store and decides whether the
    /// video button is available.
    /// </summary>
    public void fillInData()
    {
        // Banner 7 doubles each shown ball amount; e.g. a tier of 500 would show as 1000.
        int balonesMultiplicador = 1;

        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 7)
        {
            balonesMultiplicador = 2;
        }

        App.main.guiStore.FindElement("text_ball_option").array_data[0].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_1 * balonesMultiplicador);
        App.main.guiStore.FindElement("text_ball_option").array_data[1].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_2 * balonesMultiplicador);
        App.main.guiStore.FindElement("text_ball_option").array_data[2].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_3 * balonesMultiplicador);
        App.main.guiStore.FindElement("text_ball_option").array_data[3].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_4 * balonesMultiplicador);
        App.main.guiStore.FindElement("text_ball_option").array_data[4].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_5 * balonesMultiplicador);
        App.main.guiStore.FindElement("text_ball_option").array_data[5].text = App.formatNumber(GlobalData.INAPP_COINS_TIER_6 * balonesMultiplicador);

        // Badges start hidden here; UpdatePrices shows all six when banner 7 is active, so it has
        // to run after this.
        for(int i = 0; i < 6; i++)
        {
            App.main.guiStore.FindElement("oferta_option").array_data[i].visible = false;
            App.main.guiStore.FindElement("text_oferta_option").array_data[i].visible = false;
        }

        // When no view date is stored, the fixed fallback string is parsed instead, with the
        // invariant culture it was saved in.
        System.DateTime tmp = System.DateTime.Parse(PlayerPrefsEncrypted.GetString("sm2-last-video-date", "11/09/2014 17:14:00 PM"), System.Globalization.CultureInfo.InvariantCulture);

        // The video button stays off for two hours after the last view; e.g. a view at 10:00 keeps
        // it off until 12:00. With App.sbt null it is enabled.
        if(App.sbt != null && tmp.AddHours(2) > App.sbt.getTimeNow())
        {
            App.main.guiStore.FindElement("btnVerVideoBtn").enabled = false;
        }
        else
        {
            App.main.guiStore.FindElement("btnVerVideoBtn").enabled = true;
        }

        
    }

    // Actualizamos los precios de las tiendas
    public void UpdatePrices()
    {
        // Both product arrays are rebuilt on each call, so prices follow the current promo.
        productsBalls = new InAppBase.InAppProduct[6];
        productsBalls[0] = InAppBase.getProductByID(0);
        productsBalls[1] = InAppBase.getProductByID(1);
        productsBalls[2] = InAppBase.getProductByID(2);
        productsBalls[3] = InAppBase.getProductByID(4);
        productsBalls[4] = InAppBase.getProductByID(5);
        productsBalls[5] = InAppBase.getProductByID(6);

        for( int i = 0; i < 6; i++ )
        {
            InAppBase.InAppProduct pr = productsBalls[i];

            // A missing product keeps the label's previous text, but setTextLocale still runs on
            // it.
            if(pr != null)
                App.main.guiStore.FindElement("precio_option").array_data[i].text = pr.price;

            App.main.guiStore.FindElement("precio_option").array_data[i].setTextLocale();
        }

        // Banner 7 shows the offer element and all six badges and labels that fillInData hid.
        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 7)
        {
            App.main.guiStore.FindElement("oferta_option").visible = true;

            for(int i = 0; i < 6; i++)
            {
                App.main.guiStore.FindElement("oferta_option").array_data[i].visible = true;
                App.main.guiStore.FindElement("text_oferta_option").array_data[i].visible = true;
            }
            
        }

        // For Pack Manager
        productsPack = new InAppBase.InAppProduct[5];
        // Slot 0 is never swapped; slots 1 to 4 take the same promo IDs as the Pack buttons in
        // OnClickListener.
        productsPack[0] = InAppBase.getProductByID(11);

        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 1)
        {
            productsPack[1] = InAppBase.getProductByID(16);
            App.main.guiPack.FindElement("text_ball_option").array_data[1].text = "OFERTA_PACK_Y_BALONES";
            App.main.guiStore.FindElement("text_ball_option").array_data[1].setTextLocale();

        }
        else if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 6)
        {
            productsPack[1] = InAppBase.getProductByID(21);

            // Banners 6, 4, 8 and 5 each show the offer badge on the slot they change.
            App.main.guiPack.FindElement("oferta_option").array_data[1].visible = true;
        }
        else
        {
            productsPack[1] = InAppBase.getProductByID(12);
        }    

        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 2)
        {
            productsPack[2] = InAppBase.getProductByID(17);

        }
        else if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 4)
        {
            productsPack[2] = InAppBase.getProductByID(19);

            App.main.guiPack.FindElement("oferta_option").array_data[2].visible = true;
        }
        else
        {
            productsPack[2] = InAppBase.getProductByID(13);
        }


        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 8)
        {
            productsPack[3] = InAppBase.getProductByID(23);
            App.main.guiPack.FindElement("oferta_option").array_data[3].visible = true;
        }
        else
        {
            productsPack[3] = InAppBase.getProductByID(14);
        }

        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 5)
        {
            productsPack[4] = InAppBase.getProductByID(20);
            App.main.guiPack.FindElement("oferta_option").array_data[4].visible = true;
        }
        else
        {
            productsPack[4] = InAppBase.getProductByID(15);
        }

        // Same price fill as the ball store, over the five Pack slots.
        for( int i = 0; i < 5; i++ )
        {
            InAppBase.InAppProduct pr = productsPack[i];

            if(pr != null)
                App.main.guiPack.FindElement("precio_option").array_data[i].text = pr.price;

            App.main.guiPack.FindElement("precio_option").array_data[i].setTextLocale();
        }

        // Both screens are recalculated last, after every text and badge above is set.
        App.main.guiStore.Recalculate();
        App.main.guiPack.Recalculate();
    }

}
