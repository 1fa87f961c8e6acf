/*
 * Shows the player's HP as a fraction on a progress bar. Init shows the bar when maxHP is 2 or
 * more, hides it for 1, and only logs for anything lower. Each UpdateHP sets the bar and restarts
 * a 5-second timer that Update counts down. IgnoreDamage reads that timer as a short window just
 * after a hit.
 */
#region Include

using UnityEngine;

#endregion

#region PlayerHPBarManager

public class PlayerHPBarManager : MonoBehaviour
{
    #region Static Members
    const float _displayTimeMax = 5f;
    private static PlayerHPBarManager _instance = null;

    public static PlayerHPBarManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(PlayerHPBarManager)) as PlayerHPBarManager;
            return _instance;
        }
    }
    #endregion

    #region Members
    private float _displayTime = 0;
    private int _maxHP = 1;
    private UIPanel _panel = null;
    private bool _onlyOneHP = false;
    private UIProgressBar _bar = null;

    public bool IgnoreDamage
    {
        get
        {
            // True for roughly the first half second after UpdateHP sets the timer to 5.
            return _displayTime > 4.5f;
        }
    }
    #endregion

    #region MonoBehavior Methods
    void Awake()
    {
        if (Instance.GetInstanceID() != GetInstanceID())
        {
            Debug.LogError("Error -- duplicate instance: " + name);
        }
        _panel = GetComponent<UIPanel>();
        _bar = GetComponent<UIProgressBar>();
    }

    public void Reset()
    {
        _displayTime = 0;
        if (_bar == null)
        {
            _bar = GetComponent<UIProgressBar>();
        }
        _bar.Value = 1f;
    }

    public void Init(int maxHP)
    {
        _maxHP = maxHP;
        if(_panel == null)
            _panel = GetComponent<UIPanel>();

        // With one HP the bar is dismissed, and UpdateHP then ignores every change.
        if(maxHP >= 2)
        {
            _onlyOneHP = false;
            Reset();
            _panel.BringIn();
        }
        else if(maxHP == 1)
        {
            _onlyOneHP = true;
            _panel.Dismiss();
        }
        else
        {
            Debug.Log("HP bar display error", this);
        }
    }

    public void UpdateHP(int HP)
    {
        if(_onlyOneHP)
        {
            return;
        }
        // Negative HP values are ignored, so the bar keeps its last value.
        if (HP >= 0)
        {
            // Converting to float first avoids integer division. HP 3 of max 4 gives 0.75 rather
            // than 0.
            float hpValue = HP;
            hpValue /= _maxHP;
            _bar.Value = hpValue;
            _displayTime = _displayTimeMax;
        }
    }

    void Update()
    {
        if (_displayTime > 0)
            _displayTime -= Time.deltaTime;
    }

    public void Hide()
    {
        // Turns off this object and all of its children. Show turns them back on.
        gameObject.SetActiveRecursively(false);
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
    }
    #endregion

}

#endregion
