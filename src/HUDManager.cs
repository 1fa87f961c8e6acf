/*
 * Runs the in-race heads-up display as a scene singleton. Each frame it polls the player car, fire
 * control and profile to refresh the distance, energy, skill, weapon, money and power-up widgets,
 * and it routes the back and menu keys to whichever menu is open. Init builds the per-loadout
 * icons and ends by calling Reset, which restores the per-run counters. A full energy meter starts
 * a chain of callbacks: star glow, roulette spin, a weighted pick, and a pickup queued through
 * ShowPickUpItem. Distance also drives milestone and record banners, a whole-mile marker, and a
 * rival car placed at a friend's score.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour {
    #region singleton
    private static HUDManager _instance = null;
    /// <summary>
    /// Returns the cached instance and searches the scene only when none is cached yet; Awake
    /// overwrites the cache, so the last HUDManager to wake is the one returned.
    /// </summary>
    public static HUDManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(HUDManager)) as HUDManager;
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Configuration read by GetEnergyMax (EnergyMax per star count), by the repair-kit interval
    /// table indexed by profile level, and by the roulette chance list indexed by collectible type.
    /// </summary>
    public HUDManagerData _data;
    public SpriteText _distanceText;
    public HUDItemButton _skillButton;
    public HUDItemButton _weaponButton;
    public UIActionBtn _weaponFireButton;
    public ChangeColorUIButton _weaponRefillButton;
    /// <summary>
    /// UpdateDebugUI writes the first three elements every frame, so this array needs at least
    /// three entries.
    /// </summary>
    public SpriteText[] _debugTexts;
    public Arcstick _shootStick;
    public Arcstick _carStick;
    public GameObject _leftController;
    public GameObject _rightController;
    public GameObject _switchWeaponController;
    public GameObject _switchSkillController;
    public GameObject _missonController;
    public GameObject _gameCenterController;
    public UIButton _btnPause;
    public UIPanel _bottomTipsPanel;
    public UIPanel _rankupPanel;
    public UIPanel _GCFriendPanel;
    public UIPanel _weaponsPanel;
    public UIPanel _skillsPanel;
    public UIPanel _weaponNamePanel;
    public UIPanel _skillNamePanel;
    public UIPanel _yourRecordPanel;
    public UIPanel _breakRecordPanel;
    public UIPanel _distanceBGPanel;
    public UIPanel _distanceLablePanel;
    public UIPanel _distancePanel;
    public PickupItem _pickupItem;
    public UIPanel _pickUpItemPanel;
    public UIProgressBar _energyBar;
    public PackedSprite _energyBarWave;
    public UIPanelManager _energyPanelManager;
    public GameObject _energyItemPrefab;
    public GameObject _energyIconEffectPrefab;
    /// <summary>
    /// Indexed by CollectiblesType integer value in Init; each entry becomes one roulette slot
    /// unless Init filters its item out.
    /// </summary>
    public GameObject[] _energyIconPrefabs;
    public PackedSprite _energyStarIcon;
    public Transform _energyPowerUpIconAnchor;
    public UIPanel _energyPowerUpPanel;
    public UIButton _superNitroBtn;
    public UIButton _superNitroLongBtn;
    public UIButton _superShockBtn;
    public AnimationCurve _blinkCurve;
    /// <summary>
    /// Progress rings indexed by CollectiblesType integer value; ShowPowerupIcon brings in only
    /// those whose type value is below RepairKit.
    /// </summary>
    public CircleBarSprite[] _powerupIcons;
    public UIPanel _moneyPanel;
    public PackedSprite _moneyIcon;
    public SpriteText _money;
    public Transform _rewardBuffers;
    public GameObject _perfectPrefab;
    public GameObject _whiteLinePrefab;
    public SfxPlayer _switchItemSfx;
    public SfxPlayer _breakRecordSfx;
    public SfxPlayer _reachedObjectSfx;
    public SfxPlayer _fruitmachineRollingSfx;
    public SfxPlayer _getRewardSfx;
    public SfxPlayer _goldFlySfx;
    public SfxPlayer[] _cheerSfxs = new SfxPlayer[3];
    /// <summary>
    /// Indexed by collectible type value in ShowPowerupIcon, which only uses types below RepairKit.
    /// </summary>
    public SfxPlayer[] _powerupPrepareSfxs = new SfxPlayer[4];
    /// <summary>
    /// Set from outside; Escape opens or closes the pause menu, pop-ups and tutorial only while
    /// this is true.
    /// </summary>
    public bool startPausing;
    /// <summary>
    /// Raised at the end of SwitchSkills after each successful skill change.
    /// </summary>
    public System.Action EventHandleSwitchWeapon;

    private PackedSprite[] _weaponIcons;
    /// <summary>
    /// Slot index shared by _weaponIcons and the profile's equipped on-car weapon array; the two
    /// line up because Init builds icons slot by slot and leaves empty slots null.
    /// </summary>
    private int _usingWeaponIndex;
    private PackedSprite[] _skillIcons;
    private int _usingSkillIndex;
    private ItemData _curSkillItem;
    /// <summary>
    /// Throttles the slower work in Update to once every 0.2 seconds.
    /// </summary>
    private float _lastUpdateTime;
    /// <summary>
    /// Spaces roulette icon steps 0.15 seconds apart while a spin runs.
    /// </summary>
    private float _lastIconMoveTime;
    private bool _showingRankupPanel;
    private bool _needShowRankupPanel;
    private bool _showedBreakRecordPanel;
    private DistancePanelStates _distancePanelState;
    /// <summary>
    /// Last distance processed, in hundredths of a mile; UpdateDistanceText compares against it to
    /// detect a change, its direction and a new whole mile.
    /// </summary>
    private int prvDisatance;
    private bool _isMissionFinishedShowing;
    private int _prvAmmoLeftPercent;
    /// <summary>
    /// Cached skill count so the button text is rewritten only when the inventory amount changes.
    /// </summary>
    private int _skillNumber;
    /// <summary>
    /// Cached missing-round count so the refill price text is rebuilt only when it changes.
    /// </summary>
    private int _prvExpenseAmmo;
    private bool _bottomTipsShowing;
    /// <summary>
    /// Current meter value, from 0 to GetEnergyMax(); written only through the Energy setter.
    /// </summary>
    private float _energy;
    /// <summary>
    /// Distance already converted to energy, in whole tens of meters.
    /// </summary>
    private int _prvDistanceTen;
    /// <summary>
    /// Number of roulette slots Init built; the valid length of _powerupsIndexList.
    /// </summary>
    private int _equippedPowerupsCount;
    /// <summary>
    /// Roulette slot currently in the window, taken from the arriving panel's index.
    /// </summary>
    private int _curEnergyPowerUpIndex;
    /// <summary>
    /// Meter fills earned this run; GetEnergyMax uses it to choose the next fill's maximum.
    /// </summary>
    private int _energyStarCounter;
    /// <summary>
    /// Seconds the roulette keeps spinning; any positive value means a spin is in progress.
    /// </summary>
    private float _energyIconRollTime;
    /// <summary>
    /// World-space window the roulette sprites are clipped to, built by UpdateEnergyPanelClip.
    /// </summary>
    private Rect3D _energyPanelClippingRect;
    /// <summary>
    /// While true, UpdateEnergyTextUI leaves the bar frozen, which holds the full bar on screen
    /// from OnEnergyFull until OnEnergyStarGlow.
    /// </summary>
    private bool _energyBarPauseUpdate;
    private bool _afterStart;
    private bool _destroyed;
    private float _superNitroDisplayTime;
    private int _rewardBar;
    private bool isShowingInGamePauseMenu;
    private bool _canUseSkill = true;
    /// <summary>
    /// Position in FriendManager's friendList of the friend being chased; -1 makes the first search
    /// start at index 0.
    /// </summary>
    private int _curFriendIndex = -1;
    /// <summary>
    /// Lowest bar fraction shown, so an empty meter still shows a sliver.
    /// </summary>
    private readonly float _minEnergy = 0.06f;

    public HUDManagerData Data {
        get { return _data; }
        set { _data = value; }
    }
    public int RewardBar { get { return _rewardBar; } set { _rewardBar = value; } }
    public int EnergyStarCounter { get { return _energyStarCounter; } }
    public Arcstick ShootStick { get { return _shootStick; } }
    public Arcstick CarStick { get { return _carStick; } }
    public float Energy {
        get { return _energy; }
        // Only the difference from the current value is applied, which is why callers write Energy
        // += x. With FastMeterFillBuff that difference is scaled: at 10, assigning 12 with
        // multiplier 2 gives 14. The whole assignment is ignored during super-nitrogen, so even
        // Reset's Energy = 0 has no effect then.
        set {
            if (Game.Instance.Player.IsInSuperNOSMode)
                return;
            if( Game.Instance.Player.SelfCarState.State == CarState.EState.UsingSuperNitrogen)
               return;

            float plus = value - _energy;
            if (Game.Instance.InUseChestRewardBuffs.ContainsKey(ChestRewardTypes.FastMeterFillBuff)) {
                SFValueType multi;
                Game.Instance.InUseChestRewardBuffs.TryGetValue(ChestRewardTypes.FastMeterFillBuff, out multi);
                plus *= multi.Number;
            }
            _energy += plus;
            if (_energy < 0) _energy = 0;
            float max = GetEnergyMax();
            if (_energy >= max) {
                _energy = max;
                // Draws the bar full before the meter restarts at 0; OnEnergyFull then pauses bar
                // updates, so the UpdateEnergyTextUI call below returns early and the full bar
                // stays visible until OnEnergyStarGlow.
                UpdateEnergyTextUI();

                _energy = 0;
                OnEnergyFull();
            }
            UpdateEnergyTextUI();
        }
    }

    void Awake() {
        // Claims the singleton before any Instance lookup could fall back to a scene search.
        _instance = this;
        DisableShowGameCenterPanel();
        if (_btnPause) {          
            // The button calls OpenInGamePauseMenu by its string name, so renaming that method
            // silently disconnects the pause button.
            _btnPause.scriptWithMethodToInvoke = this;
            _btnPause.methodToInvoke = "OpenInGamePauseMenu";
        }
    }

    void Start() {
        _destroyed = false;
        _afterStart = true;
        // Fills the caption table by CollectiblesType integer value; ShowPickUpItemPanel reads it
        // with the same index, so the six-entry array must cover every type it shows.
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.InCarWeapon] = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_INCAR_WEAPON_NAME");
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.OnCarWeapon] = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_ONCAR_WEAPON_NAME");
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.NitroBox]    = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_N2_NAME");
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.Shock]       = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_SHOCK_NAME"); 
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.RepairKit]   = LocaleManager.Instance.GetString("STR_INGAME_POWERUPS_REPAIR"); 
        _pickUpItemNames[(int)CollectiblesManager.CollectiblesType.MoneyBag]    = LocaleManager.Instance.GetString("STR_INGAME_POWERUPS_GOLDBAG");
    }

    void updateInput() {
        // Escape runs three independent checks (in-race pause, result screen, revive screen), and
        // each closes the topmost thing first: a pop-up window, then a store or task panel, then
        // the screen itself.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            // optionsMenu, tutorial menu, in game pause menu, ingame shop, 
            if (startPausing) {
                if (WindowManager.Instance.IsShowing()) {
                    PopupManager.Instance.ClosePopup();
                } else if (InGameMenuController.Instance.isShowingInGamePauseMenu) {
                    InGameMenuController.Instance.ClosePauseMenu();
                } else if (TutorialManager.Instance.IsTutorialShowing) {
                    TutorialManager.Instance.DestroyUI();
                    TutorialManager.Instance.ResumeCombat();
                } else {
                    InGameMenuController.Instance.OpenPauseMenu();
                }

                // When the options menu is open, the pause-menu flag is set back to true before
                // the options menu closes.
                if (InGameMenuController.Instance.isShowingOptionMenu) {
                    InGameMenuController.Instance.isShowingInGamePauseMenu = true;
                    InGameMenuController.Instance.CloseOptionMenu();
                }
            }


            // result menu, option menu,ingame shop, 
            if (InGameMenuController.Instance.isShowingResult) {
                if (WindowManager.Instance.IsShowing()) {
                    PopupManager.Instance.ClosePopup();
                } else if (StoreController.Instance.Showing) {
                    StoreController.Instance.CloseStorePanel();
                } else if (StoreController.Instance.ShowingIap) {
                    StoreController.Instance.CloseStorePanel();
                } else if ( InGameTaskUIController.Instance.Showing ) {
                    InGameTaskUIController.Instance.CloseAllTaskPanel();
                } else {
                    // With nothing else open, Escape on the result screen closes it and returns to
                    // the main menu.
                    InGameMenuController.Instance.CloseResultMenu();
                    Game.Instance.GoToMainMenu();
                }
            }

            // revive menu, iapshop 优先关闭pop up窗口 然后关闭自身
            if (ReviveMenuController.Instance.Showing) {
                if (WindowManager.Instance.IsShowing()) {
                    PopupManager.Instance.ClosePopup();
                } else {
                    ReviveMenuController.Instance.CloseAndGoLost();
                }
            }
        } else if (Input.GetKeyUp(KeyCode.Menu)) {
            // The menu key only pauses during play and never while a tutorial is showing.
            if (Game.Instance.gameState == Game.GameState.GS_Play && !TutorialManager.Instance.IsTutorialShowing) {

                InGameMenuController.Instance.OpenPauseMenu();
            }
        }
    }


    void Update() {
        // Debug text refreshes every frame in any state; key input is ignored while the task chest
        // UI is showing.
        UpdateDebugUI();
        if (!TaskChestManager.Instance.IsShowing) {
            updateInput();
        }

        if (Game.Instance.gameState == Game.GameState.GS_Play || Game.Instance.gameState == Game.GameState.GS_Ready) {
            // Distance, energy and the pickup queue update at most every 0.2 s, so energy from
            // distance arrives in steps and at most one queued pickup starts per tick.
            if (Time.time > _lastUpdateTime + 0.2f) {
                _lastUpdateTime = Time.time;
                UpdateDistanceText();
                UpdateEnergy();

                // The next queued pickup starts only after the previous one has set
                // _pickUpItemType back to None.
                if (_pickUpItemType == CollectiblesManager.CollectiblesType.None && _powerupsTypes.Count > 0) {
                    Instance.ShowPickUpItem(_powerupsTypes[0]);
                    _powerupsTypes.RemoveAt(0);
                }
            }

            // The roulette advances one icon every 0.15 s while spin time remains. When the time
            // runs out, it is extended to the pickup sequencer's remaining time so the spin does
            // not end during a pickup. Otherwise the spin stops only on the predicted slot; any
            // other slot gets 0.01 s more to step again.
            if (_energyIconRollTime > 0) {
                if (Time.time > _lastIconMoveTime + 0.15f) {
                    MoveNextEnergyIcon();
                    _lastIconMoveTime = Time.time;
                }
                _energyIconRollTime -= Time.deltaTime;
                if (_energyIconRollTime <= 0) {
                    float t = _pickUpItemPanel.GetComponent<InvokeSequencer>().GetSurplusTime();
                    if (t > 0) {
                        _energyIconRollTime = t;
                    } else if (_predictEnergyPowerUpIndex == _curEnergyPowerUpIndex) {
                        PrepareUseEnergyPowerUp();
                    } else {
                        _energyIconRollTime = 0.01f;
                    }
                }
            }

            UpdateSkillUI();
            UpdatePickUpItemUI();
            UpdateMoney();
            UpdateMileStoneWhiteLine();
        }
    }
    void LateUpdate() {
        if (Game.Instance.gameState == Game.GameState.GS_Play) {
            // Roulette clipping is reapplied after Update has moved the panels. The super-shock
            // button is refreshed in every game state, so it hides outside play.
            if (_energyIconRollTime > 0) {
                UpdateEnergyIconUI();
            }
            UpdateSuperNitrogenUI();
        }
        UpdateUseSuperShockUI();
    }
    void OnEnable()  {
        _destroyed = false; 
    }

    void OnDestroy() {
        // Checked by UpdateGCFriendUI, which skips its panel access once the HUD has been
        // destroyed.
        _destroyed = true;
    }


    #region OPGC
    private int _throwOutCounter;
    public int ThrowOutCounter {
        get { return _throwOutCounter; }
        set { _throwOutCounter = value; }
    }
    private GameObject _deathPlayer; //GC模式中的死神车
    public GameObject DeathPlayer { get { return _deathPlayer; } }
    private FriendData _curFriendData;
    private bool _isChangeFriendIndex = false;
    private bool _needDisposeDeathPlayer = false;
    private int _rewardBarUI;
    private int _lastWhiteLineDistance;
    private GameObject _mileStone;
    /// <summary>
    /// Scans forward from the current friend for the first whose score exceeds 50 (scores are
    /// hundredths of a mile, as UpdateDeathPlayer compares them). If none remains, the current
    /// friend stays selected and no change is flagged.
    /// </summary>
    private void SelectNextFriend() {
        List<FriendData> friendList = FriendManager.Instance.friendList;
        int friendCount = friendList.Count;
        for (int i = _curFriendIndex + 1; i < friendCount; i++) {
            if (friendList[i]._score > 50 ) {
                if (_curFriendIndex != i) {
                    _curFriendIndex = i;
                    _curFriendData = friendList[i];
                    _isChangeFriendIndex = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Works in floored hundredths of a mile: 1.2345 miles gives 123. Crossing a whole mile upward,
    /// for example from 99 to 100, prints "1.00" and starts the milestone banner. Within a mile the
    /// digits change only while the distance panel is Normal, so the banner keeps its round figure.
    /// A drop, such as after Reset, always rewrites the text.
    /// </summary>
    public void UpdateDistanceText() {
        float distanceMiles = Game.Instance.Player.SelfCarState.GetMiles;
        int mul100Miles = Mathf.FloorToInt(distanceMiles * 100);

        if (mul100Miles != prvDisatance) {
            int miles = mul100Miles / 100;
            if (mul100Miles > prvDisatance) {
                if (miles != prvDisatance / 100) {
                    _distanceText.Text = miles + ".00";
                    ShowMileStoneDistancePanel();
                } else {
                    if (_distancePanelState == DistancePanelStates.Normal) {
                        // The tens and units digits are appended separately, so 105 prints as
                        // "1.05" with its zero kept.
                        _distanceText.Text = miles + "."
                            + (mul100Miles / 10) % 10
                            + mul100Miles % 10;
                    }
                }
            } else {
                _distanceText.Text = miles + "."
                    + (mul100Miles / 10) % 10
                    + mul100Miles % 10;
            }
            prvDisatance = mul100Miles;

            // The record banner fires at most once per run, on first passing the stored best, and
            // only when that best exceeds 0.1 mile; a smaller best just sets the flag.
            if (!_showedBreakRecordPanel && distanceMiles > Game.Instance.PlayerProfile.PlayerAchievement.BestMile) {
                _showedBreakRecordPanel = true;
                if (Game.Instance.PlayerProfile.PlayerAchievement.BestMile > 0.1f) {
                    ShowBreakRecordPanel();
                }
            }
            // Friend chasing reuses this throttled, change-only distance and runs only while that
            // controller object is active.
            if (_gameCenterController.active) {
                UpdateDeathPlayer(distanceMiles);
                CheckDisposeDeathPlayer(Game.Instance.Player.SelfCarState.Distance);
            }
            StatisticDebugInfo.Instance.SetCurrent(StatisticDebugInfo.OptionTypes.Distance, mul100Miles);
        }
        // Drive time is logged on every call, even when the distance has not changed.
        StatisticDebugInfo.Instance.SetCurrent(StatisticDebugInfo.OptionTypes.DriverTime, Game.Instance.Player.SelfCarState.DriveTime);
    }
    /// <summary>
    /// Once the player's hundredths of a mile pass the current friend's score, it shows the rank-up
    /// banner if ShowGCFriend armed one and none is showing, then moves on to the next qualifying
    /// friend.
    /// </summary>
    public void UpdateDeathPlayer(float distanceMiles) {
        if (_curFriendData != null && (distanceMiles * 100f) > _curFriendData._score) {
            if (!_showingRankupPanel && _needShowRankupPanel) {
                _needShowRankupPanel = false;
                ShowRankUpPanel();
            }
            SelectNextFriend();
        }
    }
    #endregion

    #region Weapon&Skill
    /// <summary>
    /// Ammo left is shown as an integer percentage: 37 of 50 rounds gives 37 * 100 / 50 = 74%. The
    /// text is rewritten only on change, and the refill button is rechecked on every call.
    /// </summary>
    public void UpdateWeaponUI() {
        Weapon usingW = Game.Instance.Fcs.GetUsingOnCarWeapon();
        if (usingW != null) {
            int percentLeft = usingW.AmmoLeft * 100 / usingW._weaponData.AmmoAmount;
            if (_prvAmmoLeftPercent != percentLeft) {
                _prvAmmoLeftPercent = percentLeft;
                _weaponButton._numberText.Text = percentLeft + "%";
            }
            CheckNeedRefill();
        }
    }
    /// <summary>
    /// Shows the owned count of the current skill item and shades its button by cooldown, where
    /// BlackValue 1 is fully dark and 0 is clear. The button becomes Ready again only when the
    /// power-up is Ready and at least one item remains.
    /// </summary>
    public void UpdateSkillUI() {
        if (_curSkillItem != null) {
            int curSkillNum = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_curSkillItem);
            if (_skillNumber != curSkillNum) {
                _skillNumber = curSkillNum;
                _skillButton._numberText.Text = _skillNumber.ToString();
            }

            CarState pCS = Game.Instance.Player.GetComponent<CarState>();
            switch (_curSkillItem.GetItemType()) {
                case ItemData.ItemTypes.Shock:
                    if (pCS.ShockState != PowerUpStates.Ready) {
                        _skillButton.BlackValue = 1 - pCS.ShockValue01;
                    } else if (curSkillNum > 0 && !_skillButton.Ready) {
                        _skillButton.Ready = true;
                    }
                    break;
                case ItemData.ItemTypes.Nitrogen:
                    switch (pCS.NitrogenState) {
                        case PowerUpStates.Recover:
                        case PowerUpStates.Burning:
                            // Shading is the used share of the nitro tank: with a maximum of 100
                            // and 25 left, (100 - 25) / 100 = 0.75.
                            float value = pCS.InUseNitrogenData._energyMax - pCS.CurNitrogenEnergy;
                            value /= pCS.InUseNitrogenData._energyMax;
                            _skillButton.BlackValue = value;
                            break;
                        case PowerUpStates.CoolDown:
                            if (_skillButton.BlackValue != 1)
                                _skillButton.BlackValue = 1;
                            break;
                        case PowerUpStates.Ready:
                            if (curSkillNum > 0 && !_skillButton.Ready) {
                                _skillButton.Ready = true;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }
    }
    #endregion

    #region DebugUI
    public void UpdateDebugUI() {
        // Rebuilt every frame; the second and third texts are cleared whenever no level is loaded.
        float distance = Game.Instance.Player.SelfCarState.Distance;
        distance = Mathf.FloorToInt(distance);
        string distStr = CheatManager.Instance.NeedSkipDistance ? " Skip distance: " + CheatManager.Instance.SkipDistance.ToString("F0") : string.Empty;
        _debugTexts[0].Text = "Distance: " + distance.ToString("N0")
            + " Skip Meters:" + distStr;
        _debugTexts[1].Text = "\tSpd " + Game.Instance.Player.Velocity.magnitude.ToString("F2") + "m/s";
        if (Game.Instance.CurLevel != null) {
            _debugTexts[1].Text += "  " + Game.Instance.CurLevel.CurrentObstaclePatternName;
            _debugTexts[2].Text = Game.Instance.Player.SelfCarState.DriveTime.ToString("F1")
                + " Level:" + Game.Instance.CurLevel.UserProficiencyLevel
                + " ABTest:" + ABTestManager.Instance.GroupIndex
                + " " + ABTestManager.Instance.AbTestType
                + " JumpAttackForce: " + Game.Instance.Player.SelfCarState.MutantAttackPower.ToString("F0");

        } else {
            _debugTexts[1].Text = string.Empty;
            _debugTexts[2].Text = string.Empty;
        }
    }
    #endregion

    #region Button Logic
    /// <summary>
    /// Rebuilds everything that depends on the equipped loadout, then calls Reset. Earlier icons
    /// and panels are destroyed first, so calling Init again for a new race does not stack them.
    /// </summary>
    public void Init() {
        GameObject icon = null; bool weaponFound, skillFound;
        {
            //WEAPON
            WeaponData[] weapons = Game.Instance.PlayerProfile.GetEpuippedOnCarWeapon();

            // Old icons are children of the weapon button, so they are destroyed here before the
            // array is replaced.
            if (_weaponIcons != null) {
                for (int i = 0; i < _weaponIcons.Length; i++) {
                    if (_weaponIcons[i]) Destroy(_weaponIcons[i].gameObject);
                    _weaponIcons[i] = null;
                }
                _weaponIcons = null;
            }
            _weaponIcons = new PackedSprite[weapons.Length];
            int iCounter = 0;
            weaponFound = false;

            // Icons keep the profile's slot order, with null where a slot is empty, so an icon's
            // index equals its weapon slot. _usingWeaponIndex ends on the last filled slot, and
            // every icon starts hidden.
            foreach (WeaponData w in weapons) {
                if (w != null && w.ThumbImagePrefab != null) {
                    weaponFound = true;
                    icon = Instantiate(w.ThumbImagePrefab) as GameObject;
                    Utils.SetParent(icon, _weaponButton._button.transform);
                    icon.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                    _weaponIcons[iCounter] = icon.GetComponent<PackedSprite>();
                    _weaponIcons[iCounter].Hide(true);
                    _usingWeaponIndex = iCounter;
                }
                ++iCounter;
            }
            if (weaponFound) {
                _weaponButton.CanSwithItems = IsCanSwitchWeapons();
                if (!_weaponButton.CanSwithItems) {
                    // Steps the index back one, because SwitchWeapons advances before it shows an
                    // icon. With two slots and only slot 0 filled, index 0 becomes 1 and
                    // SwitchWeapons then shows slot 0.
                    _usingWeaponIndex = (_usingWeaponIndex + _weaponIcons.Length - 1) % _weaponIcons.Length;
                    SwitchWeapons();
                }
                _weaponButton.BlackValue = 0;
            } else {
                // Without any weapon, the fire button and weapon panel are hidden and the shooting
                // stick is reset and frozen.
                _weaponFireButton.Hide(true);
                _weaponsPanel.Dismiss();
                ShootStick.Reset();
                ShootStick.Freeze = true;
            }
        }
        {
            //SKILL
            ItemData[] skills = Game.Instance.PlayerProfile.GetEpuippedSkills();
            if (_skillIcons != null) {
                for (int i = 0; i < _skillIcons.Length; i++) {
                    if (_skillIcons[i]) Destroy(_skillIcons[i].gameObject);
                    _skillIcons[i] = null;
                }
                _skillIcons = null;
            }
            _skillIcons = new PackedSprite[skills.Length];
            int iCounter = 0;
            int skillCounter = 0;
            skillFound = false;
            foreach (ItemData itemD in skills) {
                if (itemD != null) {
                    skillFound = true;
                    icon = Instantiate(itemD.ThumbImagePrefab) as GameObject;
                    Utils.SetParent(icon, _skillButton._button.transform);
                    icon.transform.localScale = new Vector3(0.87f, 0.87f, 1);
                    _skillIcons[iCounter] = icon.GetComponent<PackedSprite>();
                    _skillIcons[iCounter].Hide(true);
                    _usingSkillIndex = iCounter;
                    skillCounter++;
                }
                ++iCounter;
            }
            if (skillFound) {
                _skillButton.CanSwithItems = IsCanSwitchSkills();
                if (!_skillButton.CanSwithItems) {
                    // Moves the index forward one before SwitchSkills advances again. With two
                    // slots and only slot 0 filled, 0 becomes 1 and SwitchSkills returns to 0,
                    // showing that skill.
                    _usingSkillIndex = (_usingSkillIndex + 1) % _skillIcons.Length;
                    SwitchSkills();
                }
                _skillButton.BlackValue = 0;
            } else {
                _skillsPanel.Dismiss();
            }
        }
        {
            _bottomTipsPanel.Dismiss();
            // Each old roulette panel is removed from the panel manager before it is destroyed, so
            // the manager keeps no reference to a destroyed child.
            while (_energyPanelManager.transform.GetChildCount() > 0) {
                GameObject gO = _energyPanelManager.transform.GetChild(0).gameObject;
                _energyPanelManager.RemoveChild(gO);
                gO.transform.parent = null;
                gO.SetActiveRecursively(false);
                Destroy(gO);
                gO = null;
            }
            // The window rect is built from the manager's transform as it stands at this moment.
            UpdateEnergyPanelClip();
            int j = 0;
            // Builds one roulette slot per icon prefab in CollectiblesType order. Repair-kit and
            // gold-bag slots are skipped when their upgrade item fails the star requirement and
            // none is owned. _powerupsIndexList maps each slot position j to its type, and the
            // panel index set to j is what the spin later reports as the current slot.
            for (int i = 0; i < _energyIconPrefabs.Length; ++i) {
                if( i == (int)CollectiblesManager.CollectiblesType.RepairKit) {
                    ItemData itemRepair = Game.Instance.ItemDatabase["RepairKitUpdate"];
                    if (itemRepair != null && CheckRequirements(itemRepair.StoreData[0].Requirements) != Requirements.CheckResult.Success && Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(itemRepair) <= 0) {
                        continue;
                    }
                } else if( i == (int)CollectiblesManager.CollectiblesType.MoneyBag) {
                    ItemData goldBag = Game.Instance.ItemDatabase["GoldBagUpdate"];
                    if (goldBag != null && CheckRequirements(goldBag.StoreData[0].Requirements) != Requirements.CheckResult.Success && Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(goldBag) <= 0) {
                        continue;
                    }
                }
                GameObject objPanel = Instantiate(_energyItemPrefab) as GameObject;
                GameObject objIcon = Instantiate(_energyIconPrefabs[i]) as GameObject;
                Utils.SetParent(objIcon, objPanel.transform);
                objIcon.GetComponent<PackedSprite>().SetSize(110, 110);
                objIcon.GetComponent<PackedSprite>().Hide(true);

                Utils.SetParent(objPanel, _energyPanelManager.transform);
                // Each new panel starts 200 units above its anchor.
                objPanel.transform.localPosition += Vector3.up * 200;
                objPanel.GetComponent<UIPanel>().index = j;
                _energyPanelManager.AddChild(objPanel);
                _powerupsIndexList[j] = (CollectiblesManager.CollectiblesType)i;
                j++;
            }
            _equippedPowerupsCount = j;

            // Reset calls CancelInvoke, so it must run before the two Invoke calls below; in the
            // other order, the switch panels would be cancelled.
            Reset();

            if (weaponFound) {
                Invoke("ShowSwitchWeaponPanel", 0.5f);
            }
            if (skillFound) {
                Invoke("ShowSwitchSkillPanel", 0.5f);
            }

            // Buff icons from the previous race are removed, then rebuilt from the buffs in use
            // except MileBoostBuff, which UpdateSuperNitrogenUI handles instead.
            while (_rewardBuffers.GetChildCount() > 0) {
                icon = _rewardBuffers.GetChild(0).gameObject;
                icon.transform.parent = null;
                Destroy(icon);
            }
            List<string> inUseBuffs = new List<string>(); 
            foreach (KeyValuePair<ChestRewardTypes, SFValueType> cr in Game.Instance.InUseChestRewardBuffs) {
                if (cr.Key != ChestRewardTypes.MileBoostBuff) {
                    inUseBuffs.Add(cr.Value.Text);
                }
            }
            int buffCount = inUseBuffs.Count;
            for (int i = 0; i < buffCount; i++) {
                ChestRewardData crData = FindChestRewardData(inUseBuffs[i]);
                if (crData != null) {
                    icon = Spawner.Spawn(crData.GameObjectPrefab, Vector3.zero, Quaternion.identity);
                    Utils.SetParent(icon, _rewardBuffers);
                    icon.transform.localScale = Vector3.one;
                    // Centres the row in 120-unit steps: three buffs sit at -120, 0 and 120, and
                    // two at -60 and 60.
                    float x = (-buffCount / 2.0f + 0.5f + (i)) * 120f;
                    icon.transform.localPosition = new Vector3(x, 0, 0);
                }
            }
            // The buff row starts inactive until ShowHUD turns it on.
            _rewardBuffers.gameObject.SetActiveRecursively(false);
        }

        // Assigns the current value back to itself, so the property's setter runs again with the
        // same value.
        CheatManager.Instance.ShowDebugUI = CheatManager.Instance.ShowDebugUI;
        DisableUnusedUI();
    }

    /// <summary>
    /// Linear search over every chest, each of its data entries and each reward, for the first
    /// reward asset whose name matches exactly. Returns null when none matches, and Init then shows
    /// no icon for that buff.
    /// </summary>
    private ChestRewardData FindChestRewardData(string name) {
        for (int i = 0; i < TaskChestManager.Instance._chestData.Length; ++i) {
            for (int j = 0; j < TaskChestManager.Instance._chestData[i].Data.Length; ++j) {
                for (int k = 0; k < TaskChestManager.Instance._chestData[i].Data[j].RewardData.Length; ++k) {
                    ChestRewardData rData = TaskChestManager.Instance._chestData[i].Data[j].RewardData[k];
                    if (string.Equals(rData.name, name)) {
                        return rData;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing unless the next slot holds a weapon. Otherwise it hides the old icon, shows the
    /// new one, and hands the index to fire control. It then shows the fire button only for
    /// non-machine-gun weapons and activates the frozen shooting stick only for machine guns.
    /// </summary>
    private void SwitchWeapons() {
        int nextIndex = (_usingWeaponIndex + 1) % _weaponIcons.Length;
        WeaponData[] weapons = Game.Instance.PlayerProfile.GetEpuippedOnCarWeapon();
        if (weapons[nextIndex] != null) {
            if (_weaponIcons[_usingWeaponIndex] != null) {
                _weaponIcons[_usingWeaponIndex].Hide(true);
            }

            _usingWeaponIndex = nextIndex;
            _weaponIcons[nextIndex].Hide(false);
            Game.Instance.Fcs.OnCarWeaponIndex = _usingWeaponIndex;
            _weaponFireButton.Hide( Game.Instance.Fcs.GetUsingOnCarWeapon()._weaponData.WeaponType == WeaponTypes.MachineGun );
            if ( ShootStick != null ) {
                if ( weapons[_usingWeaponIndex].WeaponType == WeaponTypes.MachineGun ) {
                    ShootStick.gameObject.SetActiveRecursively(true);
                    ShootStick.Freeze = true;
                } else {
                    ShootStick.gameObject.SetActiveRecursively(false);
                }
            }
            // The name panel must keep a child called "Text"; it is looked up on every switch.
            SpriteText name = _weaponNamePanel.transform.FindChild("Text").GetComponent<SpriteText>();
            if (name != null) {
                name.Text = weapons[nextIndex].Name;
            }
            UpdateWeaponUI();
            ShowWeaponNamePanel();
            CheckNeedRefill();
        }
    }

    public void Fire() {
        if (Game.Instance.gameState !=  Game.GameState.GS_Play ) {
            return;
        }
        // Ignored outside play state; otherwise fires whichever on-car weapon fire control
        // currently uses.
        Game.Instance.Fcs.GetUsingOnCarWeapon().Fire();
    }
    /// <summary>
    /// Uses the same advance-only-to-a-filled-slot rule as SwitchWeapons. It sets _curSkillItem,
    /// which UpdateSkillUI and UseSkill read, before raising EventHandleSwitchWeapon.
    /// </summary>
    private void SwitchSkills() {
        int nextIndex = (_usingSkillIndex + 1) % _skillIcons.Length;
        ItemData[] skills = Game.Instance.PlayerProfile.GetEpuippedSkills();
        if (skills[nextIndex] != null) {
            if (_skillIcons[_usingSkillIndex] != null) {
                _skillIcons[_usingSkillIndex].Hide(true);
            }

            _usingSkillIndex = nextIndex;
            _skillIcons[_usingSkillIndex].Hide(false);


            _curSkillItem = skills[_usingSkillIndex];
            
            SpriteText name = _skillNamePanel.transform.FindChild("Text").GetComponent<SpriteText>();
            if (name != null) {
                name.Text = _curSkillItem._name;
            }
            UpdateSkillUI();
            ShowSkillNamePanel();

            if (EventHandleSwitchWeapon != null)
                EventHandleSwitchWeapon();
        }
    }

    /// <summary>
    /// Requires skills to be enabled, play state and at least one item owned. An item is consumed
    /// only if its power-up was Ready and was started, so pressing during a cooldown costs nothing.
    /// </summary>
    public void UseSkill() {
        if (!_canUseSkill || Game.Instance.gameState != Game.GameState.GS_Play) {
            return;
        }
        int itemNum = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_curSkillItem);
        if (itemNum <= 0) {
            return;
        }
        CarState pCS = Game.Instance.Player.GetComponent<CarState>();
        bool useIt = false;
        switch (_curSkillItem.GetItemType()) {
            case ItemData.ItemTypes.Shock:
                if (pCS.ShockState == PowerUpStates.Ready) {
                    pCS.UseShock();
                    useIt = true;
                }
                break;
            case ItemData.ItemTypes.Nitrogen:
                if (pCS.NitrogenState == PowerUpStates.Ready) {
                    pCS.ChangeState(CarState.EState.UsingNitrogen);
                    useIt = true;
                }
                break;
            default:
                break;
        }
        if (useIt) {
            Game.Instance.PlayerProfile.PlayerInventory.RemoveItem(_curSkillItem);
            // Ready is cleared here so UpdateSkillUI sets it again only once the cooldown has
            // ended.
            _skillButton.Ready = false;
            UpdateSkillUI();
        }
    }
    #endregion

    #region Ingame UI Controller
    public void ActiveShowCarController() {
        _leftController.SetActiveRecursively(true);
    }
    public void DisableShowCarController() {
        _leftController.SetActiveRecursively(false);
    }
    public void ActiveShowWeaponController() {
        _rightController.SetActiveRecursively(true);
    }
    public void DisableShowWeaponController() {
        _rightController.SetActiveRecursively(false);
    }
    public void ActiveShowWeaponSwitch() {
        _switchWeaponController.SetActiveRecursively(true);
        _weaponNamePanel.gameObject.SetActiveRecursively(true);
    }
    public void DisableShowWeaponSwitch( ) {
        _switchWeaponController.SetActiveRecursively(false);
        _weaponNamePanel.gameObject.SetActiveRecursively(false);
    }
    public void ActiveShowSkillSwitch() {
        // Skill use is tied to the visibility of the skill switch controller: this enables
        // UseSkill and DisableShowSkillSwitch blocks it.
        _canUseSkill = true;
        _switchSkillController.SetActiveRecursively(true);
        _skillNamePanel.gameObject.SetActiveRecursively(true);
    }
    public void DisableShowSkillSwitch( ) {
        _canUseSkill = false;
        _switchSkillController.SetActiveRecursively(false);
        _skillNamePanel.gameObject.SetActiveRecursively(false);
    }
    public void ActiveShowMissionPanel() {
        _missonController.SetActiveRecursively(true);
    }
    public void DisableShowMissionPanel () {
        _missonController.SetActiveRecursively(false);
    }
    public void ActiveShowGameCenterPanel(){
        DisableShowGameCenterPanel();
    }
    public void DisableShowGameCenterPanel() {
        _gameCenterController.SetActiveRecursively(false);
    }

    /// <summary>
    /// Prices the missing rounds at ceil(missing * BulletPrice), so 7 rounds at 1.5 cost 11. A
    /// successful purchase refills the weapon, plays the switch sound and raises two refill
    /// counters. A failed one shows the no-gold tip unless it is already up.
    /// </summary>
    public void WeaponRefill() {
        if (Game.Instance.gameState != Game.GameState.GS_Play) {
            return;
        }
        BuyHelper bh = new BuyHelper(Game.Instance.PlayerProfile);
        Weapon usingWp = Game.Instance.Fcs.GetUsingOnCarWeapon();
        int needAmmo = usingWp._weaponData.AmmoAmount - usingWp.AmmoLeft;
        int price = Mathf.CeilToInt(needAmmo * usingWp._weaponData.BulletPrice);
        if (bh.AppleWeaponRefill(price)) {
            Game.Instance.Fcs.GetUsingOnCarWeapon().Refill();
            _switchItemSfx.Play();
            FlurryManager.Instance.RefileTimesFor5++;
            FlurryManager.Instance.RefillTimesFor10++;
        } else if (!_bottomTipsShowing) {
            ShowNotEnoughGoldTips();
        }
        bh = null;
    }

    void OpenInGamePauseMenu() {
        InGameMenuController.Instance.OpenPauseMenu();
    }

    /// <summary>
    /// Shows the refill button while any round is missing and hides it when the weapon is full. The
    /// price text, rounded the same way as WeaponRefill, is rebuilt only when the missing count
    /// changes.
    /// </summary>
    private void CheckNeedRefill() {
        Weapon usingWeapon = Game.Instance.Fcs.GetUsingOnCarWeapon();
        int missingAmmo = usingWeapon._weaponData.AmmoAmount - usingWeapon.AmmoLeft;
        if (missingAmmo > 0) {
            if (_weaponRefillButton.IsHidden()) {
                _weaponRefillButton.Hide(false);
            }
            if (_prvExpenseAmmo != missingAmmo) {
                _prvExpenseAmmo = missingAmmo;
                int price = Mathf.CeilToInt(missingAmmo * usingWeapon._weaponData.BulletPrice);
                _weaponRefillButton.Text = LocaleManager.Instance.GetString("STR_STORE_WEAPONS_REFILL")
                    + ":" + price.ToString("F0") + " <";
            }
        } else if (!_weaponRefillButton.IsHidden()) {
            _weaponRefillButton.Hide(true);
        }
    }
    #endregion

    #region Operations CallBack
    public void OnChangeWeaponState(WeaponStates state, WeaponStates prvState) {
    }
    /// <summary>
    /// The tip dismisses itself when its bring-in transition finishes, and _bottomTipsShowing stops
    /// WeaponRefill from showing it again until then.
    /// </summary>
    public void ShowNotEnoughGoldTips() {
        _bottomTipsShowing = true;
        _bottomTipsPanel.transform.FindChild("Text").GetComponent<SpriteText>().Text = "STR_INGAME_NO_GOLD";
        _bottomTipsPanel.BringIn();
        _bottomTipsPanel.AddTempTransitionDelegate(OnFinishBringInBottomTipsPanel);
    }
    void OnFinishBringInBottomTipsPanel(UIPanelBase panel, EZTransition transition) {
        _bottomTipsPanel.Dismiss();
        _bottomTipsShowing = false;
    }

    /// <summary>
    /// Starts a chain of steps: bring in, dismiss when that finishes, wait for the delay of the
    /// third transition, then hook the end of the dismissal. That last step clears
    /// _showingRankupPanel and, if a new friend was picked meanwhile, shows that friend. The friend
    /// panel is dismissed while the banner plays.
    /// </summary>
    public void ShowRankUpPanel() {
        _showingRankupPanel = true;
        _GCFriendPanel.Dismiss();
        _rankupPanel.BringIn();
        _rankupPanel.AddTempTransitionDelegate(OnFinishBringInRankUp);
    }

    void OnFinishBringInRankUp(UIPanelBase panel, EZTransition transition) {
        _rankupPanel.Dismiss();
        Invoke("DismissRankUp", _rankupPanel.Transitions.list[2].animParams[0].delay);
    }
    void DismissRankUp() {
        _rankupPanel.AddTempTransitionDelegate(OnFinishDismissRankUpPanel);
    }
    void OnFinishDismissRankUpPanel(UIPanelBase panel, EZTransition transition) {
        _showingRankupPanel = false;
        if (_isChangeFriendIndex) {
            ShowGCFriend();
        }
    }

    /// <summary>
    /// Acts only when a new friend was picked and the rival prefab exists. It spawns the rival car
    /// once and then reuses it. Each time it resets the car, destroys the old name texture and
    /// replaces it with one built from the friend's alias. It then arms both car placement and the
    /// next rank-up banner. The friend panel is brought in whenever a friend is set.
    /// </summary>
    public void ShowGCFriend() {
        if (Game.Instance._deathPlayerPrefab && _isChangeFriendIndex) {
            _isChangeFriendIndex = false;
            _needDisposeDeathPlayer = true;
            if (_deathPlayer == null) {
                _deathPlayer = Spawner.Spawn(Game.Instance._deathPlayerPrefab, Game.Instance.IDLE_POSITION, Quaternion.identity);
                _deathPlayer.transform.parent = Game.Instance.LevelRootTransform;
            }
            ObstacleController op = _deathPlayer.GetComponent<ObstacleController>();
            if (op) {
                op.Reset();
            }

            Texture texInstance = _deathPlayer.transform.FindChild("Name").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex");
            if (texInstance != null) {
                Destroy(texInstance);
                texInstance = null;
            }
            texInstance = AppInterface.GetPlayerNameTex(_curFriendData._alias);
            if (texInstance != null) {
                _deathPlayer.transform.FindChild("Name").GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texInstance);
            }
            UpdateGCFriendUI();

            _needShowRankupPanel = true;
        }

        if (_curFriendData != null) {
            _GCFriendPanel.BringIn();
        }
    }


    /// <summary>
    /// Places the rival once per friend and never while the player is in a corner. The score in
    /// hundredths of a mile becomes meters, since dividing by 0.0621371 multiplies by about 16.09.
    /// The car is placed when that point lies within the next straight track from the player's base
    /// distance and less than 240 ahead of the player, at local x -5 and z equal to the gap.
    /// </summary>
    public void CheckDisposeDeathPlayer(float playerDistance) {
        if (_needDisposeDeathPlayer && !Game.Instance.Player.SelfCarState.IsInCorner) {

            float frDistance = _curFriendData._score / 0.0621371f;
            float playerBaseD = Game.Instance.Player.SelfCarState.BaseDistance;
            float diff = frDistance - playerBaseD;
           
            if ((diff < Game.Instance.CurLevel.GetNextStraightTrackLength()) 
            && (frDistance - playerDistance < 240)) {
                _needDisposeDeathPlayer = false;
                _deathPlayer.transform.localRotation = Quaternion.identity;
                ObstacleController op = _deathPlayer.GetComponent<ObstacleController>();
                if (op) {
                    op.ChangeState(ObstacleController.ObstacleState.alert);
                }
                Vector3 pos = new Vector3(-5, 0, diff);
                pos = Game.Instance.LevelRootTransform.TransformPoint(pos);
                _deathPlayer.transform.position = pos;
            }
        }
    }

    void UpdateGCFriendUI() {
        if (_destroyed) { return; }
        // Dividing the score by 100 shows the friend's distance in miles, followed by the
        // localized unit.
        _GCFriendPanel.transform.FindChild("Distance").GetComponent<SpriteText>().Text = _curFriendData._score / 100f + " " + LocaleManager.Instance.GetString("STR_USUAL_SCORE_UNIT");
    }

    #endregion

    #region FunctionHelper
    /// <summary>
    /// Restores per-run HUD state. CancelInvoke drops pending banner, star-glow and distance-panel
    /// timers. Energy = 0 goes through the setter, so it is skipped during super-nitrogen.
    /// UpdateDistanceText runs while prvDisatance still holds the old value, so a lower distance
    /// takes the rewrite branch before prvDisatance is zeroed.
    /// </summary>
    public void Reset() {

        _powerupsTypes.Clear();

        _rewardBar = 0;
        _rewardBarUI = -1;
        if( _mileStone != null) {
            _mileStone.SetActiveRecursively(false);
        }
        _lastWhiteLineDistance = 0;
        _throwOutCounter = 0;
        CancelInvoke();
        UpdateUseSuperShockUI();
        HideEnergyIcon();
        HideSuperNitrogenUI();
        // Opens a five-second window for the super-nitrogen buttons, counted down by
        // UpdateSuperNitrogenUI.
        _superNitroDisplayTime = 5;
        _energyPowerUpPanel.Dismiss();
        _energyBar.Value = _minEnergy;
        _energyStarCounter = 0;
        _energyIconRollTime = 0;
        DismissEnergyPowerUpPanel();
        _needUseEnergyPowerUpIndex = -1;
        _fruitmachineRollingSfx.Stop();
        // Advances the roulette one slot so a current panel exists and _energyMovingIcons is
        // refreshed.
        MoveNextEnergyIcon();
        _energyBarPauseUpdate = false;
        _energyStarIcon.Hide(true);
        _prvDistanceTen = 0;
        Energy = 0;
        UpdateDistanceText();
        prvDisatance = 0;
        _needShowRankupPanel = false;
        _showingRankupPanel = false;
        _showedBreakRecordPanel = false;
        _isMissionFinishedShowing = false;
        _curFriendIndex = -1;
        _distancePanelState = DistancePanelStates.Normal;
        DirectShowNormalDistancePanel();
        DismissPickUpItemUI();
        DisablePickUpPanelAndUsePowerups();
        _pickUpItemType = CollectiblesManager.CollectiblesType.None;
        _breakRecordPanel.gameObject.SetActiveRecursively(false);
        foreach (CircleBarSprite item in _powerupIcons) {
            item.Hide(true);
        }
        if (_deathPlayer != null) {
            _deathPlayer.transform.localPosition = Game.Instance.IDLE_POSITION;
        }
    }
    
    /// <summary>
    /// The weapon name panel dismisses itself as soon as its bring-in transition finishes; the
    /// skill name panel below works the same way.
    /// </summary>
    private void ShowWeaponNamePanel() {
        _weaponNamePanel.BringIn();
        _weaponNamePanel.AddTempTransitionDelegate(OnFinishBringInWeaponNamePanel);
    }
    void OnFinishBringInWeaponNamePanel(UIPanelBase panel, EZTransition transition) {
        _weaponNamePanel.Dismiss();
    }

    private void ShowSkillNamePanel() {
        _skillNamePanel.BringIn();
        _skillNamePanel.AddTempTransitionDelegate(OnFinishBringInSkillNamePanel);
    }
    void OnFinishBringInSkillNamePanel(UIPanelBase panel, EZTransition transition) {
        _skillNamePanel.Dismiss();
    }

    /// <summary>
    /// Invoked half a second after Init. It plays the switch panel only when another filled slot
    /// exists, and the panel's finish callback performs the actual SwitchWeapons, which is what
    /// first shows a weapon icon in that case.
    /// </summary>
    private void ShowSwitchWeaponPanel() {
        if ( !IsCanSwitchWeapons() ) {
            return;
        }
        _switchItemSfx.Play();
        _weaponsPanel.BringIn();
        _weaponsPanel.AddTempTransitionDelegate(OnFinishBringInWeaponPanel);
    }
    void OnFinishBringInWeaponPanel(UIPanelBase panel, EZTransition transition) {
        _weaponsPanel.Dismiss();
        SwitchWeapons();
    }

    private void ShowSwitchSkillPanel() {
        if ( !IsCanSwitchSkills() ) {
            return;
        }
        _switchItemSfx.Play();
        _skillsPanel.BringIn();
        _skillsPanel.AddTempTransitionDelegate(OnFinishBringInSkillPanel);
    }
    void OnFinishBringInSkillPanel(UIPanelBase panel, EZTransition transition) {
        _skillsPanel.Dismiss();
        SwitchSkills();
    }

    /// <summary>
    /// True when there is more than one slot and the slot after the current one is filled. With
    /// three slots and only 0 and 1 filled, it returns false from slot 1 because slot 2 is empty.
    /// </summary>
    private bool IsCanSwitchWeapons() {
        if (_weaponIcons.Length <= 1) {
            return false;
        }
        int nextIndex = (_usingWeaponIndex + 1) % _weaponIcons.Length;
        WeaponData[] weapons = Game.Instance.PlayerProfile.GetEpuippedOnCarWeapon();
        return weapons[nextIndex] != null;
    }
    private bool IsCanSwitchSkills() {
        if (_skillIcons.Length <= 1) {
            return false;
        }
        int nextIndex = (_usingSkillIndex + 1) % _skillIcons.Length;
        ItemData[] skills = Game.Instance.PlayerProfile.GetEpuippedSkills();
        return skills[nextIndex] != null;
    }

    /// <summary>
    /// Skipped when no record exists. If the panel was inactive, it first takes the first
    /// transition's start rotation. The transition's end x is then set to the negated local x of
    /// the panel's grandparent. A timed Invoke dismisses the panel after that transition's delay
    /// plus duration.
    /// </summary>
    public void ShowYourRecordPanel() {
        if (Game.Instance.PlayerProfile.PlayerAchievement.BestMile <= 0) {
            return;
        }
        if (!_yourRecordPanel.gameObject.active) {
            _yourRecordPanel.gameObject.transform.localEulerAngles = _yourRecordPanel.Transitions.list[0].animParams[0].vec;
            _yourRecordPanel.gameObject.SetActiveRecursively(true);
        }
        _yourRecordPanel.gameObject.SetActiveRecursively(true);
        _yourRecordPanel.transform.FindChild("Text").GetComponent<SpriteText>().Text = Game.Instance.PlayerProfile.PlayerAchievement.BestMile.ToString("F2");

        Vector3 myPos = _yourRecordPanel.Transitions.list[0].animParams[1].vec;
        myPos.x = -_yourRecordPanel.transform.parent.parent.localPosition.x;
        _yourRecordPanel.Transitions.list[0].animParams[1].vec = myPos;

        _yourRecordPanel.BringIn();
        Invoke("OnFinishBringInYourRecordPanel", _yourRecordPanel.Transitions.list[0].animParams[0].delay
            + _yourRecordPanel.Transitions.list[0].animParams[0].duration);
    }

    void OnFinishBringInYourRecordPanel() {
        _yourRecordPanel.Dismiss();
    }

    /// <summary>
    /// Works like ShowYourRecordPanel but without the record check, and it also plays the record
    /// sound.
    /// </summary>
    public void ShowBreakRecordPanel() {
        if (!_breakRecordPanel.gameObject.active) {
            _breakRecordPanel.gameObject.transform.localEulerAngles = _breakRecordPanel.Transitions.list[0].animParams[0].vec;
            _breakRecordPanel.gameObject.SetActiveRecursively(true);
        }

        Vector3 myPos = _breakRecordPanel.Transitions.list[0].animParams[1].vec;
        myPos.x = -_breakRecordPanel.transform.parent.parent.localPosition.x;
        _breakRecordPanel.Transitions.list[0].animParams[1].vec = myPos;

        _breakRecordPanel.BringIn();
        Invoke("OnFinishBringInBreakRecordPanel", _breakRecordPanel.Transitions.list[0].animParams[0].delay
            + _breakRecordPanel.Transitions.list[0].animParams[0].duration);
        _breakRecordSfx.Play();
    }

    void OnFinishBringInBreakRecordPanel() {
        _breakRecordPanel.Dismiss();
    }

    /// <summary>
    /// Normal lets UpdateDistanceText refresh the digits; ShowingMileStone and ShowingNormal mark a
    /// banner swap in progress, whose end is handled by OnFinishDismissDistancePanel.
    /// </summary>
    public enum DistancePanelStates {
        Normal, MileStone, ShowingMileStone, DismissingMileStone, ShowingNormal, DismissingNormal
    }
    /// <summary>
    /// Dismisses the label, background and number panels and hooks the end of the label's
    /// dismissal, where the plain label returns and the state goes back to Normal. The background's
    /// dismiss target x is set to 7 first.
    /// </summary>
    public void ShowNormalDistancePanel() {
        _distancePanelState = DistancePanelStates.ShowingNormal;
        _distanceLablePanel.Dismiss();
        _distanceBGPanel.Transitions.list[2].animParams[0].vec = new Vector3(7, 0, 0);
        _distanceBGPanel.Dismiss();
        _distancePanel.Dismiss();
        DismissDistancePanel();
    }
    /// <summary>
    /// Performs the same dismissal in the milestone state. When it ends, the milestone texts are
    /// brought in and ShowNormalDistancePanel is invoked 2.1 s later to swap back.
    /// </summary>
    public void ShowMileStoneDistancePanel() {
        _reachedObjectSfx.Play();
        _distancePanelState = DistancePanelStates.ShowingMileStone;
        _distanceLablePanel.Dismiss();
        _distanceBGPanel.Transitions.list[2].animParams[0].vec = new Vector3(7, 0, 0);
        _distanceBGPanel.Dismiss();
        _distancePanel.Dismiss();
        DismissDistancePanel();
    }

    /// <summary>
    /// Completes only a ShowingNormal swap; any other state is left as it is.
    /// </summary>
    private void BringInDistancePanel() {
        switch (_distancePanelState) {
            case DistancePanelStates.ShowingNormal:
                _distancePanelState = DistancePanelStates.Normal;
                break;
        }
    }
    void OnFinishBringInDistancePanel(UIPanelBase panel, EZTransition transition) {
        switch (_distancePanelState) {
            case DistancePanelStates.ShowingNormal:
                _distancePanelState = DistancePanelStates.Normal;
                break;
        }
    }
    /// <summary>
    /// Hooks the end of the label's dismissal only while a swap is in progress, so the finish
    /// callback acts once per swap.
    /// </summary>
    private void DismissDistancePanel() {
        switch (_distancePanelState) {
            case DistancePanelStates.ShowingMileStone:
            case DistancePanelStates.ShowingNormal:
                _distanceLablePanel.AddTempTransitionDelegate(OnFinishDismissDistancePanel);
                break;
        }
    }
    void OnFinishDismissDistancePanel(UIPanelBase panel, EZTransition transition) {
        switch (_distancePanelState) {
            case DistancePanelStates.ShowingNormal:
                DirectShowNormalDistancePanel();
                BringInDistancePanel();
                break;
            case DistancePanelStates.ShowingMileStone:
                _distanceLablePanel.transform.FindChild("Left").GetComponent<SpriteText>().Text = "STR_INGAME_DISTANCE_YOU_REACHED";
                _distanceLablePanel.transform.FindChild("Right").GetComponent<SpriteText>().Text = "STR_INGAME_DISTANCE_MILES";
                // Puts the right-hand label at the rounded-up end of the distance digits, so it
                // follows the number's width.
                _distanceLablePanel.transform.FindChild("Right").localPosition = new Vector3(Mathf.CeilToInt(_distanceText.transform.localPosition.x + _distanceText.TotalWidth), 0, -0.5f);
                _distanceLablePanel.BringIn();

                // Sets the background's bring-in vector to 37 + digit width - 116, which grows
                // with the width of the number.
                _distanceBGPanel.Transitions.list[0].animParams[0].vec = new Vector3(37 + _distanceText.TotalWidth - 116f, 0, 0);
                _distanceBGPanel.BringIn();

                _distancePanel.BringIn();
                Invoke("ShowNormalDistancePanel", 2.1f);
                break;
        }
    }
    /// <summary>
    /// Shows the plain distance label directly, leaving _distancePanelState unchanged.
    /// </summary>
    private void DirectShowNormalDistancePanel() {
        _distanceLablePanel.transform.FindChild("Left").GetComponent<SpriteText>().Text = "STR_INGAME_DISTANCE_MILE";
        _distanceLablePanel.transform.FindChild("Right").GetComponent<SpriteText>().Text = string.Empty;
        _distanceLablePanel.BringIn();
    }
    void DisableUnusedUI() {
        DisableShowWeaponSwitch();
        DisableShowSkillSwitch();
        _bottomTipsPanel.gameObject.SetActiveRecursively(false);
    }

    public void PlayCheerSfx() {
        // Picks one entry uniformly; the integer overload of Random.Range excludes its upper
        // bound.
        _cheerSfxs[UnityEngine.Random.Range(0, _cheerSfxs.Length)].Play();
    }
    #region 加成
    /// <summary>
    /// Pickup currently being presented. None means the slot is free; ShowPickUpItem queues new
    /// pickups until it returns to None.
    /// </summary>
    CollectiblesManager.CollectiblesType _pickUpItemType = CollectiblesManager.CollectiblesType.None;
    string[] _pickUpItemNames = new string[6];

    /// <summary>
    /// Queues the type if another pickup is still being presented. Types below RepairKit are
    /// presented through the pickup panel's InvokeSequencer. RepairKit and later types apply at
    /// once through UsePowerupEffect, which frees the slot. Every shown pickup plays a cheer, puts
    /// the car in god mode and adds to the statistics.
    /// </summary>
    public void ShowPickUpItem(CollectiblesManager.CollectiblesType type) {
        if (type == CollectiblesManager.CollectiblesType.None) {
            return;
        }
        if (_pickUpItemType != CollectiblesManager.CollectiblesType.None) {
            _powerupsTypes.Add(type);
            return;
        }
        _pickUpItemType = type;

        int index = (int)_pickUpItemType;
        if (index < (int)CollectiblesManager.CollectiblesType.RepairKit) {
            _pickUpItemPanel.gameObject.SetActiveRecursively(true);
            _pickUpItemPanel.GetComponent<InvokeSequencer>().StartInvoke();
        } else {
            UsePowerupEffect();            
        }
        PlayCheerSfx();
        Game.Instance.Player.SelfCarState.EnterGodMode();

        // Indexed by the type's integer value, so the order of this array must follow
        // CollectiblesType.
        StatisticDebugInfo.OptionTypes[] types = new StatisticDebugInfo.OptionTypes[] {
            StatisticDebugInfo.OptionTypes.InCarWeapon,
            StatisticDebugInfo.OptionTypes.OnCarWeapon,
            StatisticDebugInfo.OptionTypes.Nitrogen,
            StatisticDebugInfo.OptionTypes.Shock,
            StatisticDebugInfo.OptionTypes.RepairKit,
            StatisticDebugInfo.OptionTypes.MoneyBag
        };
        StatisticDebugInfo.Instance.AddCurrent(types[index], 1);
        StatisticDebugInfo.Instance.AddCurrent(StatisticDebugInfo.OptionTypes.Powerup, 1);
    }

    /// <summary>
    /// Gives each active ring its remaining fraction: ammo left over capacity for both weapons,
    /// tank level for nitro while burning or cooling down, and the shock value likewise. Nitro and
    /// shock rings are dismissed when idle, unless that pickup is still being presented.
    /// </summary>
    public void UpdatePickUpItemUI() {
        Weapon weapon = Game.Instance.Fcs.GetInCarUseWeapon();
        // The in-car weapon icon is not updated without that weapon, nor while that pickup is
        // showing with no ammo loaded yet, so the icon is not dismissed too early.
        if (weapon != null && (_pickUpItemType != CollectiblesManager.CollectiblesType.InCarWeapon || weapon.AmmoLeft > 0)) {
            UpdateOnePowerUpIconUI(CollectiblesManager.CollectiblesType.InCarWeapon, (float)weapon.AmmoLeft / weapon._weaponData.AmmoAmount);
        }
        weapon = Game.Instance.Fcs.GetUsingOnCarWeapon();
        UpdateOnePowerUpIconUI(CollectiblesManager.CollectiblesType.OnCarWeapon, (float)weapon.AmmoLeft / weapon._weaponData.AmmoAmount);

        CarState pCS = Game.Instance.Player.SelfCarState;
        if (pCS.InUseNitrogenData != null && (pCS.NitrogenState == PowerUpStates.Burning || pCS.NitrogenState == PowerUpStates.CoolDown)) {
            UpdateOnePowerUpIconUI(CollectiblesManager.CollectiblesType.NitroBox, pCS.CurNitrogenEnergy / pCS.InUseNitrogenData._energyMax);
        } else if (_pickUpItemType != CollectiblesManager.CollectiblesType.NitroBox) {
            CheckAndDisableOnePowerUpIconUI(CollectiblesManager.CollectiblesType.NitroBox);
        }
        if (pCS.ShockState == PowerUpStates.Burning || pCS.ShockState == PowerUpStates.CoolDown) {
            UpdateOnePowerUpIconUI(CollectiblesManager.CollectiblesType.Shock, pCS.ShockValue01);
        } else if (_pickUpItemType != CollectiblesManager.CollectiblesType.Shock) {
            CheckAndDisableOnePowerUpIconUI(CollectiblesManager.CollectiblesType.Shock);
        }
    }

    /// <summary>
    /// A ring is only touched while active, and it is dismissed once its value reaches 0 or below.
    /// </summary>
    void UpdateOnePowerUpIconUI(CollectiblesManager.CollectiblesType type, float progressValue) {
        int index = (int)type;
        if (_powerupIcons[index].Active) {
            _powerupIcons[index].Value = progressValue;
            if (progressValue <= 0) {
                _powerupIcons[index].Dismiss();
            }
        }
    }
    void CheckAndDisableOnePowerUpIconUI(CollectiblesManager.CollectiblesType type) {
        int index = (int)type;
        if (_powerupIcons[index].Active) {
            _powerupIcons[index].Dismiss();
        }
    }

    /// <summary>
    /// Plays the animation whose index equals the type value on the icon and, when present, on
    /// _black. It resets the timer and shading, then parks the Icon and Name children at y 10000
    /// before their own bring-in transitions start.
    /// </summary>
    private void ShowPickUpItemPanel() {
        int index = (int)_pickUpItemType;
        _pickupItem._name.Text = _pickUpItemNames[index];

        SpriteText sprite = _pickupItem._name.transform.FindChild("Name_bg").GetComponent<SpriteText>();
        if (sprite != null) {
            sprite.Text = _pickUpItemNames[index];
        }

        if (_pickupItem._black != null) {
            _pickupItem._black.PlayAnim(index);
        }
        _pickupItem._icon.PlayAnim(index);
        
        _pickupItem.TimeValue = 0;
        _pickupItem.BlackValue01 = 0;
        _pickUpItemPanel.BringIn();

        _pickUpItemPanel.transform.FindChild("Icon").transform.localPosition = new Vector3(0, 10000, 0);
        _pickUpItemPanel.transform.FindChild("Name").transform.localPosition = new Vector3(0, 10000, 0);
        _pickUpItemPanel.transform.FindChild("Icon").GetComponent<UIPanel>().BringIn();
        _pickUpItemPanel.transform.FindChild("Name").GetComponent<UIPanel>().BringIn();
    }

    /// <summary>
    /// The on-car weapon's effect is made here, and UsePowerupEffect skips that type; nitro only
    /// gets its visual prepared here.
    /// </summary>
    void PreparePowerups() {
        if (_pickUpItemType == CollectiblesManager.CollectiblesType.OnCarWeapon) {
            MakePowerupEffect(_pickUpItemType);
        } else if (_pickUpItemType == CollectiblesManager.CollectiblesType.NitroBox) {
            Game.Instance.Player.PrepareNOSEffect(true);
        }
    }
    /// <summary>
    /// Only types below RepairKit have a ring and a prepare sound; other types show nothing here.
    /// </summary>
    public void ShowPowerupIcon(CollectiblesManager.CollectiblesType type) {
        int index = (int)type;
        if (index < (int)CollectiblesManager.CollectiblesType.RepairKit) {
            _powerupPrepareSfxs[index].Play();
            _powerupIcons[index].Hide(false);
            _powerupIcons[index].BringIn();
        }
    }
    /// <summary>
    /// Shows the ring, applies the effect for every type except the on-car weapon, and clears
    /// _pickUpItemType so Update can start the next queued pickup.
    /// </summary>
    void UsePowerupEffect() {
        ShowPowerupIcon(_pickUpItemType);
        if (_pickUpItemType != CollectiblesManager.CollectiblesType.OnCarWeapon) {
            MakePowerupEffect(_pickUpItemType);
        }
        _pickUpItemType = CollectiblesManager.CollectiblesType.None;
    }

    void DismissPickUpItemIconAndText() {
        _pickUpItemPanel.transform.FindChild("Icon").GetComponent<UIPanel>().Dismiss();
        _pickUpItemPanel.transform.FindChild("Name").GetComponent<UIPanel>().Dismiss();
    }
    void DismissPickUpItemUI() {
        _pickUpItemPanel.Dismiss();
    }
    void DisablePickUpPanelAndUsePowerups() {
        _pickUpItemPanel.gameObject.SetActiveRecursively(false);
    }
    void MakePowerupEffect(CollectiblesManager.CollectiblesType type) {
        CollectiblesManager.Instance.MakeEffect(type);
    }

    #endregion
    #region 能量
    /// <summary>
    /// First-in, first-out list of pickups waiting while another is presented. Update starts the
    /// head every 0.2 s once the slot is free, and Reset clears the list.
    /// </summary>
    private List<CollectiblesManager.CollectiblesType> _powerupsTypes = new List<CollectiblesManager.CollectiblesType>();
    /// <summary>
    /// Slot chosen once the star reaches the roulette; the spin stops only when the current slot
    /// equals it.
    /// </summary>
    private int _predictEnergyPowerUpIndex = -1;
    /// <summary>
    /// Slot won by the stopped roulette, waiting for the next UpdateEnergy to turn it into a
    /// pickup; -1 means nothing is waiting.
    /// </summary>
    private int _needUseEnergyPowerUpIndex = -1;
    /// <summary>
    /// The sprites leaving and entering the window in the current move, reclipped each LateUpdate.
    /// </summary>
    private List<PackedSprite> _energyMovingIcons = new List<PackedSprite>();
    /// <summary>
    /// Maps roulette slot positions to collectible types; Init fills it up to
    /// _equippedPowerupsCount.
    /// </summary>
    CollectiblesManager.CollectiblesType[] _powerupsIndexList = new CollectiblesManager.CollectiblesType[6];
    /// <summary>
    /// Adds EnergyPerHundred / 10 for every new 10 meters: going from 18 m to 47 m moves from ten 1
    /// to ten 4 and adds 3 * EnergyPerHundred / 10. A waiting roulette prize is then started as a
    /// pickup through ShowPickUpItem.
    /// </summary>
    void UpdateEnergy() {
        int meters = Mathf.FloorToInt(Game.Instance.Player.SelfCarState.Distance);
        int ten = meters / 10;
        if (ten > _prvDistanceTen) {
            float energyPlus = (ten - _prvDistanceTen) * Game.Instance.GetCurLevelData().EnergyPerHundred / 10f;
            Energy += energyPlus;
            _prvDistanceTen = ten;
        }

        if (_needUseEnergyPowerUpIndex >= 0) {
            Game.Instance.Player.SelfCarState.PlayPowerCollect();
            Instance.ShowPickUpItem(_powerupsIndexList[_needUseEnergyPowerUpIndex]);
            _needUseEnergyPowerUpIndex = -1;
        }
    }
    /// <summary>
    /// Maps energy onto the bar between _minEnergy and 1: half the maximum gives 0.06 + 0.94 * 0.5
    /// = 0.53. The wave sprite sits at the bar's fill edge, offset by 2 units.
    /// </summary>
    void UpdateEnergyTextUI() {
        if (_energyBarPauseUpdate) {
            return;
        }
        float rate = _minEnergy + (1 - _minEnergy) * Energy / GetEnergyMax();
        _energyBar.Value = rate;

        _energyBarWave.transform.localPosition = new Vector3(-_energyBar.width * (0.5f - rate) + 2f, 0, -0.5f);

    }

    void UpdateEnergyIconUI() {
        foreach (PackedSprite item in _energyMovingIcons) {
            item.ClippingRect = _energyPanelClippingRect;
        }
    }
    #region 能量滚动
    /// <summary>
    /// Records the leaving and arriving sprites so LateUpdate can keep them clipped, moves the
    /// manager forward one panel, and hooks the arrival's transition end.
    /// </summary>
    void MoveNextEnergyIcon() {
        _energyMovingIcons.Clear();
        if (_energyPanelManager.CurrentPanel != null) {
            _energyMovingIcons.Add(_energyPanelManager.CurrentPanel.GetComponentInChildren<PackedSprite>());
        }
        _energyPanelManager.MoveForward();
        _energyMovingIcons.Add(_energyPanelManager.CurrentPanel.GetComponentInChildren<PackedSprite>());
        _energyPanelManager.CurrentPanel.AddTempTransitionDelegate(OnFinishMoveNextEnergyIconPanel);
    }
    void OnFinishMoveNextEnergyIconPanel(UIPanelBase panel, EZTransition transition) {
        // The panel index is the roulette position set in Init, the same as the prediction's.
        _curEnergyPowerUpIndex = _energyPanelManager.CurrentPanel.index;

        // A move that ends in the last 0.1 s of a spin can stop the spin on the predicted slot, or
        // stretch it while a pickup sequence is still running.
        if (_energyIconRollTime < 0.1f && _energyIconRollTime > 0.000001f) {
            float t = _pickUpItemPanel.GetComponent<InvokeSequencer>().GetSurplusTime();
            if (t > 0) {
                _energyIconRollTime = t;
            } else if (_predictEnergyPowerUpIndex == _curEnergyPowerUpIndex) {
                PrepareUseEnergyPowerUp();
                _energyIconRollTime = 0;
            }
        }
    }

    /// <summary>
    /// Shows every roulette sprite, clipped to the window rect.
    /// </summary>
    public void SetupEnergyIcon() {
        PackedSprite[] allPackedSprite = _energyPanelManager.transform.GetComponentsInChildren<PackedSprite>();
        foreach (PackedSprite item in allPackedSprite) {
            item.Hide(false);
            item.ClippingRect = _energyPanelClippingRect;
        }
    }
    public void HideEnergyIcon() {
        PackedSprite[] allPackedSprite = _energyPanelManager.transform.GetComponentsInChildren<PackedSprite>();
        foreach (PackedSprite item in allPackedSprite) {
            item.Hide(true);
        }
    }
    /// <summary>
    /// Builds a 110 x 110 window centred on the manager, the same size Init gives the icons, from
    /// three local corners and then transforms it to world space.
    /// </summary>
    public void UpdateEnergyPanelClip() {
        Vector3 panelSize = new Vector3(110, 110, 0);
        {
            Vector3 leftUp = new Vector3(-panelSize.x * 0.5f, panelSize.y * 0.5f, 0);     //left up corner 本地局部坐标
            Vector3 rightUp = new Vector3(panelSize.x * 0.5f, panelSize.y * 0.5f, 0);         //right up corner 本地局部坐标
            Vector3 leftDown = new Vector3(-panelSize.x * 0.5f, -panelSize.y * 0.5f, 0);    //left down corner 本地局部坐标
            _energyPanelClippingRect.FromPoints(leftUp, rightUp, leftDown);
        }
        //world rect
        _energyPanelClippingRect.MultFast(_energyPanelManager.transform.localToWorldMatrix);
    }
    #endregion

    #endregion
    #region
    /// <summary>
    /// Counts a star, which raises the next fill's maximum through GetEnergyMax. It freezes the
    /// bar, plays the star animation and schedules OnEnergyStarGlow for the pickup sequencer's
    /// remaining time plus 0.6 s, so the roulette waits for a running pickup.
    /// </summary>
    void OnEnergyFull() {
        _energyStarCounter++;

        _energyBarPauseUpdate = true;
        _energyStarIcon.Hide(false);
        _energyStarIcon.PlayAnim(1);
        _getRewardSfx.Play();

        float t = _pickUpItemPanel.GetComponent<InvokeSequencer>().GetSurplusTime();
        Invoke("OnEnergyStarGlow", t + 0.6f);

        //Spawner effect
        GameObject eff = Spawner.Spawn(_energyIconEffectPrefab, Vector3.zero, Quaternion.identity);
        Utils.SetParent(eff, Game.Instance.UIPoolRoot);
        eff.transform.localPosition = _energyStarIcon.transform.position;
    }

    /// <summary>
    /// Unfreezes the bar and flies a copy of the star to the roulette anchor, hiding the original.
    /// The copy is stored as the animation's data and becomes a child of the anchor when the
    /// animation completes.
    /// </summary>
    public void OnEnergyStarGlow() {
        _energyBarPauseUpdate = false;

        _energyStarIcon.StopAnim();

        GameObject starCopy = Instantiate(_energyStarIcon.gameObject) as GameObject;
        starCopy.transform.parent = Game.Instance.UIPoolRoot;
        starCopy.transform.localPosition = Vector3.zero;
        starCopy.transform.position = _energyStarIcon.transform.position;

        AnimatePosition glowAnimation = AnimatePosition.Do(starCopy, EZAnimation.ANIM_MODE.To, _energyPowerUpIconAnchor.position, new EZAnimation.Interpolator(EZAnimation.quarticIn), 0.5f, 0.1f, null, OnEnergyStarGlowComplete);
        glowAnimation.Data = starCopy;
        _energyStarIcon.Hide(true);
    }

    /// <summary>
    /// Brings in the roulette and decides its prize in advance. If the repair-kit upgrade is
    /// unlocked or owned, a profile counter rises with each fill. Once it reaches the interval for
    /// the profile's repair-kit level and the roulette has a repair slot, that slot is chosen and
    /// the counter resets. Otherwise a weighted draw runs over the other slots.
    /// </summary>
    void OnEnergyStarGlowComplete(EZAnimation anim) {
        _energyPowerUpPanel.BringIn();
        _energyPowerUpPanel.SetTempTransitionDelegate(OnFinishBringInEnergySkillPanel);
        GameObject starIcon = (GameObject)anim.GetSubject();
        Utils.SetParent(starIcon, _energyPowerUpIconAnchor);

        //随机道具中生成修理包的几率加成
        bool genRepairKit = false;
        ItemData itemRepair = Game.Instance.ItemDatabase["RepairKitUpdate"];
        if (itemRepair != null && ( CheckRequirements(itemRepair.StoreData[0].Requirements) == Requirements.CheckResult.Success ||
            Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(itemRepair) > 0)) {
            Game.Instance.PlayerProfile.RepairKitPrepareCounter++;
            if (Game.Instance.PlayerProfile.RepairKitPrepareCounter >= Data.RepairKitActiveIntervals[Game.Instance.PlayerProfile.RepairKitLevel]) {
                for (int i = 0; i < _equippedPowerupsCount; ++i) {
                    if (_powerupsIndexList[i] == CollectiblesManager.CollectiblesType.RepairKit) {
                        Game.Instance.PlayerProfile.RepairKitPrepareCounter = 0;
                        _predictEnergyPowerUpIndex = i;
                        genRepairKit = true;
                        break;
                    }
                }
            }
        }
        if (!genRepairKit) {

            // Weights per slot come from the chance list indexed by the slot's type, and repair
            // slots add no weight. With weights 2, 1, 1 and a draw of 2.5, the first slot is
            // skipped (2.5 - 2 = 0.5) and the second is chosen, since 0.5 < 1.
            ChanceData[] cds = new ChanceData[_equippedPowerupsCount];
            for (int i = 0; i < _equippedPowerupsCount; ++i) {
                if (_powerupsIndexList[i] == CollectiblesManager.CollectiblesType.RepairKit) {
                    continue;
                }
                cds[i] = Data.LuckyRouletteChanceList[(int)_powerupsIndexList[i]];

            }
            //计算总权重
            _predictEnergyPowerUpIndex = 0;
            float totalWeight = 0;
            for (int i = 0; i < _equippedPowerupsCount; ++i) {
                if (_powerupsIndexList[i] == CollectiblesManager.CollectiblesType.RepairKit) {
                    continue;
                }
                totalWeight += cds[i].Chance;
            }
            float randomValue = UnityEngine.Random.Range(0.0f, totalWeight);
            for (int i = 0; i < _equippedPowerupsCount; ++i) {
                if (_powerupsIndexList[i] == CollectiblesManager.CollectiblesType.RepairKit) {
                    continue;
                }
                if (randomValue >= cds[i].Chance) {
                    randomValue -= cds[i].Chance;
                } else {
                    _predictEnergyPowerUpIndex = i;
                    break;
                }
            }
        }

        Debug.Log("_predictEnergyPowerUpIndex: " + _powerupsIndexList[_predictEnergyPowerUpIndex]);
    }

    /// <summary>
    /// Starts a 2.8 s spin. The rolling sound plays only outside pause, revive and result screens,
    /// and Resume restarts it while spin time remains.
    /// </summary>
    void OnFinishBringInEnergySkillPanel(UIPanelBase panel, EZTransition transition) {
        SetupEnergyIcon();
        _energyIconRollTime = 2.8f;

        if (!Game.Instance.IsPause() && !ReviveMenuController.Instance.Showing && !InGameMenuController.Instance.IsOpeningResultMenu) {            
            _fruitmachineRollingSfx.Play();
        }
    }

    /// <summary>
    /// Hands the slot in the window to UpdateEnergy as the prize and closes the roulette.
    /// </summary>
    void PrepareUseEnergyPowerUp() {
        _needUseEnergyPowerUpIndex = _curEnergyPowerUpIndex;
        DismissEnergyPowerUpPanel();
    }

    /// <summary>
    /// Also destroys the anchor's children, which removes flown star copies. Destroy takes effect
    /// at the end of the frame, so the child count stays fixed during this loop.
    /// </summary>
    void DismissEnergyPowerUpPanel() {
        HideEnergyIcon();
        _fruitmachineRollingSfx.Stop();
        _energyPowerUpPanel.Dismiss();
        for (int i = 0; i < _energyPowerUpIconAnchor.GetChildCount(); ++i) {
            Destroy(_energyPowerUpIconAnchor.GetChild(i).gameObject);
        }
    }
    #endregion
    #region 暂停&继续
    public void Pause() {
        _fruitmachineRollingSfx.audio.Stop();
    }

    public void Resume() {
         if (_energyIconRollTime > 0) {
            _fruitmachineRollingSfx.Play();
         }
    }

    /// <summary>
    /// Starts from Success and ORs in FailedMinimumStar when the profile has fewer stars than
    /// required; callers compare the result with Success, so any added flag counts as failure.
    /// </summary>
    public Requirements.CheckResult CheckRequirements(Requirements req) {
        Requirements.CheckResult checkResult = Requirements.CheckResult.Success;
        if (req.NumberOfStar > Game.Instance.PlayerProfile.CurrentStar) {
            checkResult |= Requirements.CheckResult.FailedMinimumStar;
        }
        return checkResult;
    }
    #endregion

    #region 即时道具
    private void UseSuperShock() {
        _switchItemSfx.Play();
        Game.Instance.Player.SelfCarState.UseSuperShock();
    }
    /// <summary>
    /// Runs every LateUpdate and returns with no change if SuperShock is missing from the database.
    /// The button shows only in play with at least one SuperShock owned, both super-nitrogen
    /// buttons hidden, the car alive and shock Ready. The count label is written only when its text
    /// differs.
    /// </summary>
    private void UpdateUseSuperShockUI() {
        ItemData shock = Game.Instance.ItemDatabase["SuperShock"];
        if (shock == null) {
            return;
        }
        bool ready = false;
        int itemNum = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(shock);
        if (Game.Instance.gameState == Game.GameState.GS_Play && itemNum > 0) {
            if (_superNitroBtn.IsHidden() && _superNitroLongBtn.IsHidden() && Game.Instance.Player.SelfCarState.State != CarState.EState.Death && Game.Instance.Player.SelfCarState.ShockState == PowerUpStates.Ready) {
                ready = true;
            } else {
                ready = false;
            }
        }

        string text = "x " + itemNum;
        if (!string.Equals(_superShockBtn.Text, text)) {
            _superShockBtn.Text = text;
        }

        if (ready && _superShockBtn.IsHidden()) {
            _superShockBtn.Hide(false);
        }
        if (!ready && !_superShockBtn.IsHidden()) {
            _superShockBtn.Hide(true);
        }
    }

    /// <summary>
    /// Ignored once the car is dead; otherwise it starts the item and hides both super-nitrogen
    /// buttons.
    /// </summary>
    private void UseSuperNigrogen() {
        if (Game.Instance.Player.SelfCarState.State != CarState.EState.Death) {
            _switchItemSfx.Play();
            Game.Instance.Player.SelfCarState.UseSuperNitrogen("SuperNitrogen");
            HideSuperNitrogenUI();
        }
    }
    private void UseSuperNigrogenLong() {
        if (Game.Instance.Player.SelfCarState.State != CarState.EState.Death) {
            _switchItemSfx.Play();
            Game.Instance.Player.SelfCarState.UseSuperNitrogen("SuperNitrogen_long");
            HideSuperNitrogenUI();
        }
    }
    /// <summary>
    /// Inside the window that Reset opens, a MileBoostBuff starts super-nitrogen automatically: the
    /// long version when its number rounds up to 3, otherwise the normal one, and the window
    /// closes. Without the buff, the window counts down, visible buttons blink with alpha taken
    /// from _blinkCurve at the seconds left, and both buttons hide at zero.
    /// </summary>
    void UpdateSuperNitrogenUI() {
        if (_superNitroDisplayTime > 0) {
            if (Game.Instance.InUseChestRewardBuffs.ContainsKey(ChestRewardTypes.MileBoostBuff)) {
                SFValueType multi;
                Game.Instance.InUseChestRewardBuffs.TryGetValue(ChestRewardTypes.MileBoostBuff, out multi);
                if (Mathf.CeilToInt(multi.Number) == 3) {
                    UseSuperNigrogenLong();
                } else {
                    UseSuperNigrogen();
                }
                _superNitroDisplayTime = 0;
                return;
            }
            _superNitroDisplayTime -= Time.deltaTime;
            if (_superNitroDisplayTime <= 0) {
                _superNitroBtn.Hide(true);
                _superNitroLongBtn.Hide(true);
                return;
            }
            UIButton[] uibs = new UIButton[] { _superNitroBtn, _superNitroLongBtn };
            for (int i = 0; i < 2; i++) {
                if (!uibs[i].IsHidden()) {
                    Color c = uibs[i].Color;
                    c.a = _blinkCurve.Evaluate(_superNitroDisplayTime);
                    uibs[i].Color = c;
                }
            }
        }
    }

    /// <summary>
    /// Shows each super-nitrogen button only when its item exists in the database and at least one
    /// is owned.
    /// </summary>
    public void CheckAndShowSuperNitrogenUI() {
        string[] names = new string[] { "SuperNitrogen", "SuperNitrogen_long" };
        UIButton[] uibs = new UIButton[] { _superNitroBtn, _superNitroLongBtn };
        for (int i = 0; i < 2; i++) {
            bool hide = true;
            ItemData item = Game.Instance.ItemDatabase[names[i]];
            if (item != null && Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(item) > 0) {
                hide = false;
            }
            uibs[i].Hide(hide);
        }
    }
    private void HideSuperNitrogenUI() {
        _superNitroBtn.Hide(true);
        _superNitroLongBtn.Hide(true);
    }
    #endregion
    #region Function Helper
    public void OnEnterSuperNitrogen() {
        _energyBar.gameObject.SetActiveRecursively(false);
    }
    public void OnExitSuperNitrogen() {
        _energyBar.gameObject.SetActiveRecursively(true);
    }
    public void HideEnergyBar() {
        if (_energyBar.gameObject.active) {
            _energyBar.gameObject.SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// Hides the run widgets. The roulette panel's z is forced negative here and positive in
    /// ShowHUD; only its sign changes.
    /// </summary>
    public void HideAll() {
        DisableShowGameCenterPanel();
        _energyBar.gameObject.SetActiveRecursively(false);
        HideEnergyIcon();
        HideSuperNitrogenUI();
        _superShockBtn.Hide(true);
        DismissEnergyPowerUpPanel();
        _energyPowerUpPanel.transform.position = new Vector3(_energyPowerUpPanel.transform.position.x, 
            _energyPowerUpPanel.transform.position.y, 
            Mathf.Abs(_energyPowerUpPanel.transform.position.z) * -1);
        _energyStarIcon.Hide(true);
        DismissPickUpItemUI();
        DisablePickUpPanelAndUsePowerups();
        foreach (CircleBarSprite item in _powerupIcons) {
            item.Hide(true);
        }
        _btnPause.Hide(true);
        CheatManager.Instance.ShowDebugUI = CheatManager.Instance.ShowDebugUI;
        _distancePanel.gameObject.SetActiveRecursively(false);
        DisableShowWeaponSwitch();
        DisableShowSkillSwitch();
        _moneyPanel.gameObject.SetActiveRecursively(false);
        ShootStick.gameObject.SetActiveRecursively(false);
        _rewardBuffers.gameObject.SetActiveRecursively(false);
    }
    public void HidePauseButton() {
        _btnPause.gameObject.SetActiveRecursively(false);
    }
    public void ShowPauseButton() {
        _btnPause.gameObject.SetActiveRecursively(true);
    }
    /// <summary>
    /// Restores the run widgets and starts a distance-panel swap back to its Normal form.
    /// </summary>
    public void ShowHUD() {
        _energyBar.gameObject.SetActiveRecursively(true);
        _distancePanel.gameObject.SetActiveRecursively(true);
        ShowNormalDistancePanel();
        _btnPause.Hide(false);
        _moneyPanel.gameObject.SetActiveRecursively(true);
        _energyPowerUpPanel.transform.position = new Vector3(_energyPowerUpPanel.transform.position.x,
            _energyPowerUpPanel.transform.position.y,
            Mathf.Abs(_energyPowerUpPanel.transform.position.z));
        _rewardBuffers.gameObject.SetActiveRecursively(true);
    }
#endregion
    /// <summary>
    /// Rewrites the money text only when RewardBar changes; Reset sets the cache to -1 so the next
    /// call always writes.
    /// </summary>
    public void UpdateMoney() {
        if( _rewardBarUI != Instance.RewardBar) {
            _rewardBarUI = Instance.RewardBar;
            _money.Text = _rewardBarUI.ToString("F0");
        }
    }

    /// <summary>
    /// Spawns a pooled popup under the UI root and gives it the loot and the world position to
    /// start from.
    /// </summary>
    public void ShowPerfect( LootData loot, Vector3 pos) {
        GameObject perfect = Spawner.Spawn(_perfectPrefab, Vector3.zero, Quaternion.identity);
        perfect.transform.parent = Game.Instance.UIPoolRoot;
        perfect.GetComponent<PerfectUI>().BornPos = pos;
        perfect.GetComponent<PerfectUI>().Loot = loot;
    }
    /// <summary>
    /// Marks each whole mile with one reused white-line object. Distance is the sky offset z plus
    /// the car's distance, at 0.000621371 miles per meter. At the next mile the line goes 1609.344
    /// m per mile, minus the base distance, and at least 60 past the player's local z. If that
    /// point lies beyond the next straight track, the counter is not advanced, so the check repeats
    /// next frame.
    /// </summary>
    public void UpdateMileStoneWhiteLine() {
        CarState pCS = Game.Instance.Player.SelfCarState;
        if (pCS == null || pCS.IsInCorner) {
            return;
        }
        float nextWhiteLineDistance = _lastWhiteLineDistance + 1;
        float npcDistance = SimpleSky.Instance.Offset.z + pCS.Distance;
        float npcMi = npcDistance * 0.000621371f;
        if (npcMi >= nextWhiteLineDistance) {
            float playerBaseD = Game.Instance.Player.SelfCarState.BaseDistance;
            Vector3 pos = Vector3.zero;
            pos.z = nextWhiteLineDistance * 1609.344f - playerBaseD;
            if (pos.z < Game.Instance.Player.Trans.localPosition.z + 60) {
                pos.z = Game.Instance.Player.Trans.localPosition.z + 60;
            }
            if (pos.z > Game.Instance.CurLevel.GetNextStraightTrackLength()) {
                return;
            }
            _lastWhiteLineDistance++;
            if (_mileStone == null) {
                _mileStone = Spawner.Spawn(_whiteLinePrefab, Vector3.zero, Quaternion.identity);
                _mileStone.transform.parent = Game.Instance.LevelRootTransform;
            }
            if (!_mileStone.active) {
                _mileStone.SetActiveRecursively(true);
            }
            _mileStone.transform.localPosition = pos;
            _mileStone.transform.localRotation = Quaternion.identity;
            _mileStone.GetComponent<Milestone>().MileNumber = _lastWhiteLineDistance;
            _mileStone.GetComponent<Milestone>().Reset();
        }
    }

    /// <summary>
    /// Maximum for the current fill, indexed by stars earned this run and held at the last entry:
    /// with three entries, the fourth and every later fill use the third.
    /// </summary>
    public float GetEnergyMax() {
        if (_energyStarCounter < Data.EnergyMax.Length) {
            return Data.EnergyMax[_energyStarCounter];
        }
        return Data.EnergyMax[Data.EnergyMax.Length - 1];
    }
    #endregion

}
