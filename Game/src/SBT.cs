/*
 * Keeps the signed-in player's session, money, balls, team, buildings, matches, missions and
 * popups in one Unity component, and mirrors them into the header labels. loadAllFromText must run
 * first: it parses the full JSON session, fills the fields, hands building data to the App
 * singletons and binds the header GUI elements that Update and the setters write to.
 * updateResource then applies single-key server updates by dispatching on the key. Money and balls
 * are never written straight to the labels; setters only move a target value, and Update steps the
 * shown value toward it each frame. Every incoming value passes through parseShitData, which
 * coerces loosely typed JSON into the type the caller unboxes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SBT : MonoBehaviour {
	public int version_web;
	public int mantenimiento;
	public string chat_estado;
	/// <summary>
	/// Value currently shown in the header; Update moves it toward dinero_objetivo one step per
	/// frame.
	/// </summary>
	public double dinero;
	public int id_equipo;
	public long id_mensaje_ultimo;
	public long id_usuario;
	public string nombre_equipo;
	public int numero_mensajes_no_leidos;
	/// <summary>
	/// Shown ball count, animated toward oros_objetivo by Update in the same way as dinero.
	/// </summary>
	public int oros;
	public string str_ses;
	public string str_sesion;
	public string usuario_alias;
	public string idioma;
	/// <summary>
	/// Raw server clock from the last full load, in seconds since UnixEpoch.
	/// </summary>
	private double server_time;
	public DateTime time;
	/// <summary>
	/// Local offset from UTC in seconds, read once in Start and used only by getTimeNowWithOffset.
	/// </summary>
	public double utcOffset;
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // the year Unix time started
	/// <summary>
	/// Target money value; setDinero and loadAllFromText write it, and Update animates toward it.
	/// </summary>
	private double dinero_objetivo;
	private int oros_objetivo;
	/// <summary>
	/// Shared by all instances and by the static transformToNow; loadAllFromText replaces it with
	/// server time minus local time on each successful parse of server_time.
	/// </summary>
	private static TimeSpan serverTimeDiff = DateTime.Now.TimeOfDay;
	/// <summary>
	/// Currency formatting defaults; they stay in effect when the divisa block of the session fails
	/// to parse, because that failure does not abort the load.
	/// </summary>
	public string divisa_sufijo = "€";
	public string divisa_sep_miles = ",";
	public string divisa_sep_decimales = ".";
	public string divisa_prefijo = string.Empty;
	
	public EquipoData equipo;
	public Partido ultimo_partido;
	public Partido proximo_partido;
	/// <summary>
	/// Three slots; index 0, 1 and 2 hold the data sent as constructor1, constructor2 and
	/// constructor3.
	/// </summary>
	public Constructor[] constructores;
	public ArrayList misiones;
	/// <summary>
	/// Queue of missions waiting to be shown; setMision pops them one at a time from the front.
	/// </summary>
	public ArrayList pending_misiones = new ArrayList();
	/// <summary>
	/// Queue of social popups, consumed from the front by setSocial.
	/// </summary>
	public ArrayList socials = new ArrayList();
	public Dictionary<string,bool> requisitos;
	/// <summary>
	/// Per-building integer arrays taken from the session's "tb" object.
	/// </summary>
	public Dictionary<string,int[]> tier_buildings;
	
	/// <summary>
	/// Supporter end time; esSimpatizante compares it with the estimated server time.
	/// </summary>
	public DateTime finSimpatizante;
	/// <summary>
	/// Values of 7 or more switch off banner ads and video ads.
	/// </summary>
	public int pm_tipo;
	
	public ArrayList dailyChallenge;
	public int daily_reward_paid;
	
	public Texture2D teamShirt;
	public Texture2D userImage;
	
	/// <summary>
	/// Header labels bound in loadAllFromText; they are null until it runs.
	/// </summary>
	BravinexGUI.GUIObject dinero_gui;
	BravinexGUI.GUIObject oros_gui;
	BravinexGUI.GUIObject equipo_gui;
	BravinexGUI.GUIObject usuario_gui;
	
	/// <summary>
	/// Set only to true, when the session has no usable team id; nothing here resets it.
	/// </summary>
	public bool userWithNoTeam;
	
	void Start(){
		// Offset for the current local time zone at startup, e.g. 7200 for a zone two hours ahead
		// of UTC.
		utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;
	}
	
	void Update(){
		// Compares the integer parts, so fractional differences below 1 never trigger an update.
		// Both values start at 0, so the label references are touched only once a target changes,
		// which requires loadAllFromText to have bound them first.
		int cur = (int)dinero;
		int objetivo = (int)dinero_objetivo;
		
		if(cur != objetivo){
			if(dinero>1000000000){
				dinero_gui.setFullText(objetivo>1000000000 ? "1.000.000.000+" : App.formatMoney(objetivo));
				dinero=objetivo;
			} else {
				// Step size shrinks with the gap, so large changes finish quickly and small ones
				// tick visibly. Example: from 500 to 25,500 the gap is 25,000, so each frame adds
				// 1,000 until the gap drops to 10,000 or less. A gap of exactly 101 falls to
				// single-unit steps.
				if(cur<objetivo){
					int dif = objetivo-cur;
					if(dif>10000000){
						dinero += 1000000;
					} else if(dif>1000000){
						dinero += 100000;
					} else if(dif>100000){
						dinero += 10000;
					} else if(dif>10000){
						dinero += 1000;
					} else if(dif>101){
						dinero += 100;
					} else {
						dinero += 1;
					}
				} else if (cur>objetivo) {
					int dif = cur-objetivo;
					if(dif>10000000){
						dinero -= 1000000;
					} else if(dif>1000000){
						dinero -= 100000;
					} else if(dif>100000){
						dinero -= 10000;
					} else if(dif>10000){
						dinero -= 1000;
					} else if(dif>101){
						dinero -= 100;
					} else {
						dinero -= 1;
					}
				} else {
					dinero = objetivo;
				}
				// Relabels with the stepped value every frame, so the header counts visibly toward
				// the target.
				cur = (int)dinero;
				dinero_gui.setFullText(App.formatMoney(cur));	
			}
		}
		
		int curB = oros;
		int objetivoB = oros_objetivo;
		if(curB != objetivoB){
			// Balls snap above 100,000, and the label shows "100.000+" when the target is also
			// above that.
			if(oros>100000){
				oros_gui.setFullText(objetivoB>100000 ? "100.000+" : App.formatNumber(objetivoB));	
				oros = objetivoB;
			} else {
				// Steps of 500, 250, 10 or 1 by gap size. Example: from 50 to 1,300 the gap is
				// 1,250, so each frame adds 250 until the gap is 1,000 or less.
				if(curB > objetivoB) {
					int dif = curB-objetivoB;
					if(dif>10000){
						oros -= 500;
					} else if(dif>1000){
						oros -= 250;
					} else if(dif>100){
						oros -= 10;
					} else {
						oros -= 1;
					}
				} else if(curB < objetivoB) {
					int dif = objetivoB-curB;
					if(dif>10000){
						oros += 500;
					} else if(dif>1000){
						oros += 250;
					} else if(dif>100){
						oros += 10;
					} else {
						oros += 1;
					}
				} else {
					oros = objetivoB;
				}
				curB = oros;
				oros_gui.setFullText(App.formatNumber(curB));	
			}
		}
	}
	
	/// <summary>
	/// Returns true only when every mandatory section parses. A false result can leave fields
	/// partly updated, because each section assigns as it goes. A missing key yields null from
	/// parseShitData, and unboxing that null into a value type throws, so the surrounding try block
	/// turns a missing mandatory value into a logged failure.
	/// </summary>
	public bool loadAllFromText(string data){
		// The header label references must be bound before the setters below write to them and
		// before Update animates.
		dinero_gui = App.main.guiHeader.FindElement("text_money");
		oros_gui = App.main.guiHeader.FindElement("text_balls");
		usuario_gui = App.main.guiHeaderPest.FindElement("text_user");
		equipo_gui = App.main.guiHeaderPest.FindElement("text_equip");
		
		Hashtable res = null;
		Hashtable ses = null;
		

		try{
			res = (Hashtable)MiniJSON.jsonDecode(data);
			// The payload sits under the "valores" key of the decoded object; if there is no such
			// object, the load fails.
			ses = (Hashtable)res["valores"];
		}catch (Exception e){
			Slog.Log ("loadAllFromText: Parse error: init");
			return false;
		}
		if (ses == null) return false;
		
		
		// A server error short-circuits the load and shows the server's own message in a popup.
		bool error = ses.ContainsKey("error");
		if (error){
			string errorMsg = (string)parseShitData(ses["msg"], "string");
			Slog.Log("SBT ERROR: "+errorMsg);
			App.main.createInfoPopup("ALERT", errorMsg);
			return false;
		}
		
		if(ses.ContainsKey("version")){
			version_web = (int)parseShitData(ses["version"], "int");
			// A server version newer than the installed build fails the load without showing
			// anything here.
			if(version_web > mobileIntegration.getVersionCode()){
				return false;
			}
		}
		
		if(ses.ContainsKey("mantenimiento")){
			mantenimiento = (int)parseShitData(ses["mantenimiento"], "int");
			// Any positive maintenance flag stops the load.
			if(mantenimiento > 0) {
				return false;
			}
		}

		// The team id is cast to string here, so it must arrive as a JSON string. An empty string
		// or "0" counts as no team, and a blocking screen is shown.
		if(!ses.ContainsKey("id_equipo") || (string)ses["id_equipo"]==string.Empty || (string)ses["id_equipo"]=="0") {
			userWithNoTeam = true;

			App.screen.showBlock("NO_HAY_EQUIPOS_DISPONIBLES");
			return false;
		}
		
		
		try{
			Slog.Log("chat_estado:" + ses["chat_estado"]);
			chat_estado 								= (string) parseShitData(ses["chat_estado"], "string");
			Slog.Log("dinero:" + ses["dinero"]);
			// Only the target is set here; the shown value is seeded further down.
			dinero_objetivo 							= (double) parseShitData(ses["dinero"], "double");
			Slog.Log("id_equipo:" + ses["id_equipo"]);
			id_equipo 									= (int) parseShitData(ses["id_equipo"], "int");
			Slog.Log("id_mensaje_ultimo:" + ses["id_mensaje_ultimo"]);
			id_mensaje_ultimo 							= (long) parseShitData(ses["id_mensaje_ultimo"], "long");
			Slog.Log("id_usuario:" + ses["id_usuario"]);
			id_usuario 									= (long) parseShitData(ses["id_usuario"], "long");
			Slog.Log("numero_mensajes_no_leidos:" + ses["numero_mensajes_no_leidos"]);
			numero_mensajes_no_leidos 					= (int) parseShitData(ses["numero_mensajes_no_leidos"], "int"); 
			Slog.Log("oros:" + ses["oros"]);
			oros_objetivo 								= (int) parseShitData(ses["oros"], "int");
			Slog.Log("idioma:" + ses["idioma"]);
			idioma 										= (string) parseShitData(ses["idioma"], "string");
			Slog.Log("str_ses: [hidden]");
			str_ses 									= (string) parseShitData(ses["str_ses"], "string");
			Slog.Log("str_sesion: [hidden]");
			str_sesion 									= (string) parseShitData(ses["str_sesion"], "string");
			
			// Converts the server's epoch seconds to a UTC DateTime and records how far the local
			// clock lags or leads it, for getTimeNow and transformToNow.
			server_time = (double) parseShitData(ses["server_time"], "double");
			time = UnixEpoch.AddSeconds(server_time);
			serverTimeDiff = time - DateTime.Now;
			
			Slog.Log("LOCALES: opening language::"+idioma.ToLower());
			// idioma is null when the key is missing, so ToLower throws and the whole user block
			// fails.
			string s = idioma.ToLower();
			LocaleManager.changeCurrentLocale(s);
			
			Slog.Log("local_time:" + DateTime.Now.ToLongTimeString());
			Slog.Log("server_time:" + time.ToLongTimeString());
			Slog.Log("serverTimeDiff:" + serverTimeDiff.TotalSeconds);
			// When the key is absent, the end time becomes "now", so esSimpatizante, which needs a
			// strictly later time, returns false. A non-positive value leaves the previous end
			// time in place.
			if (ses.ContainsKey("finSimpatizante")) {
				Slog.Log("finSimpatizante:" + ses["finSimpatizante"]);
				double fsreal = (double) parseShitData(ses["finSimpatizante"], "double");
				if (fsreal>0) {
					this.finSimpatizante = UnixEpoch.AddSeconds(fsreal);
					if (ses.ContainsKey("pm_tipo")) {
						Slog.Log("pm_tipo:" + ses["pm_tipo"]);
						pm_tipo = (int) parseShitData(ses["pm_tipo"], "int");
						if (pm_tipo>=7) {
							AdsManager.disableAds();
							AdVideoManager.disableVideos();
						}
					}
				}
			} else {
				finSimpatizante = getTimeNow();
			}

			// Starting one below each target leaves a gap of 1, so the next Update steps by 1 and
			// writes the formatted value into the labels.
			oros = oros_objetivo-1;
			dinero = dinero_objetivo-1;
			setAliasUsuario((string)parseShitData(ses["usuario_alias"], "string"));
			setNombreEquipo((string)parseShitData(ses["nombre_equipo"], "string"));
			updateMensajesNoLeidos(numero_mensajes_no_leidos);
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: user misc data");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}
		
		try{
			// Failure here is only logged, so the default currency symbols and separators survive.
			Hashtable divisaData = (Hashtable) parseShitData(ses["divisa"],"Hashtable");
			divisa_sufijo = UserConnection.DecodeHtmlChars((string) parseShitData(divisaData["suf"],"string"));
			divisa_prefijo = UserConnection.DecodeHtmlChars((string) parseShitData(divisaData["pre"],"string"));
			divisa_sep_miles = (string) parseShitData(divisaData["s_m"],"string");
			divisa_sep_decimales = (string) parseShitData(divisaData["s_d"],"string");
		} catch(Exception e) {
			Slog.Log ("loadAllFromText: Parse error: divisa");
			Slog.Log ( e.Message + " " + e.StackTrace);
		}
		
		

		try{
			// setEquipo reads id_equipo for the shirt URL, so it relies on id_equipo having been
			// set above.
			equipo = new EquipoData((Hashtable) parseShitData(ses["equipo"],"hashtable"));	
			setEquipo();
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: team");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}
		
		try{
			// Each building singleton receives its own sub-object. A missing key passes null to
			// loadData, and what happens then depends on those classes.
			App.city.loadData((Hashtable) parseShitData(ses["cLevels"],"hashtable"));
			App.hospital.loadData((Hashtable) parseShitData(ses["home_hospital"],"hashtable"));
			App.entreno.loadData((Hashtable) parseShitData(ses["home_entreno"],"hashtable"));
			App.masia.loadData((Hashtable) parseShitData(ses["home_masia"],"hashtable"));
			App.gimnas.loadData((Hashtable) parseShitData(ses["home_gym"],"hashtable"));
			App.oficina.loadData((Hashtable) parseShitData(ses["home_oficina"],"hashtable"));
			App.estacio.loadData((Hashtable) parseShitData(ses["home_17_parking"],"hashtable"));
			App.parking.loadData((Hashtable) parseShitData(ses["home_14_parking"],"hashtable"));
			App.restaurant.loadData((Hashtable) parseShitData(ses["home_restaurant"],"hashtable"));
			App.tenda.loadData((Hashtable) parseShitData(ses["home_tenda"],"hashtable"));
			App.estadi.loadData((Hashtable) parseShitData(ses["home_campo"],"hashtable"));
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: city");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}

		try{
			constructores = new Constructor[3];
			constructores[0] = new Constructor ((Hashtable) parseShitData(ses["constructor1"],"hashtable"),1);
			constructores[1] = new Constructor ((Hashtable) parseShitData(ses["constructor2"],"hashtable"),2);
			constructores[2] = new Constructor ((Hashtable) parseShitData(ses["constructor3"],"hashtable"),3);
			loadRequisitosEdificios((Hashtable) parseShitData(ses["requisitos"],"hashtable"));
			Hashtable tierBuildingsData = (Hashtable) parseShitData(ses["tb"],"hashtable");
			tier_buildings = new Dictionary<string, int[]>();
			// Each value must be a JSON array; its elements are narrowed through ObjectToInt into
			// an int array.
			foreach( string key in tierBuildingsData.Keys ){
				object[] values;
				tier_buildings[key]=new int[5];
				values = ((ArrayList) tierBuildingsData [key]).ToArray ();
				tier_buildings[key]=System.Array.ConvertAll<object,int>(values, new Converter<object,int>(ObjectToInt));
			}
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: construcction");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}

		try{
			// Matches are optional; an absent or empty object keeps whatever Partido was already
			// stored.
			if (ses.ContainsKey("proximo_partido")){
				Hashtable proximo_partido_data = (Hashtable) parseShitData(ses["proximo_partido"],"hashtable");
				if (proximo_partido_data!=null && proximo_partido_data.Count>0){
					this.proximo_partido = new Partido(proximo_partido_data,"proximo_partido");
				}
			}
			if (ses.ContainsKey("ultimo_partido")){
				Hashtable ultimo_partido_data = (Hashtable) parseShitData(ses["ultimo_partido"],"hashtable");
				if (ultimo_partido_data!=null && ultimo_partido_data.Count>0){
					this.ultimo_partido = new Partido(ultimo_partido_data, "ultimo_partido");
				}
			}
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: matches");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}

		try{
			// Both mission lists are rebuilt from scratch. A null list leaves them empty, but an
			// element that is not an object throws and fails the load.
			misiones = new ArrayList();
			ArrayList misionesData = (ArrayList) parseShitData(ses["misiones"],"ArrayList");
			if (misionesData!=null){
				foreach(var m in misionesData){
					misiones.Add(new Mision((Hashtable)m));
				}
			}
			pending_misiones = new ArrayList();
			misionesData = (ArrayList) parseShitData(ses["p_missions"],"ArrayList");
			if (misionesData!=null){
				foreach(var m in misionesData){
					pending_misiones.Add(new Mision((Hashtable)m));
				}
			}
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: misiones");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}

		try{
			socials = new ArrayList();
			// Social popups are rebuilt the same way and later consumed one at a time by
			// setSocial.
			ArrayList socialesData = (ArrayList) parseShitData(ses["socials"],"ArrayList");
			if (socialesData!=null){
				foreach(var s in socialesData){
					socials.Add(new SocialPop((Hashtable)s));
				}
			}
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: socials");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}
		
		try{
			// dailyPay is optional. Every entry of dailyChallenge must be an object, because the
			// foreach casts each element to Hashtable.
			if(ses.Contains("dailyPay")) {
				daily_reward_paid = (int) parseShitData(ses["dailyPay"],"int");
			}
			dailyChallenge = new ArrayList();
			ArrayList dailyChallengeData = (ArrayList) parseShitData(ses["dailyChallenge"],"ArrayList");
			if (dailyChallengeData!=null){
				foreach(Hashtable daily_reward in dailyChallengeData){
					dailyChallenge.Add(daily_reward);
				}
			}
		} catch (Exception e) {
			Slog.Log ("loadAllFromText: Parse error: daily rewards");
			Slog.Log ( e.Message + " " + e.StackTrace);
			return false;
		}
		
		((GUIControllerNewHome)App.main.guiNewHome.gui_controller).Init();
		((GUIControllerHeader)App.main.guiHeader.gui_controller).UpdateAlertStadium();
		// Runs only after all data is in place, since the home screen and header controllers just
		// before it read the loaded state.
		App.serverNotifications.configurePushNotifications();
		return true;
	}
	

	/// <summary>
	/// Applies one pushed field. Building keys reload their singleton and refresh every display.
	/// Money and balls only move the Update targets. A language change reloads the intro scene.
	/// Session string keys are not stored; they raise the no-connection error. Unknown keys are
	/// logged and ignored. Failures are not caught here, so they reach the caller.
	/// </summary>
	public void updateResource(string key, object obj){
		Slog.Log("update "+key);
		if (key == "home_hospital"){
			App.hospital.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_entreno"){
			App.entreno.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_masia"){
			App.masia.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_gym") {
			App.gimnas.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_oficina") {
			App.oficina.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_17_parking") {
			App.estacio.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_14_parking") {
			App.parking.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_restaurant") {
			App.restaurant.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_tenda") {
			App.tenda.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "home_campo") {
			App.estadi.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "equipo") {
			equipo = new EquipoData((Hashtable)parseShitData(obj,"Hashtable"));
			setEquipo();
		} else if (key == "nombre_equipo") {
			setNombreEquipo((string)parseShitData(obj,"string"));
		} else if (key == "dinero") {
			// Only the target changes; Update animates the header toward it over the next frames.
			setDinero((double)parseShitData(obj,"double"));
		} else if (key == "oros") {
			Slog.Log("update oros: "+obj.ToString());
			setBalones((int)parseShitData(obj,"int"));
			App.sound.playSound("balones");
		} else if (key == "idioma") {
			string s = ((string)parseShitData(obj,"string")).ToLower();
			LocaleManager.changeCurrentLocale(s);
			// Reloading the intro scene lets every screen rebuild with the new locale.
			Application.LoadLevel("intro");
		} else if (key == "chat_estado") {
			chat_estado = (string)parseShitData(obj,"string");
		} else if (key == "id_equipo") {
			id_equipo = (int)parseShitData(obj,"int");
		} else if (key == "id_mensaje_ultimo") {
			id_mensaje_ultimo = (long)parseShitData(obj,"long");
		} else if (key == "numero_mensajes_no_leidos") {
			updateMensajesNoLeidos((int)parseShitData(obj,"int"));
		} else if (key == "usuario_alias") {
			usuario_alias = (string)parseShitData(obj,"string");
		} else if (key == "constructor1") {
			// Assumes loadAllFromText has created the constructores array.
			constructores[0] = new Constructor((Hashtable)parseShitData(obj,"Hashtable"),1);
		} else if (key == "constructor2") {
			constructores[1] = new Constructor((Hashtable)parseShitData(obj,"Hashtable"),2);
		} else if (key == "constructor3") {
			constructores[2] = new Constructor((Hashtable)parseShitData(obj,"Hashtable"),3);
		} else if (key == "proximo_partido") {
			this.proximo_partido = new Partido((Hashtable)parseShitData(obj,"Hashtable"),"proximo_partido");
			// setPartidos refreshes the header rival and date, and the home controller is
			// re-initialised with the new match.
			setPartidos();
			((GUIControllerNewHome)App.main.guiNewHome.gui_controller).Init();
		} else if (key == "ultimo_partido") {
			this.ultimo_partido = new Partido((Hashtable)parseShitData(obj,"Hashtable"), "ultimo_partido");
			setPartidos();
			((GUIControllerNewHome)App.main.guiNewHome.gui_controller).Init();
		} else if (key == "misiones") {
			misiones = new ArrayList();
			ArrayList as_temp = (ArrayList)parseShitData(obj,"ArrayList");
			// Unlike the full load, a null list here throws rather than leaving the list empty.
			foreach(var m in as_temp){
				misiones.Add(new Mision((Hashtable)m));
			}
			
			((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).vickyNum.text = "!";
			GameObject subirAlerta = ((GUIControllerHomeLayer)App.main.guiHomeLayer.gui_controller).vickyDetail;
			// The alert marker text is always "!", and the detail object is visible only while at
			// least one mission exists.
			int n = this.misiones.Count;
			if (n > 0) {
				subirAlerta.SetActive(true);
			} else {
				subirAlerta.SetActive(false);
			}
		} else if (key == "p_missions") {
			pending_misiones = new ArrayList();
			ArrayList as_temp = (ArrayList)parseShitData(obj,"ArrayList");
			foreach(var m in as_temp){
				pending_misiones.Add(new Mision((Hashtable)m));
			}
		} else if (key == "socials") {
			socials = new ArrayList();
			ArrayList as_temp = (ArrayList)parseShitData(obj,"ArrayList");
			foreach(var m in as_temp){
				socials.Add(new SocialPop((Hashtable)m));
			}
		} else if (key == "cLevels") {
			Slog.Log("update cLevels: "+MiniJsonExtensions.toJson((Hashtable)parseShitData(obj,"Hashtable")));
			App.city.loadData((Hashtable)parseShitData(obj,"Hashtable"));
			App.updateDisplayAll();
		} else if (key == "requisitos") {
			Slog.Log("update requisitos: "+MiniJsonExtensions.toJson((Hashtable)parseShitData(obj, "Hashtable")));
			loadRequisitosEdificios((Hashtable)parseShitData(obj, "Hashtable"));
			App.updateDisplayAll();
		} else if (key == "dailyPay") {
			// The value goes through its string form before parsing, so a number such as 3 becomes
			// "3" and then 3. Text that is not an integer throws a FormatException.
			daily_reward_paid = int.Parse((string)parseShitData(obj,"string"));
		} else if (key == "dailyChallenge") {
			dailyChallenge = new ArrayList();
			ArrayList as_temp = (ArrayList)parseShitData(obj,"ArrayList");
			foreach(Hashtable m in as_temp){
				dailyChallenge.Add(m);
			}
		} else if (key == "finSimpatizante") {
			Slog.Log("update finSimpatizante: "+((double) parseShitData(obj, "double")));
			this.finSimpatizante = UnixEpoch.AddSeconds((double) parseShitData(obj, "double"));
		} else if (key == "pm_tipo") {
			Slog.Log("update pm_tipo: "+((int) parseShitData(obj, "int")));
			pm_tipo = (int) parseShitData(obj, "int");
			if (pm_tipo>=7) {
				AdsManager.disableAds();
				AdVideoManager.disableVideos();
			}
		} else if (key == "str_sesion" || key == "str_ses") {
			// Session strings are not replaced at runtime; receiving one is treated as a lost
			// connection.
			App.showNoConnectionError();
		} else {
			Slog.Log("Unlistened UPDATE: "+key);
		}
	}
	

	private void setDinero(double val){
		dinero_objetivo = val;
	}
	
	private void setBalones(int val){
		oros_objetivo = val;
	}
	
	/// <summary>
	/// The full name is kept in the field, but the label is shortened. A 30-character name shows as
	/// its first 24 characters plus "...", 27 characters in all.
	/// </summary>
	private void setNombreEquipo(string val){
		nombre_equipo = val;
		if(val.Length>25) val = val.Substring(0,24)+"...";
		equipo_gui.setFullText(val);
	}
	
	/// <summary>
	/// Same truncation rule as the team name. The full alias is also handed to the connection and
	/// stored in encrypted player prefs.
	/// </summary>
	private void setAliasUsuario(string val){
		usuario_alias = val;
		if(val.Length>25) val = val.Substring(0,24)+"...";
		usuario_gui.setFullText(val);
		App.connection.userAlias = this.usuario_alias;
		PlayerPrefsEncrypted.SetString("userAlias", this.usuario_alias);
	}
	
	public void setEquipo(){
		// Shows the league text up to its first "/", so liga must contain one, or Substring
		// throws. A position of 0 is shown as "-".
		App.main.guiHeaderPest.FindElement("text_info_liga").setFullText(LocaleManager.getLiteral("DIVISON")+" "+equipo.liga.Substring(0, equipo.liga.IndexOf("/")));
		App.main.guiHeaderPest.FindElement("text_info_pos_liga").setFullText(equipo.liga_pos==0?"-":equipo.liga_pos+"");

		Texture2D arrowTexture = null;
		// The arrow icon follows the sign of the position change: up, down or flat.
		if(equipo.liga_change>0){
			arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-up");
		} else if(equipo.liga_change<0) {
			arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-down");
		} else {
			arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-middle");
		}
		if(arrowTexture!=null) App.main.guiHeaderPest.FindElement("text_info_pos_liga").setTexture(arrowTexture);
		
		App.main.guiHeaderPest.FindElement("text_info_copa").setFullText(LocaleManager.getLiteral("RONDA")+" "+equipo.ronda_copa);
		
		// A missing or empty private league shows fixed text, a blank position and the flat arrow.
		if(equipo.privada==null || equipo.privada == string.Empty){
			App.main.guiHeaderPest.FindElement("text_info_privada").setText("Sin privada");
			App.main.guiHeaderPest.FindElement("text_info_pos_privada").setFullText(string.Empty);
			App.main.guiHeaderPest.FindElement("text_info_pos_privada").setTexture((Texture2D) Resources.Load("newGUI/icon-arrow-middle"));
		} else {
			// This shortens the stored equipo.privada itself, not only the label: names over 15
			// characters keep their first 14 plus "...".
			if(equipo.privada.Length>15) equipo.privada = equipo.privada.Substring(0,14)+"...";
			App.main.guiHeaderPest.FindElement("text_info_privada").setFullText(equipo.privada);
			App.main.guiHeaderPest.FindElement("text_info_pos_privada").setFullText(equipo.privada_pos==0?"-":equipo.privada_pos+"");
			arrowTexture = null;
			if(equipo.privada_change>0){
				arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-up");
			} else if(equipo.privada_change<0) {
				arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-down");
			} else {
				arrowTexture = (Texture2D) Resources.Load("newGUI/icon-arrow-middle");
			}
			if(arrowTexture!=null) App.main.guiHeaderPest.FindElement("text_info_pos_privada").setTexture(arrowTexture);
		}
		// The shirt is fetched asynchronously by team id, and App.SetCamisetaImage receives the
		// texture.
		App.connection.fetchimage(UserConnection.StrikerUrl+"camiseta_equipo.php?id="+id_equipo+"&tipo=2", new UserConnection.ImageFetchCallback(App.SetCamisetaImage));
	}
	
	/// <summary>
	/// Shows at most one queued mission per call; it is removed before the popup opens so it cannot
	/// be shown twice. The popup returns to the screen that was current.
	/// </summary>
	public void setMision(){
		if (pending_misiones.Count>0) {
			Mision mission = (Mision)pending_misiones[0];
			pending_misiones.RemoveAt(0);//Borrar el mensaje para que no se vuelva a mostrar 
			GUIControllerPopup.nextScreen = App.screen.actualScreen;
			App.main.createMissionPopup(mission);
		}
	}
	
	/// <summary>
	/// Same one-at-a-time queue handling as setMision, for social popups.
	/// </summary>
	public void setSocial(){
		if (socials.Count>0) {
			SocialPop social = (SocialPop)socials[0];
			socials.RemoveAt(0);
			GUIControllerPopup.nextScreen = App.screen.actualScreen;
			App.main.createSocialPopup(social);
		}
	}
	
	/// <summary>
	/// Fills the next-match header and toggles the home layer's last-match button. Any exception
	/// while filling the header is swallowed, so a malformed match leaves earlier label text in
	/// place.
	/// </summary>
	public void setPartidos(){
		if(proximo_partido!=null && proximo_partido.id_partido!=null){
			try {
				string rival_name;
				string rival_image;
				// Ids are compared as strings. When the player is team A, the rival is team B,
				// otherwise team A.
				if(string.Empty+App.sbt.id_equipo == proximo_partido.id_equipo_a){
					rival_name = proximo_partido.nombre_equipo_b;
					rival_image = proximo_partido.camiseta_b;
				} else {
					rival_name = proximo_partido.nombre_equipo_a;
					rival_image = proximo_partido.camiseta_a;
				}
				
				if(rival_name.Length>15) rival_name = rival_name.Substring(0,14)+"...";
				App.main.guiHeaderPest.FindElement("text_rival").setFullText(rival_name);
				App.connection.fetchimage(rival_image, new UserConnection.ImageFetchCallback(ResolvesetPartidosImage));
				
				// The match time is epoch seconds, and UnixEpoch is UTC, so the date and hour
				// shown are UTC. Each part is zero-padded, e.g. 5 March 09:07 shows as
				// "05/03/2025" style and "09:07".
				DateTime dt = UnixEpoch.AddSeconds(proximo_partido.fecha);
				string day = dt.Day<10?"0"+dt.Day:dt.Day+"";
				string month = dt.Month<10?"0"+dt.Month:dt.Month+"";
				App.main.guiHeaderPest.FindElement("fecha_partido").setFullText(day+"/"+month+"/"+dt.Year);
				
				string hour = (dt.Hour<10)?("0"+dt.Hour):(dt.Hour)+"";
				string minute = (dt.Minute<10)?("0"+dt.Minute):(dt.Minute)+"";
				App.main.guiHeaderPest.FindElement("hora_partido").setFullText(hour+":"+minute);
				
				string tipo_competicion_proximo = "LIGA";
				Color comp_proximo = new Color(122f/255f, 185f/255f,40f/255f);
				// Type "2" is friendly (red) and "3" is cup (blue); any other value is labelled
				// league in green.
				if(proximo_partido.tipo=="2"){
					tipo_competicion_proximo = "AMISTOSO";
					comp_proximo = new Color(217f/255f, 83f/255f,79f/255f);
				} else if(proximo_partido.tipo=="3"){
					tipo_competicion_proximo = "COPA";
					comp_proximo = new Color(0f/255f, 191f/255f,255f/255f);
				}
				App.main.guiHeaderPest.FindElement("text_proximo_comp").setText(tipo_competicion_proximo);
				App.main.guiHeaderPest.FindElement("text_proximo_comp").text_color=comp_proximo;
			} catch (Exception e) {

			}
		}
		// The match button is shown whenever a last match with an id is stored, and hidden
		// otherwise.
		if(ultimo_partido!=null && ultimo_partido.id_partido!=null){
			try {
				GUIControllerHomeLayer hm = App.main.guiHomeLayer.GetComponent<GUIControllerHomeLayer>();
				if(ultimo_partido.partido_visible=="0"){
					hm.showBotonPartido();
				} else {
					hm.showBotonPartido();
				}
			} catch (Exception e) {

			}
		} else {
			GUIControllerHomeLayer hm = App.main.guiHomeLayer.GetComponent<GUIControllerHomeLayer>();
			hm.hideBotonPartido();
		}
	}
	
	/// <summary>
	/// Scales the texture to the element's size. Example: a 64-pixel-wide element with a 128-pixel
	/// image gives a percentWidth of 0.5.
	/// </summary>
	private void ResolvesetPartidosImage(Texture2D img, bool success) {
		if(success){
			BravinexGUI.GUIObject guiShirt = App.main.guiHeaderPest.FindElement("shirt_rival");
			guiShirt.percentWidth = ((float) guiShirt.width)/((float) img.width);
			guiShirt.percentHeight = ((float) guiShirt.height)/((float) img.height);
			guiShirt.setTexture(img);
		}
	}
	
	private void updateMensajesNoLeidos(int num_new){
		// The sound plays only when the count rises, not on every refresh.
		if(num_new>numero_mensajes_no_leidos) App.sound.playSound("new_message");

		numero_mensajes_no_leidos = num_new;
		if(numero_mensajes_no_leidos>0){
			// Counts of 100 or more display as "99+", e.g. 150 gives "99+" and 42 gives "42". The
			// same text goes to both headers.
			string txt = "99+";
			if(numero_mensajes_no_leidos<100) txt = numero_mensajes_no_leidos+"";
			App.main.guiHeaderPest.FindElement("alert").setFullText(txt);
			App.main.guiHeaderPest.FindElement("alert").visible=true;
			App.main.guiHeader.FindElement("icon_alerts").setFullText(txt);
			App.main.guiHeader.FindElement("icon_alerts").visible=true;
		} else {
			App.main.guiHeaderPest.FindElement("alert").visible=false;
			App.main.guiHeader.FindElement("icon_alerts").visible=false;
			App.main.guiHeaderPest.FindElement("alert").setFullText("0");
			App.main.guiHeader.FindElement("icon_alerts").setFullText("0");
		}
	}
	
	/// <summary>
	/// Replaces the whole dictionary. Every value must already be a boxed bool, or the cast throws.
	/// </summary>
	private void loadRequisitosEdificios(Hashtable reqH){
		requisitos = new Dictionary<string, bool>();
		foreach(string key in reqH.Keys){
			requisitos[key] = (bool)reqH[key];
		}
	}
	
	/// <summary>
	/// Coroutine that only waits; callers yield on it to pause for the given seconds.
	/// </summary>
	public IEnumerator waitForIt(float time) {
	    yield return new WaitForSeconds(time);
	}
		
	/// <summary>
	/// Goes through a 16-bit conversion, so values outside -32,768 to 32,767 throw an
	/// OverflowException, and a fractional value is rounded to the nearest integer.
	/// </summary>
	public static int ObjectToInt(object x){
		return Convert.ToInt16(x);
	}

	/// show server time according to the last server response
	public DateTime getTimeNow(){
		// Local clock shifted by the difference measured at the last full load.
		return DateTime.Now + serverTimeDiff;
	}
	
	/// show server time with UTC transformation
	public DateTime getTimeNowWithOffset(){
		// Adds the start-up UTC offset on top of the estimated server time.
		return DateTime.Now.AddSeconds(this.utcOffset) + serverTimeDiff;
	}
	
	/// transform user required time to local time
	public static DateTime transformToNow(DateTime fecha){
		// Inverse of getTimeNow: maps a server time onto the local clock.
		return fecha - serverTimeDiff;
	}
	
	public bool esSimpatizante() {
		Slog.Log("esSimpatizante - simp: "+finSimpatizante);
		Slog.Log("esSimpatizante - tnow: "+getTimeNow());
		// Strictly later, so an end time equal to now already counts as expired.
		return finSimpatizante > getTimeNow();
	}
	
	/// <summary>
	/// The target type name is matched case-insensitively ("int" or "integer", "double", "long",
	/// "float", "string", "bool", "hashtable", "arraylist"). Null input and any unhandled source
	/// type return null. Callers unbox the result with an exact cast, so the boxed type returned
	/// matters.
	/// </summary>
	public static object parseShitData(object data, string desired) {
		if (data==null) return null;

		// Numeric casts truncate toward zero, e.g. 3.9 becomes 3 and -3.9 becomes -3. Strings are
		// trimmed and parsed, and a bad string throws a FormatException.
		if (desired.ToLower()=="int" || desired.ToLower()=="integer") {
			if (data.GetType()==typeof(double)) {
				double convenientData = (double)data;
				return (int)(convenientData);
			} else if (data.GetType()==typeof(int)) {
				return (int)data;
			} else if (data.GetType()==typeof(long)) {
				long convenientData = (long)data;
				return (int)(convenientData);
			} else if (data.GetType()==typeof(float)) {
				float convenientData = (float)data;
				return (int)(convenientData);
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return int.Parse(convenientData.Trim());
			}
		} else if (desired.ToLower()=="double") {
			if (data.GetType()==typeof(float)) {
				return (float)data;
			} else if (data.GetType()==typeof(double)) {
				return (double)data;
			} else if (data.GetType()==typeof(int)) {
				int convenientData = (int)data;
				return (double)(convenientData);
			} else if (data.GetType()==typeof(long)) {
				long convenientData = (long)data;
				return (double)(convenientData);
			} else if (data.GetType()==typeof(float)) {
				float convenientData = (float)data;
				return (double)(convenientData);
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return double.Parse(convenientData.Trim());
			}
		} else if (desired.ToLower()=="long") {
			if (data.GetType()==typeof(long)) {
				return (long)data;
			} else if (data.GetType()==typeof(int)) {
				int convenientData = (int)data;
				return (long)(convenientData);
			} else if (data.GetType()==typeof(double)) {
				double convenientData = (double)data;
				return (long)(convenientData);
			} else if (data.GetType()==typeof(float)) {
				float convenientData = (float)data;
				return (long)(convenientData);
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return long.Parse(convenientData.Trim());
			}
		} else if (desired.ToLower()=="float") {
			if (data.GetType()==typeof(float)) {
				return (float)data;
			} else if (data.GetType()==typeof(int)) {
				int convenientData = (int)data;
				return (float)(convenientData);
			} else if (data.GetType()==typeof(double)) {
				double convenientData = (double)data;
				return (float)(convenientData);
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return float.Parse(convenientData.Trim());
			}
		} else if (desired.ToLower()=="string") {
			// Anything non-null becomes text through ToString, so numbers are accepted wherever a
			// string is wanted.
			if (data.GetType()==typeof(string)) {
				return (string)data;
			} else {
				return data.ToString();
			}
		} else if (desired.ToLower()=="bool") {
			if (data.GetType()==typeof(bool)) {
				return (bool)data;
			} else if (data.GetType()==typeof(string)) {
				// Accepts only text forms such as "true" or "False"; other strings throw.
				string convenientData = (string)data;
				return bool.Parse(convenientData);
			}
		} else if (desired.ToLower()=="hashtable") {
			// Strings are treated as JSON and decoded, so nested objects may arrive either decoded
			// or still encoded.
			if (data.GetType()==typeof(Hashtable)) {
				return (Hashtable)data;
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return (Hashtable)MiniJSON.jsonDecode(convenientData);
			}
		} else if (desired.ToLower()=="arraylist") {
			if (data.GetType()==typeof(ArrayList)) {
				return (ArrayList)data;
			} else if (data.GetType()==typeof(string)) {
				string convenientData = (string)data;
				return (ArrayList)MiniJSON.jsonDecode(convenientData);
			}
		}

		// Reached for combinations with no branch, such as a bool asked for as "int".
		return null;
	}
}
