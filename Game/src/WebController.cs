/*
 * Resolves screen codes to server pages and drives one shared UniWebView stored in App.webview.
 * showScreen waits a frame, creates the view and hooks its events on first use, applies insets
 * measured from the header and menu, shows loading and starts the load. The view's callbacks then
 * decide whether the page is shown or hidden and track visited pages. They also route page
 * messages to game screens, popups, purchases, building creation, language changes and match
 * loading. App.webview and App.webviewinsets are static state shared with the rest of the app.
 */
using UnityEngine;
using System.Collections;
using System;
using Facebook;
using System.Collections.Generic;

public class WebController : MonoBehaviour {

	/// <summary>
	/// These are screen codes understood by getUrl. The values are not contiguous: 21 is absent,
	/// and AMISTOSOS is 24.
	/// </summary>
	public const int SCREEN_LIGA = 1;
	public const int SCREEN_LIGA_PRIVADA = 2;
	public const int SCREEN_RESULTADOS = 3;
	public const int SCREEN_COPA = 4;
	public const int SCREEN_CALENDARIO = 5;
	public const int SCREEN_AMISTOSOS = 24;
	public const int SCREEN_FICHAJES = 6;
	public const int SCREEN_MERCADO = 7;
	public const int SCREEN_CARTERA = 8;
	public const int SCREEN_OJEADOR = 9;
	public const int SCREEN_PLANTILLA = 10;
	public const int SCREEN_ALINEACION = 11;
	public const int SCREEN_JUVENILES = 12;
	public const int SCREEN_ENTRENO = 13;
	public const int SCREEN_ENTRENO_JUVES = 14;
	public const int SCREEN_EMPLEADOS = 15;
	public const int SCREEN_TIENDA = 16;
	public const int SCREEN_CATERING = 17;
	public const int SCREEN_CAJA = 18;
	public const int SCREEN_ESTADIO = 19;
	public const int SCREEN_ESCUELAS = 20;
	public const int SCREEN_NOTICIAS = 22;
	public const int SCREEN_FORO = 23;
	public const int SCREEN_EQUIP = 25;
	public const int SCREEN_USUARI = 26;
	public const int SCREEN_MENSAJES = 27;
	public const int SCREEN_RANKING = 28;
	public const int SCREEN_CAR = 29;
	public const int SCREEN_HOSPITAL = 30;
	public const int SCREEN_VALLAS = 31;
	public const int SCREEN_ACCESORIOS = 32;
	public const int SCREEN_TACTICA = 33;


	private static Dictionary<string, int> ct;
	/// <summary>
	/// Computes insets at startup. showScreenCoroutine recomputes them before every load, so later
	/// header or menu size changes are picked up.
	/// </summary>
	void Start () {
		setWebViewInserts();
	}

