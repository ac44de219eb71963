using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The game's HTTP and session layer, on MenuObject/Connection. Pages it calls that the rest of the
/// code does not name: POST login.php with id+ses (stored credentials) or tipo+uid (a Facebook "fb",
/// Google "gg" or guest "mobile" id) answers {error:0, id:"s", ses:"s"} and the session cookie,
/// {error:2} for a social id with no account yet, or {error:1, msg:"s"}; POST registro.php with
/// tipo, uid and alias answers like login.php; GET sesion.php answers the session JSON
/// {"valores":{...}} for SBT.loadAllFromText; GET actualizaciones.php?ultimo=&lt;id&gt; answers a JSON
/// array of pushed records {id, channel, time, tag, text:{t:"update"|"chat", k, v}} newer than id;
/// GET foto_usuario.php?id=&lt;id_usuario&gt; is the default avatar. A page answering 401 means the
/// session is not valid.
/// </summary>
public class UserConnection : MonoBehaviour {

	public delegate void GeneralCallback(string data, bool success);
	public delegate void ImageFetchCallback(Texture2D tex, bool success);

	public static string StrikerUrl = urlServidor();
	public static Dictionary<string, string> headers = new Dictionary<string, string>();

	const float SEGUNDOS_SONDEO = 5f;

	public bool logged;
	public bool isLoginNow;
	public bool isLocal;
	public bool finLoginSocial;

	public string userAlias = string.Empty;
	public string userFacebook = string.Empty;
	public string userFacebookAlias = string.Empty;
	public string userGoogle = string.Empty;
	public string userGoogleAlias = string.Empty;
	public string userMobile = string.Empty;
	public string userMobileAlias = string.Empty;

	private List<ConnectionRow> cola = new List<ConnectionRow>();
	private bool procesandoCola;
	// Each (re)connection gets a new number, so the routines of an older one stop.
	private int generacion;
	private long ultimoMensaje;

