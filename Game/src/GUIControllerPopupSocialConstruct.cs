/*
 * Shows a popup offering a social reward for a construction, and reports the result of sharing it
 * on Facebook to the game server. createSocialPopup stores the SocialPop, fills the popup text and
 * reward label, then shows the screen; it must run before any click, because the click handler and
 * the Facebook callback both read actualSocial. The share button posts a feed story and hands the
 * outcome to fbSocialCallback, which sends ok=1 or ok=0 with the item's uid. A "not logged in"
 * result starts a login and sets silentSaveFacebook, so a later successful callback also posts the
 * account-link form.
 */
using UnityEngine;
using Facebook;

public class GUIControllerPopupSocialConstruct : BravinexGUIController
{
	/// <summary>
	/// Set by createSocialPopup; its fb_title, fb_text and uid are read when the share button is
	/// clicked, in the callback, and when closing.
	/// </summary>
	private SocialPop actualSocial;
	/// <summary>
	/// Stays true from a "not logged in" callback until a later callback takes the else branch and
	/// posts the account-link form.
	/// </summary>
	private bool silentSaveFacebook;

	public override void CustomStart ()
	{}

	public override void CustomUpdate()
	{
	
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		// The "load" branch does nothing; the element checks below are a separate if, so they
		// still run for it.
		if(gameobj == "load")
		{}
		if(element == "btnSocial")
		{
			App.sound.playSound("click");

			// The result of the feed post comes back in fbSocialCallback, which decides what the
			// server is told.
			FacebookCore.GetInstance().feed(                        
				actualSocial.fb_title,                        
				actualSocial.fb_text,
				fbSocialCallback);


		}
		else if(element == "btn_close")
		{
			// Click en el fondo, significa que ha cerrado el popup
			// Enviar servidor que ha pasado de esta screen
			WWWForm forma = new WWWForm();
			forma.AddField("acc", "dar_social");
			forma.AddField("ok", "0");
			forma.AddField("uid", actualSocial.uid);

			// No callback is passed, so the response is ignored, and the popup closes at once
			// without waiting for it.
			App.connection.postUrl(UserConnection.StrikerUrl + "home_acciones.php" , forma, null);

			goBack();
		}
	}

	private void fbSocialCallback(FBResult res)
	{
		// Not being logged in can show up either in Error or as this JSON body in Text, so both
		// are checked.
		if (res.Error == "not logged in" || res.Text == "{\"error\":\"not logged in\"}")
		{
			FacebookCore.GetInstance().Login();
			// The popup stays open here, so the player can press share again after logging in.
			silentSaveFacebook = true;
		}
		else
		{
			WWWForm forma = new WWWForm();
			forma.AddField("acc", "dar_social");
			// ok=1 only when there is no error and the post was not cancelled; for example, an
			// empty Error with Text "{\"cancelled\":true}" still sends ok=0.
			if (string.IsNullOrEmpty(res.Error) && res.Text != "{\"cancelled\":true}")
			{
				forma.AddField("ok", "1");
			}
			else{
				forma.AddField("ok", "0");
			}

			forma.AddField("uid", actualSocial.uid);
			App.connection.postUrl(UserConnection.StrikerUrl + "home_acciones.php" , forma, callbackPagarSocial);


			if(silentSaveFacebook)
			{
				WWWForm parametros = new WWWForm();
				parametros.AddField("accion", "ok");
				parametros.AddField("fid", App.connection.userFacebook);
				parametros.AddField("gid", App.connection.userGoogle);
				parametros.AddField("mid", App.connection.userMobile);
				App.connection.postUrl(UserConnection.StrikerUrl + "asociarMobile.php", parametros, null);
				silentSaveFacebook = false;
			}


			// CERRAR POPUP YA
			Main.acceptPopup();
		}
	}

	private void callbackPagarSocial(string data, bool success)
	{
	}

	public override void goBack()
	{
		App.screen.closePopups();
	}

	public void acceptButtonSocial()
	{
		App.screen.closePopups();
	}

	public void createSocialPopup(SocialPop social)
	{
		App.myCamera.setReadyClick(false);

		actualSocial = social; // Aqui se guarda para devolverlos si no compartes

		BravinexGUI gui = App.main.guiPopupSocialConstruct;


		gui.FindElement("title").setFullText(social.title);
		gui.FindElement("text").setFullText(social.text );
		// extra picks a fixed label key; any other value shows the ball count, hidden when below 1
		// (for example, balones 0 hides the label but still sets its text to "0").
		if(social.extra =="apodo")
		{
			gui.FindElement("bgSocialOro").setText("APODO"); // nick			
		}
		else if(social.extra =="pack")
		{
			gui.FindElement("bgSocialOro").setText("PACK_MANAGER");
		}
		else if(social.extra =="energia")
		{
			gui.FindElement("bgSocialOro").setText("ENERGIA");
		}
		else
		{
			if(social.balones < 1)
			{
				gui.FindElement("bgSocialOro").visible = false;
			}
			else
			{
				gui.FindElement("bgSocialOro").visible = true;
			}

			gui.FindElement("bgSocialOro").setText(social.balones + ""); 
		}
		
		App.screen.showGUI(ScreenManager.guiPopupSocialConstruct);
	}
}
