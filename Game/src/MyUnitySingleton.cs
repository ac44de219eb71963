/*
 * Keeps a single object alive across scene loads and lets any code start or stop its audio through
 * static calls once Awake has run.
 */
using UnityEngine;

[System.Serializable]
public class MyUnitySingleton : MonoBehaviour {
	
	private static MyUnitySingleton instance;
	
	public static MyUnitySingleton GetInstance()
	{
		return instance;
	}
	
	public virtual void Awake () 
	{
		// A later duplicate destroys itself, so the first registered copy is the one kept.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static void pauseMusic()
	{
		if(instance != null)
		{
			instance.audio.Stop();	
		}
	}
	
	public static void playMusic()
	{
		if(instance != null)
		{
			instance.audio.Play();	
		}
	}
}
