// Stand-in for the OneSignal (GameThrive) push plug-in: this device's ids are made once and kept in PlayerPrefs, tags are kept here, pushes come from the host.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	public delegate void IdsAvailable(string playerID, string pushToken);
	public delegate void TagsReceived(Dictionary<string, object> tags);

	const string PLAYER_ID_KEY = "OneSignal-player-id";
	const string PUSH_TOKEN_KEY = "OneSignal-push-token";

	static NotificationReceived notificationDelegate;
	static IdsAvailable idsWaiting;
	static string playerId;
	static string pushToken;

	/// <summary>The tags this device sent.</summary>
	public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

	/// <summary>
	/// Registers the device: the player id and push token are made on the first start and read
	/// back on the next ones. Callers of GetIdsAvailable that came first get them now.
	/// </summary>
	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
	{
		notificationDelegate = inNotificationDelegate;
		playerId = PlayerPrefs.GetString(PLAYER_ID_KEY, string.Empty);
		pushToken = PlayerPrefs.GetString(PUSH_TOKEN_KEY, string.Empty);
		if (playerId == string.Empty || pushToken == string.Empty)
		{
			playerId = Guid.NewGuid().ToString();
			pushToken = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			PlayerPrefs.SetString(PLAYER_ID_KEY, playerId);
			PlayerPrefs.SetString(PUSH_TOKEN_KEY, pushToken);
			PlayerPrefs.Save();
		}
		IdsAvailable waiting = idsWaiting;
		idsWaiting = null;
		if (waiting != null)
			waiting(playerId, pushToken);
	}

	/// <summary>Answers the ids at once after Init, or when Init comes.</summary>
	public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
	{
		if (playerId == null)
			idsWaiting += inIdsAvailableDelegate;
		else
			inIdsAvailableDelegate(playerId, pushToken);
	}

	public static void GetTags(TagsReceived inTagsReceivedDelegate)
	{
		Dictionary<string, object> copy = new Dictionary<string, object>();
		foreach (KeyValuePair<string, string> kvp in tags)
			copy.Add(kvp.Key, kvp.Value);
		inTagsReceivedDelegate(copy);
	}

	public static void SendTag(string tagName, string tagValue)
	{
		tags[tagName] = tagValue;
	}

	/// <summary>The host or a test: a push arrives while the game runs (isActive) or opens it.</summary>
	public static void ReceiveNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		if (notificationDelegate != null)
			notificationDelegate(message, additionalData ?? new Dictionary<string, object>(), isActive);
	}
}
