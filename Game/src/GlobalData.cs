/*
 * Holds game-wide state in static fields shared between scenes: store links, match settings,
 * penalty shootout results and unlock progress. Helpers move between scenes, record penalty kicks,
 * decide the shootout and map menu indexes to difficulty and duration. Friend unlock progress is
 * kept in PlayerPrefs as encrypted strings. Decrypt and Encrypt use the same key, so saved data
 * read back is readable.
 */
using System;
using System.Security;

using UnityEngine;


public class GlobalData : MonoBehaviour
{	
	public static Texture2D camisetaPartidoA;
	public static Texture2D camisetaPartidoB;

	public static int ONLINE_GAME;
	
	public static bool fakeShadowEnabled = false;

	public static bool isLite = false;
	public static bool isAmazon = true;
	

	public static string url_android_full = "market://details?id=com.example.footballgame";
	public static string url_iphone_full = "https://itunes.apple.com/app/example-football-game/id000000000";
	public static string amazon_url_full = "http://www.amazon.com/gp/mas/dl/android?p=com.example.footballgame";

	// Coins
	public static int INAPP_COINS_TIER_1 = 70;
	public static int INAPP_COINS_TIER_2 = 330;
	public static int INAPP_COINS_TIER_3 = 950;
	public static int INAPP_COINS_TIER_4 = 2150;
	public static int INAPP_COINS_TIER_5 = 5750;
	public static int INAPP_COINS_TIER_6 = 14300;

	
	// Offer
	public static int INAPP_OFFER_TIER_1 = 0;
	public static int INAPP_OFFER_TIER_2 = 5;
	public static int INAPP_OFFER_TIER_3 = 5;
    public static int INAPP_OFFER_TIER_4 = 10;
    public static int INAPP_OFFER_TIER_5 = 15;
    public static int INAPP_OFFER_TIER_6 = 20;
	
	// In Minutes
	public static int PACK_TIME_TIER_1 = 1;
    public static int PACK_TIME_TIER_2 = 3;
    public static int PACK_TIME_TIER_3 = 7;
    public static int PACK_TIME_TIER_4 = 15;
	public static int PACK_TIME_TIER_5 = 30;
			
	public static bool bMatchLoaded = false;
	public static int max_grada = 0;
	// Team being used by Player's
	public static bool isPartidoActual = false;
	// End Point of the Next Scene 
	public static string nextScene = "main_menu";
	public static string interstitialMsg = string.Empty;
	public static string IP_String = string.Empty;
	
	
	// Gameplay globals
	public static int forceBall = 0;
	public static int cameraType = 1;
	public static float ballVelocity = 0;
	public static bool pauseState = false;
	public static bool endGameState = false;
	
	
	// Penalty Shootout globals
	public static bool penaltyShoot = false;
	public static bool keeperControlled = false;
	public static int keeperDecision = -1;
	public static Vector3 penaltyForce;
	public static bool penaltyGoal;
	public static bool penaltyOut;
	public static bool keeperCollision;
	public static bool infoGUIEnabled;
	/// <summary>
	/// Each of the five slots holds 0 for a kick not yet taken, 1 for a goal and -1 for a miss.
	/// </summary>
	public static int[] team0PenaltyResult = new int[5]; 
	public static int[] team1PenaltyResult = new int[5]; 
	/// <summary>
	/// This is 0 during the first five kicks. It goes up by one each time a five-slot set fills and
	/// the sudden-death kicks start again from slot 0.
	/// </summary>
	public static int penaltyRonda = 0;
	public static bool keeperCollisionTeam1 = false;
	public static bool keeperCollisionTeam2 = false;
	
	public static int currentTeam = 0; // 0 or 1
	
	public static float timeScale = 1;
	
	public static int goals_1 = 0; // Goles del equipo 1
	public static int goals_2 = 0; // Goles del equipo 2
	
	public static int penalty_winner = 0; // Qué equipo ganó en los penales
	
		
	
	
// Set difficult and game durations
	
	public static string Difficult = "EASY";
	public static int DurationMinutes = 5;
	public static bool competition_random = false;
	 	
	
    public static GameState state = GameState.Main;

    

    // Tactica
    public static simulador.Tactic[] tactics = null;
	
	
	/// <summary>
	/// Returns url_android_full whatever the values of isAmazon or isLite.
	/// </summary>
	public static string getUrlFull ()
	{	
		return url_android_full;
	}
	
	public static string getUrlCurrent ()
	{
		
		return getUrlFull ();
	}
	
