// Stand-in for the mobileIntegration native bridge (Google Play Games, achievements, local notifications, analytics, photo picker): nobody is signed in to Play Games; the rest is kept here.
using System.Collections.Generic;
using UnityEngine;

public class mobileIntegration
{
	public delegate void PickImageDelegate(Texture2D texture);

	/// <summary>A friend's request to unlock something, as the native side hands it over.</summary>
	public class FrientRequest
	{
		public string sender_id = string.Empty;
		public string sender_image = string.Empty;
	}

	/// <summary>A local notification waiting to be shown.</summary>
	public class Notification
	{
		public string title;
		public string text;
		public string tag;
		/// <summary>Game time (Time.realtimeSinceStartup) at which it shows.</summary>
		public float showAt;
	}

	/// <summary>The store page of the game, opened to update it.</summary>
	public static string MARKET_URL = "market://details";

	/// <summary>Version code of this build, compared with the one the server asks for.</summary>
	public static int VERSION_CODE = 1;

	/// <summary>The image the photo picker hands back; set by the host or a test. Null: the user picks nothing.</summary>
	public static Texture2D imageToPick;

	public static event PickImageDelegate OnPickImageReturn;

	public static bool initialized;
	public static readonly List<string> unlockedAchievements = new List<string>();
	public static readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	public static readonly List<Notification> notifications = new List<Notification>();
	/// <summary>Analytics events, each "category|action|label|value".</summary>
	public static readonly List<string> trackedEvents = new List<string>();

	// Play Games: no account can sign in here, so these stay empty.
	static string gamesPlayerId = string.Empty;
	static string gamesPlayerName = string.Empty;

	public static void inicializar(string param, bool flag)
	{
		initialized = true;
	}

	public static int getVersionCode()
	{
		return VERSION_CODE;
	}

	public static bool isLoggedGames()
	{
		return gamesPlayerId != string.Empty;
	}

	/// <summary>The Play Games sign-in cannot be reached from this machine: nobody gets signed in.</summary>
	public static void signInGames()
	{
		Debug.Log("Google Play Games: sign-in is not available");
	}

	public static string getPlayerId()
	{
		return gamesPlayerId;
	}

	public static string getShowNameGame()
	{
		return gamesPlayerName;
	}

	/// <summary>Unlocks an achievement; one already unlocked stays as it is.</summary>
	public static void setLogroMobile(string code)
	{
		if (!unlockedAchievements.Contains(code))
			unlockedAchievements.Add(code);
	}

	/// <summary>Adds steps to an incremental achievement.</summary>
	public static void addLogroMobile(string code, int value)
	{
		int steps;
		achievementSteps.TryGetValue(code, out steps);
		achievementSteps[code] = steps + value;
	}

	/// <summary>
	/// Schedules a notification delayMs from now. It replaces one with the same tag; a negative
	/// delay only removes that one, as there is nothing left to announce.
	/// </summary>
	public static void createNotification(string title, string text, int delayMs, string tag)
	{
		notifications.RemoveAll(n => n.tag == tag);
		if (delayMs < 0)
			return;
		Notification notification = new Notification();
		notification.title = title;
		notification.text = text;
		notification.tag = tag;
		notification.showAt = Time.realtimeSinceStartup + delayMs / 1000f;
		notifications.Add(notification);
	}

	public static void trackEvent(string category, string action, string label, long value)
	{
		trackedEvents.Add(category + "|" + action + "|" + label + "|" + value);
	}

	/// <summary>Opens the photo picker: it answers with imageToPick when one is set, else the user picks nothing.</summary>
	public static void startSearchingImage()
	{
		Texture2D picked = imageToPick;
		imageToPick = null;
		if (picked != null && OnPickImageReturn != null)
			OnPickImageReturn(picked);
	}
}