	/// <summary>
	/// Returns the server base plus the page path for a known code. Any other code, including 0,
	/// yields an empty string, which makes showScreen(int) do nothing. The error message handler
	/// maps its next argument through here too.
	/// </summary>
	public string getUrl(int type) {

		string url = string.Empty;

		switch(type) {
			case SCREEN_LIGA:
				url = UserConnection.StrikerUrl+"liga.php";
				break;
			case SCREEN_LIGA_PRIVADA:
				url = UserConnection.StrikerUrl+"liga_privada.php";
				break;
			case SCREEN_RESULTADOS:
				url = UserConnection.StrikerUrl+"resultados.php";
				break;
			case SCREEN_COPA:
				url = UserConnection.StrikerUrl+"copa.php";
				break;
			case SCREEN_CALENDARIO:
				url = UserConnection.StrikerUrl+"proximos_partidos.php";
				break;
			case SCREEN_AMISTOSOS:
				url = UserConnection.StrikerUrl+"partidosamistosos.php";
				break;
			case SCREEN_FICHAJES:
				url = UserConnection.StrikerUrl+"ver_subasta.php?accion=ventas";
				break;
			case SCREEN_MERCADO:
				url = UserConnection.StrikerUrl+"mercado.php";
				break;
			case SCREEN_CARTERA:
				url = UserConnection.StrikerUrl+"cartera.php";
				break;
			case SCREEN_OJEADOR:
				url = UserConnection.StrikerUrl+"ojeador.php";
				break;
			case SCREEN_PLANTILLA:
				url = UserConnection.StrikerUrl+"plantilla.php";
				break;
			case SCREEN_ALINEACION:
				url = UserConnection.StrikerUrl+"alineacion.php";
				break;
			case SCREEN_JUVENILES:
				url = UserConnection.StrikerUrl+"plantilla.php?juveniles=1";
				break;
			case SCREEN_ENTRENO:
				url = UserConnection.StrikerUrl+"entrenamiento.php";
				break;
			case SCREEN_ENTRENO_JUVES:
				url = UserConnection.StrikerUrl+"entrenamiento.php?juvenil=1";
				break;
			case SCREEN_EMPLEADOS:
				url = UserConnection.StrikerUrl+"empleados.php";
				break;
			case SCREEN_TIENDA:
				url = UserConnection.StrikerUrl+"tienda.php";
				break;
			case SCREEN_CATERING:
				url = UserConnection.StrikerUrl+"catering.php";
				break;
			case SCREEN_CAJA:
				url = UserConnection.StrikerUrl+"caja.php";
				break;
			case SCREEN_ESTADIO:
				url = UserConnection.StrikerUrl+"estadio.php";
				break;
			case SCREEN_ESCUELAS:
				url = UserConnection.StrikerUrl+"escuelas.php";
				break;
			case SCREEN_NOTICIAS:
				url = UserConnection.StrikerUrl+"noticias_periodico.php";
				break;
			case SCREEN_FORO:
				url = UserConnection.StrikerUrl+"foros/index.php";
				break;
			case SCREEN_EQUIP:
				url = UserConnection.StrikerUrl+"equipo.php";
				break;
			case SCREEN_USUARI:
				url = UserConnection.StrikerUrl+"usuario.php";
				break;
			case SCREEN_MENSAJES:
				url = UserConnection.StrikerUrl+"mensajes_ver.php";
				break;
			case SCREEN_RANKING:
				url = UserConnection.StrikerUrl+"rankings.php";
				break;
			case SCREEN_CAR:
				url = UserConnection.StrikerUrl+"car.php";
				break;
			case SCREEN_HOSPITAL:
				url = UserConnection.StrikerUrl+"hospital.php";
				break;
			case SCREEN_VALLAS:
				url = UserConnection.StrikerUrl+"estadio_vallas.php";
				break;
			case SCREEN_ACCESORIOS:
				url = UserConnection.StrikerUrl+"estadio_accesorios.php";
				break;
			case SCREEN_TACTICA:
				url = UserConnection.StrikerUrl+"tactica2.php";
				break;
		}

		return url;

	}
	

	public void showScreen(int type) {


		string url = getUrl(type);

		if(!string.IsNullOrEmpty(url)) {
			showScreen(url);
		}
	}
	
	/// <summary>
	/// The top inset is the header background's height and the bottom inset is the menu border's
	/// height, both truncated to whole pixels. They are stored in App.webviewinsets for later
	/// creation and applied at once to a view that already exists.
	/// </summary>
	public void setWebViewInserts() {
		int topOffset =(int) App.main.guiHeader.FindElement("bg").getRect().height;
		int bottomOffset =(int) App.main.guiMenu.FindElement("bg_border_menu").getRect().height;
		
		Slog.Log("Final top "+topOffset.ToString("F4"));
		Slog.Log("Final bottom "+bottomOffset.ToString("F4"));
		App.webviewinsets = new UniWebViewEdgeInsets(topOffset, 0, bottomOffset, 0);
		
		if(App.webview != null) App.webview.insets = App.webviewinsets;
	}

	public void showScreen(string url)
	{
		StartCoroutine(showScreenCoroutine(url));
	}
	
	public IEnumerator showScreenCoroutine(string url)
	{
		// Defers the rest of the work by one frame.
		yield return false;
		
		// A load requested within 0.5 seconds of the store's close button press is dropped, and
		// open popups are closed instead.
		if (Time.realtimeSinceStartup - App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime > 0.5f) {

			setWebViewInserts();

			// The view is created once and then reused, so the four handlers are subscribed only
			// once.
			if(App.webview == null)
			{
				App.webview = App.webviewObj.AddComponent<UniWebView>();
				
				App.webview.OnReceivedMessage += OnWebViewReceivedMessage;
				App.webview.OnLoadComplete += OnWebViewLoadComplete;
				App.webview.OnLoadBegin += OnWebViewLoadStart;
				App.webview.OnWebViewShouldClose += OnWebViewShouldClose;
				App.webview.autoShowWhenLoadComplete = false;
			}
			
			App.webview.insets = App.webviewinsets;
			
			App.screen.showLoading();
			// Auto-show stays off, so visibility is decided in OnWebViewLoadComplete.
			App.webview.autoShowWhenLoadComplete = false;
			
			// Prepends the plain HTTP scheme when the text does not already contain it anywhere.
			if(url.Contains("http://") == false)
			{
				url = "http://"+url;
			}
			
			App.webview.Load(url);
			
			Invoke("showWebPositionedAds", 0.5f);
			
		}
		else {
			App.screen.closePopups();
		}
	}

