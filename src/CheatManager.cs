using UnityEngine;

/// <summary>
/// Debug switches, set in the inspector; the callers that must not cheat in a release build check
/// Debug.isDebugBuild themselves.
/// </summary>
public class CheatManager : MonoBehaviour
{
    private static CheatManager _instance = null;
    public static CheatManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(CheatManager)) as CheatManager;
            return _instance;
        }
    }

    public bool _godMode = false;
    public bool _enemyEnabled = true;
    public bool _showEnv = false;
    public bool _showDebugUI = false;
    public bool _taskDebugMode = false;
    public int _taskDebugTarget = 1;
    /// <summary>
    /// Forces the recommended store category: 1 vehicle, 2 bundle, 3 consumable, 4 power-up.
    /// </summary>
    public int _cheatRecommond = 0;
    /// <summary>
    /// Metres that the next run jumps ahead at its start, while _needSkipDistance is set.
    /// </summary>
    public float _skipDistance = 0;
    public bool _needSkipDistance = false;

    void Awake()
    {
        _instance = this;
    }

    public bool IsGodMode { get { return _godMode; } }
    public bool EnemyEnabled { get { return _enemyEnabled; } }
    public bool ShowEnv { get { return _showEnv; } }
    public bool IsTaskDebugMode { get { return _taskDebugMode; } }
    public int TaskDebugTarget { get { return _taskDebugTarget; } }
    public int CheatRecommond { get { return _cheatRecommond; } }
    public float SkipDistance { get { return _skipDistance; } }

    public bool NeedSkipDistance
    {
        get { return _needSkipDistance; }
        set { _needSkipDistance = value; }
    }

    /// <summary>
    /// The HUD's debug lines follow the switch each time it is set.
    /// </summary>
    public bool ShowDebugUI
    {
        get { return _showDebugUI; }
        set
        {
            _showDebugUI = value;
            foreach (SpriteText text in HUDManager.Instance._debugTexts)
            {
                text.gameObject.SetActiveRecursively(_showDebugUI);
            }
        }
    }
}
