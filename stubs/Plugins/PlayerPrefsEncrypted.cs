// Stand-in for the PlayerPrefsEncrypted store asset: values kept in UnityEngine.PlayerPrefs under the same keys, in this file's own encoded form.
using System;
using System.Text;
using UnityEngine;

public class PlayerPrefsEncrypted
{
	// A stored value is this prefix followed by the Base64 of the value's UTF-8 text.
	const string PREFIX = "ppe:";

	static void set(string key, string value)
	{
		PlayerPrefs.SetString(key, PREFIX + Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty)));
	}

	/// <summary>The stored text, or null when the key is missing or was not written by this class.</summary>
	static string get(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;
		string stored = PlayerPrefs.GetString(key, string.Empty);
		if (!stored.StartsWith(PREFIX, StringComparison.Ordinal))
			return null;
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(stored.Substring(PREFIX.Length)));
		}
		catch (FormatException)
		{
			return null;
		}
	}

	public static void SetString(string key, string value)
	{
		set(key, value);
	}

	public static string GetString(string key, string defaultValue)
	{
		string v = get(key);
		return v == null ? defaultValue : v;
	}

	public static void SetInt(string key, int value)
	{
		set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key, int defaultValue)
	{
		int i;
		string v = get(key);
		return v != null && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i) ? i : defaultValue;
	}

	public static void SetBool(string key, bool value)
	{
		set(key, value ? "1" : "0");
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		string v = get(key);
		if (v == "1")
			return true;
		if (v == "0")
			return false;
		return defaultValue;
	}
}
