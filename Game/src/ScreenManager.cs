/*
 * Switches the game's UI between screens by activating one GameObject held by Main and
 * deactivating the rest. showGUI records the requested screen and hides every popup with
 * closePopups(true). It then calls PrepareMainViews to queue pending mission or social popups,
 * chooses header and menu visibility, and activates the screen-specific object. closePopups()
 * hides every popup and then restores the header, the menu and whichever main view, stadium or new
 * home, is current. Start must run before showLoading or hideLoading because it caches the loading
 * controller.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour{
	/// <summary>
	/// Set to the requested type before any early return, including loading; a store bounce then
	/// overwrites it with home through the recursive call.
	/// </summary>
	public int actualScreen;
	
	/// <summary>
	/// Screen ids passed to showGUI, distinct values 1 to 39; each id selects one branch there.
	/// </summary>
	public const int guiLogin = 1;
	public const int guiLoading = 2;
	public const int guiHeader = 3;
	public const int guiHeaderPest = 4;
	public const int guiPopup = 5;
	public const int guiPopupGold = 6;
	public const int guiPopupInfo = 7;
	public const int guiMissionPopup = 8;
	public const int guiMissions = 9;
	public const int guiAmpliar = 10;
	public const int guiEquipo = 11;
	public const int guiMenu = 12;
	public const int guiMenuCompeticion = 13;
	public const int guiMenuNegociacion = 14;
	public const int guiMenuClub = 15;
	public const int guiMenuTienda = 16;
	public const int guiMenuEntrenador = 17;
	public const int webview = 18;
	public const int home = 19;
	public const int guiEdificio = 20;
	public const int guiRemodelar = 21;
	public const int guiStore = 22;
	public const int guiMoneyPopup = 23;
	public const int guiRequisitosPopup = 24;
	public const int guiPostTutorial = 25;
	public const int guiInfoEdificio = 26;
	public const int guiPack = 27;
	public const int guiBlock = 28;
	public const int guiDaily = 29;
	public const int guiMantenimiento = 30;
	public const int guiPopupSocial = 31;
	public const int guiPopupContacto = 32;
	public const int guiPopupSocialMatchWin = 33;
	public const int guiPopupSocialConstruct = 34;
	public const int guiPopupSocialTutorial = 35;
	public const int guiPopupReviewApp = 36;
	public const int guiPopupPromo = 37;
	public const int guiPopupAsociarFG = 38;
	public const int guiStadium = 39;

	
	public Main main;
	/// <summary>
	/// Loaded from Resources in Start; "as Texture2D" leaves it null if the asset is missing or is
	/// not a texture.
	/// </summary>
	public Texture2D default_staff;

	/// <summary>
	/// Cached from App.main.guiLoading in Start and used only by showLoading and hideLoading.
	/// </summary>
	private GUIControllerLoading loadingController;

	private void Start () {
		default_staff = Resources.Load("faces/default-staff") as Texture2D;
		loadingController = App.main.guiLoading.GetComponent<GUIControllerLoading>();
	}

	public void showGUI(int type){
		 
		actualScreen = type;

		//se debe enviar la mision aparte de la normal
		if(PlayerPrefs.HasKey("MISION_SIM_PARTIDO") && PlayerPrefs.GetInt("MISION_SIM_PARTIDO") ==1){
			Mision.sendCompleteMision(Mision.MISION_SIM_PARTIDO);
		}

		// Loading returns before anything is hidden, so the current screen, header and menu stay
		// as they are beneath the loading overlay.
		if (type ==  guiLoading) {
			showLoading ();
			return;
		}

		// Passing true hides every popup but skips the header, menu and main view restore, because
		// the rest of this method sets those itself.
		closePopups(true);

		PrepareMainViews(type);

		bool showTopBarRightAway = true;
		
		// Cabecera y pie
		if (type == guiLogin || type == guiLoading || type == guiPopup || type == guiPopupGold || type == guiPopupInfo || type == guiMissionPopup || type == guiMissions || type == guiAmpliar || type == guiEquipo || type == guiEdificio || type == guiRemodelar || type == guiMoneyPopup || type == guiRequisitosPopup || type == guiInfoEdificio || type == guiBlock || type == guiDaily || type == guiMantenimiento || type == guiPopupSocial || type == guiPopupContacto || type == guiPopupReviewApp || type == guiPopupPromo || type == guiPopupAsociarFG) {
			showTopBarRightAway = false;
		}
		
		// Leaving the webview also hides the ad banner; the webview type skips this and calls Show
		// further down.
		if (type != webview && App.webview != null) {
			App.webview.Hide();
			AdsManager.hideBanner ();
		}
		
		// Menú
		main.guiHeader.GetComponent<GUIControllerHeader>().closePest();
		main.guiMenu.GetComponent<GUIControllerMenu>().hideAllMenus();
		
		main.guiHeader.gameObject.SetActive(showTopBarRightAway);
		main.guiMenu.gameObject.SetActive(showTopBarRightAway);

		// Camera clicks are blocked on every switch; only the stadium paths here and in
		// closePopups re-enable them, through allowCameraClick.
		App.myCamera.setReadyClick(false);
		
		if (type == guiLogin) {
			// Login
			main.guiLogin.gameObject.SetActive(true);
		} else if (type == guiPopup) {
			main.guiPopup.gameObject.SetActive(true);
		} else if (type == guiPopupGold) {
			main.guiPopupGold.gameObject.SetActive(true);
		} else if (type == guiPopupInfo) {
			main.guiPopupInfo.gameObject.SetActive(true);
		} else if (type == guiMissionPopup) {
			main.guiMissionPopup.gameObject.SetActive(true);
		} else if (type == guiMissions) {
			// Mission data is initialised before activation here, while the daily popup below is
			// activated first and initialised after.
			main.guiMissions.GetComponent<GUIControllerMissionsActive>().initData();
			main.guiMissions.gameObject.SetActive(true);
		} else if (type == guiAmpliar) {
			main.guiAmpliar.gameObject.SetActive(true);
		} else if (type == guiEquipo) {
			main.guiEquipo.gameObject.SetActive(true);
		} else if (type == guiEdificio) {
			// Edificio creación
			main.guiEdificio.gameObject.SetActive(true);
		} else if (type == guiRemodelar) {
			// Edificio remodelación
			main.guiRemodelar.GetComponent<GUIControllerRemodelar>().initData();
			main.guiRemodelar.gameObject.SetActive(true);
		} else if (type == guiStore) {
			// Tienda
			if(Time.realtimeSinceStartup - main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime > 0.5f){
				main.guiStore.gameObject.SetActive(true);

			}else{
                //esto evita entrar y salir cuando se pulsa muy deprisa el boton de salir de tienda
				showGUI(home);
				return;
			}
		} else if (type == guiPack) {
			//pack
			main.guiPack.gameObject.SetActive(true);
		} else if (type == guiMoneyPopup) {
			main.guiMoneyPopup.gameObject.SetActive(true);
		} else if (type == guiRequisitosPopup) {
			main.guiRequisitosPopup.gameObject.SetActive(true);
		} else if (type == guiPostTutorial) {
			// Nospopup
			main.guiPostTutorial.gameObject.SetActive(true);
		} else if (type == guiInfoEdificio) {
			// Info edificio popup
			main.guiInfoEdificio.gameObject.SetActive(true);
		} else if (type == guiBlock) {
			main.guiBlock.gameObject.SetActive(true);
		} else if (type == guiDaily) {
			// reto diario popup
			main.guiDaily.gameObject.SetActive(true);
			main.guiDaily.GetComponent<GUIControllerDaily>().initData();
		} else if (type == guiMantenimiento) {
			 //popup mantenimiento
			closePopups();
			main.guiMantenimiento.gameObject.SetActive(true);
		} else if (type == guiPopupSocial) {
			//popup social full
			closePopups();
			main.guiPopupSocial.gameObject.SetActive(true);
		} else if (type == guiPopupSocialMatchWin) {
			//popup social partido ganado
			closePopups();
			main.guiPopupSocialMatchWin.gameObject.SetActive(true);
		} else if (type == guiPopupSocialConstruct) {
			//popup social building constructed
			closePopups();
			main.guiPopupSocialConstruct.gameObject.SetActive(true);
		} else if (type == guiPopupSocialTutorial) {
			//popup social tutorial completed
			closePopups();
			main.guiPopupSocialTutorial.gameObject.SetActive(true);
		} else if (type == guiPopupContacto) {
			//popup soporte ios android google play
			main.guiNewHome.gameObject.SetActive(false);
			closePopups();
			main.guiPopupContacto.gameObject.SetActive(true);
		} else if (type == guiPopupReviewApp) {
			//popup web en tienda para votar
			closePopups();
			main.guiPopupReviewApp.gameObject.SetActive(true);
		} else if (type == guiPopupPromo) {
			//popup web para promo
			main.guiNewHome.gameObject.SetActive(false);
			closePopups();
			main.guiPopupPromo.gameObject.SetActive(true);
		} else if (type == guiPopupAsociarFG) {
			//popup web para asociarse a fg
			main.guiNewHome.gameObject.SetActive(false);
			closePopups();
			main.guiPopupAsociarFG.gameObject.SetActive(true);
		} else if (type == webview) {
			// popup webview
			App.webview.Show();
		}else if (type == guiStadium){
			//popup home cuando no tiene entrenador como home

			main.guiNewHome.gameObject.SetActive(false);
			
			// The promo and VELRALIX advises are only checked once the post-tutorial is done;
			// either one showing keeps the stadium layer and camera off.
			if(App.tutorialPostfinished){
			    // The FG check runs only when the promo check returned false.
			    bool adviseBlocked = App.CheckIfUserNeedsNewPromoAdvise();
                if(!adviseBlocked)
				    adviseBlocked = App.CheckIfUserNeedsNewAsociarFGAdvise();
                
                //cambiar camara solo si los anteriores no bloquean
                if(!adviseBlocked){
	                // Invoke finds the method by name, so renaming allowCameraClick breaks this
	                // call silently.
	                Invoke("allowCameraClick",0.1f);
					main.guiHomeLayer.gameObject.SetActive(true);
                }

			}

		}else if (type == home){
			//popup home principal

			main.guiNewHome.gameObject.SetActive(true);
			
			// This recursive call runs the whole switch again, so actualScreen ends as
			// guiPostTutorial; the new home stays active because closePopups never touches it.
			if(!App.tutorialPostfinished){
				// Nospopup
				showGUI(guiPostTutorial);
			}
			
			// The interstitial check runs after the home view is shown, including after the
			// post-tutorial recursion.
			if(AdsManager.HasPassedMoreThanSinceLastIntersitital(Store.INTERSTITIAL_WAIT_TIME))
				AdsManager.showInterstitial(0);
		}
		
		 
	}

    /// <summary>
    /// For stadium and home, pending missions take precedence over social items. Either one sets
    /// the popup to return to this same screen type and plays the "mision" sound. Only when neither
    /// is pending is "vicky" hidden, and only the home branch then also hides the home layer. Every
    /// other type shows "vicky" and hides the home layer.
    /// </summary>
    public void PrepareMainViews(int type){

		if (type == guiStadium){

			// The cross-promo panel is shown on every stadium preparation, before pending
			// notifications are checked.
			RenmeTraCrosspromo.Instance.showPanel();

			//si hay algo pendiente se muestran las notifications
			if(App.sbt.pending_misiones.Count>0){
				App.sbt.setMision();
				// nextScreen is static, so whichever caller sets it last decides where the popup
				// returns.
				GUIControllerPopup.nextScreen = type;
				App.sound.playSound("mision");
			}else if(App.sbt.socials.Count >0){
				App.sbt.setSocial();
				GUIControllerPopup.nextScreen = type;
				App.sound.playSound("mision");
			}else{
				main.guiHeader.FindElement("vicky").visible = false;
			}


		}else if(type == home){

			if(App.sbt.pending_misiones.Count>0){
				App.sbt.setMision();
				GUIControllerPopup.nextScreen = type;
				App.sound.playSound("mision");
			}else if(App.sbt.socials.Count >0){
				App.sbt.setSocial();
				GUIControllerPopup.nextScreen = type;
				App.sound.playSound("mision");
			}else{
				main.guiHeader.FindElement("vicky").visible = false;
				main.guiHomeLayer.gameObject.SetActive(false);
			}

		}else{
			main.guiHeader.FindElement("vicky").visible = true;
			main.guiHomeLayer.gameObject.SetActive(false);
		}
	
    }

	/// <summary>
	/// Hides all popups and then runs the full main-view restore.
	/// </summary>
	public void closePopups () {
		closePopups (false);
	}
	
	
	/// <summary>
	/// With true it only hides; with false it also restores the header, menu and main view. The new
	/// home, home layer and landscape loading objects are not hidden here.
	/// </summary>
	public void closePopups (bool OpensAnotherWindow) {
		main.guiLoading.gameObject.SetActive(false);
		main.guiLogin.gameObject.SetActive(false);
		main.guiPopup.gameObject.SetActive(false);
		main.guiPopupGold.gameObject.SetActive(false);
		main.guiPopupInfo.gameObject.SetActive(false);
		main.guiMissionPopup.gameObject.SetActive(false);
		main.guiMissions.gameObject.SetActive(false);
		main.guiAmpliar.gameObject.SetActive(false);
		main.guiEquipo.gameObject.SetActive(false);
		main.guiEdificio.gameObject.SetActive(false);
		main.guiRemodelar.gameObject.SetActive(false);
		main.guiStore.gameObject.SetActive(false);
		main.guiPack.gameObject.SetActive(false);
		main.guiMoneyPopup.gameObject.SetActive(false);
		main.guiRequisitosPopup.gameObject.SetActive(false);
		main.guiPostTutorial.gameObject.SetActive(false);
		main.guiInfoEdificio.gameObject.SetActive(false);
		main.guiBlock.gameObject.SetActive(false);
		main.guiChat.gameObject.SetActive(false);
		main.guiDaily.gameObject.SetActive(false);
		main.guiMantenimiento.gameObject.SetActive(false);
		main.guiPopupSocial.gameObject.SetActive(false);
		main.guiPopupContacto.gameObject.SetActive(false);
		main.guiPopupSocialConstruct.gameObject.SetActive(false);
		main.guiPopupSocialMatchWin.gameObject.SetActive(false);
		main.guiPopupSocialTutorial.gameObject.SetActive(false);
		main.guiPopupReviewApp.gameObject.SetActive(false);
		main.guiPopupPromo.gameObject.SetActive(false);
		main.guiPopupAsociarFG.gameObject.SetActive(false);
		
		if (!OpensAnotherWindow) {
			
			if (App.webview != null) {
				App.webview.Hide();
				AdsManager.hideBanner();
			}
			
			// Menú
			main.guiHeader.GetComponent<GUIControllerHeader>().closePest();
			main.guiMenu.GetComponent<GUIControllerMenu>().hideAllMenus();

			main.guiHeader.gameObject.SetActive(true); 
			main.guiMenu.gameObject.SetActive(true);

			// The restore path is chosen by whether the new home is active: inactive repeats the
			// showGUI stadium logic and active repeats the showGUI home logic. Both copies must be
			// changed together.
			if(!main.guiNewHome.gameObject.activeInHierarchy){
				PrepareMainViews(guiStadium);

				if(App.tutorialPostfinished){
				    bool adviseBlocked = App.CheckIfUserNeedsNewPromoAdvise();
					if(!adviseBlocked)
					    adviseBlocked = App.CheckIfUserNeedsNewAsociarFGAdvise();
					
					//cambiar camara solo si los anteriores no bloquean
					if(!adviseBlocked){
						Invoke("allowCameraClick",0.1f);
						main.guiHomeLayer.gameObject.SetActive(true);
					}
				}

			}else{
				PrepareMainViews(home);
				main.guiNewHome.gameObject.SetActive(true);
				
				if(!App.tutorialPostfinished){
					// Nospopup
					showGUI(guiPostTutorial);
				}
				
				if(AdsManager.HasPassedMoreThanSinceLastIntersitital(Store.INTERSTITIAL_WAIT_TIME))
					AdsManager.showInterstitial(0);
			}

		}
	}

	/// <summary>
	/// Sets the popup's return screen to login and writes the error text before activating the
	/// block screen.
	/// </summary>
	public void showBlock (string error) {
		closePopups();
		GUIControllerPopup.nextScreen = guiLogin;
		main.guiBlock.FindElement("text").setText(error);
		main.guiBlock.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The info popup returns to backScreen once closed, and every call is also reported to Tracker
	/// with the title and text.
	/// </summary>
	public void showPopup (string title, string text, int backScreen) {
		closePopups();
		GUIControllerPopup.nextScreen = backScreen;
		main.guiPopupInfo.FindElement("text_title").setText(title);
		main.guiPopupInfo.FindElement("text").setText(text);
		main.guiPopupInfo.gameObject.SetActive(true);
		
		Tracker.trackAlert(title,text,1);
	}
	
	/// <summary>
	/// Rotates the two ball layers in opposite directions, the outer at half speed; a speed of 90
	/// gives 90 and -45.
	/// </summary>
	public void showLandscapeLoading() {
		
		main.guiLandsLoading.gameObject.SetActive(true);
		main.guiLandsLoading.FindElement("bg_ball_detall").rotate(App.loadingRotationSpeed);
		main.guiLandsLoading.FindElement("bg_ball").rotate(- App.loadingRotationSpeed/2f);
	}

	public void showLoading() {
	
		// Mostrar loading
		loadingController.show();
	
	}

	public void hideLoading () {
		loadingController.hide();
	}

	/// <summary>
	/// Opens login through App.screen rather than this instance, then switches it to alias entry by
	/// hiding both social buttons and filling the field and its background with the given alias.
	/// </summary>
	public void startAliasRequest (string alias) {
		App.screen.showGUI(guiLogin);

		App.main.guiLogin.FindElement("Btn_Facebook").visible = false;
		App.main.guiLogin.FindElement("Btn_Google").visible = false;
		App.main.guiLogin.FindElement("alias_bg").visible = true;
		App.main.guiLogin.FindElement("alias_field").visible = true;
		App.main.guiLogin.FindElement("Btn_Entrar").visible = true;
		App.main.guiLogin.FindElement("alias_field").textfieldText = alias;
		App.main.guiLogin.FindElement("alias_field").setFullText(alias);
		App.main.guiLogin.FindElement("alias_bg").setFullText(alias);
		
		Slog.Log("setting alias text: "+alias);
		
	}
	/// <summary>
	/// Target of the delayed Invoke calls that follow a stadium display.
	/// </summary>
	private void allowCameraClick(){
		App.myCamera.setReadyClick(true);
	}
}
