using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes a player's kit texture from its look: the shirt in its base colour with the overlay
/// colour on the chest for striped shirt types, the number's colour where the number goes, and the
/// pants below. Colours are hex strings such as "ff0000".
/// </summary>
public class TextureGen : MonoBehaviour {

	public enum DICTIONARY_KEYS {
		SHIRT_TYPE, SHIRT_BASE_COLOR, SHIRT_OVERLAY_COLOR, PANTS_COLOR, NUMBER_COLOR, NUMBER, IS_GK,
		GK_SLEEVE_COLOR, LINES_LEG_COLOR, LINES_NECK_COLOR, SKIN_TYPE, IS_BEARD, BEARD_COLOR
	}

	const int size = 64;

	public Texture2D getLook(Dictionary<DICTIONARY_KEYS, string> dictionary) {
		Color camiseta = color(dictionary[DICTIONARY_KEYS.SHIRT_BASE_COLOR]);
		Color rayas = color(dictionary[DICTIONARY_KEYS.SHIRT_OVERLAY_COLOR]);
		Color pantalon = color(dictionary[DICTIONARY_KEYS.PANTS_COLOR]);
		Color numero = color(dictionary[DICTIONARY_KEYS.NUMBER_COLOR]);
		bool conRayas = dictionary[DICTIONARY_KEYS.SHIRT_TYPE] != "0";
		Texture2D tex = new Texture2D(size, size);
		for (int y = 0; y < size; y++) {
			for (int x = 0; x < size; x++) {
				Color c;
				if (y < size / 3) c = pantalon;
				else if (x >= size * 3 / 8 && x < size * 5 / 8 && y >= size / 2 && y < size * 3 / 4) c = numero;
				else if (conRayas && (x / (size / 8)) % 2 == 1) c = rayas;
				else c = camiseta;
				tex.SetPixel(x, y, c);
			}
		}
		tex.Apply();
		return tex;
	}

	static Color color(string hex) {
		int rgb = int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
	}
}