	static string urlServidor() {
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url)) {
			url = "http://127.0.0.1:8080/";
		}
		if (!url.EndsWith("/")) {
			url += "/";
		}
		return url;
	}

	/// <summary>
	/// The identities are read here, before any Start, because GUIControllerLogin.CustomStart
	/// reads them.
	/// </summary>
	void Awake() {
		userAlias = PlayerPrefsEncrypted.GetString("userAlias", string.Empty);
		userFacebook = PlayerPrefsEncrypted.GetString("userFacebook", string.Empty);
		userFacebookAlias = PlayerPrefsEncrypted.GetString("userFacebookAlias", string.Empty);
		userGoogle = PlayerPrefsEncrypted.GetString("userGoogle", string.Empty);
		userGoogleAlias = PlayerPrefsEncrypted.GetString("userGoogleAlias", string.Empty);
		userMobile = PlayerPrefsEncrypted.GetString("userMobile", string.Empty);
		userMobileAlias = PlayerPrefsEncrypted.GetString("userMobileAlias", string.Empty);
	}

	/// <summary>
	/// Waits one frame so that every other Start (ScreenManager's loading controller among them)
	/// has run, then shows the loading screen and connects.
	/// </summary>
	IEnumerator Start() {
		yield return null;
		App.screen.showLoading();
		startConnectionRoutines();
	}

	// ---------------------------------------------------------------- login

	/// <summary>
	/// Full (re)connect: with stored credentials it logs in and loads the session; with none it
	/// asks the server about a known social or guest id, or shows the login screen.
	/// </summary>
	public void startConnectionRoutines() {
		generacion++;
		logged = false;
		isLoginNow = false;
		finLoginSocial = false;
		string id = PlayerPrefsEncrypted.GetString("userId", string.Empty);
		string ses = PlayerPrefsEncrypted.GetString("userSession", string.Empty);
		if (id != string.Empty && ses != string.Empty) {
			WWWForm form = new WWWForm();
			form.AddField("id", id);
			form.AddField("ses", ses);
			StartCoroutine(entrar("login.php", form, generacion));
		} else if (userFacebook != string.Empty || userGoogle != string.Empty || userMobile != string.Empty) {
			socialNextStep();
		} else {
			App.exitTologinScreen(string.Empty);
		}
	}

	/// <summary>
	/// Asks the server whether the linked id (Facebook, else Google, else guest) has an account:
	/// if so it logs in, if not it asks for an alias and allows the registration. With a live
	/// session it does nothing: a sign-in from the link popup goes through asociarMobile.php.
	/// </summary>
	public void socialNextStep() {
		if (logged) return;
		StartCoroutine(pasoSocial(++generacion));
	}

	IEnumerator pasoSocial(int gen) {
		// GUIControllerLogin.CustomUpdate sets userGoogle right after this call, so the ids are read
		// one frame later.
		yield return null;
		if (string.IsNullOrEmpty(userFacebook) && !string.IsNullOrEmpty(FB.UserId)) {
			userFacebook = FB.UserId;
		}
		if (!string.IsNullOrEmpty(userFacebook)) {
			PlayerPrefsEncrypted.SetString("userFacebook", userFacebook);
		}
		WWWForm form = new WWWForm();
		if (!string.IsNullOrEmpty(userFacebook)) {
			form.AddField("tipo", "fb");
			form.AddField("uid", userFacebook);
		} else if (!string.IsNullOrEmpty(userGoogle)) {
			form.AddField("tipo", "gg");
			form.AddField("uid", userGoogle);
		} else if (!string.IsNullOrEmpty(userMobile)) {
			form.AddField("tipo", "mobile");
			form.AddField("uid", userMobile);
		} else {
			App.exitTologinScreen(string.Empty);
			yield break;
		}
		App.screen.showLoading();
		yield return StartCoroutine(entrar("login.php", form, gen));
	}

	public void sendRegisterFacebook(string alias) {
		registrar("fb", userFacebook, alias);
	}

	public void sendRegisterGoogle(string alias) {
		registrar("gg", userGoogle, alias);
	}

	public void sendRegisterMobile(string alias) {
		registrar("mobile", userMobile, alias);
	}

	void registrar(string tipo, string uid, string alias) {
		WWWForm form = new WWWForm();
		form.AddField("tipo", tipo);
		form.AddField("uid", uid);
		form.AddField("alias", alias);
		App.screen.showLoading();
		StartCoroutine(entrar("registro.php", form, ++generacion));
	}

	/// <summary>
	/// Posts to login.php or registro.php. On success the ids are stored, the cookie kept, and the
	/// session loaded. A refused registration shows its message on the alias screen; a refused
	/// login clears the credentials and goes back to the login screen.
	/// </summary>
	IEnumerator entrar(string pagina, WWWForm form, int gen) {
		isLoginNow = true;
		WWW www = new WWW(StrikerUrl + pagina, form.data, cabeceras(form));
		yield return www;
		if (gen != generacion) yield break;
		if (www.error != null) {
			Slog.Log(pagina + ": " + www.error);
			App.showNoConnectionError();
			yield break;
		}
		Hashtable res = MiniJSON.jsonDecode(www.text) as Hashtable;
		if (res == null) {
			Slog.Log(pagina + ": Parse error");
			isLoginNow = false;
			App.dealWithException("parse");
			yield break;
		}
		int error = (int)SBT.parseShitData(res["error"], "int");
		if (error == 2) {
			// A social or guest id with no account yet: ask for the alias to register with.
			isLoginNow = false;
			finLoginSocial = true;
			App.screen.startAliasRequest(aliasSocial());
			yield break;
		}
		if (error != 0) {
			isLoginNow = false;
			string msg = (string)SBT.parseShitData(res["msg"], "string");
			if (msg == null) msg = string.Empty;
			if (pagina == "registro.php") {
				App.screen.hideLoading();
				App.main.guiLogin.gameObject.GetComponent<GUIControllerLogin>().showError(msg);
			} else {
				App.exitTologinScreen(msg);
			}
			yield break;
		}
		if (res.ContainsKey("id") && res.ContainsKey("ses")) {
			PlayerPrefsEncrypted.SetString("userId", (string)SBT.parseShitData(res["id"], "string"));
			PlayerPrefsEncrypted.SetString("userSession", (string)SBT.parseShitData(res["ses"], "string"));
		}
		guardarCookie(www);
		yield return StartCoroutine(cargarSesion(gen));
	}

	string aliasSocial() {
		if (!string.IsNullOrEmpty(userFacebook)) return userFacebookAlias;
		if (!string.IsNullOrEmpty(userGoogle)) return userGoogleAlias;
		return userMobileAlias;
	}

	/// <summary>
	/// Loads the session into SBT. When SBT refuses it, the reason picks the screen: its own
	/// error popup, the store for a newer version, maintenance, the block screen (shown by SBT),
	/// or the parse-error path.
	/// </summary>
	IEnumerator cargarSesion(int gen) {
		WWW www = new WWW(StrikerUrl + "sesion.php", null, headers);
		yield return www;
		if (gen != generacion) yield break;
		if (www.error != null) {
			Slog.Log("sesion.php: " + www.error);
			App.showNoConnectionError();
			yield break;
		}
		string datos = www.text;
		if (!App.sbt.loadAllFromText(datos)) {
			isLoginNow = false;
			Hashtable res = MiniJSON.jsonDecode(datos) as Hashtable;
			Hashtable valores = res != null ? res["valores"] as Hashtable : null;
			if (valores != null && valores.ContainsKey("error")) {
				App.screen.hideLoading();
			} else if (App.sbt.version_web > mobileIntegration.getVersionCode()) {
				App.screen.hideLoading();
				App.redirectToPlayStore();
			} else if (App.sbt.mantenimiento > 0) {
				App.ponerAppenMantenimiento();
			} else if (App.sbt.userWithNoTeam) {
				App.screen.hideLoading();
			} else {
				App.dealWithException("parse");
			}
			yield break;
		}
		logged = true;
		isLoginNow = false;
		App.sbt.setPartidos();
		App.store.fetchProductPrices();
		App.CheckIfUserNeedsToReview();
		// The server's picture is the default avatar; one the user chose is already cached.
		if (PlayerPrefsEncrypted.GetString("strikermanager2-last_user_image_cache", string.Empty) == string.Empty) {
			fetchimage(StrikerUrl + "foto_usuario.php?id=" + App.sbt.id_usuario, new ImageFetchCallback(App.SetUserImage));
		}
		ultimoMensaje = 0;
		StartCoroutine(sondeo(gen));
	}

	/// <summary>
	/// Asks for pushed records every few seconds: updates go to SBT.updateResource, chat messages
	/// to Chat.receiveUpdate. A failed poll ends the session with the connection error.
	/// </summary>
	IEnumerator sondeo(int gen) {
		while (gen == generacion && logged) {
			yield return new WaitForSeconds(SEGUNDOS_SONDEO);
			if (gen != generacion || !logged) yield break;
			WWW www = new WWW(StrikerUrl + "actualizaciones.php?ultimo=" + ultimoMensaje, null, headers);
			yield return www;
			if (gen != generacion || !logged) yield break;
			if (www.error != null) {
				Slog.Log("actualizaciones.php: " + www.error);
				App.showNoConnectionError();
				yield break;
			}
			repartir(www.text);
		}
	}

	void repartir(string texto) {
		ArrayList lista = MiniJSON.jsonDecode(texto) as ArrayList;
		if (lista == null) return;
		foreach (object o in lista) {
			try {
				SBTResult r = new SBTResult((Hashtable)o);
				if ((long)r.id > ultimoMensaje) ultimoMensaje = (long)r.id;
				if (r.type == "chat") {
					App.chat.receiveUpdate((Hashtable)SBT.parseShitData(r.json, "hashtable"));
				} else if (r.type == "update") {
					App.sbt.updateResource(r.key, r.json);
				}
			} catch (Exception e) {
				Slog.Log("actualizaciones: " + e.Message);
			}
		}
	}

	// ---------------------------------------------------------------- requests

	public void getUrl(string url, GeneralCallback cb) {
		encolar(new ConnectionRow(url, cb));
	}

	public void postUrl(string url, WWWForm form, GeneralCallback cb) {
		encolar(new ConnectionRow(url, form, cb));
	}

	public void fetchimage(string url, ImageFetchCallback cb) {
		encolar(new ConnectionRow(url, cb));
	}

	public void fetchimage(string url, BravinexGUI.GUIObject target) {
		encolar(new ConnectionRow(url, target));
	}

	public void fetchimage(string url, BravinexGUI.GUIObjectData target) {
		encolar(new ConnectionRow(url, target));
	}

	/// <summary>
	/// A JSON body sent as it is (POST) or no body (GET), outside the queue and without the
	/// session cookie: these go to outside services.
	/// </summary>
	public void rawJsonUrl(string url, string json, string httpMethod, GeneralCallback cb) {
		StartCoroutine(peticionJson(url, json, httpMethod, cb));
	}

	IEnumerator peticionJson(string url, string json, string httpMethod, GeneralCallback cb) {
		Dictionary<string, string> cab = new Dictionary<string, string>();
		cab["Content-Type"] = "application/json";
		byte[] cuerpo = null;
		if (httpMethod == "POST") {
			cuerpo = Encoding.UTF8.GetBytes(json == null ? string.Empty : json);
		}
		WWW www = new WWW(url, cuerpo, cab);
		yield return www;
		bool success = (www.error == null);
		if (!success) Slog.Log(url + ": " + www.error);
		if (cb != null) {
			cb(success ? www.text : string.Empty, success);
		}
	}

	void encolar(ConnectionRow row) {
		cola.Add(row);
		if (!procesandoCola) {
			StartCoroutine(procesarCola());
		}
	}

	/// <summary>
	/// Runs the queued requests one after the other, in the order they were asked for.
	/// </summary>
	IEnumerator procesarCola() {
		procesandoCola = true;
		while (cola.Count > 0) {
			ConnectionRow row = cola[0];
			cola.RemoveAt(0);
			yield return StartCoroutine(ejecutar(row));
		}
		procesandoCola = false;
	}

	IEnumerator ejecutar(ConnectionRow row) {
		bool esImagen = (row.imgback != null || row.guiobject != null || row.arraydata != null);
		if (esImagen && App.images.has(row.url)) {
			entregarImagen(row, App.images.get(row.url), true);
			yield break;
		}
		WWW www;
		if (row.form != null) {
			www = new WWW(row.url, row.form.data, cabeceras(row.form));
		} else {
			www = new WWW(row.url, null, headers);
		}
		yield return www;
		bool success = (www.error == null);
		if (!success) {
			Slog.Log(www.error + ": " + row.url);
			if (www.error.StartsWith("401") && logged) {
				App.showNoConnectionError();
			}
		}
		if (esImagen) {
			Texture2D tex = null;
			if (success) {
				tex = www.texture;
				App.images.set(row.url, tex);
			}
			entregarImagen(row, tex, success);
		} else if (row.callback != null) {
			row.callback(success ? DecodeHtmlChars(www.text) : string.Empty, success);
		}
	}

	void entregarImagen(ConnectionRow row, Texture2D tex, bool success) {
		if (row.imgback != null) {
			row.imgback(tex, success);
		}
		if (success && row.guiobject != null) {
			row.guiobject.setTexture(tex);
		}
		if (success && row.arraydata != null) {
			row.arraydata.tex = tex;
		}
	}

	Dictionary<string, string> cabeceras(WWWForm form) {
		Dictionary<string, string> cab = new Dictionary<string, string>(headers);
		foreach (KeyValuePair<string, string> h in form.headers) {
			cab[h.Key] = h.Value;
		}
		return cab;
	}

	/// <summary>
	/// Keeps the session cookie the server set, for every later request (and for the raw WWW
	/// calls of Store and the match screens, which pass headers themselves).
	/// </summary>
	void guardarCookie(WWW www) {
		if (www.responseHeaders.ContainsKey("SET-COOKIE")) {
			string cookie = www.responseHeaders["SET-COOKIE"];
			int fin = cookie.IndexOf(";");
			if (fin >= 0) cookie = cookie.Substring(0, fin);
			headers["Cookie"] = cookie;
		}
	}

	// ---------------------------------------------------------------- identities

	public string getAliasFake() {
		return "Manager" + UnityEngine.Random.Range(10000, 100000);
	}

	public string getUniqueMobileID() {
		return Guid.NewGuid().ToString("N");
	}

	/// <summary>
	/// The developer switch of the login screen. Both servers come from the same setting, so only
	/// the flag (the web view then drops its cache on every load) and the label change.
	/// </summary>
	public void changeLocalToRemote(BravinexGUI.GUIObject btn, bool toLocal) {
		isLocal = toLocal;
		if (btn != null) {
			btn.setText(isLocal ? "LOCAL" : "REMOTO");
		}
	}

	// ---------------------------------------------------------------- helpers

	/// <summary>
	/// HTML entities (&amp;amp;, &amp;aacute;, &amp;#233; ...) to characters; null and "" come back as they are.
	/// </summary>
	public static string DecodeHtmlChars(string s) {
		if (string.IsNullOrEmpty(s)) return s;
		return System.Net.WebUtility.HtmlDecode(s);
	}

	/// <summary>
	/// Lowercase hex MD5 of the UTF-8 bytes.
	/// </summary>
	public static string Md5Sum(string s) {
		byte[] hash = MD5.Create().ComputeHash(new UTF8Encoding().GetBytes(s));
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++) {
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
