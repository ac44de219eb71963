/*
 * Holds the app's shared state in static fields. Awake finds the scene objects by name, caches
 * their components and the ten buildings, wires the web view's events to the web controller, and
 * loads the tutorial and review flags. Other classes then reach these instances through App.
 * Static helpers format money, numbers and durations with localized literals, map building type
 * codes to buildings, and decide when to show the review screen, the promo popup or the
 * account-linking popup, using counters and timestamps stored in PlayerPrefsEncrypted. These
 * fields stay null until Awake has run.
 */
using System;
using UnityEngine;

public class App : MonoBehaviour {
	public static bool TUTORIAL_SALE_AL_PRINCIPIO = true;
	public static float loadingRotationSpeed = 100.0f;

	public const int APP_VERSION = 70;


	//SCREEN GAMEOBJECT
	public static GameObject connectionObj;
	public static GameObject sbtObj;
	public static GameObject storeObj;
	
	public static GameObject soundObj;
	
	public static GameObject webviewObj;
	public static GameObject cameraObj;
	
	public static GameObject mainObj;
	public static GameObject estadiObj;
	public static GameObject hospitalObj;
	public static GameObject entrenoObj;
	public static GameObject masiaObj;
	public static GameObject gimnasObj;
	public static GameObject oficinaObj;
	public static GameObject estacioObj;
	public static GameObject parkingObj;
	public static GameObject restaurantObj;
	public static GameObject tendaObj;
	
	/// <summary>
	/// Three objects named obras1 to obras3, hidden in Awake; a name that is not found leaves a
	/// null slot, which the hiding loop skips.
	/// </summary>
	public static GameObject[] obras;


	//SCRIPTS
	
	public static UserConnection connection;
	public static WebController web;
	public static ImageCache images;
	public static SBT sbt;
	public static Chat chat;
	public static Store store;
	public static SoundManager  sound;
	public static UniWebView webview;
	public static AppCameraControl myCamera;
	public static Main main;
	public static ScreenManager screen;
	public static ServerNotifications serverNotifications;
	public static Estadio city;
	public static Edifici estadi;
	public static Edifici hospital;
	public static Edifici entreno;
	public static Edifici masia;
	public static Edifici gimnas;
	public static Edifici oficina;
	public static Edifici estacio;
	public static Edifici parking;
	public static Edifici restaurant;
	public static Edifici tenda;
	/// <summary>
	/// The same ten buildings in a fixed order, filled only in Awake and iterated by
	/// AppCameraControl.decideScreenAlertHelper.
	/// </summary>
	public static Edifici[] edificiArray;

	public static GameObject appObj;
	//iPhoneX settings
	public static UniWebViewEdgeInsets webviewinsets;

	/// <summary>
	/// Holds the level time of the last missing-language save; Update compares against it to act
	/// once every five seconds.
	/// </summary>
	static float updateSecondFrames = 0f;

	public static int idPartidoToShow;
	public static bool tutorialFakefinished;
	public static bool tutorialPostfinished;
	
	/// <summary>
	/// Counted calls to CheckIfUserNeedsToReview before the review screen appears: with 3, every
	/// third call while the user has not reviewed.
	/// </summary>
	static int numTriesToShow = 3;
	/// <summary>
	/// numTries and hasReviewed are loaded from prefs by GetUserNeedsToReview and written back
	/// whenever they change.
	/// </summary>
	static int numTries;
	static bool hasReviewed;

