/*
 * Central singleton MonoBehaviour that boots the game, owns the player profile and the save file,
 * and runs a small state machine for the menu, ready, play, revive and lose phases. Awake builds
 * the item database and the profile, then loads the save or starts a new game; Start picks the
 * first state. SetGameState queues state changes, and LateUpdate applies them and calls
 * OnStateChanged. Entering GS_MainMenuInit loads a scene, after which OnLevelWasLoaded calls
 * OnEnterState to build the level roots, the player car, the managers and the start billboard.
 * Saves are deferred through a pending flag flushed in LateUpdate, and string-argument handlers
 * near the end parse pipe-separated purchase and ad results.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Keys under which each subsystem's data is stored in the save root. Load looks entries up by
	/// the same strings, so changing a value orphans that data in existing save files.
	/// </summary>
	private const string SAVE_TAG_PLAYER_PROFILE = "PlayerProfile";
	private const string SAVE_TAG_TUTORIAL_MANAGER = "TutorialManager";
	private const string SAVE_TAG_SETTING_MANAGER = "SettingManager";
	private const string SAVE_TAG_TAPJOY_CONTROL = "TapjoyControl";
    private const string SAVE_TAG_FLURRY_MANAGER = "FlurryManager";
    private const string SAVE_TAG_RATE_MANAGER = "RateManager";
	private const string SAVE_TAG_REVIVE_INDEX = "ReviveIndex";
	private const string SAVE_TAG_HISTORY_VERSION = "HistoryVersion";
	
	private const string SAVE_TAG_START_GAME_COUNT = "StartGameCount";
	
	/// <summary>
	/// Save format versions as stored in SaveDocument.Version. When a loaded document's version
	/// differs from SAVE_VERSION_CURRENT, that version is recorded in the history list.
	/// </summary>
	public const int SAVE_VERSION_010 = 0;
	public const int SAVE_VERSION_020 = 1;
	public const int SAVE_VERSION_030 = 2;
	public const int SAVE_VERSION_090 = 3;
	public const int SAVE_VERSION_100 = 4;
	public const int SAVE_VERSION_CURRENT = SAVE_VERSION_100;
	/// <summary>
	/// Assigned in Awake and exposed through Instance; anything that reads Instance before this
	/// object's Awake gets null.
	/// </summary>
	private static Game _instance = null;
	
	public enum GameState
	{
		GS_Intro,
		GS_MainMenuInit,
		GS_MainMenu,
		GS_Menu,
        GS_DebugBegin,
		GS_PlayInit,
		GS_Ready,
		GS_Play,
		GS_Lose,
		GS_Revive,
		GS_Win,
        GS_Episode
	};
	
	public GameConfiguration _gameConfiguration;
	private PlayerProfile _playerProfile = null;
    public GameObject mainCameraObject;
	public Camera _mainCamera = null;
	private Transform _levelRootTransform = null;
    private Transform _spawnPoolRoot = null;
    private Transform _UIPoolRoot = null;
    [LateAttribute]
    public GameObject _simpleSkyPrefab;
    [HideInInspector]
    public string _simpleSkyPrefabId;
    private CarController _player = null;
    private FireControlSystem _fcs = null;
	public GameObject airflow = null;
    public SaveDocumentAsset _initialGameSave = null;
    public AreaData[] _areaList;
    public GameConfigData _gameConfigData = new GameConfigData();
    /// <summary>
    /// Both ids start at -1 and index _areaList directly, so they must be set before
    /// GS_MainMenuInit is entered. StartGame and StartTutorial set area 1, level 0.
    /// </summary>
    private int _levelID = -1;
    private int _areaId = -1;	
    private Level _level = null;
    /// <summary>
    /// _gameState is the applied state. _nextState and _changeState hold a request from
    /// SetGameState until LateUpdate applies it, and _previousState is the state that was current
    /// before the last change.
    /// </summary>
    private GameState _gameState = GameState.GS_Intro;
    private GameState _previousState = GameState.GS_Intro;
    private GameState _nextState = GameState.GS_Intro;
    private bool _changeState = false;
    public ItemDataList[] _itemDataList;
    private ItemDatabase _itemDatabase = null;
    private bool _pause = false;
	public bool _isdevelopmentBuild = false;

    public GameObject _deathPlayerPrefab;
    public ReviveData _reviveData = null;
    /// <summary>
    /// Set by Save and consumed in LateUpdate, so several Save calls in one frame produce a single
    /// write.
    /// </summary>
    private bool _savePending = false;

    public static bool CAN_SHOW_GGN = false;

    public Vector3 IDLE_POSITION = new Vector3(0, 1000, 0);

	private int _m_nStartGameCount = 0;

    /// <summary>
    /// Every save format version this profile has been loaded or written under; persisted under the
    /// HistoryVersion tag.
    /// </summary>
    private List<int> _historyVersion = new List<int>();
    /// <summary>
    /// Used here only as the lock object in onPurchaseStateChange.
    /// </summary>
    private List<string> processedIDs = new List<string>();
	
	/// <summary>
	/// Invoked at the end of OnStateChanged with the newly applied state, after the built-in
	/// handling for that state.
	/// </summary>
	public Action<GameState> EventOnEnterState;
    public static Game Instance
    {
        get
        {
            return _instance;
        }
    }
	public PlayerProfile PlayerProfile
	{
		get
		{
			return _playerProfile;
		}
	}
	public Camera MainCamera
	{
		get
		{
			return _mainCamera;
		}
	}
	public Transform LevelRootTransform
	{
		get
		{
			return _levelRootTransform;
		}
	}

    public Transform SpawnPoolRoot
    {
        get
        {
            return _spawnPoolRoot;
        }
    }

    public Transform UIPoolRoot
    {
        get
        {
            return _UIPoolRoot;
        }
    }

    public GameObject SimpleSkyPrefab
    {
        get
        {
            // Resolves the sky prefab from either the direct reference or its id through AssetId.
            return AssetId.Resolve<GameObject>(_simpleSkyPrefab, _simpleSkyPrefabId);
        }
    }

    public FireControlSystem Fcs
    {
        get
        {
            return _fcs;
        }
    }

    public CarController Player
    {
        get
        {
            return _player;
        }
    }

    public AreaData[] AreaList
    {
        get
        {
            return _areaList;
        }
    }

    public GameConfigData GameConfigData
    {
        get
        {
            return _gameConfigData;
        }
        set
        {
            _gameConfigData = value;
        }
    }

    public int AreaId
    {
        get
        {
            return _areaId;
        }
        set
        {
            _areaId = value;
        }
    }

    public int LevelID
    {
        get
        {
            return _levelID;
        }
        set
        {
            _levelID = value;
        }
    }

    public Level CurLevel
    {
        get
        {
            return _level;
        }
    }

    public GameState gameState
    {
        get
        {
            return _gameState;
        }
    }

    public ItemDatabase ItemDatabase
    {
        get
        {
            return _itemDatabase;
        }
        set
        {
            _itemDatabase = value;
        }
    }

    public StoreDatabase StoreDatabase
    {
        get
        {
            // Dereferences _itemDatabase, which Awake creates before anything else here reads it.
            return _itemDatabase.StoreDatabase;
        }
    }

    public bool IsPause()
    {
        return _pause == true;
    }
    /// <summary>
    /// The _pause guard makes repeated calls do nothing. timeScale 0 also freezes scaled timers
    /// such as WaitForSeconds and Invoke until Resume.
    /// </summary>
    public void Pause(bool pauseSound)
    {
        if (!_pause)
        {
            _pause = true;
            Time.timeScale = 0;

            // memory management
            Resources.UnloadUnusedAssets();

            if (HUDManager.Instance)
            {
                HUDManager.Instance.Pause();
            }

            // Sound effects are paused only on request, yet Resume always calls
            // SoundManager.Resume whatever this flag was.
            if (pauseSound)
            {
                SoundManager.Instance.PauseAllSFX();
            }
        }
    }

    /// <summary>
    /// Restores timeScale to exactly 1, discarding any slowed value that was active before the
    /// pause.
    /// </summary>
    public void Resume()
    {
        if (_pause)
        {
            _pause = false;
            Time.timeScale = 1;
            if (HUDManager.Instance)
            {
                HUDManager.Instance.Resume();
            }
            SoundManager.Instance.Resume();
        }
    }

    /// <summary>
    /// Unity calls this with false when the app returns to the foreground. That path re-requests
    /// pending purchases and clears remote notifications and the badge count.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // For build types containing "google", every return to the foreground increments the
            // featured-app counter in the profile.
            if (AJavaTools.GetBuildType().Contains("google"))
            {
                showFeaturedApp();
            }
            AInAppPurchase.RequestPendingPurchases();
        }

        if (pause == true)
        {

        }
        else
        {
            PushNotifications.GetInstance().ClearRemoteNotifications();
            PushNotifications.GetInstance().SetBadgeNumber(0);
        }
    }

    public ReviveData ReviveData
    {
        get 
        {
            return _reviveData;
        }
    }

    public static string SaveFileName
    {
        get
        {
            return "savegame";
        }
    }
    
    /// <summary>
    /// Cached after the first lookup, so the JNI calls to the current Android activity run only
    /// once per process.
    /// </summary>
    private static string dataPath = null;
    /// <summary>
    /// Resolves the activity's internal files directory through getFilesDir().getPath() and appends
    /// SaveFileName. This depends on the Android UnityPlayer class being present.
    /// </summary>
    public static string SaveFilePath
    {
        get
        {
            if (dataPath == null)
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getFilesDir"))
                        {
                            dataPath = filesDir.Call<string>("getPath");
                        }
                    }
                }
            }
            return Path.Combine(dataPath, SaveFileName);
        }
    }

	public int m_nStartGameCount
	{
		get 
		{
			return _m_nStartGameCount;
		}
		set
		{
			_m_nStartGameCount = value;
		}
	}

	public int GetSaveDataVersion()
	{
		return SAVE_VERSION_CURRENT;
	}

    public bool _hasShowLegalInfo = false;
    public bool HasShowLegalInfo
    {
        get { return _hasShowLegalInfo; }
        set { _hasShowLegalInfo = value; }
    }

    private int _reviveTimes = 0;
	/// <summary>
	/// Clamps the revive count to the last index of the revive cost list. With three costs and
	/// _reviveTimes of 5 it returns 2; an empty cost list yields -1.
	/// </summary>
	public int ReviveIndex
	{
        get 
        {
            if (_reviveTimes < this.ReviveData._costList.Length)
            {
                return _reviveTimes;
            }
            return this.ReviveData._costList.Length - 1;
        }
	}

    public int ReviveTimes
    {
        get
        {
            return _reviveTimes;
        }
        set
        {
            _reviveTimes = value;
        }
    }

    public Material CommonObstacleMaterial;
    public Texture2D[] ObstacleTextures;
    public Material _UIMaterial;
    public Texture2D[] _UITextures;

    private BuildInfo _buildInfo;
    public BuildInfo BuildInfo
    {
        get
        {
            return _buildInfo;
        }
    }

    public Shader[] _carShaders;

    /// <summary>
    /// Buffs active for the current run. UpdateChestRewardBuffer fills them from the profile, the
    /// triple bag item and the car's reward data, and GoToMainMenu clears them.
    /// </summary>
    private Dictionary<ChestRewardTypes, SFValueType> _inUseChestRewards = new Dictionary<ChestRewardTypes, SFValueType>();

    public Dictionary<ChestRewardTypes, SFValueType> InUseChestRewardBuffs
    {
        get
        {
            return _inUseChestRewards;
        }
    }

    /// <summary>
    /// Order matters. The quality level must be chosen before SetUIMaterial picks a texture. The
    /// item database and the profile must exist before Load, because a missing save falls through
    /// to NewGame, which looks items up by id and writes into the profile.
    /// </summary>
    private void Awake()
    {
        _buildInfo = Resources.Load("BuildInfo") as BuildInfo;
        // A missing BuildInfo resource aborts startup, since UpdateUrl and the startup log read
        // the version from it.
        if (_buildInfo == null)
        {
            throw new UnityException("Build info not found!");
        }

        Debug.Log("app version = " + _buildInfo.AppVersion + "\tbuild = " + _buildInfo.BuildNumber + "\t\tbase url = " + UpdateUrl);

        Application.targetFrameRate = 60;
        _instance = this;

        AutoDetectQuality();
        _itemDatabase = new ItemDatabase(_itemDataList);
        _playerProfile = new PlayerProfile();
        Load();
        Input.multiTouchEnabled = false;

        // Runs after Load, so it overrides whatever value the save put into GameConfigData.
        _gameConfigData._smartMachineGun = true;

        RemotePurchase.Instance.CheckProductsInIAP();
    }

    /// <summary>
    /// The camera is instantiated once and then kept. Only its parent changes, because the level
    /// root is recreated on each entry to GS_MainMenuInit.
    /// </summary>
    private void InitCamera()
    {
        if (_mainCamera == null)
        {
            GameObject camera = Instantiate(mainCameraObject) as GameObject;
            _mainCamera = camera.GetComponent<Camera>();
        }
        _mainCamera.transform.parent = _levelRootTransform;
    }

    /// <summary>
    /// Reuses the existing car while its vehicle id still matches the equipped vehicle, and
    /// otherwise builds a new one. The fire control system lives on the car object, so it is
    /// dropped with the old car and re-added below.
    /// </summary>
    private void InitPlayers()
    {
        GameObject go = null;
        if (_player != null)
        {
            if (!string.Equals(_player.SelfCarState.InUseVehicleData.Id, _playerProfile.GetEpuippedVehicle().Id))
            {
                // DestroyImmediate removes the old car within this frame, so it never coexists
                // with the new "Player"-tagged object.
                DestroyImmediate(_player.gameObject);
                _player = null;
            }
            else
            {
                go = _player.gameObject;
            }
        }
        if (_player == null)
        {
            go = Utils.GetCarGameObject(_playerProfile.GetEpuippedVehicle());
            go.name = "Player";
            go.tag = "Player";
            go.transform.parent = _levelRootTransform;
            _player = go.GetComponent<CarController>();
            _fcs = null;
        }

        ObstacleController.PlayerTrans = _player.transform;
        PatternLoopManager.PlayerTrans = _player.transform;
        InitCamera();
        _mainCamera.GetComponent<CarCamera>().Target = go.transform;
        _mainCamera.GetComponent<CarCamera>().enabled = false;
        _mainCamera.GetComponent<CarCamera>().Reset();
        _player.Init();
        Player.SelfCarState.Init();
        // On the first GS_MainMenuInit the level does not exist yet; OnEnterState sets it on the
        // car after InitLevel instead.
        if (Instance.CurLevel != null)
        {
            _player.SetLevel(Instance.CurLevel);
        }

        if (_fcs == null)
        {
            _fcs = go.AddComponent<FireControlSystem>();
        }

        // weapon
        WeaponData[] weapons = _playerProfile.GetEpuippedWeapon();
		// Bullet counts are fetched for exactly the equipped weapon array and passed alongside it,
		// so the two arrays line up by index.
		int[] nNowBullets = _playerProfile.GetWeaponsBullet( weapons );
        _fcs.SetCarWeapon(weapons, nNowBullets);

        MutantManager.Instance.PlayerState = Player.SelfCarState;
        MutantManager.Instance.InitSlot();

        // The sky is instantiated only when no SimpleSky instance exists, and it is parented to
        // the level root.
        if (SimpleSky.Instance == null)
        {
            GameObject simpleSky = Instantiate(SimpleSkyPrefab) as GameObject;
            simpleSky.transform.parent = _levelRootTransform;
        }
        
        // With accelerometer control enabled the on-screen car controls are hidden; otherwise they
        // are shown.
        if (SettingsManager.Instance)
        {
            if (SettingsManager.Instance.UseAccControl)
            {
                HUDManager.Instance.DisableShowCarController();
            }
            else
            {
                HUDManager.Instance.ActiveShowCarController();
            }
        }
    }

    /// <summary>
    /// Every manager reads its section of the same LevelData entry,
    /// _areaList[areaId].Levels[levelId]. An out-of-range id throws here, before InitLevel runs.
    /// </summary>
    private void InitManagers(int areaId, int levelId)
    {
        AircraftManager.Instance.Init(_areaList[areaId].Levels[levelId].AircraftLevel.AircraftBornPoints);
        LootManager.Instance.Init(_areaList[areaId].Levels[levelId].LootLevel);
        MutantManager.Instance.Init(_areaList[areaId].Levels[levelId].MutantLevel);
        EffectManager.instance.Init();
        CollectiblesManager.Instance.InitCollectiblesManager(_areaList[areaId].Levels[levelId].CollectiblesLevelData);
        SpecialLevelManager.Instance.Init(_areaList[areaId].Levels[levelId].SpecialLevel);
            
        HUDManager.Instance.Init();          
		
		if (AJavaTools.GetBuildType().Contains("google"))
		{
			showFeaturedApp();
		}
		AInAppPurchase.RequestPendingPurchases();

		// Log Flurry
		if (AJavaTools.IsFirstLaunch())
		{
			AFlurry.LogEvent("ANDROID_DEVICE_IS_ROOTED", "" + AJavaTools.IsRooted());
			
			AJavaTools.LogFlurryOBB();
		}
		
		AJavaTools.LogFlurryDataRestored();
	    // Flurry end

		// Force upgrade check
        if (ForceUpdateManager.Instance.NeedsUpgrade)
        {
            OpenForceUpdate();
        }
        // Force upgrade check end
    }

    /// <summary>
    /// Pauses the game with sound, then shows a two-button popup. Its buttons call LaunchUpgrade
    /// and CloseGame by method name on this object, so renaming either method breaks the popup.
    /// Builds of type "amazon" get a different body text.
    /// </summary>
    public void OpenForceUpdate()
    {
        string hText = LocaleManager.Instance.GetString("STR_FORCE_UPDATE_TITLE");
        string cText = LocaleManager.Instance.GetString("STR_FORCE_UPDATE_CONTENT");

        string build = AJavaTools.GetBuildType();
        if (build == "amazon")
        {
            cText = LocaleManager.Instance.GetString("STR_FORCE_UPDATE_CONTENT_AMAZON");
        }

        string oText = LocaleManager.Instance.GetString("STR_OK");
        string otherText = LocaleManager.Instance.GetString("STR_RATE_BUTTON2");

        Pause(true);
        PopupManager.Instance.ShowTwoButtonPopup(hText, cText, PopupManager.PopupType.Medium, oText, "LaunchUpgrade", this, otherText, "CloseGame", this);
    }

    /// <summary>
    /// Opens the store page for the running build type. Build types that neither contain "google"
    /// nor equal "amazon" do nothing.
    /// </summary>
    private void LaunchUpgrade()
    {
        string build = AJavaTools.GetBuildType();
        if (build.Contains("google"))
        {
            Application.OpenURL("market://details?id=" + AJavaTools.GetPackageName());
        }
        else if (build == "amazon")
        {
            Application.OpenURL("amzn://apps/android?p=com.zenmetor.wasteland");
        }
    }

    /// <summary>
    /// Resume must run first. CoQuit waits with WaitForSeconds, which uses scaled time and would
    /// never finish while OpenForceUpdate's pause holds timeScale at 0.
    /// </summary>
    private void CloseGame()
    {
        Resume();
        StartCoroutine(CoQuit());
    }

    /// <summary>
    /// Waits half a second of scaled time, then ends the analytics session, shuts down purchasing
    /// and quits.
    /// </summary>
    IEnumerator CoQuit()
    {
        yield return new WaitForSeconds(0.5f);
        AFlurry.EndSession();
        AInAppPurchase.Destroy();
        Application.Quit();
    }

    private void showFeaturedApp()
    {

        // Counts each featured-app check in the profile.
        Instance.PlayerProfile.IncreaseFACount();

        if (GWallet.IsSubscriber())
            return;
    }

    private void showTapjoyOffer()
    {
    }

    /// <summary>
    /// Both SKU arguments are the same LocalizationHelper value.
    /// </summary>
    public void InitNotificationManager(bool enable)
    {
        ANotificationManager.Init(enable, false, LocalizationHelper.getServerNotificationSKU, LocalizationHelper.getServerNotificationSKU);
    }

    /// <summary>
    /// Any result other than "OK" disables notifications. The choice is stored in PlayerPrefs under
    /// "AndroidNotifications" and written at once, then logged, and the game resumes.
    /// </summary>
    void onAlertClick(string Result)
    {
        if (Result != "OK")
        {
            ANotificationManager.ToggleEnabled(false);
            PlayerPrefs.SetString("AndroidNotifications", "false");
            PlayerPrefs.Save();
            AFlurry.LogEvent("NOTIFICATIONS_TOGGLED", "false");
        }
        else
        {
            PlayerPrefs.SetString("AndroidNotifications", "true");
            PlayerPrefs.Save();
            AFlurry.LogEvent("NOTIFICATIONS_TOGGLED", "true");
        }
        Resume();
    }

    /// <summary>
    /// Dismissing the alert counts as accepting, so notifications stay on.
    /// </summary>
    void onAlertCancel(string junk)
    {
        //default button is yes
        PlayerPrefs.SetString("AndroidNotifications", "true");
        PlayerPrefs.Save();
        AFlurry.LogEvent("NOTIFICATIONS_TOGGLED", "true");
        Resume();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, but the reference is cleared now, so later code
    /// in this frame sees no player.
    /// </summary>
    private void DestroyPlayer()
    {
        Destroy(_player.gameObject);
        _player = null;
        MutantManager.Instance.PlayerState = null;

        _mainCamera.GetComponent<CarCamera>().Target = null;
        _mainCamera.GetComponent<CarCamera>().enabled = false; 
        MutantManager.Instance.Reset();
        AircraftManager.Instance.Reset();
        LootManager.Instance.Reset();
        SpecialLevelManager.Instance.Reset();
    }

    private List<FriendData> _friendList = new List<FriendData>();
    private List<FriendData> _usingfriendList = new List<FriendData>();
    /// <summary>
    /// Unsubscribes itself first, so a repeated authentication event does not reload the friend
    /// list.
    /// </summary>
    public void GameCenterLogined()
    {
        GameCenterManager.playerAuthenticated -= GameCenterLogined;
        FriendManager.Instance.LoadFriendList();
    }
    public void ClearFriendList()
    {
        _friendList.Clear();
    }
    /// <summary>
    /// Replaces the friend list with the manager's list and starts at most one waiting coroutine.
    /// The flag stops a second load from starting another waiter while one is pending.
    /// </summary>
    public void FriendListLoaded()
    {
        _friendList.Clear();
        _friendList.AddRange(FriendManager.Instance.friendList);
        if (!_needCheckPlayerNameTextures)
        {
            _needCheckPlayerNameTextures = true;
            StartCoroutine(NeedCheckPlayerNameTextures());
        }
    }

    private bool _needCheckPlayerNameTextures = false;
    private bool _checkingPlayerNameTextures = false;

    /// <summary>
    /// Polls every 0.2 seconds until no generation pass is running, then snapshots the current
    /// friends into _usingfriendList and starts a pass. The snapshot is taken only while no pass
    /// runs, so the list being enumerated never changes under it.
    /// </summary>
    public IEnumerator NeedCheckPlayerNameTextures()
    {
        while (true)
        {
            if (!_checkingPlayerNameTextures)
            {
                _needCheckPlayerNameTextures = false;
                _checkingPlayerNameTextures = true;

                _usingfriendList.AddRange(_friendList);
                StartCoroutine(StartGeneratePlayerNameTextures());
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
    /// <summary>
    /// Requests a name texture for each friend with a score above 100, one every 0.2 seconds. It
    /// then clears the snapshot and the busy flag so the next waiter can proceed.
    /// </summary>
    private IEnumerator StartGeneratePlayerNameTextures()
    {
        foreach (FriendData fd in _usingfriendList)
        {
            if (fd._score > 100)
            {
                AppInterface.GetPlayerNameTextruePath(fd._alias);
                yield return new WaitForSeconds(0.2f);
            }
        }
        _usingfriendList.Clear();
        _checkingPlayerNameTextures = false;
    }

    public string _updateUrlBase;
    public string _developmentUpdateUrlBase;

	public string ForceUpdateUrl
	{
		get
		{
			return string.Empty;
		}
	}

    private GameObject _startGround = null;
    /// <summary>
    /// Both steps are scheduled by method name: the on-car weapon is detached after delay seconds
    /// and disabled one second after that.
    /// </summary>
    public void StartDisposeWeaponAnimation(float delay)
    {
        Invoke("DisposeWeaponAnimation", delay);
        Invoke("DisableOnCarWeapon", 1.0f + delay);
    }

    public void DisposeWeaponAnimation()
    {
        if (Instance.Fcs.GetUsingOnCarWeapon() != null)
        {
            Instance.Fcs.GetUsingOnCarWeapon().DetachBase();
        }
    }
    public void DisableOnCarWeapon()
    {
        if (Instance.Fcs.GetUsingOnCarWeapon() != null)
        {
            Instance.Fcs.GetUsingOnCarWeapon().DisableMe();
        }
    }

    /// <summary>
    /// StartGame only queues the first state change, which takes effect in this object's
    /// LateUpdate.
    /// </summary>
    private void Start()
    {
        StartGame();

        AJavaTools.SetDebug( Debug.isDebugBuild );
        AJavaTools.VerifySignature();

        // avoid High end froyo request sdcard fail
        if (!SystemInfo.operatingSystem.Contains("FROYO"))
        {
            AJavaTools.RequestRestoreIfNoData();
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AAds.SetDebug(Debug.isDebugBuild);

        Debug.Log("[dev] before IAP init");

        // Purchasing is initialised with this GameObject's name and a fixed "google" provider, and
        // only when billing was reported as supported.
        if (AInAppPurchase.BillingSupported)
        {
            Debug.Log("[dev] IAP init1");
            string objectName = gameObject.name;
            Debug.Log("[dev] IAP init1-1");
            string billingProvider = "google";
            Debug.Log("[dev] IAP init1-2");
            AInAppPurchase.Init(objectName, billingProvider, true);
            Debug.Log("[dev] IAP init2");
        }
        Debug.Log("[dev] end IAP init");

        InitNotificationManager(true);
        UnityEngine.Debug.Log("GLUCN_China_Mobile_Pay  AndroidJNI GlucnIAP");
        // Calls a static no-argument void Java method through raw JNI. The "()V" signature must
        // match the Java declaration.
        IntPtr objclass = AndroidJNI.FindClass("com.zenmetor.android.glucnIAP.GlucnIAP");
        IntPtr methodid = AndroidJNI.GetStaticMethodID(objclass, "CheckSDKBeginMusicSeting", "()V");
        AndroidJNI.CallStaticVoidMethod(objclass, methodid, new jvalue[] { });
    }

    public void InitIAP()
    {
        if (RemotePurchase.Instance.IsAvailable())
        {
            RemotePurchase.Instance.InitIAP();
        }
    }

    /// <summary>
    /// Development builds go to GS_DebugBegin. Players who finished the rookie tutorial go to the
    /// main menu, and everyone else is sent into the tutorial. The first two branches set area 1,
    /// level 0 here, and StartTutorial does the same.
    /// </summary>
    private void StartGame()
    {
        Debug.Log("[dev] Loading Initial save1");
        if (_isdevelopmentBuild)
        {
            AreaId = 1;
            LevelID = 0;
            SetGameState(GameState.GS_DebugBegin);
            Debug.Log("[dev] Loading Initial save11");
        }
        else if (TutorialManager.Instance.FinishedRookieTutorial)
        {
            AreaId = 1;
            LevelID = 0;
            SetGameState(GameState.GS_MainMenuInit);
            Debug.Log("[dev] Loading Initial save21");
        }
        else if (!TutorialManager.Instance.FinishedRookieTutorial)
        {
            StartTutorial();
            Debug.Log("[dev] Loading Initial save31");
        }
        Debug.Log("[dev] Loading Initial save X");
    }

    /// <summary>
    /// Only queues the change; LateUpdate applies it. The check compares against the applied state,
    /// not the pending one. A later call in the same frame overwrites an earlier one, and
    /// requesting the current state leaves an already queued change in place.
    /// </summary>
    public void SetGameState(GameState state)
    {
        if (_gameState != state)
        {
            _nextState = state;
            _changeState = true;
        }
    }

    /// <summary>
    /// Destroys the combat scene root and the three roots this class creates, then drops the
    /// references. Destroy is deferred, so the objects still exist until the end of the frame.
    /// </summary>
    private void DestroyLevel()
    {
        GameObject combatRoot = GameObject.Find("CombatSceneRoot");
        if (combatRoot)
        {
            Destroy(combatRoot);
        }
        if (_levelRootTransform)
        {
            Destroy(_levelRootTransform.gameObject);
        }
        if (_spawnPoolRoot)
        {
            Destroy(_spawnPoolRoot.gameObject);
        }
        if (_UIPoolRoot)
        {
            Destroy(_UIPoolRoot.gameObject);
        }

        _level = null;
        _player = null;
        _levelRootTransform = null;
        _spawnPoolRoot = null;
        _UIPoolRoot = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Uses scaled time, so the 1.5 second delay stretches while timeScale is below 1 and stalls
    /// while it is 0.
    /// </summary>
    IEnumerator EnablePausing()
    {
        yield return new WaitForSeconds(1.5f);
        HUDManager.Instance.startPausing = true;
    }

    // Called when changing game state
    private void OnStateChanged(GameState state)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Runs once per applied change. GS_MainMenuInit only starts loading the combat scene; the
        // level is built later in OnEnterState, called from OnLevelWasLoaded.
        switch (state)
        {
            case GameState.GS_MainMenuInit:
            SceneManager.Instance.GotoScene(SceneManager.LoadingIndication.QUICK_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, "combatScene");
            break;
            case GameState.GS_MainMenu:
            BGMusic.Instance.PlayOnMainMenu();
            HUDManager.Instance.startPausing = false;
            break;
            case GameState.GS_Lose:          
            InGameMenuController.Instance.OpenResultMenu();
			TaskManager.Instance.ChangeCompleteTask();
            HUDManager.Instance.startPausing = false;
            break;
            case GameState.GS_Revive:
            HUDManager.Instance.Pause();
            ReviveMenuController.Instance.OpenReviveMenu();
            HUDManager.Instance.startPausing = false;
            break;
            case GameState.GS_Win:
                break;
            case GameState.GS_Ready:
                break;
            // Coming from GS_Ready, the record panel and nitro UI appear and the on-car weapon
            // returns to its mount, undoing the far-off position PlayerCarLaunch gave it. Coming
            // from GS_Revive, this setup is skipped.
            case GameState.GS_Play:
                if (_previousState == GameState.GS_Ready)
                {
                    HUDManager.Instance.ShowYourRecordPanel();
                    HUDManager.Instance.CheckAndShowSuperNitrogenUI();
                    Instance.Fcs.GetUsingOnCarWeapon().GameObject.transform.localPosition = Vector3.zero;
                }
                HUDManager.Instance._btnPause.Hide(false);
                StartCoroutine(EnablePausing());
                break;
            // Skips the scene load and builds the main-menu level directly in the current scene.
            // _gameState stays GS_DebugBegin until that build queues the next state.
            case GameState.GS_DebugBegin:
                OnEnterState(GameState.GS_MainMenuInit);
                break;
            default:
                break;
        }
        
        if( null != EventOnEnterState )
        {
            EventOnEnterState(state);
        }
    }
    
    // Called when entering game state
    private void OnEnterState(GameState state)
    {
        switch (state)
        {
            // Fresh level, spawn-pool and UI-pool roots are built first, because InitPlayers
            // parents the car, camera and sky to the level root. InitLevel must run before the car
            // gets the level and before Reset, which resets _player, _level and _fcs together.
            case GameState.GS_MainMenuInit:
                {
                    Shader.WarmupAllShaders();
                    GameObject levelRootGameObject = new GameObject();
                    levelRootGameObject.name = "LevelRoot";
                    levelRootGameObject.transform.position = Vector3.zero;
                    levelRootGameObject.transform.localPosition = Vector3.zero;
                    _levelRootTransform = levelRootGameObject.transform;

                    _spawnPoolRoot = new GameObject("SpawnPool").transform;
                    _UIPoolRoot = new GameObject("UIPoolRoot").transform;

                    InitPlayers();
                    InitManagers(_areaId , _levelID);
                    InitLevel(_areaId, _levelID);
                    _player.SetLevel(_level);
                    Reset();
                    PrepareBillboard();
                    // The current star count is stored as the achievement baseline only once per
                    // profile.
                    if (!_playerProfile.PlayerAchievement._isInitLastChange)
                    {
                        _playerProfile.PlayerAchievement._lastChangeStar = _playerProfile.CurrentStar;
                        _playerProfile.PlayerAchievement._isInitLastChange = true;
                    }
                    if (SceneManager.Instance != null)
                    {
                        SceneManager.Instance.HideAll();
                    }
                    StoreController.Instance.Init(this._playerProfile, this.StoreDatabase);
                    // StartTutorial sets _autoPlay. It is consumed here once, and the run starts
                    // 0.3 seconds later instead of stopping at the main menu.
                    if (_autoPlay)
                    {
                        _autoPlay = false;
                        Invoke("PlayGame", 0.3f);
                    }
                    else
                    {
                        SetGameState(GameState.GS_MainMenu);
                    }
                }
                break;
            default:
            break;
        }
    }

    // Called from Unity when changing scene
    public void OnLevelWasLoaded(int level)
    {
        // The level is built only when SceneManager reports no loading scene in progress, using
        // whatever state is applied at that moment.
        if (!SceneManager.Instance.IsLoadingScene())
        {
            OnEnterState(_gameState);
        }
    }

    /// <summary>
    /// Does nothing while paused. Outside development builds it also returns whenever
    /// SceneManager.CheckSceneLoaded is true. Only GS_Play advances the level.
    /// </summary>
    private void Update()
    {
        if (_pause == true)
        {
            return;
        }
		if (_isdevelopmentBuild == false && SceneManager.Instance.CheckSceneLoaded())
		{
			return;
		}
        
        switch (_gameState)
        {
            case GameState.GS_DebugBegin:
                break;
            case GameState.GS_Play:
                {
					_level.Update();
                }
                break;
            case GameState.GS_Ready:
				break;
			default:
				break;
		}
    }

    /// <summary>
    /// The pending save is flushed before the pause check, so saves still reach disk while paused,
    /// whereas queued state changes wait until Resume.
    /// </summary>
    private void LateUpdate()
    {
        if (_savePending)
        {
            _savePending = false;
            SaveImmediately();
        }

        if (_pause == true)
            return;

        if (_changeState)
        {
            _changeState = false;
            _previousState = _gameState;
            _gameState = _nextState;
            OnStateChanged(_gameState);
        }
    }
    
    /// <summary>
    /// Resets the profile to starting values: 150 currency, all upgrade levels zero, empty
    /// inventory and achievements. It then equips and grants the starter car, the Nitro and Shock
    /// skills and the two starter weapons with zero bullets. The write happens through Save at the
    /// next LateUpdate.
    /// </summary>
    [ContextMenu("New Game")]
    public void NewGame()
    {
        Debug.Log( "Loading Initial save" );
        _playerProfile.SetCurrency(150);
        _playerProfile.CurrentStar = 0;
        _playerProfile.OnCarWeaponLevel = 0;
        _playerProfile.InCarWeaponLevel = 0;
        _playerProfile.NitrogenLevel = 0;
        _playerProfile.ShockLevel = 0;
        _playerProfile.RepairKitLevel = 0;
        _playerProfile.SCBagLevel = 0;
        _playerProfile.PlayerInventory.Reset();
        _playerProfile.PlayerAchievement.Reset();

        _reviveTimes = 0;
        

        _playerProfile.EpuipItemVehicle(ItemDatabase["car01"]);
        _playerProfile.PlayerInventory.AddItem(ItemDatabase["car01"]);

        _playerProfile.PlayerInventory.AddItem(Instance.ItemDatabase["Nitro"], 0);
        _playerProfile.EquipSkillItem(Instance.ItemDatabase["Nitro"]);

        _playerProfile.PlayerInventory.AddItem(Instance.ItemDatabase["Shock"], 0);
        _playerProfile.EquipSkillItem(Instance.ItemDatabase["Shock"]);

        _playerProfile.EquipItemWeapon(ItemDatabase["weapon01"]);
        _playerProfile.PlayerInventory.AddItem(ItemDatabase["weapon01"]);
        _playerProfile.AddWeaponBullet(ItemDatabase["weapon01"], 0);


        _playerProfile.EquipItemWeapon(ItemDatabase["InCarWeapon_1"]);
        _playerProfile.PlayerInventory.AddItem(ItemDatabase["InCarWeapon_1"]);
        _playerProfile.AddWeaponBullet(ItemDatabase["InCarWeapon_1"], 0);

        Save();
    }
    /// <summary>
    /// Only marks the game as needing a write; LateUpdate calls SaveImmediately once at the end of
    /// the frame.
    /// </summary>
    public void Save()
    {
        Debug.Log("Save Game...");
        _savePending = true;
    }
    
    /// <summary>
    /// Static, so saving and loading share one lock across all Game instances and threads.
    /// </summary>
    private static object lockObject = new object();
    
    /// <summary>
    /// Serialises every subsystem into a new document stamped with the current version and writes
    /// it to SaveFilePath. Returns whether the write succeeded.
    /// </summary>
    [ContextMenu("Save Game")]
    public bool SaveImmediately()
    {
        lock (lockObject)
        {
            SaveDocument _SaveDocument = new SaveDocument();
			_SaveDocument.Version = Game.SAVE_VERSION_CURRENT;
            Save(_SaveDocument.Root, _SaveDocument);
            if (_SaveDocument.Save(SaveFilePath))
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Reads the save file. If a document was parsed, it restores every subsystem and returns true.
    /// A save from another version is logged with its gold totals, and its version is added to the
    /// history. With no document, NewGame runs and false is returned.
    /// </summary>
    [ContextMenu("Load Save Game")]
    public bool Load()
    {
        lock (lockObject)
        {
            SaveDocument _SaveDocument = SaveDocument.Load(SaveFilePath);
            if (_SaveDocument != null)
            {
                Load(_SaveDocument.Root, _SaveDocument);
                if (_SaveDocument.Version != Game.SAVE_VERSION_CURRENT)
                {
					FlurryManager.Instance.AddEvent( new FlurryEventGamePlayResultGold( new TotalGoldType( Game.Instance.PlayerProfile.PlayerAchievement.ResultGold ), new TotalGoldType( Game.Instance.PlayerProfile.CurrentCurrency ) ) );
					
					// The history comes from the document itself, so this check avoids a
					// duplicate. A version 3 file whose history is [3] loads as [3], and the next
					// save adds 4, giving [3, 4].
					if (!_historyVersion.Contains(_SaveDocument.Version))
					{
						_historyVersion.Add(_SaveDocument.Version);
					}
				}
                return true;
            }
            NewGame();
            return false;
        }
    }
	
    /// <summary>
    /// Each subsystem writes into its own child object under a fixed tag, with the parent
    /// SaveDocument passed through to it.
    /// </summary>
    protected void Save(SaveObject saveObject, SaveDocument document)
    {
        SaveObject Profiles = new SaveObject();
        _playerProfile.Save(Profiles, document);
        saveObject[SAVE_TAG_PLAYER_PROFILE] = Profiles;

        SaveObject TutorialManagerObject = new SaveObject();
        TutorialManager.Instance.Save(TutorialManagerObject, document);
        saveObject[SAVE_TAG_TUTORIAL_MANAGER] = TutorialManagerObject;

        SaveObject SettingManagerObject = new SaveObject();
        SettingsManager.Instance.Save(SettingManagerObject, document);
        saveObject[SAVE_TAG_SETTING_MANAGER] = SettingManagerObject;

        SaveObject RateManagerSaveObj = new SaveObject();
        RateManager.Instance.Save(RateManagerSaveObj, document);
        saveObject[SAVE_TAG_RATE_MANAGER] = RateManagerSaveObj;
		
		
		saveObject[SAVE_TAG_REVIVE_INDEX] = _reviveTimes;
		
		// Ensures the current version is in the history before the history is written.
		if (!_historyVersion.Contains(SAVE_VERSION_CURRENT))
		{
			_historyVersion.Add(SAVE_VERSION_CURRENT);
		}
		SaveArray historyVersions = new SaveArray();
		foreach (int v in _historyVersion)
		{
			historyVersions.Add(v);
		}
		saveObject[SAVE_TAG_HISTORY_VERSION] = historyVersions;
		
		SaveNumber startGameCount = new SaveNumber(m_nStartGameCount);
		saveObject[SAVE_TAG_START_GAME_COUNT] = startGameCount;
		
		UnityEngine.Debug.Log("Save  m_nStartGameCount = " + m_nStartGameCount);
    }

	
	/// <summary>
	/// A missing tag passes null to the subsystem loader. Revive count, history and start count
	/// keep their current values when their tags are absent.
	/// </summary>
	protected void Load(SaveObject saveObject, SaveDocument document)
	{
		_playerProfile.Load(saveObject[SAVE_TAG_PLAYER_PROFILE] as SaveObject, document);

		TutorialManager.Instance.Load(saveObject[SAVE_TAG_TUTORIAL_MANAGER] as SaveObject, document);

		SettingsManager.Instance.Load(saveObject[SAVE_TAG_SETTING_MANAGER] as SaveObject, document);
		
		RateManager.Instance.Load(saveObject[SAVE_TAG_RATE_MANAGER] as SaveObject, document);
		
		if (saveObject[SAVE_TAG_REVIVE_INDEX] != null)
			_reviveTimes = (int)saveObject[SAVE_TAG_REVIVE_INDEX];
		
		SaveArray historyVersions = (SaveArray)saveObject[SAVE_TAG_HISTORY_VERSION];
		if (historyVersions != null)
		{
			_historyVersion.Clear();
			foreach (SaveValue v in historyVersions)
			{
				_historyVersion.Add((int)v);
			}
		}
		if (saveObject[SAVE_TAG_START_GAME_COUNT] != null)
			m_nStartGameCount = (int)((SaveNumber)saveObject[SAVE_TAG_START_GAME_COUNT]).Value;
		UnityEngine.Debug.Log("Load  m_nStartGameCount = " + m_nStartGameCount);
	}

    /// <summary>
    /// Records the ids and builds the runtime Level from the static LevelData entry.
    /// </summary>
    private void InitLevel(int areaId, int levelId)
    {
        _areaId = areaId;
        _levelID = levelId;
        _level = new Level(_areaList[areaId].Levels[levelId]);
    }

    private void UpdateLevel()
    {
        _level.Update();
    }

    /// <summary>
    /// Damages every live mutant that is neither mounted on a car nor idle, provided its squared
    /// distance to the bomb is below 100, that is, closer than 10 units. Each such mutant takes 300
    /// damage from the bomb position.
    /// </summary>
    public void BlowUpObstacles(BombController bomb)
    {
        foreach (MutantInfo info in MutantManager.Instance.MutantInfos)
        {
            if (info.Mutant)
            {
                if (info.Mutant.IsMountOnCar)
                {
                    continue;
                }
                if (info.Mutant.State == Mutant.EState.Idle)
                {
                    continue;
                }
                float dis = (info.MutantGO.transform.position - bomb.transform.position).sqrMagnitude;
                if (dis < 100)
                {
                    info.Mutant.OnReceiveBombDamage(bomb.transform.position, 300);
                }
            }
        }
    }

    public BombController FindBomb()
    {
        return null;
    }

    /// <summary>
    /// Resets all per-run state. The car state is reset before the HP bar reads MaxHP, which is
    /// floored to an int, so 149.7 becomes 149. Requires _player, _level, _fcs and _mainCamera to
    /// exist.
    /// </summary>
    public void Reset()
    {
        _player.SelfCarState.Reset();
        MutantManager.Instance.Reset();
        LootManager.Instance.Reset();
        AircraftManager.Instance.Reset();
        SpecialLevelManager.Instance.Reset();

        PlayerHPBarManager.Instance.Init(Mathf.FloorToInt(_player.SelfCarState.MaxHP));
        _player.Reset();
        _level.Reset();
        _fcs.Reset();
        _fcs.EmptyAmmo();
        PlayerHPBarManager.Instance.Reset();
        StatisticsManager.Instance.ResetCounters();
        HUDCornerTips.Instance.Reset();
        CollectiblesManager.Instance.Reset();
        ComBoManager.Instance.Reset();
        HUDManager.Instance.Reset();
        _mainCamera.GetComponent<CarCamera>().Reset();
        _mainCamera.GetComponent<CarCameraEffect>().Reset();
        ReviveMenuController.Instance.Reset();
    }

    /// <summary>
    /// Marks the rookie tutorial finished at once, flags a tutorial run, queues GS_MainMenuInit and
    /// sets _autoPlay. The flag is read only when OnEnterState runs after the scene load.
    /// </summary>
    public void StartTutorial()
    {
        AreaId = 1;
        LevelID = 0;
        TutorialManager.Instance.Init();
        TutorialManager.Instance.FinishedRookieTutorial = true;
        TutorialManager.Instance.IsInTutorialRun = true;

        SetGameState(GameState.GS_MainMenuInit);
        _autoPlay = true;
    }

    public GameObject StartGround
    {
        get
        {
            return _startGround;
        }
    }
    /// <summary>
    /// Sets up the pre-run scene. Car physics goes off, the start ground sits 50 units behind the
    /// level origin, and the effect camera aims at LookTarget with the main-menu culling mask while
    /// the HUD and sky are hidden. A start ground is instantiated only when none exists;
    /// PlayerGoNormal destroys it.
    /// </summary>
    private void PrepareBillboard()
    {
        Player.EnablePhysics(false);

        if (_startGround == null)
        {
            _startGround = Instantiate(_areaList[AreaId].Levels[LevelID].StartGround) as GameObject;
        }
        _startGround.transform.parent = Instance.LevelRootTransform;
        _startGround.transform.localPosition = new Vector3(0, 0, -50);
        _startGround.transform.localRotation = Quaternion.identity;
        // These child paths and the "Take 001" clip must exist in the StartGround prefab; if
        // FindChild returns null, the next access throws.
        _startGround.transform.FindChild("sky_dome/skyy").animation["Take 001"].speed = 0.1f;
        _startGround.transform.FindChild("billboard").GetComponent<BillBoard>().OnCrash += OnBillboardCrash;
        _startGround.transform.FindChild("billboard_02").gameObject.SetActiveRecursively(true);

        _mainCamera.GetComponent<CarCamera>().enabled = false;
        _mainCamera.GetComponent<CarCameraEffect>().enabled = true;
        _mainCamera.GetComponent<CarCameraEffect>().ResetPosition();
        _mainCamera.GetComponent<CarCameraEffect>().SetTarget(_startGround.transform.FindChild("LookTarget"), true);

        _mainCamera.cullingMask = _mainCamera.GetComponent<CarCamera>()._mainMenuLayer;

        HUDManager.Instance.HideAll();
        PlayerHPBarManager.Instance.Hide();
        SimpleSky.Instance.Hide();

        TaskChestManager.Instance.Clear();
    }
    /// <summary>
    /// Starts the launch sequence. The on-car weapon is parked at (0, 10000, -10000) until the
    /// GS_Ready to GS_Play transition moves it back to its mount. Car physics is switched back on
    /// last.
    /// </summary>
    public void PlayerCarLaunch()
    {
		BGMusic.Instance.PlayOnTrailerLaunch();
        
        _mainCamera.animation.Play("player_appearance");
        MutantManager.Instance.GenerateTrailerMutants();
        Instance.Fcs.GetUsingOnCarWeapon().GameObject.transform.localPosition = new Vector3(0, 10000, -10000);
        string carId = Instance.PlayerProfile.GetEpuippedVehicle().Id;
        FlurryManager.Instance.AddEvent(new FlurryEventGamePlayStart(new CarType(carId)));

        Player.EnablePhysics(true);
    }
    /// <summary>
    /// Hides the intact billboard, makes the effect camera follow the car's broken transform, and
    /// turns on every particle emitter under billboardExplosion.
    /// </summary>
    public void OnBillboardCrash()
    {
        _startGround.transform.FindChild("billboard_02").gameObject.SetActiveRecursively(false);
        _mainCamera.GetComponent<CarCameraEffect>().Target = Instance.Player.SelfCarState.BrokenTR;
        Transform fireRoot = _startGround.transform.FindChild("billboardExplosion");
        for (int i = 0; i < fireRoot.GetChildCount(); i++)
        {
            fireRoot.GetChild(i).particleEmitter.emit = true;
        }
    }
    /// <summary>
    /// Passes the effect camera's current target to the follow camera so it continues from the same
    /// point, then queues GS_Play. The start ground is destroyed and nulled, so the next
    /// PrepareBillboard instantiates a fresh one.
    /// </summary>
    public void PlayerGoNormal()
    {
        CarCamera carCamera = _mainCamera.GetComponent<CarCamera>();
        carCamera.Target = _mainCamera.GetComponent<CarCameraEffect>().Target;
        carCamera.ContinueMove();
        carCamera.enabled = true;
        carCamera.animation.Stop();
        SetGameState(GameState.GS_Play);

        HUDManager.Instance.ShowHUD();
        PlayerHPBarManager.Instance.Show();
        Destroy(_startGround);
        _startGround = null;
        TaskManager.Instance.BeginCheckInCombat = true;
        TaskManager.Instance.ResetNeedShowChange();
        SimpleSky.Instance.Show();

        StatisticsManager.Instance.DeathType = PlayerDeathType.Count;
        
        InGameTaskUIController.Instance.ShowCurrentTaskTip();
    }
    public void PlayerTimeNormail()
    {
        StartCoroutine(GotoNormalTimeScale());
    }

    /// <summary>
    /// Each frame eases timeScale toward 1 and fixedDeltaTime toward 0.03. Time.deltaTime is
    /// scaled, so the step shrinks with the timescale: at timeScale 0.5 and 60 fps the factor is
    /// about 0.0167, moving 0.5 to about 0.508. Both values snap once within 0.001 of 1, and at
    /// timeScale 0 nothing changes.
    /// </summary>
    IEnumerator GotoNormalTimeScale()
    {
        while (true)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1.0f, Time.deltaTime * 2);
            Time.fixedDeltaTime = Mathf.Lerp(Time.fixedDeltaTime, 0.3f / 10.0f, Time.deltaTime * 0.8f);

            if (Mathf.Abs(1.0f - Time.timeScale) < 0.001f)
            {
                Time.timeScale = 1.0f;
                Time.fixedDeltaTime = 0.3f / 10.0f;
                yield break;
            }
            yield return null;
        }     
    }

    /// <summary>
    /// InitPlayers picks up a vehicle change made in the menu before the run starts 0.3 seconds
    /// later.
    /// </summary>
    public void PlayAgain()
    {
        TutorialManager.Instance.IsInTutorialRun = false;
        InitPlayers();
        PrepareBillboard();
        Invoke("PlayGame", 0.3f);
        MainMenuManager.Instance.Hide();
    }

    private bool _autoPlay = false;
    #region get 3 random buffs in home
    /// <summary>
    /// Moves the profile's pending chest buffs into the in-use set and clears them from the
    /// profile, so each buff applies to one run. Keys are unique, so a buff type already present
    /// keeps its first value.
    /// </summary>
    private void UpdateChestRewardBuffer()
    {
        InUseChestRewardBuffs.Clear();
        foreach (KeyValuePair<ChestRewardTypes, SFValueType> chestRewardBuff in PlayerProfile.ChestRewardBuffs)
        {
            InUseChestRewardBuffs.Add(chestRewardBuff.Key, chestRewardBuff.Value);
        }
        PlayerProfile.ChestRewardBuffs.Clear();

        #region  for 3X SC Bag
        ItemBufferData item_buffer_sc_3x = Instance.ItemDatabase["item_buffer_sc_3x"] as ItemBufferData;
        // One triple-bag item is consumed from the inventory, but only when its buff type is not
        // already active.
        if (null != item_buffer_sc_3x && Instance.PlayerProfile.PlayerInventory.GetItemAmount(item_buffer_sc_3x) > 0)
        {
            if (!InUseChestRewardBuffs.ContainsKey(item_buffer_sc_3x.RewardData.Type))
            {
                InUseChestRewardBuffs.Add(item_buffer_sc_3x.RewardData.Type, new SFValueType((item_buffer_sc_3x.RewardData.name), item_buffer_sc_3x.RewardData.Buffer1));

                Instance.PlayerProfile.PlayerInventory.RemoveItem(item_buffer_sc_3x);
            }
        }
        #endregion


        // Only the four listed buff types from the car's reward data are added, and only when no
        // buff of that type is active yet.
        foreach (ChestRewardData buff in _player.SelfCarState.Data.RewardData)
        {
            if (!InUseChestRewardBuffs.ContainsKey(buff.Type))
            {
                if (buff.Type == ChestRewardTypes.ArmorPlatingBuff || buff.Type == ChestRewardTypes.FastMeterFillBuff
                    || buff.Type == ChestRewardTypes.SCForKillMutantsBuff || buff.Type == ChestRewardTypes.WeaponDamageBuff)
                {
                    InUseChestRewardBuffs.Add(buff.Type, new SFValueType((buff.name), buff.Buffer1));
                }
            }
        }
        Save();
    }
	#endregion

    /// <summary>
    /// Each detached child leaves _UIPoolRoot, so the child count drops and the loop ends. Always
    /// taking child 0 avoids index shifts.
    /// </summary>
    private void DisableAnimateUI()
    {
        GameObject uiObject = null;
        while (_UIPoolRoot.GetChildCount() > 0)
        {
            uiObject = _UIPoolRoot.GetChild(0).gameObject;
            uiObject.transform.parent = null;
            uiObject.SetActiveRecursively(false);
            Spawner.Destroy(uiObject);
        }
        HUDManager.Instance._yourRecordPanel.gameObject.SetActiveRecursively(false);
        HUDManager.Instance._breakRecordPanel.gameObject.SetActiveRecursively(false);
        HUDManager.Instance._superShockBtn.Hide(true);
        TutorialManager.Instance.DestroyUIDirectly();
        HPBarManager.Instance.Clear();
    }

    /// <summary>
    /// Unlike GoToMainMenu, this does not clear in-use buffs or pooled animated UI before opening
    /// the store panel.
    /// </summary>
    public void GoToStore()
    {
        SetGameState(GameState.GS_MainMenu);

        InGameMenuController.Instance.ClosePauseMenu();
        Reset();
        PrepareBillboard();
        TutorialManager.Instance.IsInTutorialRun = false;
        StoreController.Instance.ShowStorePanel();
        MainMenuManager.Instance.Show();
        SendFlurryForRetry();
    }

    public void PlayGame()
    {
        PlayGame(false);
    }

    /// <summary>
    /// Saves twice: SaveImmediately writes now, and the flag set by Save causes another write at
    /// the end of the frame.
    /// </summary>
    public void PlayGame(bool init)
    {
        Save();
        SaveImmediately();

		// At a start count of exactly 3 the run does not start. The main menu is shown and a
		// purchase of a currency item with a fixed IAP id begins instead. Counts 0, 1 and 2 each
		// start a run and increment, so the fourth call and every later one lands here. That lasts
		// until BuyComplete sets the count to 3000, which also stops the increment.
		if( m_nStartGameCount == 3 )
		{
			GoToMainMenu();
			StoreData theItem = new StoreData();
			theItem.ItemData = ScriptableObject.CreateInstance<ItemData>();
			theItem.ItemData._type = ItemData.ItemTypes.Currency;
			theItem.IapCost = new IAPCost();
			theItem.IapCost._iapId = "com.zenmetor.android.wastland_hard1";
			StoreController.Instance.BuyItem(theItem);
			return;
		}
		if( m_nStartGameCount != 3000)
		{
			m_nStartGameCount ++;
		}
        // Both branches queue GS_Ready; only init rebuilds the car first. The change applies at
        // LateUpdate, after the reset and launch below.
        if (init)
        {
            SetGameState(GameState.GS_Ready);
            InitPlayers();
        }
        else
        {
            SetGameState(GameState.GS_Ready);
        }

        _mainCamera.cullingMask = _mainCamera.GetComponent<CarCamera>()._normalLayer;
        UpdateChestRewardBuffer();
        HUDManager.Instance.Init();
        Reset();
        PlayerCarLaunch();
		
		FlurryManager.Instance.AddEvent(new FlurryEvent1stLevel());
        FlurryManager.Instance.AddEvent(new FlurryEventGamePlayCar(new CarType(Game.Instance.PlayerProfile.GetEpuippedVehicle().Id)));
		
        MainMenuManager.Instance.Hide();
    }

    /// <summary>
    /// Tears down the run: pooled animated UI, sounds, in-use buffs and current statistics are
    /// cleared and GS_MainMenu is queued. The billboard scene and task data are then rebuilt for
    /// the menu.
    /// </summary>
    public void GoToMainMenu()
    {
        DisableAnimateUI();
        SoundManager.Instance.StopAll();
        InUseChestRewardBuffs.Clear();
        StatisticDebugInfo.Instance.Reset(StatisticDebugInfo.ListTypes.Current);
        SetGameState(GameState.GS_MainMenu);
        Reset();
        PrepareBillboard();
        TutorialManager.Instance.IsInTutorialRun = false;
        SendFlurryForRetry();

        MainMenuManager.Instance.Show();

        TaskManager.Instance.InitTaskData();
        TaskManager.Instance.ResetNeedShowChange();
        TaskManager.Instance.SetCurrentTaskUnFinish();
    }

    /// <summary>
    /// Sends this session's retry count as an analytics event, then zeroes it.
    /// </summary>
    public void SendFlurryForRetry()
    {
        FlurryManager.Instance.AddEvent(new FlurryEventGamePlayResultChoice(new RetryType(FlurryManager.Instance.RetryTimeInASession)));
        FlurryManager.Instance.RetryTimeInASession = 0;
    }
    
    /// <summary>
    /// Single-core devices get quality level 1 and all others level 2. SetUIMaterial depends on the
    /// level chosen here.
    /// </summary>
    public void AutoDetectQuality()
    {
        if (SystemInfo.processorCount == 1)
        {
            // use low level
            QualitySettings.SetQualityLevel(1);
        }
        else
        {
            // use default setting
            QualitySettings.SetQualityLevel(2);
        }
        SetUIMaterial();
    }

    /// <summary>
    /// Maps the quality level to a texture index capped at 1, so level 2 uses _UITextures[1]. The
    /// other slot is then cleared, so _UITextures must hold two entries.
    /// </summary>
    private void SetUIMaterial()
    {
        int lvl = QualitySettings.GetQualityLevel();
        if (lvl > 1)
        {
            lvl = 1;
        }
        _UIMaterial.SetTexture("_MainTex", _UITextures[lvl]);
        _UITextures[1 - lvl] = null;
    }

    /// <summary>
    /// Restores the car after death, grants god mode and a nitro burst, and queues GS_Play. The
    /// previous state is then GS_Revive, so the ready-only setup in OnStateChanged does not run.
    /// </summary>
    public void Revive()
    {
        _player.Reset(false);
        _player.Revive();
        _player.SelfCarState.Revive();
        _player.SelfCarState.ResetState();
        _fcs.Reset();
        _fcs.EmptyAmmo();
        HUDCornerTips.Instance.Reset();
        PlayerHPBarManager.Instance.Reset();
        _mainCamera.GetComponent<CarCamera>().Reset();
        Player.SelfCarState.EnterGodMode();
        Player.PrepareNOSEffect(true);
        Player.SelfCarState.UseNitrogen();

        HUDManager.Instance.ShowPowerupIcon(CollectiblesManager.CollectiblesType.NitroBox);

        BGMusic.Instance.PlayRandom();

        SetGameState(GameState.GS_Play);
        ComBoManager.Instance.Reset();
        HUDManager.Instance.PlayCheerSfx();
        HUDManager.Instance.Resume();
        TaskManager.Instance.BeginCheckInCombat = true;
    }

    /// <summary>
    /// Throws when AreaId or LevelID is out of range, including their initial -1.
    /// </summary>
    public LevelData GetCurLevelData()
    {
        return _areaList[_areaId].Levels[_levelID];
    }

    /// <summary>
    /// Builds a staging base in debug builds and a production base otherwise. Both end with the
    /// build type, "/v" and the app version.
    /// </summary>
    public string UpdateUrl
    {
        get
        {
            string buildType = AJavaTools.GetBuildType();

            if (Debug.isDebugBuild)
            {
                return "http://updates.example/stage/android/generic/" + buildType + "/v" + _buildInfo.AppVersion;
            }
            return "http://updates.example/prod/android/generic/" + buildType + "/v" + _buildInfo.AppVersion;
        }
    }

    /// <summary>
    /// bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace, and
    /// throws on anything else.
    /// </summary>
    private void onBillingSupported(string supported)
    {
        AInAppPurchase.BillingSupported = bool.Parse(supported);
        Debug.Log("Unity: onBillingSupported: " + supported);
    }

    private void onSubscriptionSupported(string supported)
    {
        AInAppPurchase.SubscriptionSupported = bool.Parse(supported);
        Debug.Log("Unity: onSubscriptionSupported: " + supported);
    }

    private void onGetUserIdResponse(string userID)
    {
        AInAppPurchase.UserID = userID;
        Debug.Log("Unity: onGetUserIdResponse: " + userID);
    }

    private void onGWalletDisplayDismissed(bool prestitial)
    {
    }

    /// <summary>
    /// Expects five '|'-separated fields: notification id, state, product id, product type and
    /// purchase data; fewer fields throw. The purchase is confirmed at the end whatever its state,
    /// including states not handled here.
    /// </summary>
    private void onPurchaseStateChange(string response)
    {
        lock (processedIDs)
        {
            Debug.Log("Unity: onPurchaseStateChange: " + response);
            string[] fields = response.Split('|');
            string notificationId = fields[0];
            string purchaseState = fields[1];
            string productId = fields[2];
            string productType = fields[3];
            string purchaseData = fields[4];
            if (purchaseState.Equals("PURCHASED") || purchaseState.Equals("SUCCESSFUL"))
            {
                // Subscriptions go to GWallet. Other products are credited through the store's buy
                // helper when the store exists, and then the IAP cards are reset.
                if (productType.ToLower().Equals("subscription"))
                {
                    Debug.Log("TODO HANDLE PURCHASED SUBSCRIPTION: " + purchaseData);
                    GWallet.Subscribe(purchaseData, AInAppPurchase.UserID);
                    AFlurry.LogEvent("SUBSCRIPTION_PURCHASED", productId);
                }
                else
                {
                    Debug.Log("BuyProduct() succeeded, productIdentifier: " + productId);
                    if (StoreController.Instance)
                    {
                        StoreController.Instance.BuyHelper.OnIAPPurchaseSucceeded(productId);
                        StoreController.Instance.ResetAllIapCard();
                        AFlurry.LogEvent("WH_buy_iap_since030", productId);
                    }
                }
                // A successful purchase that arrives when no IAP was requested is logged as
                // recovered, with product and device type.
                if (!AInAppPurchase.RequestedIAP)
                {
                    AFlurry.LogEvent("IAP_RECOVERED", new string[] { "product", productId, "device", AJavaTools.IsTablet() ? "tablet" : "phone" });
                }
            }
            else if (purchaseState.Equals("CANCELED"))
            {
                if (StoreController.Instance != null)
                {
                    StoreController.Instance.ResetAllIapCard();
                    if (StoreController.Instance.BuyHelper != null)
                    {
                        StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAPCancelled);
                    }
                }
                Debug.Log("BuyProduct() cancelled");
            }
            else if (purchaseState.Equals("REFUNDED"))
            {
                Debug.Log("TODO HANDLE REFUNDED: " + productId + ": " + productType);
            }
            AInAppPurchase.ConfirmPurchase(notificationId);
        }
    }

    /// <summary>
    /// Any response other than "RESULT_OK" or "RESULT_USER_CANCELED" is treated as a failed
    /// purchase.
    /// </summary>
    private void onRequestPurchaseResponse(string response)
    {
        Debug.Log("onRequestPurchaseResponse: " + response);
        if (response.Equals("RESULT_OK"))
        {
            Debug.Log("TODO HANDLE REQUEST BEING PROCESSED");
        }
        else if (response.Equals("RESULT_USER_CANCELED"))
        {
            if (StoreController.Instance != null)
            {
                StoreController.Instance.ResetAllIapCard();
                if (StoreController.Instance.BuyHelper != null)
                {
                    StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAPCancelled);
                }
            }
            Debug.Log("BuyProduct() cancelled by user");
        }
        else
        {
            if (StoreController.Instance != null)
            {
                StoreController.Instance.ResetAllIapCard();
                if (StoreController.Instance.BuyHelper != null)
                {
                    StoreController.Instance.BuyHelper.BuyFailed(BuyHelper.BuyResult.FailedIAP);
                }
            }
            Debug.Log("BuyProduct() failed");
        }
    }

    private void onRestoreTransactionsResponse(string response)
    {
        Debug.Log("onRestoreTransactionsResponse: " + response);
        if (response.Equals("RESULT_OK") || response.Equals("SUCCESSFUL"))
        {
            Debug.Log("TODO HANDLE RESTORE TRANSACTIONS SUCCESSFUL");
        }
        else
        {
            Debug.Log("TODO HANDLE RESTORE TRANSACTIONS FAILED");
        }
    }

    private void onTapjoyPointsReceived(string info)
    {
    }

    /// <summary>
    /// Expects four '|' fields: banner id, key and two tap coordinates. int.Parse and float.Parse
    /// throw on malformed input, and float.Parse follows the current culture.
    /// </summary>
    private void onCustomBannerTap(string info)
    {
        string[] fields = info.Split('|');
        int bannerId = int.Parse(fields[0]);
        string bannerKey = fields[1];
        float tapX = float.Parse(fields[2]);
        float tapY = float.Parse(fields[3]);
        Debug.Log("Unity: onCustomBannerTap " + bannerId + " [" + bannerKey + "] (" + tapX + "," + tapY + ")");
    }

    /// <summary>
    /// Expects a result name and an integer amount separated by '|'; the values are only logged.
    /// </summary>
    private void onAdColonyV4VCResult(string info)
    {
        string[] fields = info.Split('|');
        string resultName = fields[0];
        int amount = Convert.ToInt32(fields[1]);
        Debug.Log("Unity: onAdColonyV4VCResult: " + resultName + ": " + amount);
    }

    private void onBrandBoostItemReady(string itemKey)
    {
        Debug.Log("Unity: onBrandBoostItemReady: " + itemKey);
    }

    /// <summary>
    /// Completing the purchase whose id PlayGame starts at start count 3 sets the count to 3000.
    /// That lets PlayGame start runs again and stops further counting.
    /// </summary>
    public void BuyComplete(string strId)
    {
        if (strId == "com.zenmetor.android.wastland_hard1")
        {
            m_nStartGameCount = 3000;
        }
        StoreController.Instance.BuyComplete(strId);
    }

    public void GoodsComplete(string strItem)
    {
        StoreController.Instance.GoodsComplete(strItem);
    }

    /// <summary>
    /// Tag "1" ends the analytics session and quits; any other tag closes the open popup.
    /// </summary>
    public void quitApp(string tag)
    {
        UnityEngine.Debug.Log("quitApp = ");
        if ("1" == tag)
        {
            AFlurry.EndSession();
            Application.Quit();
        }
        else
        {
            PopupManager.Instance.ClosePopup();
        }
    }
}
