using UnityEngine;

/// <summary>
/// Counts kills that follow each other within _comboTime seconds. When the chain breaks, a chain of
/// two or more kills counts as a combo for the tasks and the best-combo record.
/// </summary>
public class ComBoManager : MonoBehaviour
{
    private static ComBoManager _instance = null;
    public static ComBoManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(ComBoManager)) as ComBoManager;
            return _instance;
        }
    }

    public float _comboTime = 2f;

    private int _killNumber;
    private float _lastKillTime;

    /// <summary>
    /// Kills in the current chain; each increment restarts the combo window.
    /// </summary>
    public int KillNumber
    {
        get { return _killNumber; }
        set
        {
            _killNumber = value;
            _lastKillTime = Time.time;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (_killNumber > 0 && Time.time - _lastKillTime > _comboTime)
        {
            EndCombo();
        }
    }

    void EndCombo()
    {
        if (_killNumber > 1)
        {
            if (TaskManager.Instance != null)
            {
                TaskManager.Instance.HasCombo = true;
                TaskManager.Instance.CombosMade++;
            }
            Game.Instance.PlayerProfile.PlayerAchievement.MaxComboNumber = _killNumber;
        }
        _killNumber = 0;
    }

    /// <summary>
    /// Drops the running chain without counting it.
    /// </summary>
    public void Reset()
    {
        _killNumber = 0;
    }
}