	public void Awake(){
		
		Application.targetFrameRate = 30;
		tutorialFakefinished = PlayerPrefsEncrypted.GetBool("tutorialFakefinished", false);
		tutorialPostfinished = PlayerPrefsEncrypted.GetBool("tutorialPostfinished", false);
				
		LocaleManager.loadCurrentLocale ();

		// The lookups below are by exact name or tag; if one returns null, the FindChild or
		// GetComponent call after it throws and the rest of Awake does not run.
		appObj = GameObject.Find ("Application");

		GameObject menuObj = GameObject.Find ("MenuObject");

		connectionObj = menuObj.transform.FindChild ("Connection").gameObject;
		sbtObj = menuObj.transform.FindChild ("SBT").gameObject;
		storeObj = appObj.transform.FindChild ("Store").gameObject;
		soundObj = menuObj.transform.FindChild ("SoundManager").gameObject;
		cameraObj = GameObject.Find ("Main Camera");
		mainObj = GameObject.Find ("MainController");
		obras = new GameObject[3];
		obras[0] = GameObject.Find ("obras1");
		obras[1] = GameObject.Find ("obras2");
		obras[2] = GameObject.Find ("obras3");
		foreach (GameObject g in obras) {
			if (g != null) g.SetActive (false);
		}
		estadiObj = GameObject.Find ("zona_estadi");
		hospitalObj = GameObject.Find ("zona_hospital");
		entrenoObj = GameObject.Find ("zona_entreno");
		masiaObj = GameObject.Find ("zona_masia");
		gimnasObj = GameObject.Find ("zona_gimnas");
		oficinaObj = GameObject.Find ("zona_oficina");
		estacioObj = GameObject.Find ("zona_estacio");
		parkingObj = GameObject.Find ("zona_parking");
		restaurantObj = GameObject.Find ("zona_restaurant");
		tendaObj = GameObject.Find ("zona_tenda");
		
		connection = connectionObj.GetComponent<UserConnection> ();
		web = connectionObj.GetComponent<WebController> ();
		images = connectionObj.GetComponent<ImageCache> ();
		sbt = sbtObj.GetComponent<SBT> ();
		chat = sbtObj.GetComponent<Chat> ();
		store = storeObj.GetComponent<Store> ();
		myCamera = cameraObj.GetComponent<AppCameraControl> ();
		main = mainObj.GetComponent<Main> ();
		screen = mainObj.GetComponent<ScreenManager> ();
		sound = soundObj.GetComponent<SoundManager>();
		// ServerNotifications is added to this object at runtime instead of being looked up.
		serverNotifications = gameObject.AddComponent<ServerNotifications>();
		// city and estadi both come from the stadium zone object, as two different components.
		city = estadiObj.GetComponent<Estadio> ();
		estadi = estadiObj.GetComponent<Edifici> ();
		hospital = hospitalObj.GetComponent<Edifici> ();
		entreno = entrenoObj.GetComponent<Edifici> ();
		masia = masiaObj.GetComponent<Edifici> ();
		gimnas = gimnasObj.GetComponent<Edifici> ();
		oficina = oficinaObj.GetComponent<Edifici> ();
		estacio = estacioObj.GetComponent<Edifici> ();
		parking = parkingObj.GetComponent<Edifici> ();
		restaurant = restaurantObj.GetComponent<Edifici> ();
		tenda = tendaObj.GetComponent<Edifici> ();
		edificiArray = new Edifici[]{estadi, hospital, entreno, masia, gimnas, oficina, estacio, parking, restaurant, tenda};

		webviewObj = GameObject.FindGameObjectWithTag ("uniWebView");
		webview = webviewObj.GetComponent<UniWebView>();

		//boton atras de android
		webview.OnReceivedMessage+= web.OnWebViewReceivedMessage;
		//fallos de conexion
		webview.OnLoadComplete += web.OnWebViewLoadComplete;
		//inicio de wv
		webview.OnLoadBegin += web.OnWebViewLoadStart;
		//cancel android back button
		//in this method, we can check url patter or simply return true or false to proceed with dismiss or not.
		webview.OnWebViewShouldClose += web.OnWebViewShouldClose;
		
		// After loading, the web view stays hidden; a screen has to show it explicitly.
		webview.autoShowWhenLoadComplete = false;
		webview.SetUseWideViewPort(true);
		webview.Hide ();

		myCamera.Setup ();

		mobileIntegration.inicializar ("", true);
		AdsManager.initAds ();
		
		// Loads the review counters here, so UserAboutToReviewApp and CheckIfUserNeedsToReview
		// read the stored values.
		GetUserNeedsToReview ();
	}

