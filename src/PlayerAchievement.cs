/// <summary>
/// Holds the player's distance, gold, combo and recommend-interval records. BestMile and
/// MaxComboNumber only ever rise through their setters, and MaxComboNumber logs an analytics event
/// on each rise. Save writes five values under fixed keys, and Load reads the same keys back with
/// direct casts, returning early on a null object. _lastChangeStar and _isInitLastChange are not
/// part of Save or Load.
/// </summary>
public class PlayerAchievement
{
    #region Fields
    /// <summary>
    /// Only raises the record: with 12.5 stored, assigning 10 leaves 12.5.
    /// </summary>
    public float BestMile
    {
        get { return _bestMile; }
        set { if (value > _bestMile) _bestMile = value; }
    }

    public int ResultGold
    {
        get { return _resultGold; }
        set { _resultGold = value; }
    }

    public float TotalMileage
    {
        get { return _totalMileage; }
        set { _totalMileage = value; }
    }

    public int MaxComboNumber
    {
        get { return _maxComboNumber; }
        set
        {
            // The analytics event is sent only when a new maximum is set, and it carries that new
            // value.
            if (value > _maxComboNumber)
            {
                _maxComboNumber = value;
                FlurryManager.Instance.AddEvent(new FlurryEventMaxCombo("WH_gameplay_max_combo", _maxComboNumber));
            }
        }
    }

    public float RecommendInterval
    {
        get { return _recommendInterval; }
        set { _recommendInterval = value; }
    }

    /// <summary>
    /// Save and Load must use identical keys for values to round-trip.
    /// </summary>
    private const string SAVE_TAG_BEST_MILE = "BestMile";
    private const string SAVE_TAG_RESULT_GOLD = "ResultGold";
    private const string SAVE_TAG_TOTAL_MILEAGE = "TotalMileage";
    private const string SAVE_TAG_MAX_COMBO = "MaxCombo";
    private const string SAVE_TAG_RECOMMEND_INTERVAL = "RecommendInterval";

    private float _bestMile;
    private int _resultGold;
    private float _totalMileage;
    private int _maxComboNumber;
    private float _recommendInterval;

    public int _lastChangeStar;
    public bool _isInitLastChange;
    #endregion

    public void Save(SaveObject saveObject, SaveDocument document)
    {
        saveObject[SAVE_TAG_BEST_MILE] = _bestMile;
        saveObject[SAVE_TAG_RESULT_GOLD] = _resultGold;
        saveObject[SAVE_TAG_TOTAL_MILEAGE] = _totalMileage;
        saveObject[SAVE_TAG_MAX_COMBO] = _maxComboNumber;
        saveObject[SAVE_TAG_RECOMMEND_INTERVAL] = _recommendInterval;
    }

    public void Load(SaveObject saveObject, SaveDocument document)
    {
        if (saveObject == null)
        {
            return;
        }
        // Fields are assigned directly, so the only-increase rules of BestMile and MaxComboNumber
        // are bypassed and no combo event is sent on load.
        _bestMile = (float)saveObject[SAVE_TAG_BEST_MILE];
        _resultGold = (int)saveObject[SAVE_TAG_RESULT_GOLD];
        _totalMileage = (float)saveObject[SAVE_TAG_TOTAL_MILEAGE];
        _maxComboNumber = (int)saveObject[SAVE_TAG_MAX_COMBO];
        _recommendInterval = (float)saveObject[SAVE_TAG_RECOMMEND_INTERVAL];
    }

    /// <summary>
    /// Clears best mile, gold and total mileage only; max combo and the recommend interval survive
    /// a reset.
    /// </summary>
    public void Reset()
    {
        _bestMile = 0;
        _resultGold = 0;
        _totalMileage = 0;
    }
}
