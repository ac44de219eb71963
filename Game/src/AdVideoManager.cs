/// <summary>
/// Static entry to the video ads. It owns one AdVideoPlatform, made and started on first use. A
/// rewarded video reports back through the platform's callback, which hands the reward to the
/// callback given to ShowAwardedVideo. disableVideos stops the interstitial videos (for paying
/// users); rewarded videos stay, as the player asks for them.
/// </summary>
public class AdVideoManager
{
	public delegate void OnVideoViewed(string name, int amount);

	private static AdVideoPlatform platform;
	private static OnVideoViewed pendingCallback;
	private static bool videosDisabled = false;

	private static AdVideoPlatform getPlatform()
	{
		if (platform == null)
		{
			platform = new AdVideoNetwork();
			platform.Init(new AdVideoPlatform.onRewarderVideoViewed(rewardedVideoViewed));
		}
		return platform;
	}

	// Only the callback of the last ShowAwardedVideo gets the reward, and only once.
	private static void rewardedVideoViewed(string name, int amount)
	{
		OnVideoViewed callback = pendingCallback;
		pendingCallback = null;
		if (callback != null)
		{
			callback(name, amount);
		}
	}

	public static bool isAwardedVideoAvailable()
	{
		return getPlatform().isRewardedVideoAvailable();
	}

	public static void ShowAwardedVideo(OnVideoViewed callback)
	{
		pendingCallback = callback;
		getPlatform().showRewardedVideo();
	}

	public static bool isInterstitialVideoAvailable(string zoneId)
	{
		return !videosDisabled && getPlatform().isAdVideoAvailable(zoneId);
	}

	public static void ShowInterstitialVideo(string zoneId)
	{
		if (videosDisabled)
		{
			return;
		}
		getPlatform().showAdVideo(zoneId);
	}

	public static void disableVideos()
	{
		videosDisabled = true;
	}
}
