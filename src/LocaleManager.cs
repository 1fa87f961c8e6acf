using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up UI texts by key in the current language's strings, loaded from Resources/Locale/lang.
/// </summary>
public class LocaleManager : MonoBehaviour
{
    public string _lang = "en";

    private string _currentLang;
    private Dictionary<string, string> _strings = new Dictionary<string, string>();

    private static LocaleManager _instance = null;
    public static LocaleManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(LocaleManager)) as LocaleManager;
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        Load(_lang);
        // Labels given a key show its text.
        SpriteText.Translate = GetString;
    }

    public string CurrentLang
    {
        get { return _currentLang; }
    }

    void Load(string lang)
    {
        LocaleData data = Resources.Load("Locale/" + lang) as LocaleData;
        _currentLang = lang;
        _strings.Clear();
        foreach (LocaleData.Entry entry in data._strings)
        {
            _strings[entry._key] = entry._text;
        }
    }

    /// <summary>
    /// A key with no text is returned as it is, so the label shows the key.
    /// </summary>
    public string GetString(string key)
    {
        string text;
        if (_strings.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
