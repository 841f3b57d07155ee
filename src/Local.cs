using UnityEngine;
using System.Collections.Generic;
using System;

public class Local : MonoBehaviour
{
    public static readonly string ENGLISH_CODE = "en";
    public static readonly string FRENCH_CODE = "fr";
    public static readonly string SPANISH_CODE = "es";
    public static readonly string RUSSIAN_CODE = "ru";

    public string languageCode; // set by system. En, Fr, Sp, Ru

    public static readonly string DICTIONARY_PATH = "Localization/unicode/";

    private static Local _instance;
    public static Local Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                _instance = go.AddComponent<Local>();
                go.name = "LocalizationManager (Singleton)";
            }
            return _instance;
        }
    }

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "NOT_FOUND";

    void Awake()
    {
        if (_instance == null) // If this is the first instance:
        {
            _instance = this; // Register this instance
            // Grab the language:
            if (this.languageCode == null || this.languageCode == string.Empty)
            {
                this.languageCode = GetLanguageSufix();
            }
            LoadLocalizedText(languageCode);
        }
        else if (_instance != this) // If a instance has already been registered, destroy this instance as a duplicate.
        { 
            Destroy(gameObject); 
        }

        DontDestroyOnLoad(gameObject); // Make sure this instance persists between scene loads.
    }

    /// <summary>
    /// Loads the localized text from json file.
    /// </summary>
    /// <param name="languageSufix">Language sufix (fr, en, es, ru)</param>
    public void LoadLocalizedText(string languageSufix)
    {
        string dictionaryPath = DICTIONARY_PATH + "dic_" + languageSufix;
        Debug.Log("Loading localization file: " + dictionaryPath);
        
        localizedText = new Dictionary<string, string>();
        TextAsset fileAsset = Resources.Load(dictionaryPath, typeof(TextAsset)) as TextAsset;

        if (fileAsset != null)
        {
            string fileContent = fileAsset.text;
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(fileContent);
            for (int i = 0; i < loadedData.items.Length; i++)
            {
                localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }

            Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
        }
        else
        {
            Debug.LogError("Cannot find file!");
        }

        isReady = true;
    }

    /// <summary>
    /// Gets the value for a localized text for a given key.
    /// </summary>
    /// <returns>The text or "NOT_FOUND" if missing.</returns>
    /// <param name="key">The key for the localized text.</param>
    public string Value(string key)
    {
        string result = missingTextString;
        if (localizedText != null && localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }

    /// <summary>
    /// Returns if this instance is ready for localization.
    /// </summary>
    /// <returns><c>true</c>, if it is ready, <c>false</c> otherwise.</returns>
    public bool GetIsReady()
    {
        return isReady;
    }

    private string GetLanguageSufix()
    {
        if (!string.IsNullOrEmpty(GameRules.FORCE_LANGUAGE))
        {
            return GameRules.FORCE_LANGUAGE;
        }
        if (Application.systemLanguage == SystemLanguage.French)
        {
            return FRENCH_CODE;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            return SPANISH_CODE;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            return RUSSIAN_CODE;
        }
        else
        {
            return ENGLISH_CODE;
        }
    }
}

[Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
