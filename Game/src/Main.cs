/*
 * Holds references to the game's GUI panels and builds the popups shown over them. Awake loads
 * every sprite from one Resources sheet and records their names in a parallel array, which getIcon
 * searches to copy one sprite's pixels into a new texture. The popup builders fill the shared
 * guiPopup, store accept and cancel delegates or web-screen strings in static fields and block
 * camera clicks. The static acceptPopup and cancelPopup then run whichever delegate or fallback is
 * stored, clear all four fields and allow clicks again. Star helpers scale a 5- or 10-based value
 * to 100 and draw full and half stars.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine.UI;

public class Main : MonoBehaviour {

	public BravinexGUI guiLogin, guiLoading, guiLandsLoading, guiHeader, guiHeaderPest, guiNewHome;
	public BravinexGUI guiPopup, guiPopupGold, guiPopupInfo, guiMissionPopup;
	public BravinexGUI guiMissions, guiAmpliar, guiEquipo, guiEdificio, guiEmpleado, guiRemodelar, guiStore, guiPack, guiMoneyPopup, guiRequisitosPopup;
	public BravinexGUI guiPostTutorial, guiHomeLayer, guiInfoEdificio, guiChat, guiBlock, guiDaily, guiMantenimiento;
	public BravinexGUI guiPopupSocial, guiPopupSocialMatchWin, guiPopupSocialConstruct,guiPopupSocialTutorial, guiPopupContacto, guiPopupReviewApp, guiPopupPromo, guiPopupAsociarFG;

	/*Menux*/
	public BravinexGUI guiMenu, guiMenuCompeticion, guiMenuNegociacion, guiMenuClub, guiMenuTienda, guiMenuEntrenador;

	/*Animations*/
	public BravinexGUIAnimation animationBotonPartido;

	private GameObject webviewObj;
	private UniWebView webview;

	public AppCameraControl cameraControl;
	public Edifici[] edificis;
	public delegate void acceptButton();
	/// <summary>
	/// Static, so only one set of popup callbacks is pending at a time and a new popup overwrites
	/// the previous one.
	/// </summary>
	public static acceptButton acceptCallback;
	public delegate void cancelButton();
	public static cancelButton cancelCallback;
	/// <summary>
	/// Screen names passed to App.web.showScreen when no delegate is set.
	/// </summary>
	public static string callbackWeb_ok;
	public static string callbackWeb_no;

	//sprites
	public Sprite[] spriteIcons;
	/// <summary>
	/// Parallel to spriteIcons: index i in both arrays refers to the same sprite.
	/// </summary>
	string[] spriteIconsNames;

	public virtual void Awake(){
		spriteIcons=Resources.LoadAll<Sprite>("iconos/spriteIcons");
		spriteIconsNames = new string[spriteIcons.Length];
		for(int i=0;i<spriteIconsNames.Length;i++){
			spriteIconsNames[i]=spriteIcons[i].name;
		}
	}

	public virtual void Start () {
		webviewObj=GameObject.FindGameObjectWithTag("uniWebView");
		// Requires an object tagged uniWebView; FindGameObjectWithTag returns null when there is
		// none, and this line then throws.
		webview=webviewObj.GetComponent<UniWebView>();
	}

    public virtual void Update()
    {
    }

	public void loadPartido(){
		App.screen.showLoading();
	    Application.LoadLevel("partido");
	}

	public void createInfoPopup(string title,string text){
		createInfoPopup(title,text,ScreenManager.home);
	}

	public void createInfoPopup(string title,string text,int next){
		// Only the sound depends on this value; the text is passed to showPopup unchanged.
		if(text=="CONNECTION_ERROR"){
			App.sound.playSound("connection_error");
		}else{
			App.sound.playSound("popup_info");
		}
		App.screen.showPopup(title,text,next);
	}

	public void createGeneralPopup(string title,string text){
		createGeneralPopup(title,text,"Accept","Cancel",null,null);
	}

	public void createGeneralPopup(string title,string text,string url_ok,string url_no){
		// These survive the call below because createPopup resets only the two delegates, not
		// these strings.
		callbackWeb_ok=url_ok;
		callbackWeb_no=url_no;
		createGeneralPopup(title,text,"Accept","Cancel",null,null);
	}

	public void createGeneralPopup(string title,string text,string acceptString,string cancelString,acceptButton accepted,cancelButton cancelled){
		createPopup(title,text,acceptString,cancelString,accepted,cancelled);
	}

	public void createPopup(string title,string text,string acceptString,string cancelString,acceptButton accepted,cancelButton cancelled){
		App.sound.playSound("popup_info");
		BravinexGUI gui=guiPopup;
		// Only the title goes through LocaleManager.getLiteral; the body and button labels are
		// shown as given.
		gui.FindElement("text_title").setFullText(LocaleManager.getLiteral(title));
		gui.FindElement("text").setText(text);
		gui.FindElement("btn_accept").setText(acceptString);
		gui.FindElement("btn_cancel").setText(cancelString);

		acceptCallback=accepted;
		cancelCallback=cancelled;

		guiHeader.gameObject.SetActive(false);
		gui.gameObject.SetActive(true);
		App.screen.showGUI((int)SCREEN.POPUP);
		// Clicks stay blocked until acceptPopup or cancelPopup allows them again.
		App.myCamera.setReadyClick(false);
		Tracker.trackAlert(title,text,1);
	}

	public void createMoneyPopup(string title,string text,string money,string urlCall,string urlCall2){
		App.sound.playSound("popup_info");
		guiMoneyPopup.GetComponent<GUIControllerPopupMoney>().createMoneyPopup(title,text,money,urlCall,urlCall2);
		App.myCamera.setReadyClick(false);
	}

	public void createMissionPopup(Mision mision){
		App.sound.playSound("money");
		guiMissionPopup.GetComponent<GUIControllerMission>().createMissionPopup(mision);
		App.myCamera.setReadyClick(false);
	}

	public void createSocialPopup(SocialPop social){
		App.sound.playSound("money");
		// MATCH_WIN and LEAGUE_WIN use one panel, four other types share a second panel, and every
		// remaining type goes to the construct panel.
		if(social.tipo==TIPO_POPUP_SOCIAL.MATCH_WIN||social.tipo==TIPO_POPUP_SOCIAL.LEAGUE_WIN){
			guiPopupSocialMatchWin.GetComponent<GUIControllerPopupSocialMatch>().createSocialPopup(social);
		}else if(social.tipo==TIPO_POPUP_SOCIAL.FRIEND_GIFT || social.tipo==TIPO_POPUP_SOCIAL.TUTORIAL ||
		   social.tipo==TIPO_POPUP_SOCIAL.EMPLEADO_DAILY||social.tipo==TIPO_POPUP_SOCIAL.SOCIO_DAILY){
			guiPopupSocialTutorial.GetComponent<GUIControllerPopupSocial>().createSocialPopup(social);
		} else{
			guiPopupSocialConstruct.GetComponent<GUIControllerPopupSocialConstruct>().createSocialPopup(social);
		}
		App.myCamera.setReadyClick(false);
	}

	public void createEdificio(Edifici edificio){
		guiEdificio.GetComponent<GUIControllerEdificio>().createEdificio(edificio); 
	}

	public void createAmpliarEdificio(Edifici edificio){
		guiAmpliar.GetComponent<GUIControllerAmpliar>().ampliarEdificio(edificio);
	}

	//Callbacks ok y cancel
	public static void acceptPopup(){
		// Priority order: stored delegate, then web screen, then simply closing the popups.
		if(acceptCallback!=null){
			acceptCallback();
		}else if(callbackWeb_ok!=null){
			App.web.showScreen(callbackWeb_ok);
		}else{
			App.screen.closePopups();
		}
		// This runs after the delegate, so callbacks stored by a popup the delegate itself opens
		// are cleared as well.
		clearCallbacks();
		App.myCamera.setReadyClick(true);
	}

	public static void cancelPopup(){

		// When not logged in, the cancel delegate still runs, then the block screen is shown; the
		// stored callbacks and the click lock are left as they are.
		if(!App.connection.logged){
			if(cancelCallback!=null){
				cancelCallback();
			}
			App.screen.showBlock("SIN_CONEXION");
			return;
		}

		// A cancel delegate returns early and skips the screen choice below, leaving nextScreen
		// as it was.
		if(cancelCallback!=null){
			cancelCallback();
			clearCallbacks();
			App.myCamera.setReadyClick(true);
			return;
		}

		// An empty string counts as no web screen here.
		if(callbackWeb_no!=null&&callbackWeb_no!=string.Empty){
			App.web.showScreen(callbackWeb_no);
		}else if(GUIControllerPopup.nextScreen>=0){
			App.screen.showGUI(GUIControllerPopup.nextScreen);
		}else{
			App.screen.closePopups();
		}

		// Reset so that the next popup starts with no target screen.
		GUIControllerPopup.nextScreen=-1;

		clearCallbacks();
		App.myCamera.setReadyClick(true);
	}

	private static void clearCallbacks(){
		acceptCallback=null;
		cancelCallback=null;
		callbackWeb_ok=null;
		callbackWeb_no=null;
	}

	//método para ajustar el número máximo al número de estrellas (empezando por 0)
	public void setStars5(int num, BravinexGUI.GUIObject stars){
		//El máximo de las estrellas es de 100 y con setStars5(), el max es 5, multiplicamos por 20.
		setStars100(num*20,stars);
	}
	//método para ajustar el número máximo al número de estrellas (empezando por 0)
	public void setStars10(int num, BravinexGUI.GUIObject stars){
		//El máximo de las estrellas es de 100 y con setStars10(), el max es 10, multiplicamos por 10.
		setStars100(num*10,stars);
	}

	//método para ajustar el número máximo al número de estrellas (empezando por 0)
	public void setStars100(int num, BravinexGUI.GUIObject stars)
	{
		// Rounded to the nearest half star; for example 57 becomes 6, which is three full stars.
		num=(int)Mathf.Round (num/10f); //como son un máximo de 10 estrellas, dividimos en el método set10(); por 10.

		// Each pair of units is one full star and an odd unit adds a half; 73 rounds to 7, giving
		// 3 full stars and a half in slot 3.
		int fullStars=(int)Mathf.Floor(num/2);

		int i=0;
		// Every slot is reset first, so stars from an earlier call disappear and slots past the
		// value stay hidden.
		foreach(BravinexGUI.GUIObjectData data in stars.array_data){
			data.visible=false;
			data.tex=null;
			if(i<fullStars){
				data.visible=true;
			}else if(i==fullStars&&num%2==1){
				data.visible=true;
				data.tex=(Texture2D)Resources.Load("newGUI/star-half");
			}
			i++;
		}
	}

	public Texture2D getIcon(string name){
		// IndexOf returns the first match for a duplicate name and -1 for an unknown one, which
		// yields null.
		int index=System.Array.IndexOf(spriteIconsNames,name);
		if(index>=0){
			Sprite spriteIcon=spriteIcons[index];

			// Each call builds a new texture from the sprite's rectangle inside its sheet;
			// GetPixels needs the sheet texture to be readable.
			Texture2D iconToReturn=new Texture2D((int)spriteIcon.rect.width,(int)spriteIcon.rect.height);
			Color[] spritePixels=spriteIcon.texture.GetPixels(
				(int)spriteIcon.rect.x,
				(int)spriteIcon.rect.y,
				(int)spriteIcon.rect.width,
				(int)spriteIcon.rect.height);
			iconToReturn.SetPixels(spritePixels);
			iconToReturn.Apply();
			return iconToReturn;
		}
		return null;
	}
}
