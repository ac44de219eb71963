/*
 * Keeps a catalog of purchasable actions keyed by id, prices them, and runs a confirm-then-charge
 * flow against the game server. Prices come from the shared tiers table: getPrecio turns a
 * product's niveles entry, picked by a league or building level, into a tier index, while
 * time-based products use the piecewise linear curve in getPrecioBalonesTiempo. gastaOros stores
 * one pending purchase in instance fields and opens a popup whose buttons call gastaOrosAccepted
 * or gastaOrosCancelled; gastaOrosCallback handles the server reply, fires the caller's callback
 * and clears the pending state. The catalog, tier table, interstitial wait and active promotion
 * can be replaced by a downloaded list that is checked with an MD5 hash and cached in encrypted
 * player prefs. Reward grants send signed requests through the same coroutine helper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;

/// <summary>
/// Start must run before gastaOros, because the static productos dictionary is null until then.
/// Requests run as coroutines on this component.
/// </summary>
public class Store : MonoBehaviour {

    /// <summary>
    /// One catalog entry. Name and description keys are HTML-decoded once, in the constructor.
    /// niveles holds tier indexes, and getPrecio picks one of them by the level that potenciador
    /// names.
    /// </summary>
    public class Producto {
        public string id;
        public string nombre;
        public string descripcion;
        int precio;
        public int duracion;
        /// <summary>
        /// When greater than zero, gastaOros and gastaOrosAccepted ignore getPrecio and use
        /// getPrecioBalonesTiempo, with this value as the multiplier.
        /// </summary>
        public int precio_tiempo;
        /// <summary>
        /// Selects which game level indexes niveles in getPrecio. An empty string uses niveles[0].
        /// A null or unrecognised value leaves the index at 1.
        /// </summary>
        public string potenciador;
        /// <summary>
        /// Indexes into Store.tiers, not prices. The default {25} maps to tiers[25], which is 250
        /// in the built-in table.
        /// </summary>
        public int[] niveles;

        /// <summary>
        /// ni is a comma-separated list of integers, for example "3,5,8" gives {3,5,8}. Null or
        /// empty gives {25}. A blank or non-numeric piece, as in "3,,5", makes int.Parse throw out
        /// of the constructor.
        /// </summary>
        public Producto(string i, string n, string d, int p, int du, int pt, string po, string ni) {
            id = i;
            nombre = UserConnection.DecodeHtmlChars(n);
            descripcion = UserConnection.DecodeHtmlChars(d);
            precio = p;
            duracion = du;
            precio_tiempo = pt;
            potenciador = po;
            if (String.IsNullOrEmpty(ni)) {
                niveles = new int[] { 25 };
            } else {
                string[] strNiveles = ni.Split(","[0]);
                niveles = new int[strNiveles.Length];
                for (int x = 0; x < strNiveles.Length; x++) {
                    niveles[x] = int.Parse(strNiveles[x]);
                }
            }
        }

        /// <summary>
        /// Builds the price in three steps: pick an index from niveles, clamp it into the tiers
        /// range, then read tiers at that index and halve the result for esSimpatizante.
        /// </summary>
        public int getPrecio() {
            // Starting value for potenciador values that match no branch, including null, which
            // never equals string.Empty. With the built-in table this gives tiers[1] = 2.
            int nivelPotenciador = 1;
            if (potenciador == string.Empty) {
                nivelPotenciador = niveles[0];
            } else if (potenciador == "liga") {
                // The index is max(1, 6 - categoria), so categoria 4 reads niveles[2], and
                // categoria 6 or higher reads niveles[1]. This index is not clamped, so niveles
                // must be long enough or the lookup throws IndexOutOfRangeException.
                nivelPotenciador = niveles[Mathf.Max(1, 6 - App.sbt.equipo.categoria)];
            } else if (potenciador == "oficina") {
                // The building level indexes niveles directly, level 0 included. niveles needs one
                // entry per reachable level. The same holds for the three branches below.
                nivelPotenciador = niveles[App.oficina.nivel];
            } else if (potenciador == "tienda") {
                nivelPotenciador = niveles[App.tenda.nivel];
            } else if (potenciador == "catering") {
                nivelPotenciador = niveles[App.restaurant.nivel];
            } else if (potenciador == "campo_juveniles") {
                nivelPotenciador = niveles[App.masia.nivel];
            } else if (potenciador == "campo_entrenamiento") {
                nivelPotenciador = niveles[App.entreno.nivel];
            } else if (potenciador == "ampliar_credito") {
                // Fixed tier index that bypasses niveles. With the built-in table this gives
                // tiers[8] = 12.
                nivelPotenciador = 8;
            }
            // Clamping keeps the lookup valid after a downloaded tier list shorter than the
            // indexes in niveles. For example, index 25 with a 20-entry list becomes 19.
            if (nivelPotenciador >= Store.tiers.Length) nivelPotenciador = Store.tiers.Length - 1;
            if (nivelPotenciador < 0) nivelPotenciador = 0;
            int res = Store.tiers[nivelPotenciador];
            // Integer division rounds down, so 25 becomes 12 and 1 becomes 0.
            if (App.sbt.esSimpatizante()) res /= 2;
            return res;
        }
    }

    /// <summary>
    /// Appended to every hashed string, both when checking a downloaded price list and when signing
    /// grant requests. Both sides must share it for either to work.
    /// </summary>
    private const string secretKey = "SECRET_KEY_PLACEHOLDER";
    public const int MIN_DIAS_QUITAR_ANUNCIOS = 7;
    /// <summary>
    /// Static and shared by all Store instances. calculateNewProductsList swaps in a new
    /// dictionary, so any reference held to the old one goes stale.
    /// </summary>
    public static Dictionary<string, Producto> productos;
    /// <summary>
    /// These five fields hold the single pending purchase. gastaOros sets them, gastaOrosAccepted
    /// reads them, and gastaOrosCallback clears them. A second gastaOros before the reply
    /// overwrites the first.
    /// </summary>
    string accion;
    string urlCall;
    int id_objeto;
    string tipo_extra;
    int tiempo_extra;
    /// <summary>
    /// When true, cancelling returns to the WEBVIEW screen. Both accept and cancel reset it to
    /// false.
    /// </summary>
    public bool comesFromWeb;

    /// <summary>
    /// Default wait, which applyServerStatics overwrites from the cached server value.
    /// </summary>
    public static int INTERSTITIAL_WAIT_TIME = 300;

    /// <summary>
    /// Shared price table read by getPrecio. Position is the tier index, so index 25 is 250.
    /// calculateNewTiersList can replace it at runtime.
    /// </summary>
    private static int[] tiers = new int[] { 1, 2, 3, 4, 5, 6, 8, 10, 12, 15, 16, 20, 25, 30, 40, 45, 50, 60, 75, 80, 100, 125, 150, 200, 225, 250, 300, 375, 400, 450, 500, 600, 750, 1000, 1125, 1500, 2000 };

    /// <summary>
    /// Builds the built-in catalog, replacing any list loaded earlier. With empty potenciador and
    /// niveles, getPrecio prices each entry at tiers[25]. AGILIZAR_EDIFICIO and INFILTRAR have
    /// precio_tiempo 1, so they are priced by time instead.
    /// </summary>
    void Start() {
        productos = new Dictionary<string, Producto>();
        productos["AGILIZAR_EDIFICIO"] = new Producto("AGILIZAR_EDIFICIO", "PMA_AGILIZAR_EDIFICIO", "PMA_AGILIZAR_EDIFICIO_DESCRIPCION", 250, -1, 1, string.Empty, string.Empty);
        productos["ALINEACION_AUTO"] = new Producto("ALINEACION_AUTO", "PMA_ALINEACION_AUTO", "PMA_ALINEACION_AUTO_DESCRIPCION", 50, 7, 0, string.Empty, string.Empty);
        productos["APODO_JUGADOR"] = new Producto("APODO_JUGADOR", "PMA_APODO_JUGADOR", "PMA_APODO_JUGADOR_DESCRIPCION", 1, -1, 0, string.Empty, string.Empty);
        productos["ASCENDER_JUVENIL"] = new Producto("ASCENDER_JUVENIL", "PMA_ASCENDER_JUVENIL", "PMA_ASCENDER_JUVENIL_DESCRIPCION", 100, -1, 0, string.Empty, string.Empty);
        productos["AUMENTAR_CREDITO"] = new Producto("AUMENTAR_CREDITO", "PMA_AUMENTAR_CREDITO", "PMA_AUMENTAR_CREDITO_DESCRIPCION", 250, -1, 0, string.Empty, string.Empty);
        productos["AVISO_EMPLEADO_SMS"] = new Producto("AVISO_EMPLEADO_SMS", "PMA_AVISO_EMPLEADO_SMS", "PMA_AVISO_EMPLEADO_SMS_DESCRIPCION", 30, -1, 0, string.Empty, string.Empty);
        productos["BUSQUEDA_JUG_PUJA"] = new Producto("BUSQUEDA_JUG_PUJA", "BUSCAR_JUG", "PMA_BUSQUEDA_JUG_PUJA", 25, 3, 0, string.Empty, string.Empty);
        productos["CAMBIAR_CAMISETA"] = new Producto("CAMBIAR_CAMISETA", "DESBLOQUEAR", "PMA_CAMBIAR_CAMISETA_DESCRIPCION", 5, -1, 0, string.Empty, string.Empty);
        productos["CARTERA_EXTRA"] = new Producto("CARTERA_EXTRA", "PMA_CARTERA_EXTRA", "PMA_CARTERA_EXTRA_DESCRIPCION", 10, -1, 0, string.Empty, string.Empty);
        productos["COCINA_AMANIDA"] = new Producto("COCINA_AMANIDA", "PMA_COCINA_AMANIDA", "PMA_COCINA_AMANIDA_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_ARROZ_3DEL"] = new Producto("COCINA_ARROZ_3DEL", "PMA_COCINA_ARROZ_3DEL", "PMA_COCINA_ARROZ_ARROZ_3DEL_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_BERBERECHOS"] = new Producto("COCINA_BERBERECHOS", "PMA_COCINA_BERBERECHOS", "PMA_COCINA_BERBERECHOS_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_CAVA"] = new Producto("COCINA_CAVA", "PMA_COCINA_CAVA", "PMA_COCINA_CAVA_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_CAVIAR"] = new Producto("COCINA_CAVIAR", "PMA_COCINA_CAVIAR", "PMA_COCINA_CAVIAR_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_CERVEZA_SIN"] = new Producto("COCINA_CERVEZA_SIN", "PMA_COCINA_CERVEZA_SIN", "PMA_COCINA_CERVEZA_SIN_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_EN_SERIE"] = new Producto("COCINA_EN_SERIE", "DESBLOQUEAR_COLA_PRODUCCION", "PMA_COCINA_EN_SERIE_DESCRIPCION", 75, 31, 0, string.Empty, string.Empty);

        productos["COCINA_FILETE"] = new Producto("COCINA_FILETE", "PMA_COCINA_FILETE", "PMA_COCINA_FILETE_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_FRANKFURT"] = new Producto("COCINA_FRANKFURT", "PMA_COCINA_FRANKFURT", "PMA_COCINA_FRANKFURT_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["COCINA_SUSHI"] = new Producto("COCINA_SUSHI", "PMA_COCINA_SUSHI", "PMA_COCINA_SUSHI_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["CONSTRUCTOR1"] = new Producto("CONSTRUCTOR1", "PMA_CONSTRUCTOR", "PMA_CONSTRUCTOR_DESC", 100, -1, 0, string.Empty, string.Empty);
        productos["CONSTRUCTOR2"] = new Producto("CONSTRUCTOR2", "PMA_CONSTRUCTOR", "PMA_CONSTRUCTOR_DESC", 200, -1, 0, string.Empty, string.Empty);
        productos["EMPLEADO_MASTER"] = new Producto("EMPLEADO_MASTER", "PMA_EMPLEADO_MASTER", "PMA_EMPLEADO_MASTER_DESCRIPCION", 100, -1, 0, string.Empty, string.Empty);
        productos["ENTRENO_JUVENILES"] = new Producto("ENTRENO_JUVENILES", "PMA_ENTRENO_JUVENILES", "PMA_ENTRENO_JUVENILES_DESCRIPCION", 50, 7, 0, string.Empty, string.Empty);
        productos["ENTRENO_SENIORS"] = new Producto("ENTRENO_SENIORS", "PMA_ENTRENO_SENIORS", "PMA_ENTRENO_SENIORS_DESCRIPCION", 50, 7, 0, string.Empty, string.Empty);
        productos["FISIO_AUTO"] = new Producto("FISIO_AUTO", "PMA_FISIO_AUTO", "PMA_FISIO_AUTO_DESCRIPCION", 25, 7, 0, string.Empty, string.Empty);
        productos["INFILTRAR"] = new Producto("INFILTRAR", "PMA_INFILTRAR", "PMA_INFILTRAR_DESCRIPCION", 25, -1, 1, string.Empty, string.Empty);
        productos["JUG_ENTRENAMIENTO"] = new Producto("JUG_ENTRENAMIENTO", "PMA_JUG_ENTRENAMIENTO", "PMA_JUG_ENTRENAMIENTO_DESCRIPCION", 10, 7, 0, string.Empty, string.Empty);
        productos["MEDI_AUTO"] = new Producto("MEDI_AUTO", "PMA_MEDI_AUTO", "PMA_MEDI_AUTO_DESCRIPCION", 25, 7, 0, string.Empty, string.Empty);
        productos["OPTIMIZAR_ESTADIO"] = new Producto("OPTIMIZAR_ESTADIO", "PMA_OPTIMIZAR_ESTADIO", "PMA_OPTIMIZAR_ESTADIO_DESCRIPCION", 25, -1, 0, string.Empty, string.Empty);


        productos["PLANTILLA_ENTRENAMIE"] = new Producto("PLANTILLA_ENTRENAMIE", "PROGRESION", "PROGRESION", 150, 7, 0, string.Empty, string.Empty);
        productos["PLANTILLA_EXTRA"] = new Producto("PLANTILLA_EXTRA", "PMA_PLANTILLA_EXTRA", "PMA_PLANTILLA_EXTRA_DESCRIPCION", 250, 60, 0, string.Empty, string.Empty);
        productos["PM_1_MES"] = new Producto("PM_1_MES", "PMA_1_MES", "PMA_COMPRAR_PM_1_MES", 500, 30, 0, string.Empty, string.Empty);
        productos["PM_3_MES"] = new Producto("PM_3_MES", "PMA_3_MES", "PMA_COMPRAR_PM_3_MES", 1200, 90, 0, string.Empty, string.Empty);
        productos["PM_6_MES"] = new Producto("PM_6_MES", "PMA_6_MES", "PMA_COMPRAR_PM_6_MES", 2000, 180, 0, string.Empty, string.Empty);
        productos["PRIMAR_EQUIPO"] = new Producto("PRIMAR_EQUIPO", "PMA_PRIMAR_EQUIPO", "PMA_PRIMAR_EQUIPO_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["PROGRESION"] = new Producto("PROGRESION", "PMA_PROGRESION", "PMA_PROGRESION_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["PSICO_AUTO"] = new Producto("PSICO_AUTO", "PMA_PSICO_AUTO", "PMA_PSICO_AUTO_DESCRIPCION", 25, 7, 0, string.Empty, string.Empty);
        productos["PUBLICAR_ANUNCIO"] = new Producto("PUBLICAR_ANUNCIO", "PMA_PUBLICAR_ANUNCIO", "PMA_PUBLICAR_ANUNCIO", 60, -1, 0, string.Empty, string.Empty);
        productos["PUJAR_CRACK"] = new Producto("PUJAR_CRACK", "PMA_PUJAR_CRACK", "PMA_PUJAR_CRACK_DESCRIPCION", 50, 3, 0, string.Empty, string.Empty);
        productos["QUITAR_DEL_CAR"] = new Producto("QUITAR_DEL_CAR", "PMA_QUITAR_DEL_CAR", "PMA_QUITAR_DEL_CAR_DESCRIPCION", 150, -1, 0, string.Empty, string.Empty);
        productos["QUITAR_DEL_HOSPITAL"] = new Producto("QUITAR_DEL_HOSPITAL", "PMA_QUITAR_DEL_HOSPITAL", "PMA_QUITAR_DEL_HOSPITAL_DESCRIPCION", 150, -1, 0, string.Empty, string.Empty);
        productos["RECURRIR_AMARILLAS"] = new Producto("RECURRIR_AMARILLAS", "RECURRIR_AMARILLAS", "PERMITE_RECURRIR_LA_SANCION_POR_ACUMULACION_", 25, -1, 0, string.Empty, string.Empty);
        productos["RECURRIR_ROJAS"] = new Producto("RECURRIR_ROJAS", "RECURRIR_ROJAS", "PERMITE_RECURRIR_LA_SANCION_POR_TARJETA_ROJA", 25, -1, 0, string.Empty, string.Empty);
        productos["REC_RAP"] = new Producto("REC_RAP", "PMA_REC_RAP", "PMA_REC_RAP_DESCRIPCION", 25, 7, 0, string.Empty, string.Empty);
        productos["REMODELACION_ESTADIO"] = new Producto("REMODELACION_ESTADIO", "PMA_REMODELACION_ESTADIO", "PMA_REMODELACION_ESTADIO_DESCRIPCION", 250, -1, 0, string.Empty, string.Empty);
        productos["RENOMBRAR_EQUIPO"] = new Producto("RENOMBRAR_EQUIPO", "PMA_RENOMBRAR_EQUIPO", "PMA_RENOMBRAR_EQUIPO_DESCRIPCION", 5, -1, 0, string.Empty, string.Empty);
        productos["RENOMBRAR_ESTADIO"] = new Producto("RENOMBRAR_ESTADIO", "PMA_RENOMBRAR_ESTADIO", "PMA_RENOMBRAR_ESTADIO_DESCRIPCION", 5, -1, 0, string.Empty, string.Empty);
        productos["RENOVACION"] = new Producto("RENOVACION", "RENOVACION", "PMA_RENOVACION", 10, -1, 0, string.Empty, string.Empty);
        productos["RESET_POWERUPS"] = new Producto("RESET_POWERUPS", "RESET_POWERUPS", "PMA_RESET_POWERUPS_DESCRIPCION", 20, -1, 0, string.Empty, string.Empty);
        productos["RESULTADO_SMS"] = new Producto("RESULTADO_SMS", "PMA_RESULTADO_SMS", "PMA_RESULTADO_SMS_DESCRIPCION", 30, -1, 0, string.Empty, string.Empty);
        productos["SUBIR_CLAUSULA"] = new Producto("SUBIR_CLAUSULA", "PMA_SUBIR_CLAUSULA", "PMA_SUBIR_CLAUSULA_DESCRIPCION", 50, -1, 0, string.Empty, string.Empty);
        productos["TIENDA_EN_SERIE"] = new Producto("TIENDA_EN_SERIE", "PMA_TIENDA_EN_SERIE", "PMA_TIENDA_EN_SERIE_DESCRIPCION", 75, 31, 0, string.Empty, string.Empty);
        productos["TIENDA_PRODUCTO_3"] = new Producto("TIENDA_PRODUCTO_3", "PMA_TIENDA_PRODUCTO_3", "PMA_TIENDA_PRODUCTO_3_DESCRIPCION", 100, -1, 0, string.Empty, string.Empty);
        productos["TIENDA_PRODUCTO_4"] = new Producto("TIENDA_PRODUCTO_4", "PMA_TIENDA_PRODUCTO_4", "PMA_TIENDA_PRODUCTO_4_DESCRIPCION", 100, -1, 0, string.Empty, string.Empty);
        productos["TIENDA_PRODUCTO_5"] = new Producto("TIENDA_PRODUCTO_5", "PMA_TIENDA_PRODUCTO_5", "PMA_TIENDA_PRODUCTO_5_DESCRIPCION", 100, -1, 0, string.Empty, string.Empty);
        productos["VARIAS_ALINEACIONES"] = new Producto("VARIAS_ALINEACIONES", "PMA_VARIAS_ALINEACIONES", "PMA_VARIAS_ALINEACIONES_DESCRIPCION", 15, -1, 0, string.Empty, string.Empty);
        productos["ENERGIA"] = new Producto("ENERGIA", "PMA_ENERGIA", "PMA_ENERGIA_DESCRIPCION", 150, -1, 0, string.Empty, string.Empty);
        productos["DAILY_CAMBIA_RIVAL"] = new Producto("DAILY_CAMBIA_RIVAL", "PMA_DAILY_CAMBIA_RIVAL", "PMA_DAILY_CAMBIA_RIVAL_DESCRIPCION", 10, -1, 0, string.Empty, string.Empty);
    }

    void Update() {
    }

    /// <summary>
    /// Opens the store menu. gastaOrosCallback calls it when the server answers with error 2.
    /// </summary>
    public void Show() {
        App.screen.showGUI((int)GUIStore.ID_SCREEN.MENU);
    }

    /// <summary>
    /// Grants with type "app" and hides the loading screen at once, without waiting for the reply.
    /// giveGoldenBack hides it again when the reply arrives.
    /// </summary>
    public void awardOros(int quant) {
        Slog.Log("user awarded with " + quant + " gb");
        sendGiveGoldenToUser("app", quant);
        App.screen.hideLoading();
    }

    /// <summary>
    /// Unlike the overload above, this one leaves the loading screen alone until giveGoldenBack
    /// runs.
    /// </summary>
    public void awardOros(int quant, string tipo) {
        Slog.Log("user awarded with " + quant + " gb");
        sendGiveGoldenToUser(tipo, quant);
    }

    /// <summary>
    /// Forwards the day count as the d parameter and the ball count as c in the signed pack
    /// request.
    /// </summary>
    public void awardPackManager(int totalDays, int extraBalls) {
        Slog.Log("user won pack manager for "+totalDays+" days");
        sendGivePackToUser(totalDays, extraBalls);
    }

    /// <summary>
    /// Does nothing for an unknown action, and then the callback is never called. Otherwise it
    /// prices the product, shows the confirmation popup, and stores everything gastaOrosAccepted
    /// needs.
    /// </summary>
    public void gastaOros(string _accion, string _urlCall, int _id_objeto, string _tipo_extra, int _tiempo_extra, UserConnection.GeneralCallback callback) {
        Slog.Log(_accion);
        if(productos.ContainsKey(_accion)) {
            Producto prod = productos[_accion];
            int precio = prod.getPrecio();
            if(prod.precio_tiempo > 0) {
                precio = getPrecioBalonesTiempo(prod, _tiempo_extra);
            }
            // The promotion halves the price but never below 1. For example, 25 gives 12, and 1
            // gives 0, which is raised to 1. precio / 2 is integer division, so Floor has nothing
            // left to drop.
            if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 3) {
                precio = (int)Mathf.Max(1, Mathf.Floor(precio / 2));
            }
            // Saved before createPopup switches to POPUPGOLD, so gastaOrosCancelled can return to
            // the screen the purchase started from.
            GUIControllerPopup.nextScreen = App.screen.actualScreen;
            createPopup(prod.nombre, prod.descripcion, precio);
            accion = _accion;
            urlCall = _urlCall;
            if(!string.IsNullOrEmpty(urlCall) && urlCall.IndexOf("uniwebview://") < 0) {
                urlCall = UserConnection.StrikerUrl + urlCall;
            }
            id_objeto = _id_objeto;
            tipo_extra = _tipo_extra;
            tiempo_extra = _tiempo_extra;
            // Assigning, rather than adding, keeps only the latest caller's callback.
            gastaOrosAccionCallback = callback;
            Tracker.trackTienda("Intencion gastar balones", accion, precio);
        }
    }

    public event UserConnection.GeneralCallback gastaOrosAccionCallback;

    /// <summary>
    /// Must follow gastaOros and come before its reply. gastaOrosCallback sets accion to null, and
    /// productos[null] would then throw.
    /// </summary>
    public void gastaOrosAccepted() {
        App.screen.showLoading();
        // Sends accion, id_objeto and tipo_extra from the pending fields. tiempo_extra is not part
        // of the request.
        string url = UserConnection.StrikerUrl + "comprarOros.php?confirm=OK&id=" + accion + "&id_objeto=" + id_objeto + "&te=" + tipo_extra;
        this.getUrl(url, new UserConnection.GeneralCallback(gastaOrosCallback));
        comesFromWeb = false;
        Producto prod = productos[accion];
        // The price is recomputed here only for the tracking event below; it isn't sent to the
        // server.
        int precio = prod.getPrecio();
        if(prod.precio_tiempo > 0) {
            precio = getPrecioBalonesTiempo(prod, tiempo_extra);
        }
        if(InAppsStriker2.promocionActiva != null && InAppsStriker2.promocionActiva.id_banner == 2) {
            precio = (int)Mathf.Max(1, Mathf.Floor(precio / 2));
        }
        Tracker.trackTienda("Gastar balones", accion, precio);
    }

    /// <summary>
    /// Picks the return screen in order: the webview if comesFromWeb is set, otherwise the screen
    /// saved by gastaOros if it is non-negative, otherwise CLUB. The pending fields stay set and
    /// the caller's callback is not fired.
    /// </summary>
    public void gastaOrosCancelled() {
        if(comesFromWeb) {
            App.screen.showGUI((int)GUIStore.ID_SCREEN.WEBVIEW);
        } else if(GUIControllerPopup.nextScreen >= 0) {
            App.screen.showGUI(GUIControllerPopup.nextScreen);
        } else {
            App.screen.showGUI((int)GUIStore.ID_SCREEN.CLUB);
        }
        comesFromWeb = false;
    }

    /// <summary>
    /// Reads the integer error field from the JSON reply. 1 shows the message in a popup, 2 opens
    /// the store menu, and any other value counts as paid. A parse failure only logs and leaves
    /// paid false.
    /// </summary>
    void gastaOrosCallback(string data, bool success) {
        App.screen.hideLoading();
        Hashtable datos = null;
        bool paid = false;
        try {
            Slog.Log(data);
            datos = (Hashtable)MiniJSON.jsonDecode(data);
            int error = (int)SBT.parseShitData(datos["error"], "int");
            if(error == 1) {
                Slog.Log("Error:"+(string)datos["error"]);
                App.main.createInfoPopup("ALERT", (string)datos["error"]);
            } else if(error == 2) {
                Slog.Log("Show buy balones");
                Show();
            } else {
                Slog.Log("buy ok");
                paid = true;
                // In the intro scene the popup is left by switching to CLUB; elsewhere only the
                // popup object is hidden.
                if(Application.loadedLevelName == "intro") {
                    App.screen.showGUI((int)GUIStore.ID_SCREEN.CLUB);
                } else {
                    App.main.guiPopupGold.gameObject.SetActive(false);
                }
                // After a successful purchase, the follow-up URL saved by gastaOros is loaded in
                // the webview behind a loading screen.
                if(urlCall != null && urlCall != string.Empty) {
                    App.screen.showLoading();
                    App.webview.Load(urlCall);
                }
            }
        }
        catch(Exception e) {
            Slog.Log("gastaOrosCallback: Parse error: " + e.StackTrace);
        }
        // Fires on every reply, including errors and parse failures, with paid rather than the
        // HTTP success flag. The pending state is then cleared so the next purchase starts fresh.
        if(gastaOrosAccionCallback != null)
            gastaOrosAccionCallback(data, paid);
        gastaOrosAccionCallback = null;
        accion = null;
        urlCall = null;
        id_objeto = 0;
        tipo_extra = null;
    }

    /// <summary>
    /// Cached values are applied first so prices are available at once. The download then replaces
    /// them if its hash checks out.
    /// </summary>
    public void fetchProductPrices() {
        applyServerStatics();
        App.connection.getUrl(UserConnection.StrikerUrl + "plus/getlista.php", new UserConnection.GeneralCallback(downloadNewProductsList));
    }

    /// <summary>
    /// "[]" is the default when nothing is cached, and it is skipped just like an empty string. A
    /// cached promo of 0 matches no entry in activateSpecialPromo, so the active promotion is left
    /// unchanged.
    /// </summary>
    private void applyServerStatics() {
        string ppmemo = PlayerPrefsEncrypted.GetString("strikermanager2-pp-plus", "[]");
        if(ppmemo != null && ppmemo != string.Empty && ppmemo != "[]") {
            calculateNewProductsList(ppmemo);
        }
        string ptmemo = PlayerPrefsEncrypted.GetString("strikermanager2-pt-plus", "[]");
        if(ptmemo != null && ptmemo != string.Empty && ptmemo != "[]") {
            calculateNewTiersList(ptmemo);
        }
        INTERSTITIAL_WAIT_TIME = PlayerPrefsEncrypted.GetInt("strikermanager2-pit-plus", INTERSTITIAL_WAIT_TIME);
        activateSpecialPromo(PlayerPrefsEncrypted.GetInt("strikermanager2-ppromo-plus", 0));
    }

    /// <summary>
    /// The reply is Base64 of UTF-8 JSON with h, v and t, plus it and promo, which are read without
    /// a key check. A reply of "-1", a failed request or a hash mismatch changes nothing. Decoding
    /// or cast errors are only logged.
    /// </summary>
    private void downloadNewProductsList(string data, bool success) {
        if(success && data != "-1") {
            Hashtable html = null;
            try {
                string result = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(data));
                html = (Hashtable)MiniJSON.jsonDecode(result);
                if(html != null && html.ContainsKey("h") && html.ContainsKey("v") && html.ContainsKey("t")) {
                    string tierstext = (string)SBT.parseShitData(html["t"], "string");
                    string prodstext = (string)SBT.parseShitData(html["v"], "string");
                    int interstitialtime = (int)SBT.parseShitData(html["it"], "int");
                    int promo = (int)SBT.parseShitData(html["promo"], "int");
                    string hash = (string)html["h"];
                    // The hash must equal MD5 of t, then v, then secretKey, concatenated. Only
                    // then are the lists applied and cached. The closing applyServerStatics
                    // re-reads the cached strings and applies the interstitial time and promo.
                    if(hash == UserConnection.Md5Sum(tierstext + prodstext + secretKey)) {
                        calculateNewTiersList(tierstext);
                        calculateNewProductsList(prodstext);
                        PlayerPrefsEncrypted.SetString("strikermanager2-pt-plus", tierstext);
                        PlayerPrefsEncrypted.SetString("strikermanager2-pp-plus", prodstext);
                        PlayerPrefsEncrypted.SetInt("strikermanager2-pit-plus", interstitialtime);
                        PlayerPrefsEncrypted.SetInt("strikermanager2-ppromo-plus", promo);
                        applyServerStatics();
                    }
                }
            } catch(Exception ex) {
                Slog.Log("downloadNewProductsList");
                Slog.Log(ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Expects a JSON array of numbers. Null or empty keeps the current table. tiers is replaced
    /// before the loop, so if one element throws, the entries after it stay 0.
    /// </summary>
    private void calculateNewTiersList(string newList_string) {
        ArrayList newList = null;
        try {
            newList = (ArrayList)MiniJSON.jsonDecode(newList_string);
            if(newList != null && newList.Count > 0) {
                tiers = new int[newList.Count];
                for(int x = 0; x < tiers.Length; x++) {
                    tiers[x] = (int)SBT.parseShitData(newList[x], "int");
                }
            }
        }
        catch(Exception ex) {
            Slog.Log("calculateNewTiersList");
            Slog.Log(ex.StackTrace);
        }
    }

    /// <summary>
    /// Each element is an object with keys id, no, de, pr, du, pt, po and ni, matching the Producto
    /// constructor. A repeated id keeps the last one. productos is replaced before the loop, so if
    /// any entry throws, only the entries before it remain.
    /// </summary>
    private void calculateNewProductsList(string newList_string) {
        ArrayList newList = null;
        try {
            newList = (ArrayList)MiniJSON.jsonDecode(newList_string);
            if(newList != null && newList.Count > 0) {
                productos = new Dictionary<string, Producto>();
                foreach(Hashtable pr in newList) {
                    string id = (string)SBT.parseShitData(pr["id"], "string");
                    string no = (string)SBT.parseShitData(pr["no"], "string");
                    string de = (string)SBT.parseShitData(pr["de"], "string");
                    int price = (int)SBT.parseShitData(pr["pr"], "int");
                    int dur = (int)SBT.parseShitData(pr["du"], "int");
                    int prt = (int)SBT.parseShitData(pr["pt"], "int");
                    string pow = (string)SBT.parseShitData(pr["po"], "string");
                    string nive = (string)SBT.parseShitData(pr["ni"], "string");
                    productos[id] = new Producto(id, no, de, price, dur, prt, pow, nive);
                }
            }
        }
        catch(Exception ex) {
            Slog.Log("calculateNewProductsList");
            Slog.Log(ex.StackTrace);
        }
    }

    /// <summary>
    /// Looks up one of eight fixed promotions by id. An id outside 1 to 8 leaves
    /// InAppsStriker2.promocionActiva unchanged, so this method can set a promotion but never clear
    /// one.
    /// </summary>
    public void activateSpecialPromo(int idPromo) {
        Dictionary<int, ProductoPromocion> dic = new Dictionary<int, ProductoPromocion>();
        dic.Add(1, new ProductoPromocion(1, 14, "com.melrotia.strikermanager2.pack_oferta_1", 1));
        dic.Add(2, new ProductoPromocion(2, 14, "com.melrotia.strikermanager2.pack_7dias_1dia", 2));
        dic.Add(3, new ProductoPromocion(3, 14, string.Empty, 3));
        dic.Add(4, new ProductoPromocion(4, 7, "com.melrotia.strikermanager2.pack_7dias_50", 4));
        dic.Add(5, new ProductoPromocion(5, 7, "com.melrotia.strikermanager2.pack_30dias_50", 5));
        dic.Add(6, new ProductoPromocion(6, 7, "com.melrotia.strikermanager2.pack_3dias_50", 6));
        dic.Add(7, new ProductoPromocion(7, 14, string.Empty, 7));
        dic.Add(8, new ProductoPromocion(8, 7, "com.melrotia.strikermanager2.pack_15dias_50", 8));
        if(dic.ContainsKey(idPromo)) {
            InAppsStriker2.promocionActiva = dic[idPromo];
        }
    }

    /// <summary>
    /// tiempo is in seconds, except for INFILTRAR, where each unit is 1800 seconds. For example,
    /// INFILTRAR with 2 becomes 3600.
    /// </summary>
    public static int getPrecioBalonesTiempo(Producto prod, int tiempo) {
        if(prod.id == "INFILTRAR") {
            tiempo *= 1800;
        }
        // Each segment runs between two points, with x as seconds and y as base price. The
        // branches pick the segment that contains tiempo.
        Vector2 min = Vector2.zero, max = Vector2.zero;
        if(tiempo <= 600) {
            min.x = 0f;
            min.y = 10f;
            max.x = 600f;
            max.y = 20f;
        } else if(tiempo <= 1800) {      // 10 - 30 min
            min.x = 600f;
            min.y = 20f;
            max.x = 1800f;
            max.y = 30f;
        } else if(tiempo <= 3600) {      // 30 - 60 min
            min.x = 1800f;
            min.y = 30f;
            max.x = 3600f;
            max.y = 50f;
        } else if(tiempo <= 10800) {      // 60 - 180 min
            min.x = 3600f;
            min.y = 50f;
            max.x = 10800f;
            max.y = 120f;
        } else if(tiempo <= 86400) {      // 3 - 24 horas
            min.x = 10800f;
            min.y = 120f;
            max.x = 86400f;
            max.y = 300f;
        } else if(tiempo <= 864000) {      // 1 - 10 dias
            min.x = 86400f;
            min.y = 300f;
            max.x = 864000f;
            max.y = 1000f;
        } else if(tiempo <= 2678400) {      // 10 dias - 1 mes
            min.x = 864000f;
            min.y = 1000f;
            max.x = 2678400f;
            max.y = 2750f;
        } else {
            min.x = 2678400f;
            min.y = 2750f;
            max.x = 6.048e6f;
            max.y = 4000f;
        }
        float precio = (float)prod.precio_tiempo;
        // Linear interpolation within the segment. For 1200 s, the 600 to 1800 segment gives 20 +
        // 600 × 10 / 1200 = 25. For INFILTRAR with 2, that is 3600 s, which gives 30 + 1800 × 20 /
        // 1800 = 50.
        float b = (min.y + ((tiempo - min.x) * (max.y - min.y)) / (max.x - min.x));
        // The base price is floored at 10, which covers tiempo 0 and negative values. It is then
        // multiplied by precio_tiempo and truncated to int, so 25 with multiplier 1 gives 25.
        return (int)((Mathf.Max(10, b) * precio));
    }

    /// <summary>
    /// Fills the gold popup, binding the title as a localized literal and the text as given. It
    /// then points the static accept and cancel hooks at this store, replacing whatever another
    /// popup had set.
    /// </summary>
    public void createPopup(string title, string text, int goldBalls) {
        App.sound.playSound("popup_info");
        App.main.guiPopupGold.FindElement("text_title").setFullText(LocaleManager.getLiteral(title));
        App.main.guiPopupGold.FindElement("text").setText(text);
        App.main.guiPopupGold.FindElement("info_ball").setFullText(App.formatNumber(goldBalls));
        Main.acceptCallback = new Main.acceptButton(gastaOrosAccepted);
        Main.cancelCallback = new Main.cancelButton(gastaOrosCancelled);
        App.main.guiPopupGold.gameObject.SetActive(true);
        if(App.screen != null) {
            App.screen.showGUI((int)GUIStore.ID_SCREEN.POPUPGOLD);
        }
    }

    /// <summary>
    /// randCode is an MD5 of type, amount and the current tick count, so it varies per call. For
    /// tipo "app" and amount 10, the signature is the MD5 of "app_10_", then randCode, then "_",
    /// then secretKey.
    /// </summary>
    public void sendGiveGoldenToUser(string tipo, int cantidad) {
        string randCode = UserConnection.Md5Sum(tipo + "_" + cantidad + "_" + App.sbt.getTimeNow().Ticks);
        string signature = UserConnection.Md5Sum(tipo + "_" + cantidad + "_" + randCode + "_" + secretKey);
        string url = "plus/getapp.php?";
        url += "t=" + tipo + "&";
        url += "c=" + cantidad + "&";
        url += "r=" + randCode + "&";
        url += "h=" + signature;
        this.getUrl(UserConnection.StrikerUrl + url, new UserConnection.GeneralCallback(giveGoldenBack));
    }

    /// <summary>
    /// Signed like sendGiveGoldenToUser, with the fixed type "pack_app". The signed string is
    /// "pack_app_", the ball count, "_", randCode, "_" and secretKey.
    /// </summary>
    public void sendGivePackToUser(int duracion, int cantidad) {
        string randCode = UserConnection.Md5Sum("pack_app_" + cantidad + "_" + App.sbt.getTimeNow().Ticks);
        string signature = UserConnection.Md5Sum("pack_app_" + cantidad + "_" + randCode + "_" + secretKey);
        string url = "plus/getapp.php?";
        url += "t=pack_app&";
        url += "c=" + cantidad + "&";
        url += "d=" + duracion + "&";
        url += "r=" + randCode + "&";
        url += "h=" + signature;
        this.getUrl(UserConnection.StrikerUrl + url, new UserConnection.GeneralCallback(giveGoldenBack));
    }

    /// <summary>
    /// Handles replies to both grant requests. It only logs them and hides the loading screen; the
    /// reply content is never checked.
    /// </summary>
    private void giveGoldenBack(string data, bool success) {
        Slog.Log("giveGoldenBack: " + data);
        App.screen.hideLoading();
    }

    /// <summary>
    /// Runs on this MonoBehaviour, so the request stops if its GameObject is deactivated or
    /// destroyed.
    /// </summary>
    public void getUrl(string url, UserConnection.GeneralCallback callback) {
        StartCoroutine(getUrlAsynk(url, callback));
    }

    /// <summary>
    /// A null body makes WWW send a GET. success means no error string. On failure data stays
    /// empty; on success it is the HTML-decoded response. A non-null callback is called in both
    /// cases.
    /// </summary>
    public IEnumerator getUrlAsynk(string url, UserConnection.GeneralCallback callback) {
        WWW www_get = new WWW(url, null, UserConnection.headers);
        yield return www_get;
        string data = string.Empty;
        bool success = (www_get.error == null);
        Slog.Log(success + ": " + url);
        if(!success) {
            Slog.Log(www_get.error);
        } else {
            data = UserConnection.DecodeHtmlChars(www_get.text);
        }
        if(callback != null) {
            callback(data, success);
        }
    }
}
