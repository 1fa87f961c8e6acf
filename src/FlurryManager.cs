using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Hands the game's analytics events to the analytics plug-in, and keeps the counters and
/// first-time marks that they rest on in a save file of their own.
/// </summary>
public class FlurryManager : MonoBehaviour
{
    private const string SAVE_TAG_FIRST_TIME_MEET_T_TURN = "FirstTimeMeetTTurn";
    private const string SAVE_TAG_RETRY_TIMES = "RetryTimes";
    private const string SAVE_TAG_REFILL_TIMES_FOR_5 = "RefillTimesFor5";
    private const string SAVE_TAG_REFILL_TIMES_FOR_10 = "RefillTimesFor10";
    private const string SAVE_TAG_SENT_ONCE_EVENTS = "SentOnceEvents";

    private bool _firstTimeMeetTTurn = true;
    private int _retryTimes;
    private int _sessionRetryTimes;
    private int _retryTimeInASession;
    private int _refillTimesFor5;
    private int _refillTimesFor10;
    private List<string> _sentOnceEvents = new List<string>();

    private static FlurryManager _instance = null;
    public static FlurryManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(FlurryManager)) as FlurryManager;
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        Load();
    }

    public static string SaveFileName
    {
        get { return "saveflurry"; }
    }

    public static string SaveFilePath
    {
        get { return Path.Combine(Path.GetDirectoryName(Game.SaveFilePath), SaveFileName); }
    }

    #region Counters
    public bool FirstTimeMeetTTurn
    {
        get { return _firstTimeMeetTTurn; }
        set { _firstTimeMeetTTurn = value; }
    }

    /// <summary>
    /// Retries over the life of the save.
    /// </summary>
    public int RetryTimes
    {
        get { return _retryTimes; }
        set { _retryTimes = value; }
    }

    /// <summary>
    /// Retries since the game was started.
    /// </summary>
    public int SessionRetryTimes
    {
        get { return _sessionRetryTimes; }
        set { _sessionRetryTimes = value; }
    }

    /// <summary>
    /// Retries since the player last left the result menu; Game sends and clears it.
    /// </summary>
    public int RetryTimeInASession
    {
        get { return _retryTimeInASession; }
        set { _retryTimeInASession = value; }
    }

    /// <summary>
    /// Every fifth weapon refill is logged, and the count starts again.
    /// </summary>
    public int RefileTimesFor5
    {
        get { return _refillTimesFor5; }
        set
        {
            _refillTimesFor5 = value;
            if (_refillTimesFor5 >= 5)
            {
                _refillTimesFor5 = 0;
                AddEvent(new FlurryEvent("WH_refill_5_times"));
            }
        }
    }

    /// <summary>
    /// Every tenth weapon refill is logged, and the count starts again.
    /// </summary>
    public int RefillTimesFor10
    {
        get { return _refillTimesFor10; }
        set
        {
            _refillTimesFor10 = value;
            if (_refillTimesFor10 >= 10)
            {
                _refillTimesFor10 = 0;
                AddEvent(new FlurryEvent("WH_refill_10_times"));
            }
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// A first-time event that was sent before is dropped; one sent now is marked in the save at
    /// once.
    /// </summary>
    public void AddEvent(FlurryEvent flurryEvent)
    {
        if (flurryEvent.OnceOnly)
        {
            if (_sentOnceEvents.Contains(flurryEvent.Name))
            {
                return;
            }
            _sentOnceEvents.Add(flurryEvent.Name);
            SaveImmediately();
        }
        AFlurry.LogEvent(flurryEvent.Name, flurryEvent.GetParameters());
    }

    /// <summary>
    /// A bank purchase started, with how much the player had retried before it.
    /// </summary>
    public void OnBuyIAP()
    {
        FlurryEvent buyEvent = new FlurryEvent("WH_buy_iap_start");
        buyEvent.AddParameter("RetryTimes", _retryTimes.ToString(), true);
        buyEvent.AddParameter("SessionRetryTimes", _sessionRetryTimes.ToString(), true);
        AddEvent(buyEvent);
    }
    #endregion

    #region Saving / Loading
    // The counters are written when the game goes to the background, where it may be killed.
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveImmediately();
        }
    }

    public bool SaveImmediately()
    {
        SaveDocument document = new SaveDocument();
        document.Version = Game.SAVE_VERSION_CURRENT;
        Save(document.Root, document);
        return document.Save(SaveFilePath);
    }

    /// <summary>
    /// With no save file yet the counters keep their starting values.
    /// </summary>
    public void Load()
    {
        SaveDocument document = SaveDocument.Load(SaveFilePath);
        if (document != null)
        {
            Load(document.Root, document);
        }
    }

    public void Save(SaveObject saveObject, SaveDocument document)
    {
        saveObject[SAVE_TAG_FIRST_TIME_MEET_T_TURN] = (SaveValue)_firstTimeMeetTTurn;
        saveObject[SAVE_TAG_RETRY_TIMES] = (SaveValue)_retryTimes;
        saveObject[SAVE_TAG_REFILL_TIMES_FOR_5] = (SaveValue)_refillTimesFor5;
        saveObject[SAVE_TAG_REFILL_TIMES_FOR_10] = (SaveValue)_refillTimesFor10;
        SaveArray sent = new SaveArray();
        foreach (string name in _sentOnceEvents)
        {
            sent.Add((SaveString)name);
        }
        saveObject[SAVE_TAG_SENT_ONCE_EVENTS] = sent;
    }

    public void Load(SaveObject saveObject, SaveDocument document)
    {
        _firstTimeMeetTTurn = (bool)saveObject[SAVE_TAG_FIRST_TIME_MEET_T_TURN];
        _retryTimes = (int)saveObject[SAVE_TAG_RETRY_TIMES];
        _refillTimesFor5 = (int)saveObject[SAVE_TAG_REFILL_TIMES_FOR_5];
        _refillTimesFor10 = (int)saveObject[SAVE_TAG_REFILL_TIMES_FOR_10];
        _sentOnceEvents.Clear();
        foreach (var name in (SaveArray)saveObject[SAVE_TAG_SENT_ONCE_EVENTS])
        {
            _sentOnceEvents.Add((string)name);
        }
    }
    #endregion
}
