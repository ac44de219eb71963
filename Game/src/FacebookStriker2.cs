/*
 * FacebookCore subclass for this game. It shows an alert popup when login fails and posts feed
 * stories with the game's link and a fixed image.
 */
using UnityEngine;

public class FacebookStriker2 : FacebookCore {

	 

	public FacebookStriker2 () {
	
	}
	
	public override void Start () {

		base.Start();
	
	}
	
	public override void OnLoggedInFailed() {	
		App.main.createInfoPopup("ALERT", "FACEBOOK_LOGIN_ERROR");	
	}
	
	public override void feed(string title, string text, Facebook.FacebookDelegate callback) {
		
			// If the user is not logged in, this call only starts a login and posts nothing.
			if (!FB.IsLoggedIn){ Login(); } else {
			
            FB.Feed(string.Empty, 
            	UserConnection.StrikerUrl, 
                title,
                text,
                string.Empty,
                "http://e1.game.example/img/login-page/carousel/landing1.jpg",
                string.Empty,
                string.Empty, string.Empty, string.Empty, null, callback);
			}
	}

}
