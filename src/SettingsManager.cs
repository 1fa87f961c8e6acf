/*
 * Holds the sound and accelerometer-control settings and stores them in a SaveObject under two
 * keys. Sound is switched off at Start, and again whenever the app resumes, if AppInterface
 * reports music already playing. Switching sound off through the property also stops every sound.
 */
#region Include

using UnityEngine;

#endregion

#region SettingsManager

public class SettingsManager : MonoBehaviour
{
    #region Constants
    private const string SAVE_TAG_SOUND_ENABLED = "SoundEnabled";
    private const string SAVE_TAG_USE_ACC = "UseAccControl";
    #endregion

    #region Construction (Singleton)

    #region Static Members

    private static SettingsManager _instance = null;

    public static SettingsManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(SettingsManager)) as SettingsManager;

            return _instance;
        }
    }

    #endregion

    #endregion

    #region Members
    private bool _soundEnabled = true;
    private bool _useAccControl = true;
    #endregion

    #region MonoBehavior Methods

    // Use this for initialization
    void Awake()
    {
        // Awake sets the instance directly, so the search in Instance only matters for callers
        // that run before this.
        _instance = this;
    }

    void UpdateSoundSetting()
    {
        // This only turns sound off; it never turns it back on when the music stops.
        if (AppInterface.IsMusicPlaying())
        {
            _soundEnabled = false;
        }
    }

    void Start()
    {
        UpdateSoundSetting();
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            UpdateSoundSetting();
        }
    }

    public bool SoundEnabled
    {
        get { return _soundEnabled; }
        set 
        {
            _soundEnabled = value;
            // Stops all sounds at once. Load writes the field directly, so loading a saved "off"
            // does not stop anything.
            if (!_soundEnabled)
            {
                SoundManager.Instance.StopAll();
            }
        }
    }

    public bool UseAccControl
    {
        get { return _useAccControl; }
        set { _useAccControl = value; }
    }
    #endregion

    #region Saving / Loading
    public void Save(SaveObject saveObject, SaveDocument document)
    {
        saveObject[SAVE_TAG_SOUND_ENABLED] = _soundEnabled;
        saveObject[SAVE_TAG_USE_ACC] = _useAccControl;
    }

    public void Load(SaveObject saveObject, SaveDocument document)
    {
        // A null saveObject leaves the current values in place.
        if (saveObject == null)
            return;

        // The casts expect the bool values written by Save under the same keys.
        _soundEnabled = (bool)saveObject[SAVE_TAG_SOUND_ENABLED];
        _useAccControl  = (bool)saveObject[SAVE_TAG_USE_ACC];
    }
    #endregion
}

#endregion