	public void Update(){
		// Runs at most once per five seconds of level time, e.g. at 5.1 s, then at 10.2 s, and so
		// on.
		if (Time.timeSinceLevelLoad > updateSecondFrames + 5.0f) {
			//App start saving new lang missing
			LocaleManager.saveLanguageMissing ();
			updateSecondFrames = Time.timeSinceLevelLoad;
		}
	}

	public static void exitTologinScreen(string error){
		// Blanks the stored id and session, then returns the login GUI to its social-button state
		// with the alias input hidden.
		PlayerPrefsEncrypted.SetString ("userId","");
		PlayerPrefsEncrypted.SetString ("userSession","");
		main.guiLogin.FindElement ("Btn_Facebook").visible = true;
		main.guiLogin.FindElement ("Btn_Google").visible = true;
		main.guiLogin.FindElement ("alias_bg").visible = false;
		main.guiLogin.FindElement ("alias_field").visible = false;
		
		if(error != "") {
			main.guiLogin.gameObject.GetComponent<GUIControllerLogin>().showError(error);
		}
		
		screen.showGUI (GUIS.GUILogin);
	}

	public static void showNoConnectionError(){
		// Clears both login flags before showing the popup, so that Retry restarts the connection
		// routines from a logged-out state.
		connection.logged = false;
		connection.isLoginNow = false;

		main.createGeneralPopup("CONNECTION_ERROR_TITLE", "CONNECTION_ERROR_TEXT", "RETRY", "EXIT", showNoConnectionErrorRetryCallback, showNoConnectionErrorExitCallback);
	}

	public static void showNoConnectionErrorRetryCallback(){
		screen.showLoading ();
		connection.startConnectionRoutines();
	}
	
	public static void showNoConnectionErrorExitCallback(){
		exitApp();
		
	}
	
	public static void exitApp(){
		Slog.Log("exitApp");
		Application.Quit ();
	}


	public static void SetUserImage(Texture2D tex,bool success){
		if(success) {
			BravinexGUI.GUIObject button = main.guiHeader.FindElement("avatar_head");
			// Scale factors are element size over texture size, e.g. a 64 px element with a 128 px
			// texture gives 0.5.
			button.percentWidth = (float)button.width/(float)tex.width;
			button.percentHeight = (float)button.height/(float)tex.height;
			button.setTexture(tex);
			button.recalculateWithParent();
			button = main.guiHeaderPest.FindElement("avatar");
			button.percentWidth = (float)button.width/(float)tex.width;
			button.percentHeight = (float)button.height/(float)tex.height;
			button.setTexture(tex);
			button.recalculateWithParent();
			sbt.userImage = tex;

			//Save people images for next launchs
			string cache   = Convert.ToBase64String(tex.EncodeToJPG());
			PlayerPrefsEncrypted.SetString ("strikermanager2-last_user_image_cache", cache); 
		}
	}

	public static void SetCamisetaImage(Texture2D tex, bool success) {
		if(success) {
			BravinexGUI.GUIObject button = main.guiHeaderPest.FindElement("shirt");
			button.percentWidth = (float)button.width/(float)tex.width;
			button.percentHeight = (float)button.height/(float)tex.height;
			button.setTexture(tex);
			sbt.teamShirt = tex;
		}
	}
	
	public static string formatMoney(double num) {
		// Joins prefix, number and suffix with single spaces; the spaces stay even when the prefix
		// or suffix is empty.
		return sbt.divisa_prefijo + " " + formatNumber (num) + " " + sbt.divisa_sufijo;
	}