	private void showWebPositionedAds() {

	}
	
	/// <summary>
	/// Dispatches a page message by its path and disables clicks on the game view first. Required
	/// arguments are read by direct indexing, so a missing key throws KeyNotFoundException, and
	/// int.Parse throws on non-numeric text.
	/// </summary>
	public void OnWebViewReceivedMessage(UniWebView webView,UniWebViewMessage message)
	{
		App.myCamera.setReadyClick(false);
		if (string.Equals(message.path, "estadio")) {
			webView.autoShowWhenLoadComplete = false;
			App.screen.showGUI(ScreenManager.guiRemodelar);
			webView.Hide();
		} else if(string.Equals(message.path, "editarEquipo")) {
			App.sound.playSound("click");
			App.screen.showGUI(ScreenManager.guiEquipo);
		} else if(string.Equals(message.path, "cambiarFoto")) {
			App.sound.playSound("click");
			App.main.guiHeader.GetComponent<GUIControllerHeader>().startChangeUserImage();
		} else if (string.Equals(message.path, "inicio")) {

            // The optional edificio argument names a building to create; an unrecognised name
            // creates nothing. Loading is hidden either way.
            webView.autoShowWhenLoadComplete = false;
            if(message.args.ContainsKey("edificio")) {
                switch(message.args["edificio"]) {
                    case "tenda": App.main.createEdificio(App.tenda);break;
                    case "restaurant": App.main.createEdificio(App.restaurant);break;
                    case "hospital": App.main.createEdificio(App.hospital);break;
                    case "entreno": App.main.createEdificio(App.entreno);break;
                    case "masia": App.main.createEdificio(App.masia);break;
                    case "gym": App.main.createEdificio(App.gimnas);break;
                    case "oficina": App.main.createEdificio(App.oficina);break;
                    case "estadi": App.main.createEdificio(App.estadi);break;
                    case "estacio": App.main.createEdificio(App.estacio);break;
                    case "parking": App.main.createEdificio(App.parking);break;
                }
                App.myCamera.setReadyClick(false);
            }

			App.screen.hideLoading();
			
		} else if (string.Equals(message.path, "index")) {
			webView.Hide();
			
			// Hides the view and reports a lost connection.
			App.showNoConnectionError();
		} else if (string.Equals(message.path, "tiendaOros")) {
			int ti = int.Parse(message.args["tipo"]);
			
			webView.Hide();
			
			App.screen.showGUI(ScreenManager.guiStore);
			
		} else if (string.Equals(message.path, "comprarOros")) {
			// id and a pass through as strings and id_objeto is parsed. tiempo_e defaults to 0
			// when absent. comesFromWeb is set before gastaOros runs.
			string ti = message.args["id"];
			int ti_obj =  int.Parse(message.args["id_objeto"]);
			string at = message.args["a"];
			int tiempo_e = 0;
			
			if (message.args.ContainsKey("tiempo_e")) {
				tiempo_e = int.Parse(message.args["tiempo_e"]);
			}
			
			webView.Hide();
			
			App.store.comesFromWeb = true;
			App.store.gastaOros(ti,at,ti_obj,string.Empty,tiempo_e,null);
			
		} else if (string.Equals(message.path, "moneyPopup")) {
			string ti = message.args["ti"];
			string te = message.args["te"];
			// Only x is decoded from HTML entities; the other fields are passed as they arrive.
			string x = UserConnection.DecodeHtmlChars(message.args["x"]);
			string w1 = message.args["w1"];
			string w2 = message.args["w2"];
			
			webView.Hide();
			
			App.main.createMoneyPopup(ti, te, x, w1, w2);
		} else if (string.Equals(message.path, "generalPopup")) {
			string ti = message.args["ti"];
			string te = message.args["te"];
			string w1 = message.args["w1"];
			string w2 = message.args["w2"];
			
			webView.Hide();
			
			App.main.createGeneralPopup(ti,te,w1,w2);
		} else if (string.Equals(message.path, "asociarPopup")) {
			webView.Hide();

			App.screen.showGUI(ScreenManager.guiPopupAsociarFG);
		} else if (string.Equals(message.path, "cambio")) {
			string ti = message.args["ti"];
			string val = message.args["val"];
			
			// Only an idioma change acts: the value is lower-cased, the locale is switched and the
			// intro scene reloads. Any other ti is ignored.
			if(ti == "idioma") {
				val = val.ToLower();
				
				LocaleManager.changeCurrentLocale(val);
				
				Application.LoadLevel("intro");
			}
			
		} else if (string.Equals(message.path, "partido")) {
			string id = message.args["id"];
			webView.Hide();
			
			// The match id must be parsed into App.idPartidoToShow before loadPartido runs.
			App.idPartidoToShow = int.Parse(id);
			App.screen.showLoading();
			App.main.loadPartido();
		} else if (string.Equals(message.path, "error")) {
			// next defaults to 0, which getUrl maps to an empty string. So Main.callbackWeb_no
			// stays empty unless a known screen code is sent.
			int next = 0;
			
			
			if (message.args.ContainsKey("next")) {
				next = int.Parse(message.args["next"]);
			}
			
			Slog.Log("next:"+next);
			
			Main.callbackWeb_no = this.getUrl(next);
			
			App.screen.showPopup("ALERT",message.args["msg"],0);
			
			webView.Hide();
			
			Slog.Log("webview error handler");
			Slog.Log(message.args["msg"]);
		} else if (string.Equals(message.path,"mantenimiento")) {
			webView.Hide();
			
			App.screen.showGUI(ScreenManager.guiMantenimiento);
			Slog.Log("Mantenimientooo!");
		} else {
			Slog.Log("mensaje web-unity no controlado:");
			Slog.Log(message.rawMessage);
		}
		
		
	}
	
