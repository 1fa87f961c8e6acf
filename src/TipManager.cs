using UnityEngine;

/// <summary>
/// The tips that loading screens show, one picked at random each time.
/// </summary>
public class TipManager : MonoBehaviour
{
    [System.Serializable]
    public class Tip
    {
        [TextId] public string _textId;

        public string Text { get { return LocaleManager.Instance.GetString(_textId); } }
    }

    public Tip[] _tips;

    private static TipManager _instance = null;
    public static TipManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public Tip GenerateLoadingTip()
    {
        return _tips[Random.Range(0, _tips.Length)];
    }
}
