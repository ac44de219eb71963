using UnityEngine;
using Facebook;

/// <summary>
/// Base of the game's Facebook component (FacebookStriker2): one instance, kept across scenes, that
/// starts the SDK, logs the user in and shares stories. GetInstance is null while no such
/// component is in the scene.
/// </summary>
public class FacebookCore : MonoBehaviour {

	private static FacebookCore instance;

	public static FacebookCore GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		// A second copy loaded with a later scene destroys itself; the first one survives.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public virtual void Start()
	{
		FB.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		Slog.Log("FB init, logged in: " + FB.IsLoggedIn);
	}

	/// <summary>
	/// On success the Facebook id becomes the user's, the profile is stored for FBprofile and the
	/// social login moves on; otherwise OnLoggedInFailed is called.
	/// </summary>
	public void Login()
	{
		FB.Login("public_profile,user_friends", LoginCallback);
	}

	private void LoginCallback(FBResult result)
	{
		if (!FB.IsLoggedIn)
		{
			Slog.Log("FB login failed: " + result.Error);
			OnLoggedInFailed();
			return;
		}

		App.connection.userFacebook = FB.UserId;
		PlayerPrefs.SetString("user_profile_id", FB.UserId);
		PlayerPrefs.SetString("user_profile_picture", "https://graph.facebook.com/" + FB.UserId + "/picture?width=100&height=100");
		PlayerPrefs.Save();

		App.connection.socialNextStep();
	}

	public virtual void OnLoggedInFailed()
	{
	}

	/// <summary>Shares a story with the game's link; the callback gets the SDK's answer.</summary>
	public virtual void feed(string title, string text, FacebookDelegate callback)
	{
		FB.Feed(string.Empty, UserConnection.StrikerUrl, title, text, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, callback);
	}
}