	public static void goToAppStore ()
	{
		
		Application.OpenURL (getUrlFull ());
	}
	
	/// <summary>
	/// In the lite build the target scene and message are stored in nextScene and interstitialMsg
	/// before the scene named interstitial loads. Otherwise the target loads directly.
	/// </summary>
	public static void goToInterstital (string next, string msg)
	{
		if (isLite) {
			interstitialMsg = msg;
			nextScene = next;
			Application.LoadLevel ("interstitial");
		} else {
			Application.LoadLevel (next);
		}
	}
	
	public static bool checkInternetReachability ()
	{

		return true;
	}
	
	/// <summary>
	/// Records a friend's request in one of three unlock slots for the mode saved under
	/// WAITING_TO_UNLOCK, and returns early when that mode is -1. Each slot is stored as "a/b/id",
	/// and the three slots are joined by '_'. Parts missing from the saved string keep "0", "0" and
	/// an empty id.
	/// </summary>
	public static void newSealArrived (mobileIntegration.FrientRequest f)
	{
		int mode = PlayerPrefs.GetInt ("WAITING_TO_UNLOCK", -1);/// mode: 0 6, 1 16, 2 26
		
		string player_id = mobileIntegration.getPlayerId ();
		
		if (mode == -1) {
			return;
		}
		
		// Only modes 6, 16 and 26 load saved data. Any other mode starts from empty slots but is
		// still saved under DATA_UNLOCK_ plus that mode.
		string data = string.Empty;
		if (mode == 6) {
			data = PlayerPrefs.GetString ("DATA_UNLOCK_6", string.Empty);
		} else if (mode == 16) {
			data = PlayerPrefs.GetString ("DATA_UNLOCK_16", string.Empty);
		} else if (mode == 26) {
			data = PlayerPrefs.GetString ("DATA_UNLOCK_26", string.Empty);
		}
		
		string[] a = new string[3];
		string[] b = new string[3];
		string[] ids = new string[3];
		
		a [0] = "0";
		a [1] = "0";
		a [2] = "0";
		
		b [0] = "0";
		b [1] = "0";
		b [2] = "0";
		
		ids [0] = string.Empty;
		ids [1] = string.Empty;
		ids [2] = string.Empty;
		
		if (data != string.Empty) {
			
			data = EncDec.Decrypt (data, "ENCRYPTION_KEY_PLACEHOLDER");
			
			string[] m = data.Split ('_');
			
			for (int i=0; i<3; i++) {
				
				if (i < m.Length) {
					
					string[] p = m [i].Split ('/');
					
					if (p.Length >= 1) {
						a [i] = p [0];
					}
					
					if (p.Length >= 2) {
						b [i] = p [1];
					}
					
					if (p.Length >= 3) {
						ids [i] = p [2];
					}						
				}
			}
		}
		
		// This picks the first slot not yet marked "1" whose earlier slots do not already hold
		// this sender. For example, if slot 0 holds sender X and X sends again, slots 1 and 2 are
		// both skipped, index reaches 3 and nothing is claimed.
		int index = 0;
		for (; index < 3; index++) {
			
			if (a [index] != "1") {
				
				bool alreadySend = false;
				for (int j=0; j<index; j++) {
					if (ids [j] == f.sender_id) {
						alreadySend = true;
					}	
				}
				
				if (!alreadySend) {
					break;
				}
			}
		}

		if (index < 3) {
		
			a [index] = "1";
			ids [index] = f.sender_id;
			
			PlayerPrefs.SetString ("URL_PICTURE_FRIEND_" + mode + "_" + index, f.sender_image);
		}
		
		// The string is rebuilt and saved even when no slot was claimed.
		data = a [0] + "/" + b [0] + "/" + ids [0] + "_" + a [1] + "/" + b [1] + "/" + ids [1] + "_" + a [2] + "/" + b [2] + "/" + ids [2];
		
		data = EncDec.Encrypt (data, "ENCRYPTION_KEY_PLACEHOLDER");
		
		PlayerPrefs.SetString ("DATA_UNLOCK_" + mode, data);
		
		// Once all three slots are marked "1", GLORY_<mode>_UNLOCKED is stored as an encrypted
		// "1".
		if (a [0] == "1" && a [1] == "1" && a [2] == "1") {
			PlayerPrefs.SetString ("GLORY_" + mode + "_UNLOCKED", EncDec.Encrypt ("1", "ENCRYPTION_KEY_PLACEHOLDER"));
			
		}
		
		PlayerPrefs.Save ();
		
	}
	
	
	public static void resetPenaltyStats ()
	{
		team0PenaltyResult = new int[5];
		team1PenaltyResult = new int[5];
		
		penaltyRonda = 0;
	}
	
