using UnityEngine;

/// <summary>
/// The UI texts of one language, the asset that LocaleManager loads from Resources/Locale.
/// </summary>
public class LocaleData : ScriptableObject
{
    [System.Serializable]
    public class Entry
    {
        public string _key;
        public string _text;
    }

    public Entry[] _strings;
}
