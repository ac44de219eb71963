/*
 * Holds achievement codes as static strings, a table mapping each code to an identifier string,
 * and two calls that pass progress on to mobileIntegration. setLogro reports a code at most once
 * per device by keeping a flag in PlayerPrefs under logro_ plus the code, and tells the caller
 * whether this call was the first. addLogro passes an increment on without keeping any local
 * record. Every member is static, so no instance of this MonoBehaviour is needed to use them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Logros : MonoBehaviour {

	/// <summary>
	/// Each code string also forms the PlayerPrefs key setLogro builds, so changing one resets that
	/// achievement's saved flag.
	/// </summary>
	public static string play_10_games="play_10";
	public static string play_50_games="play_50";
	public static string play_100_games="play_100";
	public static string play_200_games="play_200";
	public static string play_500_games="play_500";
	public static string play_1000_games="play_1000";


	/// <summary>
	/// The score_N_game and score_N_one_game codes are distinct strings, each with its own flag and
	/// table entry.
	/// </summary>
	public static string score_3_game="score_3_game";
	public static string score_5_game="score_5_game";
	public static string score_10_game="score_10_game";
	public static string score_20_game="score_20_game";

	public static string score_10="score_10";
	public static string score_50="score_50";
	public static string score_100="score_100";
	public static string score_200="score_200";
	public static string score_1000="score_1000";
	public static string score_10000="score_10000";

	public static string score_3_one_game="score_3_one_game";
	public static string score_5_one_game="score_5_one_game";
	public static string score_10_one_game="score_10_one_game";


	public static string get_1000_online="get_1000_online";
	public static string get_2000_online="get_2000_online";
	public static string get_5000_online="get_5000_online";
	public static string get_10000_online="get_10000_online";
	public static string get_50000_online="get_50000_online";
	public static string get_100000_online="get_100000_online";

	public static string complete_rtg_5="complete_rtg_5";
	public static string complete_rtg_15="complete_rtg_15";
	public static string complete_rtg_25="complete_rtg_25";
	public static string complete_rtg_35="complete_rtg_35";

	public static string buy_5_pw="buy_5_pw";
	public static string buy_10_pw="buy_10_pw";
	public static string buy_20_pw="buy_20_pw";
	public static string buy_50_pw="buy_50_pw";
	public static string buy_100_pw="buy_100_pw";
	public static string buy_250_pw="buy_250_pw";

	public static string complete_rtg="complete_rtg";

	public static string win_mundial_fase_final="win_mundial_fase_final";
	public static string win_mundial_fase_clasif="win_mundial_fase_clasif";

	public static string first_online_competition="first_online_competition";
	public static string second_online_competition="second_online_competition";
	public static string third_online_competition="third_online_competition";


	/// <summary>
	/// Maps each of the 41 codes above to its identifier string, each code once as a key; looking
	/// up a code missing here with the indexer throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, string> achievements_android=new Dictionary<string, string>(){ 
		{play_10_games,"ACHIEVEMENT_ID_01"},{play_50_games,"ACHIEVEMENT_ID_02"},{play_100_games,"ACHIEVEMENT_ID_03"},{play_200_games,"ACHIEVEMENT_ID_04"},{play_500_games,"ACHIEVEMENT_ID_05"},{play_1000_games,"ACHIEVEMENT_ID_06"},
		{score_3_game,"ACHIEVEMENT_ID_07"},{score_5_game,"ACHIEVEMENT_ID_08"},{score_10_game,"ACHIEVEMENT_ID_09"},{score_20_game,"ACHIEVEMENT_ID_10"},
		{score_10,"ACHIEVEMENT_ID_11"},{score_50,"ACHIEVEMENT_ID_12"},{score_100,"ACHIEVEMENT_ID_13"},{score_200,"ACHIEVEMENT_ID_14"},{score_1000,"ACHIEVEMENT_ID_15"},
		{score_10000,"ACHIEVEMENT_ID_16"},
		{score_3_one_game,"ACHIEVEMENT_ID_17"},{score_5_one_game,"ACHIEVEMENT_ID_18"},{score_10_one_game,"ACHIEVEMENT_ID_19"},
		{get_1000_online,"ACHIEVEMENT_ID_20"},{get_2000_online,"ACHIEVEMENT_ID_21"},{get_5000_online,"ACHIEVEMENT_ID_22"},
		{get_10000_online,"ACHIEVEMENT_ID_23"},{get_50000_online,"ACHIEVEMENT_ID_24"},{get_100000_online,"ACHIEVEMENT_ID_25"},
		{complete_rtg_5,"ACHIEVEMENT_ID_26"},{complete_rtg_15,"ACHIEVEMENT_ID_27"},{complete_rtg_25,"ACHIEVEMENT_ID_28"},{complete_rtg_35,"ACHIEVEMENT_ID_29"},
		{buy_5_pw,"ACHIEVEMENT_ID_30"},{buy_10_pw,"ACHIEVEMENT_ID_31"},{buy_20_pw,"ACHIEVEMENT_ID_32"},
		{buy_50_pw,"ACHIEVEMENT_ID_33"},{buy_100_pw,"ACHIEVEMENT_ID_34"},{buy_250_pw,"ACHIEVEMENT_ID_35"},
		{complete_rtg,"ACHIEVEMENT_ID_36"},
		{win_mundial_fase_final,"ACHIEVEMENT_ID_37"},{win_mundial_fase_clasif,"ACHIEVEMENT_ID_38"},
		{first_online_competition,"ACHIEVEMENT_ID_39"},{second_online_competition,"ACHIEVEMENT_ID_40"},{third_online_competition,"ACHIEVEMENT_ID_41"}
	}; 

	
	/// <summary>
	/// Example: the first call with play_10 reads logro_play_10 as 0, reports it, stores 1 and
	/// returns true; every later call reads 1 and returns false without reporting. The flag is
	/// written after the report call, so if that call throws the code stays unflagged and is
	/// reported again next time. These flags use plain PlayerPrefs, not the encrypted store used
	/// for the locale.
	/// </summary>
	public static bool setLogro(string code) {
		int valor = PlayerPrefs.GetInt("logro_"+code, 0);
		if(valor == 0) {
			mobileIntegration.setLogroMobile(code);
			PlayerPrefs.SetInt("logro_"+code, 1);
		}

		return (valor == 0);
	}

	/// <summary>
	/// Unlike setLogro, nothing is stored locally, so each call is passed on regardless of earlier
	/// calls.
	/// </summary>
	public static void addLogro(string code, int val, int current, int total) {
		mobileIntegration.addLogroMobile(code,val);
	}
}
