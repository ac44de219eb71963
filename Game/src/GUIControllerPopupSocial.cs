/*
 * Social reward popup. createSocialPopup stores the SocialPop and fills the title, the text and
 * the reward badges. Accept posts a Facebook feed item whose callback reports dar_social with ok 1
 * or 0 to home_acciones.php and accepts the popup. Close reports ok 0 and closes. A "not logged
 * in" result starts a login and sets silentSaveFacebook.
 */
using UnityEngine;
using Facebook;

public class GUIControllerPopupSocial : BravinexGUIController {
	/// <summary>
	/// Set by createSocialPopup; the button handlers and the feed callback read its fb texts and
	/// uid.
	/// </summary>
	SocialPop actualSocial;
	public override void CustomStart () {
	}
	
	public override void CustomUpdate () {
	}
	
	bool silentSaveFacebook = false;
	public override void OnClickListener (string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
		}
		
		if (element == "btn_accept") {
			App.sound.playSound ("click");
			FacebookCore.GetInstance().feed( actualSocial.fb_title, actualSocial.fb_text, fbSocialCallback);
		}else if (element == "btn_close"){
            WWWForm forma = new WWWForm();
            forma.AddField("acc","dar_social");
            forma.AddField("ok","0");
            forma.AddField("uid",actualSocial.uid);
            App.connection.postUrl(UserConnection.StrikerUrl + "home_acciones.php", forma,null);
            goBack();
		}
	}
	
	void fbSocialCallback(FBResult res){
		// Both error forms trigger a login; the feed is not re-posted here, and the flag makes the
		// next non-login callback also post the account link.
		if (res.Error == "not logged in" || res.Text == "{\"error\":\"not logged in\"}"){
			FacebookCore.GetInstance().Login();
			silentSaveFacebook = true;
		}else{
            WWWForm forma = new WWWForm();
            forma.AddField("acc","dar_social");
			// ok is 1 only with no error and a reply that is not the cancelled JSON; any other
			// outcome reports 0.
			if(string.IsNullOrEmpty(res.Error) && res.Text != "{\"cancelled\":true}"){
            	forma.AddField("ok","1");
			}else{
				forma.AddField("ok","0");
			}
            forma.AddField("uid",actualSocial.uid);
            App.connection.postUrl(UserConnection.StrikerUrl + "home_acciones.php", forma,callbackPagarSocial);
			// The account link is posted once and the flag is reset.
			if(silentSaveFacebook){
				// guardar facebook silenciosamente
				WWWForm loginBD = new WWWForm();
	            loginBD.AddField("accion", "ok");
	            loginBD.AddField("fid", App.connection.userFacebook);
	            loginBD.AddField("gid", App.connection.userGoogle);
	            loginBD.AddField("mid", App.connection.userMobile);
	            App.connection.postUrl(UserConnection.StrikerUrl + "asociarMobile.php", loginBD, null);
				silentSaveFacebook = false;
			}
			Main.acceptPopup();
		}
	}

    void callbackPagarSocial(string data, bool success)
    {
    }

	public override void goBack () {
		App.screen.closePopups();
	}
	
	public void acceptButtonSocial () {
		App.screen.closePopups();
	}
	
	
	public void createSocialPopup(SocialPop social) {
		Slog.Log("CreateSocialPopup("+social+")");
		actualSocial = social;
		BravinexGUI gui = App.main.guiPopupSocialTutorial;
		gui.FindElement("title").setFullText(social.title);
		gui.FindElement("text").setFullText(social.text);
		// Each reward badge shows only for a positive amount, formatted with App.formatNumber.
		if(social.balones>0){
			gui.FindElement("bgSocialOro").visible = true;
			gui.FindElement("bgSocialOro").setFullText(App.formatNumber(social.balones));
		}else{
			gui.FindElement("bgSocialOro").visible = false;
		}
		if(social.dinero>0){
			gui.FindElement("bgSocialMoney").visible = true;
			gui.FindElement("bgSocialMoney").setFullText(App.formatNumber(social.dinero));
		}else{
			gui.FindElement("bgSocialMoney").visible = false;
		}
		App.screen.showGUI(ScreenManager.guiPopupSocialTutorial);
	}
}