	/// <summary>
	/// Writes penaltyGoal into the first untaken slot of the given team, so penaltyGoal must be set
	/// before this call. Team 0 kicks first. When its five slots are full, both arrays are cleared
	/// and penaltyRonda goes up, which starts a new sudden-death set.
	/// </summary>
	public static void updatePenaltyStatus (int idTeam)
	{
		int index = 0;
		bool found = false;
		if (idTeam == 0) {
		
			while (index != 5 && !found) {
			
				if (team0PenaltyResult [index] == 0) {
					found = true;
				
				} else {
					index++;
				}
			}
		
			if (index == 5) {
			
				index = 0;		
				team0PenaltyResult = new int[5];
				team1PenaltyResult = new int[5];
			
				penaltyRonda++;
			}
		
			team0PenaltyResult [index] = penaltyGoal ? 1 : -1;
		
		} else {
		
			while (index != 5 && !found) {
			
			
				if (team1PenaltyResult [index] == 0) {
					found = true;
				
				} else {
					index++;
				}
			}
			
			if (index == 5) {
			
				index = 0;
					
				penaltyRonda++;
			}
		
			team1PenaltyResult [index] = penaltyGoal ? 1 : -1;
		}
		
	}
	
	/// <summary>
	/// Returns 0 or 1 for the winning team, or -1 while the shootout is undecided. The loop counts
	/// goals up to the first untaken slot. In the first round a team wins once its lead exceeds the
	/// kicks the other team has left. For example, team 0 scores 3 of 3 and team 1 scores 0 of 3.
	/// At i=3, 3 &gt; 0 + (5 - 3), so 0 is returned.
	/// </summary>
	public static int checkPenaltyResult ()
	{
		int counter0 = 0;
		int counter1 = 0;
		
		for (int i=0; i<5; i++) {
		
			counter0 += team0PenaltyResult [i] == 1 ? 1 : 0;
			counter1 += team1PenaltyResult [i] == 1 ? 1 : 0;
		
			if (team0PenaltyResult [i] == 0 && penaltyRonda == 0) {
				if (counter0 > counter1 + (5 - i)) {
					return 0;
				} else if (counter1 > counter0 + (5 - i)) {
					return 1;
				} else {
					return -1;
				}
			} else if (team0PenaltyResult [i] == 0 && penaltyRonda > 0) {
				if (counter0 > counter1) {
					return 0;
				} else if (counter1 > counter0) {
					return 1;
				}
			}
			
			if (i == 4 && team1PenaltyResult [i] != 0) {
				if (counter0 > counter1) {
					return 0;
				} else if (counter1 > counter0) {
					return 1;
				} else {
					return -1;
				}
			}
		
		
			// Here team 0 has taken one kick more than team 1. Team 1 still has 5 - i kicks, and
			// team 0 has 4 - i.
			if (team1PenaltyResult [i] == 0 && penaltyRonda == 0) {
				if (counter0 > counter1 + (5 - i)) {
					return 0;
				} else if (counter1 > counter0 + (4 - i)) {
					return 1;
				} else {
					return -1;
				}
			} else if (team1PenaltyResult [i] == 0) {
				return -1;
			}
		}
		
		return -1;
	}
	
	
	public static void EndMatch(){
		
	}
	
	/// <summary>
	/// Values outside 0 to 2 leave Difficult unchanged.
	/// </summary>
	public static void setDifficult (int dif)
	{
		switch (dif) {
			case (0):			// Easy
					Difficult = "EASY";
					break;
			case (1):			// Medium
					Difficult = "MEDIUM";
					break;
			case (2):			// Hard
					Difficult = "HARD";
					break;
    	}
	}
	
	/// <summary>
	/// Values outside 0 to 3 leave DurationMinutes unchanged.
	/// </summary>
	public static void setDuration (int dur)
	{
		switch (dur) {
			case (0):			// 3 Minutos
				DurationMinutes = 3;
				break;
			case (1):			// 5 Minutes
				DurationMinutes = 5;
				break;
			case (2):			// 10 Minutes
				DurationMinutes = 10;
				break;
			case (3):			// 15 Minutes
				DurationMinutes = 15;
				break;
		}
	}
	
	public static void setCompetitionRandom (bool rnd)
	{
		competition_random = rnd;
	}
}
