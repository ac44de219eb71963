// Stand-in for the banner and interstitial ads plug-in (AdsManager): no ad network, it keeps what would be on screen.
using UnityEngine;

public class AdsManager
{
	public static bool initialized;
	public static bool bannerVisible;
	public static bool adsDisabled;
	public static int interstitialsShown;

	// Game time (Time.realtimeSinceStartup) of the last interstitial; none yet.
	static float lastInterstitialTime = float.NegativeInfinity;

	/// <summary>Starts the ads with the banner on screen, unless ads were disabled.</summary>
	public static void initAds()
	{
		initialized = true;
		bannerVisible = !adsDisabled;
	}

	public static void hideBanner()
	{
		bannerVisible = false;
	}

	/// <summary>Shows a full-screen ad; the player closes it at once. Nothing when ads are disabled.</summary>
	public static void showInterstitial(int type)
	{
		if (!initialized || adsDisabled)
			return;
		interstitialsShown++;
		lastInterstitialTime = Time.realtimeSinceStartup;
		Debug.Log("Ad: interstitial shown and closed");
	}

	/// <summary>Whether more than the given seconds of game time went by since the last interstitial (true before the first).</summary>
	public static bool HasPassedMoreThanSinceLastIntersitital(int seconds)
	{
		return Time.realtimeSinceStartup - lastInterstitialTime > seconds;
	}

	/// <summary>No more ads for this user (a paying one): the banner goes and no interstitial shows.</summary>
	public static void disableAds()
	{
		adsDisabled = true;
		bannerVisible = false;
	}
}
