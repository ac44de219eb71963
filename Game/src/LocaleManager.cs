/*
 * Loads a JSON table of translated strings from the Resources path locales/<name> and answers
 * lookups by key, filling [label] placeholders with the values given. The locale name comes from
 * an encrypted player preference, or from the device's system language when none is stored. A
 * failed load falls back to English once. All state is static, and getLiteral loads on first use,
 * so callers need not load first. Keys not found are recorded in localeMissing and returned with
 * underscores turned into spaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocaleManager {

    /// <summary>
    /// Name of the locale last chosen or loaded; null until a load or change runs.
    /// </summary>
    static string current_locale;
    /// <summary>
    /// Set only after a table decodes; while false, each getLiteral call tries loading again.
    /// </summary>
    static bool locale_loaded;
    static Dictionary<string, string> localeMissing;

    /// <summary>
    /// Decoded key-to-value table; stays null when no locale, English included, could be loaded.
    /// </summary>
    static Dictionary<string, System.Object> locale = null;

    public static string getCurrentLocale() {
        return current_locale;
    }

    /// <summary>
    /// An empty or absent stored name means no choice was saved, so the system language decides.
    /// </summary>
    public static void loadCurrentLocale() {
        string currLocale = PlayerPrefsEncrypted.GetString("serverSaverLocale", string.Empty);
        if(string.IsNullOrEmpty(currLocale)) {
            loadBestLocale();
        } else {
            loadLocale(currLocale);
        }
    }

    /// <summary>
    /// Only records and saves the name; the table is not reloaded until loadLocale runs.
    /// </summary>
    public static void changeCurrentLocale(string newLoc) {
        current_locale = newLoc;
        PlayerPrefsEncrypted.SetString("serverSaverLocale", newLoc);
    }

    /// <summary>
    /// Languages without a case here get English, and Catalan gets the Spanish table; the choice is
    /// saved before loading, so later starts skip this detection.
    /// </summary>
    public static void loadBestLocale() {
        string language = "en";
        if (Application.systemLanguage == SystemLanguage.Catalan) {
            language = "es";
        } else if (Application.systemLanguage == SystemLanguage.French) {
            language = "fr";
        } else if (Application.systemLanguage == SystemLanguage.German) {
            language = "de";
        } else if (Application.systemLanguage == SystemLanguage.Italian) {
            language = "it";
        } else if (Application.systemLanguage == SystemLanguage.Spanish) {
            language = "es";
        } else if (Application.systemLanguage == SystemLanguage.Portuguese) {
            language = "pt";
        } 

        changeCurrentLocale(language);
        loadLocale(language);
    }

    public static void loadLocale(string locale_name) { 
        Debug.Log("Locale "+locale_name);

        bool success = false;

        TextAsset txt = Resources.Load("locales/" + locale_name) as TextAsset;

        // A missing resource retries with English; if English itself is missing the recursion
        // stops with nothing loaded.
        if (txt == null) {
            if (locale_name != "en") {
                loadLocale( "en");
            }
            return;
        }

        Dictionary<string, System.Object> decodedTable = (Dictionary<string, System.Object>)JsonParser.JsonDecode( txt.text, ref success);

        if (success) {
            locale_loaded = true;
            // After a fallback this becomes en while the saved preference keeps the requested
            // name.
            current_locale = locale_name;
            locale = decodedTable;
            loadLanguageMissing(locale_name);
        } else if (locale_name != "en") {
            loadLocale("en");
            return;
        }
    }

    /// <summary>
    /// These overloads build a label dictionary for the general overload; repeating a label name
    /// makes Dictionary.Add throw.
    /// </summary>
    public static string getLiteral(string key, string lab1, string val1)
    {
        Dictionary<string, string> labels = new Dictionary<string, string>();
        labels.Add(lab1, val1);
        return getLiteral(key, labels);
    }

    public static string getLiteral(string key, string lab1, string val1, string lab2, string val2)
    {
        Dictionary<string, string> labels = new Dictionary<string, string>();
        labels.Add(lab1, val1);
        labels.Add(lab2, val2);
        return getLiteral(key, labels);
    }

    public static string getLiteral(string key, string lab1, string val1, string lab2, string val2, string lab3, string val3)
    {
        Dictionary<string, string> labels = new Dictionary<string, string>();
        labels.Add(lab1, val1);
        labels.Add(lab2, val2);
        labels.Add(lab3, val3);
        return getLiteral(key, labels);
    }

    public static string getLiteral(string key)
    {
        return getLiteral(key, null);
    }

    public static string getLiteral(string key, Dictionary<string, string> labels)
    {
        if (!locale_loaded)
        {
            loadCurrentLocale();
        }
        // Example: key goal_scored absent from the table returns goal scored and records the key.
        if (locale == null || !locale.ContainsKey(key))
        {
            if (locale != null)
            {
                localeMissing[key] = key;
            }
            return key.Replace("_", " ");
        }

        // An entry decoded as JSON null is treated like a missing key.
        string value = locale[key] != null ? locale[key].ToString() : null;
        if (value == null)
        {
            if (locale != null)
            {
                localeMissing[key] = key;
            }
            value = key.Replace("_", " ");
        }

        // Each [label] is replaced everywhere; value Score: [n] with label n=3 gives Score: 3.
        if (labels != null)
        {
            foreach (string label in labels.Keys)
            {
                value = value.Replace("[" + label + "]", labels[label]);
            }
        }
        return value;
    }

    /// <summary>
    /// Changes the entry in memory only, and does nothing while no table is loaded.
    /// </summary>
    public static void setLiteral(string key, string literal)
    {
        if(locale != null)
        {
            locale[key] = literal;
        }
    }

    /// <summary>
    /// Starts an empty missing-key record each time a table loads.
    /// </summary>
    public static void loadLanguageMissing(string lang) {
        localeMissing = new Dictionary<string, string>();
    }

    public static void saveLanguageMissing() {
    }
}
