/*
 * Maps sound names to Resources paths and plays them as one-shot clips at the origin. Each clip is
 * loaded on first use and cached by name. Music runs through the component's own audio source.
 * Music and sound flags are saved to PlayerPrefs on each change and reloaded in Start, which must
 * run before playSound.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour{
	public bool soundEnabled = true;
	public bool musicEnabled = true;
	public float soundVolume = 1.0f;
	
	/// <summary>
	/// Stays at the origin; every one-shot clip is played there.
	/// </summary>
	private Vector3 pos;
	private Dictionary<string,string> sounds;
	private Dictionary<string,AudioClip> soundPool;

	private void Start () {
		pos = Vector3.zero;
		
		sounds = new Dictionary<string,string>();
		
		// Sonidos de UI
		sounds["click"] = "Sounds/click";
		// Several names share one path, such as click and back; each name still gets its own cache
		// entry.
		sounds["back"] = "Sounds/click";
		sounds["new_message"] = "Sounds/load";
		sounds["popup_edificio"] = "Sounds/misc_menu";
		sounds["popup_ampliar"] = "Sounds/misc_menu_2";
		sounds["popup_info"] = "Sounds/misc_menu_3";
		sounds["close"] = "Sounds/click_2";
		sounds["build"] = "Sounds/estrelles";
		sounds["balones"] = "Sounds/sharp_echo";
		sounds["mision"] = "Sounds/positive";
		sounds["no_money"] = "Sounds/misc_sound";
		sounds["money"] = "Sounds/abrir_regalo";
		sounds["connection_error"] = "Sounds/negative";
		sounds["popup_error"] = "Sounds/negative";
		
		sounds["partido_gol"] = "SONIDOS STRIKER/newAudio/publico-gol-corto";
		sounds["partido_casi"] = "SONIDOS STRIKER/PUBLICOS/publicocasigol1";
		sounds["partido_casi_rival"] = "SONIDOS STRIKER/newAudio/rebotevalla";
		
		sounds["partido_fin"] = "SONIDOS STRIKER/newAudio/silbato-tres-nuevo-2";
		sounds["partido_pito"] = "SONIDOS STRIKER/SILBATOS/scorto";
		
		soundPool = new Dictionary<string,AudioClip>();

		loadState ();
	}

	private void Update () {
	}

	public void playMusic () {
		audio.Play ();
		musicEnabled = true;
		saveState ();
	}

	public void stopMusic () {
		audio.Stop ();
		musicEnabled = false;
		saveState ();
	}

	public void pauseMusic () {
		audio.Pause();
		// Pausing keeps musicEnabled true, so a paused state is saved as enabled.
		musicEnabled = true;
		saveState ();
	}
	
	public void setSoundState (bool state) {
		soundEnabled = state;
		saveState ();
	}

	public void playSound (string name) {
		// A disabled sound flag or an unknown name plays nothing.
		if (soundEnabled && sounds.ContainsKey(name)) {
			AudioClip clip;
			
			// Recuperación o carga del sonido
			if (soundPool.ContainsKey(name)) {
				clip = soundPool[name];
			} else {
				clip = Resources.Load(sounds[name]) as AudioClip;
				// A null result is cached too, so a missing asset is not reloaded on every call.
				soundPool[name] = clip;
			}
			
			if (clip != null) AudioSource.PlayClipAtPoint(clip, pos, soundVolume);
		}
	}
	
	private void saveState () {
		PlayerPrefs.SetInt("musicEnabled-game", musicEnabled ? 1 : 0);
		PlayerPrefs.SetInt("soundEnabled-game", soundEnabled ? 1 : 0);
	}

	private void loadState () {
		// A default of 1 means both flags start enabled when no preference has been saved yet.
		musicEnabled = PlayerPrefs.GetInt("musicEnabled-game", 1) == 1;
		soundEnabled = PlayerPrefs.GetInt("soundEnabled-game", 1) == 1;
		// Loading only stops music when it is disabled; it never starts playback.
		if (!musicEnabled) audio.Stop();
	}
	
}
