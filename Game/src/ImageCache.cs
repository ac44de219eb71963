/*
 * Caches textures by name in a dictionary shared by all instances, and keeps a base64 copy of each
 * in `PlayerPrefs` under "SM2-si-" plus the name. That copy lets `has` and `get` find images saved
 * in an earlier session.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

public class ImageCache : MonoBehaviour {

	static Dictionary<string, Texture2D> loadedImages;
	public ImageCache() {
		if (loadedImages == null) loadedImages = new Dictionary<string,Texture2D>();
	}

	public bool has(string name) {
		return loadedImages.ContainsKey(name) || !string.IsNullOrEmpty(PlayerPrefs.GetString(("SM2-si-"+name), string.Empty));
	}

	public Texture2D get(string name) {
		if(loadedImages.ContainsKey(name)) {
			return loadedImages[name];
		} else {
			string img = PlayerPrefs.GetString(("SM2-si-"+name), string.Empty);
			// A texture decoded from `PlayerPrefs` is returned without being added to the
			// dictionary, so each such call decodes it again. An empty stored string is treated as
			// absent.
			if (!string.IsNullOrEmpty(img)) {
				byte[] bytes = Convert.FromBase64String(img);
				Texture2D newTex = new Texture2D(128, 128);
				newTex.LoadImage(bytes);
				return newTex;
			} else {
				return null;
			}
		}
	}

	public void set(string name, Texture2D img) {
		loadedImages[name] = img;
		string enc;
		if (img.format == TextureFormat.ATF_RGB_JPG || img.format == TextureFormat.ATF_RGB_JPG) {
			enc = Convert.ToBase64String(img.EncodeToJPG());
		} else {
			enc = Convert.ToBase64String(img.EncodeToPNG());
		}
		PlayerPrefs.SetString(("SM2-si-"+name), enc);		
	}

}
