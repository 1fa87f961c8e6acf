/*
 * Keeps a table of float statistics indexed by list (current or accumulated sum) and by option,
 * reached through a scene instance found on first use. Values are added to or set in the current
 * row. CarryToSum moves the current row into the sum row. The sum getter reports sum plus current,
 * so values not yet carried are included.
 */
using UnityEngine;

public class StatisticDebugInfo : MonoBehaviour
{
    // const values
    public enum ListTypes
    {
        Current = 0,
        Sum,
        /// <summary>
        /// Count is the number of lists and sizes the table's first dimension, not a list itself.
        /// </summary>
        Count,
    }

    public enum OptionTypes
    {
        DriverTime = 0,
        Distance,
        Powerup,
        Nitrogen,
        Shock,
        OnCarWeapon,
        InCarWeapon,
        RepairKit,
        MoneyBag,
        EnemyKill,
        MoneyEarned,
        MoneyCost,
        HardMoneyCost,
        Count,
    }

    private static StatisticDebugInfo _instance = null;
    bool _show = false;
    /// <summary>
    /// Rows are ListTypes and columns are OptionTypes; every cell starts at zero.
    /// </summary>
    float[,] _countLists = new float[(int)ListTypes.Count, (int)OptionTypes.Count];
    ListTypes _listType = ListTypes.Current;

    public static StatisticDebugInfo Instance
    {
        get
        {
            // Searches the scene on first access and caches the result. If none exists it stays
            // null, and a destroyed instance compares equal to null, so it is searched for again.
            if (_instance == null)
                _instance = GameObject.FindObjectOfType(typeof(StatisticDebugInfo)) as StatisticDebugInfo;
            return _instance;
        }
    }

    public bool Show { get { return _show; } set { _show = value; } }

    void Start()
    {
    }

    void Update()
    {
    }

    public float GetCurrent(OptionTypes subType)
    {
        return _countLists[(int)ListTypes.Current, (int)subType];
    }
    public float GetSum(OptionTypes subType)
    {
        // Example: a sum of 10 and a current of 3 give 13, the same total as after CarryToSum.
        return _countLists[(int)ListTypes.Sum, (int)subType] + _countLists[(int)ListTypes.Current, (int)subType];
    }
    public void AddCurrent(OptionTypes subType, float v)
    {
        _countLists[(int)ListTypes.Current, (int)subType] += v;
    }
    public void AddSum(OptionTypes subType, float v)
    {
        _countLists[(int)ListTypes.Sum, (int)subType] += v;
    }
    public void SetCurrent(OptionTypes subType, float v)
    {
        _countLists[(int)ListTypes.Current, (int)subType] = v;
    }
    public void SetSum(OptionTypes subType, float v)
    {
        _countLists[(int)ListTypes.Sum, (int)subType] = v;
    }

    public void Reset(ListTypes listType)
    {
        // Zeroes every option in one row.
        for (int j = 0; j < (int)OptionTypes.Count; ++j)
            this._countLists[(int)listType, j] = 0;

    }
    public void Reset()
    {
        for (int i = 0; i < (int)ListTypes.Count; ++i)
            Reset((ListTypes)i);
    }
    public void CarryToSum()
    {
        // Adds each current value into its sum and zeroes the current value, so GetSum returns the
        // same result before and after.
        for (int subType = 0; subType < (int)OptionTypes.Count; ++subType)
        {
            _countLists[(int)ListTypes.Sum, subType] += _countLists[(int)ListTypes.Current, subType];
            _countLists[(int)ListTypes.Current, subType] = 0;
        }
    }

    public float GetByType(ListTypes listType, OptionTypes subType)
    {
        float v = 0;
        // Any other list type, such as Count, returns 0.
        switch (listType)
        {
            case ListTypes.Current: v = GetCurrent(subType); break;
            case ListTypes.Sum: v = GetSum(subType); break;
        }
        return v;
    }
}
