/// <summary>
/// Abstract base for ad video providers: Init takes a callback reporting a reward name and amount,
/// and each availability check pairs with a matching show method.
/// </summary>
public abstract class AdVideoPlatform
{
    public onRewarderVideoViewed callback;
    public delegate void onRewarderVideoViewed(string name,int amount);

    protected AdVideoPlatform()
    {

    }

    public abstract void Init(onRewarderVideoViewed _callb);
    public abstract bool isRewardedVideoAvailable();
    public abstract bool isAdVideoAvailable(string videoId);
    public abstract void showRewardedVideo();
    public abstract void showAdVideo(string videoId);

    public abstract void onApplicationPause(bool pause);
}
