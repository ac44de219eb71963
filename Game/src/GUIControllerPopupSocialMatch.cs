/*
 * Shows a popup after a match and handles Facebook sharing. Sharing and reporting to the server
 * work the same way as in the construction popup: feed post, then ok=1 or ok=0 with the uid, plus
 * an account link after a "not logged in" result. Closing it returns to the home screen instead of
 * closing popups. createSocialPopup must run first, because it stores actualSocial. It decodes the
 * item's JSON payload as an array and takes the score and two shirt ids from positions that depend
 * on tipo, then fills the labels and fetches the shirt images.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook;
using System.Text.RegularExpressions;

public class GUIControllerPopupSocialMatch : BravinexGUIController
{
	private SocialPop actualSocial;
	private bool silentSaveFacebook;

	public override void CustomStart ()
	{}

	public override void CustomUpdate()
	{
		
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if(gameobj == "load")
		{}
		if(element == "btnSocial")
		{
			App.sound.playSound("click");
			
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
			
			App.connection.postUrl(UserConnection.StrikerUrl + "home_acciones.php" , forma, null);
			
			goBack();
		}
	}

	private void fbSocialCallback(FBResult res)
	{
		// Both places where "not logged in" can appear are checked; a login is started instead of
		// reporting to the server.
		if (res.Error == "not logged in" || res.Text == "{\"error\":\"not logged in\"}")
		{
			FacebookCore.GetInstance().Login();
			silentSaveFacebook = true;
		}
		else
		{
			WWWForm forma = new WWWForm();
			forma.AddField("acc", "dar_social");
			// A cancelled post or any error reports ok=0; only a clean post reports ok=1.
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
		// Unlike the construction popup, this one goes back by showing the home screen.
		App.screen.showGUI(ScreenManager.home);
	}
	
	public void acceptButtonSocial()
	{
		App.screen.showGUI(ScreenManager.home);
	}
	
	public void createSocialPopup(SocialPop social)
	{
		App.myCamera.setReadyClick(false);
		
		actualSocial = social; // Aqui se guarda para devolverlos si no compartes
		
		BravinexGUI gui = App.main.guiPopupSocialMatchWin;

		// The payload is expected to be a JSON array; the entries used below are cast to string.
		ArrayList vars = (ArrayList)MiniJSON.jsonDecode(actualSocial.payload);

		// These defaults are shown when tipo is neither 1 nor 16, or when the array is too short
		// for an entry.
		string resultLeft = "-";
		string resultRight = "-";
		int shirtLeft = 0;
		int shirtRight = 0;

		try 
		{
			// For tipo 1 the score "left-right" is at vars[1] and the two shirt ids are at vars[4]
			// and vars[5].
			if(actualSocial.tipo == 1 ) // VICTORIA
			{
				if(vars.Count > 1)
				{
					// "-"[0] is the char '-'; for example, "3-1" splits into "3" and "1".
					string[] split = ((string)vars[1]).Split( "-"[0] );
					if( split.Length > 1 )
						resultLeft = split[0];
					if( split.Length > 1  )
						resultRight = split[1];
				}
				if(vars.Count > 4)
				{
					// Every non-digit character is removed before parsing; for example, "#12a"
					// becomes "12".
					string result = Regex.Replace( (string)vars[4], @"[^0-9]", String.Empty ); 
					shirtLeft = (int)SBT.parseShitData( result , "int");
				}
				if(vars.Count > 5)
				{
					string result = Regex.Replace( (string)vars[5], @"[^0-9]", String.Empty ); 
					shirtRight = (int)SBT.parseShitData( result , "int");
				}
			}
			else if(actualSocial.tipo == 16) // EMPATE AMISTOSO
			{
				// For tipo 16 the score is at vars[0] and the shirt ids are at vars[2] and
				// vars[3].
				if(vars.Count > 0)
				{
					string[] split = ((string)vars[0]).Split( "-"[0] );
					if( split.Length > 0 )
						resultLeft = split[0];
					if( split.Length > 1  )
						resultRight = split[1];
				}
				if(vars.Count > 2)
				{
					string result = Regex.Replace( (string)vars[2], @"[^0-9]", String.Empty ); 
					shirtLeft = (int)SBT.parseShitData( result , "int");
				}
				if(vars.Count > 3)
				{
					string result = Regex.Replace( (string)vars[3], @"[^0-9]", String.Empty ); 
					shirtRight = (int)SBT.parseShitData( result , "int");
				}
			}
		}
		catch (UnityException e)
		{
			// A UnityException is only logged, and values parsed before it keep their place, with
			// defaults for the rest.
			Debug.Log (e.Message);
			Debug.Log (e.StackTrace);
		}



		gui.FindElement("titleVictory").setFullText(social.title);
		gui.FindElement("text").setFullText(social.text );
		gui.FindElement("resultLeft").setFullText(resultLeft);
		gui.FindElement("resultRight").setFullText(resultRight);

		// mode 2 for social avatars
		if( shirtLeft > 0 )
			App.connection.fetchimage(UserConnection.StrikerUrl + "camiseta_equipo.php?id=" + shirtLeft + "&tipo=2" , gui.FindElement("shirtLeft")); 

		// An id of 0 or less, including the default, leaves that shirt element without a fetched
		// image.
		if( shirtRight > 0 )
			App.connection.fetchimage(UserConnection.StrikerUrl + "camiseta_equipo.php?id=" + shirtRight + "&tipo=2" , gui.FindElement("shirtRight")); 
		
		// These are fixed label keys, the same for every match result.
		gui.FindElement("bgSocialMoral").setText("MORAL" ); // moral
		gui.FindElement("bgSocialEnergy").setText("ENERGIA"); // energia
		
		App.screen.showGUI(ScreenManager.guiPopupSocialMatchWin);
	}
}