	public static string formatNumber(double num) {
		// Rounds to a whole number through float and works on the absolute value; the minus sign
		// is put back at the end.
		num = Mathf.Round((float)num);
		bool negativo = false;
		if (num < 0) {
			num = Mathf.Abs((float)num);
			negativo = true;
		}
		string num_str = num+"";
		// The leading group holds the Length % 3 digits; the loop then adds full three-digit
		// groups, e.g. 1234567 gives "1", then "234" and "567", joined by the thousands separator.
		int resto = num_str.Length % 3;
		string output = "";
		if(resto>0){
			output = num_str.Substring(0,resto);
		}
		for(int i=0;i<Mathf.Floor(num_str.Length/3);i++){
			// The separator is skipped before the first group when the length is a multiple of
			// three, e.g. 123456 gives 123 and 456 with one separator.
			if(output!=""){
				output+= sbt.divisa_sep_miles;
			}
			output+= num_str.Substring(i*3+resto,3);
		}
		if(negativo)
			output = "-"+output;

		return output;
    
	}
	
	public static string formatTime(int time){
		if(time<0){
			time = 0;
		}
		// The integer divisions already truncate, so each Floor returns the same whole value;
		// hours and minutes are the remainders inside a day and an hour.
		int days = (int)Mathf.Floor(time/86400);
		int hours = ((int)Mathf.Floor(time/3600)%24);
		int minutes = ((int)Mathf.Floor(time/60)%60);
		int seconds = time%60;
		string str = "";
		// Precision drops as the duration grows. Days show hours only when hours exceed 5. Hours
		// show minutes only when minutes exceed 9. From 6 hours up, only hours show. For example,
		// 90061 s gives "1" plus the DIAS literal.
		if(days > 0){
			str = days + " "+LocaleManager.getLiteral("DIAS");
			if(hours>5){
				str+=" "+hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
			}
		}else if (hours > 5){
			str = hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
		}else if(hours > 0){
			str = hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
			if(minutes > 9){
				str+=" "+minutes+" "+LocaleManager.getLiteral("MINUTOS_CORTO");
			}
		}else if(minutes > 15){
			str = minutes+" "+LocaleManager.getLiteral("MINUTOS_CORTO");
		}else{
			string minutesStr = minutes+"";
			if(minutes < 10){
				minutesStr = "0"+minutesStr;
			}
			string secondsStr = seconds+"";
			if(seconds < 10){
				secondsStr = "0"+secondsStr;
			}
			str = minutesStr+":"+secondsStr;
		}
		return str;
	}


	public static string formatTimeCounter(int time){

		if (time < 0)
		{
			time = 0;
		} 
		
		// Days are dropped because hours wrap at 24, so 90061 s gives "01:01:01".
		int hours = ((int)Mathf.Floor(time/3600)%24);
		int minutes = ((int)Mathf.Floor(time/60)%60);
		int seconds = time%60;


		string str = "";

		string hoursStr = hours+"";
		if(hours < 10){
			hoursStr = "0"+hoursStr;
		}
		string minutesStr = minutes+"";
		if(minutes < 10){
			minutesStr = "0"+minutesStr;
		}
		string secondsStr = seconds+"";
		if(seconds < 10){
			secondsStr = "0"+secondsStr;
		}
		str = hoursStr+":"+minutesStr+":"+secondsStr;
			
		
		return str;
	}
	
	public static string formatPastTime(int time){
		if(time<0){
			time = 0;
		}
		int days = (int)Mathf.Floor(time/86400);
		int hours = ((int)Mathf.Floor(time/3600)%24);
		int minutes = ((int)Mathf.Floor(time/60)%60);
		int seconds = time%60;
		string str = "";
		if(days > 0){
			str = days + " "+LocaleManager.getLiteral("DIAS");
			if(hours>5){
				str+=" "+hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
			}
		}else if (hours > 5){
			str = hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
		}else if(hours > 0){
			str = hours+" "+LocaleManager.getLiteral("HORAS_CORTO");
			if(minutes > 9){
				str+=" "+minutes+" "+LocaleManager.getLiteral("MINUTOS_CORTO");
			}
		}else if(minutes >= 1){
			str = minutes+" "+LocaleManager.getLiteral("MINUTOS_CORTO");
		}else{
			if(seconds >= 40){
				str = "45 "+LocaleManager.getLiteral("SEGUNDOS_CORTO");
			}else if (seconds >= 20){
				str = "30 "+LocaleManager.getLiteral("SEGUNDOS_CORTO");
			}else{
				str = LocaleManager.getLiteral("AHORA");
			}
		}
		return str;
	}

