/*
 * Registers with OneSignal in Start, and configurePushNotifications then requests the device ids
 * and tags. OnGetIds stores the ids in static fields, posts them to the game server's
 * notifications.php and then requests the player record. Purchase, session and device calls build
 * player URLs from the stored userID and return without sending while it is empty. Their JSON
 * bodies are built by string concatenation and sent through sendServerCommunication.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ServerNotifications : MonoBehaviour
{
	/// <summary>
	/// Empty until OnGetIds supplies an id; every player-specific request checks this first.
	/// </summary>
	private static string userID = string.Empty ;
	private static string pushToken = string.Empty ;

	private static string APP_ID = "YOUR_ONESIGNAL_APP_ID";
	private static string GOOGLE_CLOUD_PROJECT = "YOUR_GOOGLE_PROJECT_NUMBER";
	private static PushDevice deviceInfo;
	/// <summary>
	/// Replaced with a new dictionary on each tags callback instead of being merged.
	/// </summary>
	private static Dictionary<string, string> userTags;

	/// <summary>
	/// HandleNotification is registered as the received-notification callback at initialisation.
	/// </summary>
	private void Start(){
		// 1 - ONE SIGNAL
		OneSignal.Init(APP_ID, GOOGLE_CLOUD_PROJECT, new OneSignal.NotificationReceived(HandleNotification));

	}

	/// <summary>
	/// The ids and tags requests are independent; only the ids callback leads to server
	/// registration.
	/// </summary>
	public void configurePushNotifications () {

		OneSignal.GetIdsAvailable(new OneSignal.IdsAvailable(OnGetIds));
		OneSignal.GetTags(new OneSignal.TagsReceived(OnGetUserTags));

	}	
	
	/// <summary>
	/// Both values are stored even when empty, but the server post only happens with a userID;
	/// getDeviceInfo is called either way and returns on its own guard.
	/// </summary>
	private void OnGetIds(string us_id , string push_to){
		userID = us_id ;
		pushToken = push_to ;
		if (!string.IsNullOrEmpty(userID)) {
			WWWForm wwwform = new WWWForm();
			wwwform.AddField("t", "init");
			wwwform.AddField("notId",userID);
			wwwform.AddField("pushToken",pushToken);
			App.connection.postUrl(UserConnection.StrikerUrl + "notifications.php", wwwform, (string text, bool success) => {

			});
		}
		getDeviceInfo();
	}
	
	private void OnGetUserTags(Dictionary<string, object> tags) {
		userTags = new Dictionary<string, string>();
		
		// Keys come from a dictionary, so Add cannot hit a duplicate; each value is stored as its
		// ToString text.
		foreach(KeyValuePair<string, object> kvp in tags) {
			userTags.Add(kvp.Key,kvp.Value.ToString());
		}
	}

	private void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		foreach (string key1 in additionalData.Keys) {
		}
	}

	/// <summary>
	/// Builds the notification body by hand: title and text pass through LocaleManager.getLiteral
	/// and go into the "en" headings and contents. With extra {a:"1", b:"2"} the body gains
	/// ,"data": {"a":"1","b":"2"}. An empty receiverID sends nothing.
	/// </summary>
	public void sendNotificationToUser(string receiverID, string title, string text, Dictionary<string, string> extra)
	{
		if (string.IsNullOrEmpty(receiverID)) {
			return;
		}

		string endpoint = "https://gamethrive.com/api/v1/notifications";
		string jsonText = 	"{" +
			"\"app_id\": \"" + APP_ID + "\"," +
				"\"isAndroid\": true," +
				"\"isIos\": true," +
				"\"isWP\": true," +
				"\"isAdm\": true," +
				"\"headings\": { \"en\": \"" + LocaleManager.getLiteral(title)  + "\" }," +
				"\"contents\": { \"en\": \"" + LocaleManager.getLiteral(text)  + "\" }," +
				"\"include_player_ids\": [\"" + receiverID + "\"]" ;

		if (extra != null && extra.Count > 0) {
			jsonText += ",\"data\": {" ;
			// Counts written entries so a comma goes before every entry except the first.
			var c = 0;
			foreach(string key in extra.Keys) {
				if (c > 0) {
					jsonText += "," ;
				}
				jsonText += "\"" + key + "\":\"" + extra[key] + "\"";
				c ++;
			}
			jsonText += "}";
		}

		// The outer object is closed only after the optional data block has been appended.
		jsonText +="}" ;

		// The response is passed to an empty callback, so the result is discarded.
		sendServerCommunication (endpoint, jsonText, "POST", (string txt, bool success) => {
		});
	}
	
	public void trackOnPurchase (double price) {
		if (string.IsNullOrEmpty(userID)) {
			return;
		}
		string endpoint = "https://onesignal.com/api/v1/players/" + userID + "/on_purchase";
		// Invariant culture keeps a dot separator: 4.99 is written as 4.99 even under a locale
		// that uses 4,99.
		string jsonText ="{ \"price\": " + price.ToString(CultureInfo.InvariantCulture) + " }";
		
		sendServerCommunication(endpoint, jsonText, "POST", null);
	}
	
	public void sendTag (string key, string value) {
		OneSignal.SendTag(key, value);
	}
	
	private void trackOnSessionStarted () {
		if (string.IsNullOrEmpty(userID)) {
			return;
		}
		// Needs both the player id and device info; timezone is written unquoted as a JSON number.
		if (deviceInfo == null) {
			return;
		}
		string endpoint = "https://onesignal.com/api/v1/players/" + userID + "/on_session";
		string jsonText ="{" +
			"\"identifier\": \"" + deviceInfo.identifier + "\"," +
				"\"language\": \"" + deviceInfo.language + "\"," +
				"\"timezone\": " + deviceInfo.timezone + "," +
				"\"ad_id\": \"" + deviceInfo.ad_id + "\"," +
				"\"game_version\": \"" + deviceInfo.game_version + "\"," +
				"\"device_model\": \"" + deviceInfo.device_model + "\"" +
			"}";
		
		sendServerCommunication(endpoint, jsonText, "POST", null);
	}
	
	private void getDeviceInfo () {
		if (string.IsNullOrEmpty(userID)) {
			return;
		}
		string endpoint = "https://onesignal.com/api/v1/players/" + userID;
		
		// The player record is fetched, but a successful response is not parsed here.
		sendServerCommunication(endpoint, string.Empty, "GET", (string response, bool success) => {
			if (success) {
			} else {
				Debug.Log("getDeviceInfo fail");
			}
		});
	}
	
	private void sendServerCommunication (string endpoint, string jsonText, string httpAction, UserConnection.GeneralCallback callback) {
		// Wraps the caller's callback so callers may pass null.
		App.connection.rawJsonUrl(endpoint, jsonText, httpAction, (string text, bool success) => {
			if (callback != null) {
				callback(text, success);
			}
		});
	}
}

/// <summary>
/// Device fields read by trackOnSessionStarted: identifier, language, timezone, ad_id, game_version
/// and device_model.
/// </summary>
public class PushDevice
{
	public string identifier = string.Empty;
	public string language = string.Empty;
	public string game_version = string.Empty;
	public string device_os = string.Empty;
	public string device_model = string.Empty;
	public string ad_id = string.Empty;
	public string amount_spent = string.Empty;
	public string invalid_identifier = string.Empty;
	public int session_count;
	public int timezone;
	public int device_type;
	public Dictionary<string, string> tags;
	public int last_active;
	public int created_at;
	public int badge_count;

}