	/// <summary>
	/// Clears the cache before every load on a local connection. Hides the view when the session
	/// login or error page starts loading.
	/// </summary>
	public void OnWebViewLoadStart(UniWebView webView, string errorMessage) {
		if (App.connection.isLocal) {
			webView.CleanCache();
		}
		
		
		if (webView.currentUrl.Contains("sessionLogin.php")|| webView.currentUrl.Contains("error.php")) {
			webView.Hide();
		}
	}
	
	public void OnWebViewLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		
		if(!success) {
			Slog.Log("WEBVIEW: NETWORK_ERROR");
			
			Slog.Log("currentUrl: "+webView.currentUrl);
			
			Slog.Log("errorMessage: "+errorMessage);
			// An interrupted frame load is only logged; every other failure shows a network error
			// popup.
			if (errorMessage != "Frame load interrupted" ) {
				App.main.createInfoPopup("ALERT","NETWORK_ERROR");
			}
		}
		else if(webView.currentUrl.Contains("uniwebview://")) {
			webView.Hide();
		}
		else if (webView.currentUrl.Contains("data:text/html,chromewebdata")) {
				App.screen.showGUI(ScreenManager.home);
		}
		else if (webView.currentUrl.Contains("sessionLogin.php")==false && webView.currentUrl.Contains("inicio2.php")==false && webView.currentUrl.Contains("error.php")==false)
		{
			
			if (string.IsNullOrEmpty(errorMessage)) {

				
				App.screen.showGUI(ScreenManager.webview);


				if(webView.currentUrl.Contains(".php")) {
					// Splits at the first ".php". The base URL plus "plantilla.php?juveniles=1"
					// gives address "plantilla" once the base is removed, and param
					// ".php?juveniles=1".
					string address = webView.currentUrl.Substring(0,webView.currentUrl.IndexOf(".php"));
					string param = webView.currentUrl.Substring(webView.currentUrl.IndexOf(".php"));

					address = address.Replace(UserConnection.StrikerUrl,string.Empty);

					Tracker.trackEvent("WebView", address,param,1);
				}
				
				// Re-enables clicks on the game view for the shown page.
				App.myCamera.setReadyClick(true);
			} else {
				Slog.Log("webView ERROR: "+errorMessage);
				App.screen.showGUI(ScreenManager.home);
			}
		}
		else
		{
			webView.Hide();
		}
		Slog.Log("OnWebViewLoadComplete: "+webView.currentUrl);
	}
	
	/// <summary>
	/// Returns the player to home, re-enables clicks, and returns true so the view is allowed to
	/// close.
	/// </summary>
	public bool OnWebViewShouldClose(UniWebView webView)
	{
		App.screen.showGUI(ScreenManager.home);
		App.myCamera.setReadyClick(true);
		return true;
	}
	
	void OnApplicationQuit () {

	}

	void OnApplicationPause(bool pauseStatus) {
		// When the app pauses, hides any existing view and re-enables game clicks.
		if (pauseStatus) {
			if(App.webview != null) App.webview.Hide();
			
			App.myCamera.setReadyClick(true);
		}
	}
}
