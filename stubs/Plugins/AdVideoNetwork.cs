// Stand-in for the video ad network behind the game's AdVideoPlatform (rewarded and interstitial zones): it always has a video, and a rewarded one is watched to the end.
using UnityEngine;

public class AdVideoNetwork : AdVideoPlatform
{
	/// <summary>The reward the network's rewarded zone is set up to give.</summary>
	public static string rewardName = "reward";
	public static int rewardAmount = 1;

	public int rewardedVideosShown;
	public int adVideosShown;

	bool initialized;
	bool paused;

	public override void Init(onRewarderVideoViewed _callb)
	{
		callback = _callb;
		initialized = true;
	}

	public override bool isRewardedVideoAvailable()
	{
		return initialized && !paused;
	}

	public override bool isAdVideoAvailable(string videoId)
	{
		return initialized && !paused && !string.IsNullOrEmpty(videoId);
	}

	/// <summary>Plays the rewarded video; the player watches it all, so the reward is reported.</summary>
	public override void showRewardedVideo()
	{
		if (!isRewardedVideoAvailable())
			return;
		rewardedVideosShown++;
		Debug.Log("Ad: rewarded video watched");
		if (callback != null)
			callback(rewardName, rewardAmount);
	}

	public override void showAdVideo(string videoId)
	{
		if (!isAdVideoAvailable(videoId))
			return;
		adVideosShown++;
		Debug.Log("Ad: video " + videoId + " watched");
	}

	public override void onApplicationPause(bool pause)
	{
		paused = pause;
	}
}