	public static string cleanString(string dirty){
		// Spaces become dots first; the regex then removes every character outside letters, digits
		// and _!?().,*- so "Jo Ñu" becomes "Jo.u".
		string output = dirty.Replace(" ",".");
		System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex ("[^a-zA-Z0-9_!?().,*-]", System.Text.RegularExpressions.RegexOptions.Compiled);
		output = rgx.Replace (output, "");
		return output;
	}
	
	public static Edifici getBuildingByType(string tipo){
		Edifici ed = null;
		// Returns null for any code not listed. "17_parking" maps to estacio and "14_parking" to
		// parking.
		switch (tipo) {
		case "campo":
			ed = estadi;
			break;
		case "hospital":
			ed = hospital;
			break;
		case "entreno":
			ed = entreno;
			break;
		case "masia":
			ed = masia;
			break;
		case "gym":
			ed = gimnas;
			break;
		case "oficina":
			ed = oficina;
			break;
		case "17_parking":
			ed = estacio;
			break;
		case "14_parking":
			ed = parking;
			break;
		case "restaurant":
			ed = restaurant;
			break;
		case "tenda":
			ed = tenda;
			break;
		}
		return ed;
	}

	public static void dealWithException(string type){
		// Only the "parse" type has an effect; any other value is ignored.
		if(type == "parse") {
			screen.showGUI(GUIS.GUILogin);
		}
	}

	public static void updateDisplayAll(){
		// Refreshes all ten buildings, then the home messages and the header stadium alert; the
		// casts expect those controller types on the GUIs.
		App.estadi.updateDisplay();
		App.hospital.updateDisplay();
		App.entreno.updateDisplay();
		App.masia.updateDisplay();
		App.gimnas.updateDisplay();
		App.oficina.updateDisplay();
		App.estacio.updateDisplay();
		App.parking.updateDisplay();
		App.restaurant.updateDisplay();
		App.tenda.updateDisplay();

		( (GUIControllerNewHome) App.main.guiNewHome.gui_controller ).UpdateMessagesExternal();
		( (GUIControllerHeader) App.main.guiHeader.gui_controller ).UpdateAlertStadium();
	}

	public static void ponerAppenMantenimiento(){
		App.screen.showGUI (GUIS.GUI_MANTENIMIENTO);
	}

	public static void redirectToPlayStore(){
		Application.OpenURL (mobileIntegration.MARKET_URL);
	}

	static void GetUserNeedsToReview()
	{
		hasReviewed= PlayerPrefsEncrypted.GetBool ("SM2-userHasReviewedApp", false);
		numTries=PlayerPrefsEncrypted.GetInt ("SM2-getNumTriesToReview", 0);
	}

	public static bool UserAboutToReviewApp(){
		// True on the call just before the review screen would appear, i.e. when numTries is 2
		// with the default of 3.
		return (!hasReviewed && numTries == (numTriesToShow-1));
	}
		
	public static void CheckIfUserNeedsToReview()
	{
		// Counts every call and saves the count. Once the user has reviewed, the count keeps
		// growing and the home screen is always shown.
		numTries++;
		PlayerPrefsEncrypted.SetInt("SM2-getNumTriesToReview", (numTries));
		// Reaching the threshold resets the stored count to 0, so the review screen returns after
		// another three calls.
		if (!hasReviewed && numTries >= numTriesToShow)
		{
			//reset 
			numTries = 0;
			PlayerPrefsEncrypted.SetInt("SM2-getNumTriesToReview", (numTries));
			screen.showGUI (GUIS.REVIEW_APP);
		}
		else
		{
			screen.showGUI (GUIS.GUI_HOME);
		}
	}

