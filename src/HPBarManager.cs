using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Health bars over hurt enemies: one bar per enemy, of the enemy's bar type, kept at its bar
/// position and filled with its health.
/// </summary>
public class HPBarManager : MonoBehaviour
{
    private static HPBarManager _instance = null;
    public static HPBarManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(HPBarManager)) as HPBarManager;
            return _instance;
        }
    }

    /// <summary>
    /// Bar prefabs indexed by HPBarTypes; each carries a UIProgressBar.
    /// </summary>
    public GameObject[] _barPrefabs;

    private Dictionary<IHPBar, UIProgressBar> _bars = new Dictionary<IHPBar, UIProgressBar>();

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// An enemy that already has a bar keeps it.
    /// </summary>
    public void Add(IHPBar target, HPBarTypes type)
    {
        if (_bars.ContainsKey(target))
            return;

        UIProgressBar bar = Spawner.Spawn(_barPrefabs[(int)type], target.GetHPBarPosition(), Quaternion.identity).GetComponent<UIProgressBar>();
        _bars.Add(target, bar);
        UpdateBar(target, bar);
    }

    public void Remove(IHPBar target)
    {
        UIProgressBar bar;
        if (_bars.TryGetValue(target, out bar))
        {
            _bars.Remove(target);
            Spawner.Destroy(bar.gameObject);
        }
    }

    public void Clear()
    {
        foreach (UIProgressBar bar in _bars.Values)
        {
            Spawner.Destroy(bar.gameObject);
        }
        _bars.Clear();
    }

    void LateUpdate()
    {
        foreach (KeyValuePair<IHPBar, UIProgressBar> pair in _bars)
        {
            UpdateBar(pair.Key, pair.Value);
        }
    }

    void UpdateBar(IHPBar target, UIProgressBar bar)
    {
        bar.transform.position = target.GetHPBarPosition();
        bar.Value = target.GetHP01();
    }
}
