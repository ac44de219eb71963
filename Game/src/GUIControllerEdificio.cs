/*
 * Drives the popup that opens when a building in the city is clicked: it fills a background panel,
 * two employee panels and two message panels from the chosen Edifici, then routes every button
 * click back to that building, the store, the server or the web screens. createEdificio is the
 * entry point; it sets edificiActiu, which every other method reads, and it ends by selecting
 * employee 1. numempleat records the selected employee and indexMissatge the open message, and
 * both are shared by the two sides. While the building is under construction, CustomUpdate
 * refreshes the countdown and speed-up price each frame. Buying a speed-up goes through the store,
 * then the server, before the building's construction end is cleared.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIControllerEdificio : BravinexGUIController
{
    /// <summary>
    /// Copied from edificiActiu.tipo each time a building panel is opened.
    /// </summary>
    public string tipo_edificio; //Per a les accions de cadascun dels botons

    public Main maincontroller;
    /// <summary>
    /// Set only by createEdificio; every handler and panel method reads it, so none of them can run
    /// before a building has been opened.
    /// </summary>
    public Edifici edificiActiu; // Referrencia al edifici actiu
    /// <summary>
    /// Points at empleado1 or empleado2, whichever showEmpleado1 or showEmpleado2 selected last.
    /// </summary>
    public Empleat empleatActiu; // Referrencia a l'empleat actiu
    public string lastEmployeeFoto = string.Empty;
    /// <summary>
    /// Scale offset for the bounce played on the clicked building; set in CustomStart.
    /// </summary>
    private Vector3 punchScale;
    /// <summary>
    /// Tint given to the background box of the employee panel that is not selected.
    /// </summary>
    private static Color disabledColor = Color.black;
    /// <summary>
    /// Static and overwritten with the background panel's depth each time a building is opened; the
    /// employee panels are placed one and two below it.
    /// </summary>
    private static int baseBackDepth = 300;
    /// <summary>
    /// Cached background panel; createEdificio looks it up again if it is still null.
    /// </summary>
    private BravinexGUI guiBack;
    public BravinexGUI guiAmpliar;

    /// <summary>
    /// One-based position of the message shown in whichever message panel is open; both employees
    /// share it.
    /// </summary>
    private int indexMissatge; //Per al control de visualitzacions
    /// <summary>
    /// Selected employee, 1 or 2; the action buttons pass it to fireAction so they act on that
    /// employee.
    /// </summary>
    private int numempleat = 1;

    /// <summary>
    /// Caches the background panel and sets the bounce offset to 25 on x and y.
    /// </summary>
    public override void CustomStart()
    {
        guiBack = transform.FindChild("GUIBackground").GetComponent<BravinexGUI>();
        punchScale = new Vector3(25, 25, 0);
    }

    /// <summary>
    /// Each frame with a building open, shows the remaining construction time while it is under
    /// construction, or restores the normal upgrade view otherwise.
    /// </summary>
    public override void CustomUpdate()
    {
        if (edificiActiu != null)
        {
            if (edificiActiu.isEnConstruccion())
            {
                updateTiempoConstruccion();
            }
            else
            {
                hideTiempoConstruccion();
            }
        }
    }

    // Per a escoltar a cada botó de la GUI qua mostra el estat de l'edifici
    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        // The "awake" check comes first, so such a call does nothing whatever element it names.
        if (gameobj == "awake")
        {
        }
        else if (element == "btn_close")
        {
            //Dado que la ampliación de campo está dentro de este objeto gui, comprobamos si la tienda esta abierta para cerrarla
            GUIControllerStore tiendaController = App.main.guiStore.GetComponent<GUIControllerStore>();
            // Stamps the store controller's close time before leaving, because the store can be
            // open inside this popup.
            tiendaController.lastCloseButtonTime = Time.realtimeSinceStartup;
            goBack();
        }
        else if (element == "btn_upgrade") //Ampliar
        {
            // Ordinary buildings need their requirement flag in App.sbt.requisitos before the
            // upgrade flow starts; the field instead opens the remodel screen directly.
            if (edificiActiu.tipo != "campo")
            {
                // A false flag opens the requirements popup for this building instead of the
                // upgrade.
                if (!App.sbt.requisitos[edificiActiu.tipo])
                {
                    showRestrictedBuildingLevel();
                }
                else
                {
                    maincontroller.createAmpliarEdificio(edificiActiu);
                }
            }
            else
            {
                App.sound.playSound("popup_ampliar");
                App.screen.showGUI(ScreenManager.guiRemodelar);
            }
        }
        else if (element == "text_title" && gameobj == "GUIEmpleado1")
        {
            App.sound.playSound("click");
            showEmpleado1();
        }
        else if (element == "text_title" && gameobj == "GUIEmpleado2")
        {
            App.sound.playSound("click");
            showEmpleado2();
        }
        else if (element == "icon_mail" && gameobj == "GUIEmpleado1")
        {
            App.sound.playSound("click");
            showAvisos1(true);
        }
        else if (element == "icon_mail" && gameobj == "GUIEmpleado2")
        {
            App.sound.playSound("click");
            showAvisos2(true);
        }
        else if (element == "detail_cross" && gameobj == "GUIMensajes1")
        {
            App.sound.playSound("click");
            showAvisos1(false);
        }
        else if (element == "detail_cross" && gameobj == "GUIMensajes2")
        {
            App.sound.playSound("click");
            showAvisos2(false);
        }
        else if (element == "right_clickzone" && gameobj == "GUIMensajes1")
        {
            App.sound.playSound("click");
            nextAviso(1);
        }
        else if (element == "right_clickzone" && gameobj == "GUIMensajes2")
        {
            App.sound.playSound("click");
            nextAviso(2);
        }
        else if (element == "left_clickzone" && gameobj == "GUIMensajes1")
        {
            App.sound.playSound("click");
            prevAviso(1);
        }
        else if (element == "left_clickzone" && gameobj == "GUIMensajes2")
        {
            App.sound.playSound("click");
            prevAviso(2);
        }
        else if (element == "btn_delete" && gameobj == "GUIMensajes1")
        {
            App.sound.playSound("back");
            deleteCurrentAviso(1);
        }
        else if (element == "btn_delete" && gameobj == "GUIMensajes2")
        {
            App.sound.playSound("back");
            deleteCurrentAviso(2);
        }
        else if (element == "btn_accion" && gameobj == "GUIMensajes1")
        {
            App.sound.playSound("back");
            gotoCurrentAviso(1);
        }
        else if (element == "btn_accion" && gameobj == "GUIMensajes2")
        {
            App.sound.playSound("back");
            gotoCurrentAviso(2);
        }
        else if (element == "btn_01")
        {
            App.sound.playSound("click");
            // The slot number (1 to 3) and the selected employee go to the building, which decides
            // what the action does.
            edificiActiu.fireAction(numempleat, 1);
        }
        else if (element == "btn_02")
        {
            App.sound.playSound("click");
            edificiActiu.fireAction(numempleat, 2);
        }
        else if (element == "btn_03")
        {
            App.sound.playSound("click");
            edificiActiu.fireAction(numempleat, 3);
        }
        else if (element == "btn_agilizar")
        {
            // Pays for the speed-up through the store, priced from the building type and its
            // remaining construction time; the outcome reaches agilizarEdificioBalonesCallback.
            App.store.gastaOros("AGILIZAR_EDIFICIO", string.Empty, 0, edificiActiu.tipo, edificiActiu.getConstructionTimeleft(), new UserConnection.GeneralCallback(agilizarEdificioBalonesCallback));
        }
        else if (element == "btn_empleado")
        {
            App.sound.playSound("click");
            App.web.showScreen(WebController.SCREEN_EMPLEADOS); // url a la part de contractar empleats
        }
        else if (element == "avatar_staff" || element == "text_name" || element == "text_rol" || element == "stars_empty")
        {
            // Employee details open on the web only for a built building or the field; an unbuilt
            // building ignores these clicks.
            if (edificiActiu.nivel > 0 || edificiActiu.tipo == "campo")
            {
                App.sound.playSound("click");
                App.web.showScreen(WebController.SCREEN_EMPLEADOS); // Mostramos al empleado (si no está el código de venta de empleados o si lo está el perfil del empleado para despedirlo por ejemplo)
            }
        }
        else if (element == "imgEdificio")
        {
            // The building picture opens the info popup for this building.
            App.main.guiInfoEdificio.GetComponent<GUIControllerPopupInfoEdificio>().createEdificioInfo(this.edificiActiu);
            Tracker.trackCity(edificiActiu.nombre, "Informacion", 1);
        }
        else if (element == "bg" && gameobj == "GUITutorial")
        {
            App.sound.playSound("click");
            // Any click on the tutorial background hides it.
            GameObject tut = transform.FindChild("GUITutorial").gameObject;
            tut.SetActive(false);
        }
    }

    /// <summary>
    /// Second step of the speed-up, run after the store charge; a failed charge stops here and
    /// nothing is sent.
    /// </summary>
    public void agilizarEdificioBalonesCallback(string data, bool success)
    {
        if (!success) return;
        // Keys are built from the upper-cased building name plus "_FINALIZADO", so each building
        // has its own title, body and notification id.
        mobileIntegration.createNotification(LocaleManager.getLiteral(edificiActiu.nombre.ToUpper() + "_FINALIZADO"),
                                LocaleManager.getLiteral(edificiActiu.nombre.ToUpper() + "_FINALIZADO_TEXTO"),
                                -1000,
                                edificiActiu.nombre.ToUpper() + "_FINALIZADO");

        // Reports the speed-up to the server with the building type; the reply is handled by
        // agilizarEdificioCallback.
        App.connection.getUrl(UserConnection.StrikerUrl + "home_acciones.php?acc=agilizar&t=" + edificiActiu.tipo, new UserConnection.GeneralCallback(agilizarEdificioCallback));
    }

    /// <summary>
    /// Last step of the speed-up: an error from the server is shown in an alert, any other decoded
    /// reply clears the construction end.
    /// </summary>
    public void agilizarEdificioCallback(string data, bool success)
    {
        /* Parse response */
        Hashtable jsonResponse = null;
        // A parse failure is only logged; jsonResponse stays null and neither branch below runs,
        // so the building stays under construction.
        try
        {
            jsonResponse = (Hashtable)MiniJSON.jsonDecode(data);
        }
        catch (Exception e)
        {
            Slog.Log("agilizarEdificioCallback: Parse error: " + e.StackTrace);
        }

        /* Comprobar estado */
        if (jsonResponse != null && jsonResponse.ContainsKey("error") && (string)jsonResponse["error"] != string.Empty)
        {
            App.main.createInfoPopup("ALERT", (string)jsonResponse["error"]);
        }
        else if (jsonResponse != null)
        {
            // With the construction end cleared, later frames take the not-under-construction
            // branch in CustomUpdate.
            edificiActiu.fin_construccion = -1;
        }
    }

    // Edifici seleccionat -> Edifici clicado en el mon.
    public void createEdificio(Edifici edificio)
    {
        // Edifici a mostrar
        if (edificio.tipo != "campo")
        {
            // Ordinary buildings bounce by 25 units per axis; the field's offset is 25 × 0.004 =
            // 0.1 per axis.
            iTween.PunchScale(edificio.gameObject, punchScale, 1.0f);
        }
        else
        {
            iTween.PunchScale(edificio.gameObject, punchScale * 0.004f, 1.0f);
        }
        // A building holding money is collected instead of opened, so the popup appears only on a
        // click when there is nothing to collect.
        if (edificio.dinero > 0)
        {
            edificio.cobrarDinero();
            // Camera clicks are allowed again 0.1 seconds later, through allowCameraClick.
            Invoke("allowCameraClick", 0.1f);
        }
        else
        {
            App.sound.playSound("popup_edificio");
            // Covers a call made before CustomStart has cached the background.
            if (guiBack == null) guiBack = transform.FindChild("GUIBackground").GetComponent<BravinexGUI>();
            BravinexGUI gui1 = transform.FindChild("GUIEmpleado1").GetComponent<BravinexGUI>();
            BravinexGUI gui2 = transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();
            BravinexGUI guim1 = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
            BravinexGUI guim2 = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
            BravinexGUI guiTutorial = transform.FindChild("GUITutorial").GetComponent<BravinexGUI>();

            edificiActiu = edificio;
            // A newly opened building starts its message view at the first message.
            indexMissatge = 1;
            tipo_edificio = edificiActiu.tipo;

            // Read before showEmpleado1 runs at the end, which places the employee panels relative
            // to this depth.
            baseBackDepth = guiBack.depth;

            guiBack.FindElement("text_name_edificio").setText(edificiActiu.nombre);
            App.main.setStars5(edificiActiu.nivel, guiBack.FindElement("stars_full"));
            string imagePath = string.Empty;
            if (edificio.tipo == "campo")
            {
                imagePath = "edificisGUI/" + "estadio";
            }
            else
            {
                // Level 0 is raised to 1 so an unbuilt building shows its first image; level 2
                // gives a name ending in "02".
                imagePath = "edificisGUI/" + edificiActiu.imatge_gui + "0" + Mathf.Max(1, edificiActiu.nivel);
            }

            guiBack.FindElement("imgEdificio").setTexture((Texture2D)Resources.Load(imagePath));
            if (edificiActiu.nivel == 0)
            {
                // Level 0 means not built yet, so the same button reads as construct rather than
                // enlarge.
                guiBack.FindElement("btn_upgrade").setText("CONSTRUIR");
            }
            else
            {
                guiBack.FindElement("btn_upgrade").setText("AMPLIAR");
            }
            // Re-enabled here because a previous building may have left it disabled.
            guiBack.FindElement("btn_upgrade").enabled = true;
            if (edificiActiu.tipo != "campo")
            {
                if (edificiActiu.nivel >= Edifici.MAX_LEVEL)
                {
                    // MAXIM NIVELL DE L'EDIFICI
                    guiBack.FindElement("btn_upgrade").enabled = false;
                }
            } else
            {
                // The field can still be enlarged while any cell of the city grid holds a value
                // below 4; otherwise the button is disabled.
                bool has_edificis_amplables = false;
                // Trobar que el camp encara es pot ampliar
                int edifici;
                int[,] terreny = App.city.construcciones;
                for (int i = 0; i < terreny.GetLength(0); i++)
                {
                    for (int j = 0; j < terreny.GetLength(1); j++)
                    {
                        edifici = terreny[i, j];
                        if (edifici < 4)
                        {
                            has_edificis_amplables = true;
                            // Exits only the inner loop; once the flag is true the outer loop
                            // cannot clear it, so the outcome is the same.
                            break;
                        }
                    }
                }
                if (!has_edificis_amplables)
                {
                    // disable Button
                    guiBack.FindElement("btn_upgrade").enabled = false;
                }
            }

            App.screen.showGUI(ScreenManager.guiEdificio); //20 -> GUI edifici
            guiBack.gameObject.SetActive(true);
            gui1.gameObject.SetActive(true);
            // Both message panels start closed.
            guim1.gameObject.SetActive(false);
            guim2.gameObject.SetActive(false);

            //Empleado default
            gui1.FindElement("avatar_staff").setTexture(App.screen.default_staff);
            gui2.FindElement("avatar_staff").setTexture(App.screen.default_staff);

            // Empleat 1.
            setEmpleadoFromEdificio(gui1, edificiActiu.empleado1);

            // A vacant slot (no employee or an id below 1) keeps only slot 1 as a hiring button,
            // and only for a built building or the field.
            if (edificiActiu.empleado1 == null || edificiActiu.empleado1.id_empleado < 1)
            {
                gui1.FindElement("btn_02").visible = false;
                gui1.FindElement("btn_icon_02").visible = false;
                gui1.FindElement("btn_03").visible = false;
                gui1.FindElement("btn_icon_03").visible = false;
                gui1.FindElement("text_balls_01").visible = false;
                gui1.FindElement("text_balls_02").visible = false;
                gui1.FindElement("text_balls_03").visible = false;
                if (edificiActiu.nivel > 0 || edificiActiu.tipo == "campo")
                { //AÑADIDO EDIFICI.nivel==0 o camp
                    gui1.FindElement("btn_01").visible = true;
                    gui1.FindElement("btn_icon_01").visible = true;
                    gui1.FindElement("btn_icon_01").setTexture((Texture2D)Resources.Load("newicons/icon-user")); //empleado cefalo
                    gui1.FindElement("btn_01").setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large"));
                    gui1.FindElement("btn_01").setText("EMPLEADOS");
                }
                else
                {
                    gui1.FindElement("btn_01").visible = false;
                    gui1.FindElement("btn_icon_01").visible = false;
                }
            }
            else
            {
                //2B-Añadir resto de botones
                for (int i = 1; i <= 3; i++)
                {
                    // One pass per slot 1 to 3; a slot with no entry in botones1 is hidden with
                    // its icon and price.
                    if (edificiActiu.botones1.Length >= i)
                    {
                        // An empty action name leaves the button visible but disabled.
                        if (edificiActiu.botones1[i - 1] == string.Empty)
                        {
                            gui1.FindElement("btn_0" + i).enabled = false;
                        }
                        else
                        {
                            gui1.FindElement("btn_0" + i).enabled = true;
                        }
                        gui1.FindElement("btn_0" + i).visible = true;
                        gui1.FindElement("btn_icon_0" + i).visible = true;
                        gui1.FindElement("btn_icon_0" + i).setTexture((Texture2D)Resources.Load("newicons/" + edificiActiu.iconos1[i - 1]));
                        // A "BALONES" action whose name is a store product shows that product's
                        // name and price; any other action shows its name from nombres1.
                        if (edificiActiu.botones1[i - 1] == "BALONES" && Store.productos.ContainsKey(edificiActiu.nombres1[i - 1]))
                        {
                            //EDIFICIO CON BALONES
                            gui1.FindElement("btn_0" + i).setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large-balls"));
                            Store.Producto p1 = Store.productos[edificiActiu.nombres1[i - 1]];
                            gui1.FindElement("btn_0" + i).setText(p1.nombre);
                            gui1.FindElement("text_balls_0" + i).setText(App.formatNumber(p1.getPrecio()));
                            gui1.FindElement("text_balls_0" + i).visible = true; // mostrar botón balones
                        }
                        else
                        {
                            //EDIFICIO SIN BALONES
                            gui1.FindElement("btn_0" + i).setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large"));
                            gui1.FindElement("btn_0" + i).setText(edificiActiu.nombres1[i - 1]);
                            gui1.FindElement("text_balls_0" + i).visible = false; // ocultar botón balones
                        }
                    }
                    else
                    {
                        gui1.FindElement("btn_0" + i).visible = false;
                        gui1.FindElement("btn_icon_0" + i).visible = false;
                        gui1.FindElement("text_balls_0" + i).visible = false;
                    }
                }
            }
            // The message panel is filled now even though it stays closed until the mail icon is
            // clicked.
            setUpAvisos(guim1, edificiActiu.empleado1.avisos);

            //Empleat 2
            if (edificiActiu.num_empleados < 2)
            {
                gui2.gameObject.SetActive(false);
            }
            else
            {
                gui2.gameObject.SetActive(true);
                setEmpleadoFromEdificio(gui2, edificiActiu.empleado2);

                // Unlike employee 1, the hiring button here depends only on the building level,
                // with no exception for the field.
                if (edificiActiu.empleado2 == null || edificiActiu.empleado2.id_empleado < 1)
                {
                    gui2.FindElement("btn_02").visible = false;
                    gui2.FindElement("btn_icon_02").visible = false;
                    gui2.FindElement("btn_03").visible = false;
                    gui2.FindElement("btn_icon_03").visible = false;
                    if (edificiActiu.nivel > 0)
                    { //AÑADIDO EDIFICI.nivel==0
                        gui2.FindElement("btn_01").visible = true;
                        gui2.FindElement("btn_icon_01").visible = true;
                        gui2.FindElement("btn_icon_01").setTexture((Texture2D)Resources.Load("newicons/icon-user")); //empleado cefalo
                        gui2.FindElement("btn_01").setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large"));
                        gui2.FindElement("btn_01").setText("EMPLEADOS");
                    }
                    else
                    {
                        gui2.FindElement("btn_01").visible = false;
                        gui2.FindElement("btn_icon_01").visible = false;
                    }

                    gui2.FindElement("text_balls_01").visible = false;
                    gui2.FindElement("text_balls_02").visible = false;
                    gui2.FindElement("text_balls_03").visible = false;
                }
                else
                {
                    //2B-Añadir resto de botones
                    for (int i = 1; i <= 3; i++)
                    {
                        // Price labels are hidden first and turned back on only for a "BALONES"
                        // slot with a matching product.
                        gui2.FindElement("text_balls_0" + i).visible = false;
                        if (edificiActiu.botones2.Length >= i)
                        {
                            if (edificiActiu.botones2[i - 1] == string.Empty)
                            {
                                gui2.FindElement("btn_0" + i).enabled = false;
                            }
                            else
                            {
                                gui2.FindElement("btn_0" + i).enabled = true;
                            }
                            gui2.FindElement("btn_0" + i).visible = true;
                            gui2.FindElement("btn_icon_0" + i).visible = true;
                            gui2.FindElement("btn_icon_0" + i).setTexture((Texture2D)Resources.Load("newicons/" + edificiActiu.iconos2[i - 1]));
                            if (edificiActiu.botones2[i - 1] == "BALONES" && Store.productos.ContainsKey(edificiActiu.nombres2[i - 1]))
                            {
                                //EDIFICIO CON BALONES
                                gui2.FindElement("btn_0" + i).setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large-balls"));
                                Store.Producto p2 = Store.productos[edificiActiu.nombres2[i - 1]];
                                gui2.FindElement("btn_0" + i).setText(p2.nombre);
                                gui2.FindElement("text_balls_0" + i).setText(App.formatNumber(p2.getPrecio()));
                                gui2.FindElement("text_balls_0" + i).visible = true; // mostrar botón balones
                            }
                            else
                            {
                                //EDIFICIO SIN BALONES
                                gui2.FindElement("btn_0" + i).setTexture((Texture2D)Resources.Load("edificisGUI/btn-black-large"));
                                gui2.FindElement("btn_0" + i).setText(edificiActiu.nombres2[i - 1]);
                                gui2.FindElement("text_balls_0" + i).visible = false; // ocultar botón balones
                            }
                        }
                        else
                        {
                            gui2.FindElement("btn_0" + i).visible = false;
                            gui2.FindElement("btn_icon_0" + i).visible = false;
                        }
                    }
                }

                setUpAvisos(guim2, edificiActiu.empleado2.avisos);
            }

            //Cargamos las caras
            if (edificiActiu.empleado1.id_empleado > 0)
            {
                // Faces are loaded from the server into the avatar, replacing the default set
                // above.
                App.connection.fetchimage(UserConnection.StrikerUrl + "img/empleados/fotos2/" + edificiActiu.empleado1.cara, gui1.FindElement("avatar_staff"));
            }
            if (edificiActiu.empleado2.id_empleado > 0)
            {
                App.connection.fetchimage(UserConnection.StrikerUrl + "img/empleados/fotos2/" + edificiActiu.empleado2.cara, gui2.FindElement("avatar_staff"));
            }

            // Picks the construction or normal view once here; CustomUpdate keeps it current
            // afterwards.
            if (edificio.isEnConstruccion())
            {
                showTiempoConstruccion();
            }
            else
            {
                hideTiempoConstruccion();
            }
            guiBack.Recalculate();
            App.screen.showGUI(ScreenManager.guiEdificio);

            // TUTORIAL
            if (edificiActiu.nivel == 1)
            { // El tutorial se tiene que mostrar más de una vez
                int hasBeenHere = PlayerPrefs.GetInt("hasBeenHere-" + edificiActiu.tipo, 0);
                if (hasBeenHere == 0)
                {
                    //Primera vez que se pulsa el edificio
                    if (edificiActiu.empleado1 == null || edificiActiu.empleado1.id_empleado < 1)
                    {
                        guiTutorial.gameObject.SetActive(true);
                    }
                    PlayerPrefs.SetInt("hasBeenHere-" + edificiActiu.tipo, 1);
                }
            }
            // Runs last so the panel depths, tints and selection state are set for employee 1 on
            // every opening.
            showEmpleado1(); //AL final de todo
            Tracker.trackCity(edificiActiu.nombre, "Abrir", 1);
        }
    }

    // Carreguem el empleat
    public void setEmpleadoFromEdificio(BravinexGUI gui, Empleat empleado)
    {
        // Title and role come from Empleat.empleadoTipo keyed by the employee type as text; an
        // unknown type leaves both texts as they were.
        if (Empleat.empleadoTipo.ContainsKey(empleado.tipo.ToString()))
        {
            gui.FindElement("text_title").setText(Empleat.empleadoTipo[empleado.tipo.ToString()]);
            gui.FindElement("text_rol").setText(Empleat.empleadoTipo[empleado.tipo.ToString()]);
        }
        // An id above 0 marks a hired employee; otherwise the name shows the "SIN_EMPLEADO" text.
        if (empleado.id_empleado > 0)
        {
            gui.FindElement("text_name").setFullText(empleado.nombre);
        }
        else
        {
            gui.FindElement("text_name").setText("SIN_EMPLEADO");
        }
        // Quality is drawn on a 100-point star scale, unlike the building level, which uses
        // setStars5.
        maincontroller.setStars100(empleado.calidad, gui.FindElement("stars_full"));
        updateEmpleadoMailcount(gui, empleado.avisos);
    }

    // Method to show mail of an employee
    private void updateEmpleadoMailcount(BravinexGUI gui, Aviso[] avisos)
    {
        // With no messages the mail icon is disabled and the count badge hidden; otherwise the
        // badge shows the count, for example "3" for three messages.
        if (avisos == null || avisos.Length == 0)
        {
            gui.FindElement("icon_mail").enabled = false;
            gui.FindElement("alert_mail").visible = false;
        }
        else
        {
            gui.FindElement("icon_mail").enabled = true;
            gui.FindElement("alert_mail").visible = true;
            gui.FindElement("alert_mail").setFullText(avisos.Length.ToString());
        }
    }

    // Method to show the info of the avisos
    private void setUpAvisos(BravinexGUI gui, Aviso[] avisos)
    {
        // An empty or null list returns at once and leaves the panel showing whatever it held
        // before.
        if (avisos == null || avisos.Length == 0)
        {
            return;
        }
        //EMPIEZA PINTANDO EL AVISO 1
        gui.FindElement("text_prev").setFullText("1");
        gui.FindElement("text_next").setFullText(avisos.Length.ToString());
        gui.FindElement("text_body").setFullText(avisos[0].text);
        // The action button appears only when the message has button text.
        if (string.IsNullOrEmpty(avisos[0].button))
        {
            gui.FindElement("btn_accion").visible = false;
        }
        else
        {
            gui.FindElement("btn_accion").visible = true;
        }
        gui.FindElement("btn_accion").setText(avisos[0].button);
    }

    // Method to show Gui of empleat 1
    public void showEmpleado1()
    {
        // Closes the other employee's message panel before switching.
        showAvisos2(false);
        //Recalculamos el orden
        BravinexGUI gui1 = transform.FindChild("GUIEmpleado1").GetComponent<BravinexGUI>();
        BravinexGUI gui2 = transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();
        // The selected panel gets the depth two below the background and the other one below;
        // showEmpleado2 swaps them.
        gui1.depth = baseBackDepth - 2;
        gui2.depth = baseBackDepth - 1;

        // Only the selected employee's mail icon is shown.
        gui1.FindElement("icon_mail").visible = true;
        gui2.FindElement("icon_mail").visible = false;

        for (int i = 1; i <= 3; i++)
        {
            gui1.FindElement("btn_0" + i).visible = false;
            gui1.FindElement("btn_icon_0" + i).visible = false;
            gui2.FindElement("btn_0" + i).visible = false;
            gui2.FindElement("btn_icon_0" + i).visible = false;
            // Employee 1's slots return for the field or a built building, one for each entry in
            // botones1; employee 2's are all hidden.
            if (edificiActiu.tipo == "campo" || edificiActiu.nivel > 0)
            {
                if (edificiActiu.botones1.Length >= i)
                {
                    gui1.FindElement("btn_0" + i).visible = true;
                    gui1.FindElement("btn_icon_0" + i).visible = true;
                }
            }
        }
        // For a vacant employee in a built building, slot 1 is turned back into the hiring button.
        if (edificiActiu.nivel > 0)
        {
            if (edificiActiu.empleado1 == null || edificiActiu.empleado1.id_empleado < 1)
            {
                gui1.FindElement("btn_01").visible = true;
                gui1.FindElement("btn_icon_01").visible = true;
                gui1.FindElement("btn_01").setText("EMPLEADOS");
            }
        }

        // The selected box is tinted white and the other one black.
        gui1.FindElement("bg_box").color_tint = Color.white;
        gui2.FindElement("bg_box").color_tint = disabledColor;

        // A vacant employee never shows slots 2 and 3, whatever the loop above set.
        if (edificiActiu.empleado1 == null || edificiActiu.empleado1.id_empleado < 1)
        {
            gui1.FindElement("btn_02").visible = false;
            gui1.FindElement("btn_icon_02").visible = false;
            gui1.FindElement("btn_03").visible = false;
            gui1.FindElement("btn_icon_03").visible = false;
        }

        // From here on the action buttons act on employee 1.
        empleatActiu = edificiActiu.empleado1;
        numempleat = 1;
        Tracker.trackCity(edificiActiu.nombre, "Empleado 1", 1);
    }
    // Method to switch to empleat 2
    public void showEmpleado2()
    {
        // Mirror of showEmpleado1 for the second employee, with the depths, icons and tints
        // swapped.
        showAvisos1(false);

        BravinexGUI gui1 = transform.FindChild("GUIEmpleado1").GetComponent<BravinexGUI>();
        BravinexGUI gui2 = transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();

        gui1.depth = baseBackDepth - 1;
        gui2.depth = baseBackDepth - 2;

        gui1.FindElement("icon_mail").visible = false;
        gui2.FindElement("icon_mail").visible = true;

        for (int i = 1; i <= 3; i++)
        {
            gui1.FindElement("btn_0" + i).visible = false;
            gui1.FindElement("btn_icon_0" + i).visible = false;
            gui2.FindElement("btn_0" + i).visible = false;
            gui2.FindElement("btn_icon_0" + i).visible = false;
            // Employee 2's slots need a built building; unlike employee 1 there is no exception
            // for the field.
            if (edificiActiu.nivel > 0 && edificiActiu.botones2.Length >= i)
            {
                gui2.FindElement("btn_0" + i).visible = true;
                gui2.FindElement("btn_icon_0" + i).visible = true;
            }
        }

        gui2.FindElement("bg_box").color_tint = Color.white;
        gui1.FindElement("bg_box").color_tint = disabledColor;

        if (edificiActiu.nivel > 0)
        {
            // A vacant second employee in a built building gets slot 1 as the hiring button.
            if (edificiActiu.empleado2 == null || edificiActiu.empleado2.id_empleado < 1)
            {
                gui2.FindElement("btn_01").visible = true;
                gui2.FindElement("btn_icon_01").visible = true;
                gui2.FindElement("btn_01").setText("EMPLEADOS");
            }

        }

        if (edificiActiu.empleado2 == null || edificiActiu.empleado2.id_empleado < 1)
        {
            gui2.FindElement("btn_02").visible = false;
            gui2.FindElement("btn_icon_02").visible = false;
            gui2.FindElement("btn_03").visible = false;
            gui2.FindElement("btn_icon_03").visible = false;
        }

        // From here on the action buttons act on employee 2.
        empleatActiu = edificiActiu.empleado2;
        numempleat = 2;
        Tracker.trackCity(edificiActiu.nombre, "Empleado 2", 1);
    }
    // Method to show the panel of avisos of employee 1
    public void showAvisos1(bool activate)
    {
        BravinexGUI guiempleat = transform.FindChild("GUIEmpleado1").GetComponent<BravinexGUI>();
        BravinexGUI guimensajes = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
        guimensajes.gameObject.SetActive(activate);
        // Action buttons of both employees are hidden while a message panel is open, and the
        // selected employee's shown again when it closes.
        changeActionButonsEnabled(!activate);
        if (activate)
        {
            // The index is shared with the other employee's panel, so each panel opens at message 1.
            indexMissatge = 1;
            setUpAvisos(guimensajes, edificiActiu.empleado1.avisos);
        }
        // The mail count is refreshed whether the panel opens or closes, so it matches the list
        // after deletions.
        updateEmpleadoMailcount(guiempleat, edificiActiu.empleado1.avisos);
        Tracker.trackCity(edificiActiu.nombre, "Avisos empleado 1", 1);
    }
    // Method to show the panel of avisos of employee 2
    public void showAvisos2(bool activate)
    {
        BravinexGUI guiempleat = transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();
        BravinexGUI guimensajes = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
        guimensajes.gameObject.SetActive(activate);
        changeActionButonsEnabled(!activate);
        if (activate)
        {
            // The index is shared with the other employee's panel, so each panel opens at message 1.
            indexMissatge = 1;
            setUpAvisos(guimensajes, edificiActiu.empleado2.avisos);
        }
        updateEmpleadoMailcount(guiempleat, edificiActiu.empleado2.avisos);
        Tracker.trackCity(edificiActiu.nombre, "Avisos empleado 2", 1);
    }

    /// <summary>
    /// With newState false every slot of both panels is hidden; with true, only the selected
    /// employee's slots are shown again.
    /// </summary>
    private void changeActionButonsEnabled(bool newState)
    {
        BravinexGUI gui1 = transform.FindChild("GUIEmpleado1").GetComponent<BravinexGUI>();
        BravinexGUI gui2 = transform.FindChild("GUIEmpleado2").GetComponent<BravinexGUI>();
        // Shown again only for the selected employee, as showEmpleado1 and showEmpleado2 do: a
        // built building, and for a vacant employee only the first (hiring) slot.
        bool ver1 = newState && numempleat == 1 && (edificiActiu.tipo == "campo" || edificiActiu.nivel > 0);
        bool ver2 = newState && numempleat == 2 && edificiActiu.nivel > 0;
        // Vacant means no employee or an id below 1, the same test the panel setup uses.
        bool vacante1 = edificiActiu.empleado1 == null || edificiActiu.empleado1.id_empleado < 1;
        bool vacante2 = edificiActiu.empleado2 == null || edificiActiu.empleado2.id_empleado < 1;
        // Slots past the length of the action lists are left untouched. For example, employee 1
        // selected, level 2, vacant, three actions and newState true: slot 1 shows, slots 2 and 3
        // stay hidden.
        for (int i = 1; i <= 3; i++)
        {
            if (edificiActiu.botones1.Length >= i)
            {
                gui1.FindElement("btn_0" + i).visible = ver1 && (i == 1 || !vacante1);
                gui1.FindElement("btn_icon_0" + i).visible = ver1 && (i == 1 || !vacante1);
            }
            if (edificiActiu.botones2.Length >= i)
            {
                gui2.FindElement("btn_0" + i).visible = ver2 && (i == 1 || !vacante2);
                gui2.FindElement("btn_icon_0" + i).visible = ver2 && (i == 1 || !vacante2);
            }
        }
    }

    // Method to see the next avis
    public void nextAviso(int numEmpleado)
    {
        Aviso[] avisosEmpleado;
        BravinexGUI guimensajes;

        // Any number other than 2 is treated as employee 1.
        if (numEmpleado == 2)
        {
            avisosEmpleado = edificiActiu.empleado2.avisos;
            guimensajes = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
        }
        else
        {
            avisosEmpleado = edificiActiu.empleado1.avisos;
            guimensajes = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
        }
        indexMissatge++;
        // Wraps past the end: with 3 messages, moving on from 3 gives 4, then back to 1.
        if (indexMissatge > avisosEmpleado.Length) indexMissatge = 1;
        guimensajes.FindElement("text_prev").setFullText(indexMissatge.ToString());
        guimensajes.FindElement("text_next").setFullText(avisosEmpleado.Length.ToString());
        // The index is one-based, so the array element is one position lower.
        guimensajes.FindElement("text_body").setFullText(avisosEmpleado[indexMissatge - 1].text);
        // The action button shows only when the message has button text, as in setUpAvisos.
        if (string.IsNullOrEmpty(avisosEmpleado[indexMissatge - 1].button))
        {
            guimensajes.FindElement("btn_accion").visible = false;
        }
        else
        {
            guimensajes.FindElement("btn_accion").visible = true;
        }
        guimensajes.FindElement("btn_accion").setText(avisosEmpleado[indexMissatge - 1].button);
    }
    // Method to see the previous
    public void prevAviso(int numEmpleado)
    {
        Aviso[] avisosEmpleado;
        BravinexGUI guimensajes;

        // Any number other than 2 is treated as employee 1.
        if (numEmpleado == 2)
        {
            avisosEmpleado = edificiActiu.empleado2.avisos;
            guimensajes = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
        }
        else
        {
            avisosEmpleado = edificiActiu.empleado1.avisos;
            guimensajes = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
        }
        indexMissatge--;
        // Wraps before the start: with 3 messages, stepping back from 1 gives 0, then 3.
        if (indexMissatge < 1) indexMissatge = avisosEmpleado.Length;
        guimensajes.FindElement("text_prev").setFullText(indexMissatge.ToString());
        guimensajes.FindElement("text_next").setFullText(avisosEmpleado.Length.ToString());
        guimensajes.FindElement("text_body").setFullText(avisosEmpleado[indexMissatge - 1].text);
        if (string.IsNullOrEmpty(avisosEmpleado[indexMissatge - 1].button))
        {
            guimensajes.FindElement("btn_accion").visible = false;
        }
        else
        {
            guimensajes.FindElement("btn_accion").visible = true;
        }
        guimensajes.FindElement("btn_accion").setText(avisosEmpleado[indexMissatge - 1].button);
    }
    //Method to delete the current Avisos
    public void deleteCurrentAviso(int numEmpleado)
    {
        Aviso[] avisosEmpleado;
        BravinexGUI guimensajes;

        // Any number other than 2 is treated as employee 1.
        if (numEmpleado == 2)
        {
            avisosEmpleado = edificiActiu.empleado2.avisos;
            guimensajes = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
        }
        else
        {
            avisosEmpleado = edificiActiu.empleado1.avisos;
            guimensajes = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
        }

        //Borramos en el servidor
        App.connection.getUrl(UserConnection.StrikerUrl + "inicio2_avisos.php?id=" + avisosEmpleado[indexMissatge - 1].id + "&accion=borrar", null);

        //Borramos en el interior
        Aviso[] clonAvisos = (Aviso[])avisosEmpleado.Clone();
        avisosEmpleado = new Aviso[clonAvisos.Length - 1];
        int i2 = 0;
        for (int i = 0; i < clonAvisos.Length; i++)
        {
            if (i != indexMissatge - 1)
            {
                avisosEmpleado[i2] = clonAvisos[i];
                i2++;
            }
        }
        // The new array is stored back on the employee, because only the local variable was
        // replaced.
        if (numEmpleado == 2)
        {
            edificiActiu.empleado2.avisos = avisosEmpleado;
        }
        else
        {
            edificiActiu.empleado1.avisos = avisosEmpleado;
        }
        // Lets the building refresh its own display after its message list changed.
        edificiActiu.updateDisplay();

        // When the last message is deleted the panel closes, which also refreshes the mail count.
        if (avisosEmpleado.Length <= 0)
        {
            if (numEmpleado == 2) showAvisos2(false); else showAvisos1(false); //Cerramos la visualización de mensajes
        }
        else
        {
            // Deleting the final message moves the view back one: deleting 3 of 3 leaves 2
            // messages and shows message 2.
            if (indexMissatge > avisosEmpleado.Length) indexMissatge = avisosEmpleado.Length;
            guimensajes.FindElement("text_prev").setFullText(indexMissatge.ToString());
            guimensajes.FindElement("text_next").setFullText(avisosEmpleado.Length.ToString());
            guimensajes.FindElement("text_body").setFullText(avisosEmpleado[indexMissatge - 1].text);
            if (string.IsNullOrEmpty(avisosEmpleado[indexMissatge - 1].button))
            {
                guimensajes.FindElement("btn_accion").visible = false;
            }
            else
            {
                guimensajes.FindElement("btn_accion").visible = true;
            }
            guimensajes.FindElement("btn_accion").setText(avisosEmpleado[indexMissatge - 1].button);
        }
    }
    //Method to follow the link of the Avisos
    public void gotoCurrentAviso(int numEmpleado)
    {
        Aviso[] avisosEmpleado;
        BravinexGUI guimensajes;

        // Any number other than 2 is treated as employee 1.
        if (numEmpleado == 2)
        {
            avisosEmpleado = edificiActiu.empleado2.avisos;
            guimensajes = transform.FindChild("GUIMensajes2").GetComponent<BravinexGUI>();
        }
        else
        {
            avisosEmpleado = edificiActiu.empleado1.avisos;
            guimensajes = transform.FindChild("GUIMensajes1").GetComponent<BravinexGUI>();
        }
        // The redirect URL carries the shown message's id, and the page opens through the web
        // screen.
        App.web.showScreen(UserConnection.StrikerUrl + "inicio2_avisos.php?id=" + avisosEmpleado[indexMissatge - 1].id + "&accion=redirect");
        Tracker.trackCity(edificiActiu.nombre, "redireccion aviso", 1);
    }

    // COSTRUCCIÓ D'EDIFICIS
    public void showTiempoConstruccion()
    {
        // Fills the time and price before showing them, so no stale values appear.
        updateTiempoConstruccion();
        // While building, the upgrade button and its icon give way to the speed-up button, its
        // price and the timer.
        guiBack.FindElement("btn_upgrade").visible = false;
        guiBack.FindElement("btn_icon_upgrade").visible = false;
        guiBack.FindElement("btn_agilizar").visible = true;
        guiBack.FindElement("btn_balls_agilizar").visible = true;
        guiBack.FindElement("temp").visible = true;
    }
    public void updateTiempoConstruccion()
    {
        // Runs every frame from CustomUpdate while under construction, so the timer counts down on
        // screen.
        guiBack.FindElement("temp").setFullText(App.formatTime(edificiActiu.getConstructionTimeleft()));
        // The price comes from the same "AGILIZAR_EDIFICIO" product and remaining time that the
        // speed-up purchase sends to the store.
        string cost = App.formatNumber(Store.getPrecioBalonesTiempo(Store.productos["AGILIZAR_EDIFICIO"], edificiActiu.getConstructionTimeleft()));
        guiBack.FindElement("btn_balls_agilizar").setFullText(cost);
    }

    /// <summary>
    /// Runs every frame when not under construction, and right after a speed-up clears the
    /// construction end.
    /// </summary>
    public void hideTiempoConstruccion()
    {
        // Looks the background up again instead of using the cached guiBack.
        BravinexGUI gui = transform.FindChild("GUIBackground").GetComponent<BravinexGUI>();
        gui.FindElement("btn_upgrade").visible = true;
        gui.FindElement("btn_icon_upgrade").visible = true;
        // Stars and image are redrawn because the level can have changed when construction
        // finished; the field keeps its stadium image.
        App.main.setStars5(edificiActiu.nivel, gui.FindElement("stars_full"));
        if (edificiActiu.tipo != "campo")
        {
            string path = "edificisGUI/" + edificiActiu.imatge_gui + "0" + Mathf.Max(1, edificiActiu.nivel);
            gui.FindElement("imgEdificio").setTexture((Texture2D)Resources.Load(path));
        }

        gui.FindElement("btn_agilizar").visible = false;
        gui.FindElement("btn_balls_agilizar").visible = false;
        gui.FindElement("temp").visible = false;
    }

    /// <summary>
    /// Opened when the upgrade requirement flag for this building type is false.
    /// </summary>
    private void showRestrictedBuildingLevel()
    {
        App.main.guiRequisitosPopup.GetComponent<GUIControllerPopupRequisitos>().createRequisites(this.edificiActiu);
    }

    // NAVEGACIÓ GUI
    public override void goBack()
    {
        // Leaves the popup by showing the stadium screen again.
        App.screen.showGUI(ScreenManager.guiStadium); //Tornem a poder clicar edificis
        App.sound.playSound("back");
        // Reads edificiActiu, so it expects a building to have been opened first.
        Tracker.trackCity(edificiActiu.nombre, "Boton cancelar", 1);
    }
}