	public static bool CheckIfUserNeedsNewPromoAdvise()
	{
		int lastPromoShowed = PlayerPrefsEncrypted.GetInt ("SM2-CheckIfUserNeedsNewPromoAdvise", -1);
		string lastPromoInitialized = PlayerPrefsEncrypted.GetString ("SM2-CheckIfUserNeedsNewPromoAdvise-init", "");
		// The first call only records the current time. On that call the elapsed time is zero, so
		// no popup appears.
		if (string.IsNullOrEmpty (lastPromoInitialized)) {
			//saving date at first time
			PlayerPrefsEncrypted.SetString ("SM2-CheckIfUserNeedsNewPromoAdvise-init", sbt.getTimeNow ().ToString (System.Globalization.CultureInfo.InvariantCulture));
		}
		if (InAppsStriker2.promocionActiva != null && lastPromoShowed != InAppsStriker2.promocionActiva.id_banner) {
			System.DateTime lastTimeChecked = string.IsNullOrEmpty (lastPromoInitialized) ? sbt.getTimeNow () : DateTime.Parse (lastPromoInitialized, System.Globalization.CultureInfo.InvariantCulture);
			// The popup needs more than 48 hours since that first stored time and a banner id
			// different from the last one shown. The start time is never reset, so after 48 hours
			// each new banner is advertised on its next check.
			if (sbt.getTimeNow ().Subtract (lastTimeChecked).TotalHours > 48) {
				PlayerPrefsEncrypted.SetInt ("SM2-CheckIfUserNeedsNewPromoAdvise", InAppsStriker2.promocionActiva.id_banner);
				//We need to show the popup
				main.guiPopupPromo.GetComponent<GUIControllerPopupPromos> ().initData ();
				return true;
			}
		}
		return false;
	}



	public static bool CheckIfUserNeedsNewAsociarFGAdvise(){
		if (connection == null) return false;
		// Only users with neither a Facebook nor a Google link are advised.
		if (string.IsNullOrEmpty (connection.userFacebook) && string.IsNullOrEmpty (connection.userGoogle)) {
			string lastCheckTime = PlayerPrefsEncrypted.GetString ("SM2-CheckIfUserNeedsNewAsociarFGAdvise-init", "");
			if (string.IsNullOrEmpty (lastCheckTime)) {
				//saving date at first time
				PlayerPrefsEncrypted.SetString ("SM2-CheckIfUserNeedsNewAsociarFGAdvise-init", sbt.getTimeNow ().ToString (System.Globalization.CultureInfo.InvariantCulture));
			}
			System.DateTime lastTimeChecked = string.IsNullOrEmpty (lastCheckTime) ? sbt.getTimeNow () : DateTime.Parse (lastCheckTime, System.Globalization.CultureInfo.InvariantCulture);
			// After more than 5 days the popup is shown and the stored time is cleared, so the
			// next call records a new start and the 5-day wait begins again.
			if (sbt.getTimeNow ().Subtract (lastTimeChecked).TotalDays > 5) {
				//We need to show the popup
				screen.showGUI (GUIS.POPUP_ASOCIAR_FB_GG);
				PlayerPrefsEncrypted.SetString ("SM2-CheckIfUserNeedsNewAsociarFGAdvise-init", "");
				return true;
			}
		}
		return false;
	}

	public static void SetUserHasReviewed()
	{
		hasReviewed = true;
		// Persisted, so UserAboutToReviewApp and CheckIfUserNeedsToReview stay false on later
		// launches.
		PlayerPrefsEncrypted.SetBool("SM2-userHasReviewedApp", hasReviewed);
	}
}
