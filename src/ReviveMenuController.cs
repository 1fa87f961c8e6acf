/*
 * Runs the revive offer after the player's car dies. OpenReviveMenu shows the panel with a picture
 * and a reason chosen from the death type, plus the revive price and a countdown that Update ticks
 * down. When the countdown passes zero the menu closes and the completed-task panel appears.
 * Revive pays with a revive item first and with coins otherwise. A successful revive sets _shown,
 * so a later death in the same run goes straight to the lost flow, and Reset clears the flag.
 */
using UnityEngine;
using System.Text;

public class ReviveMenuController : MonoBehaviour
{
    // Panel Content
    public SpriteText _money;

    public SpriteText _deathReason;

    
    public SpriteText _countdownNumber;
    public SpriteText _reviveCost;

    public SfxPlayer _countdownSfx;
    public SfxPlayer _buttonTapSfx;

    public GameObject _useMoneyRevive;
    public GameObject _useSkillRevive;

    public SpriteText _reviveSkillCount;
    public SpriteText _useSkillInfo;

    // Picture

    [LateAttribute]
    public GameObject _pic_01_Prefab;
    [HideInInspector]
    public string _pic_01_PrefabId;
    public GameObject Pic_01_Prefab
    {
        get
        {
            return AssetId.Resolve<GameObject>(_pic_01_Prefab, _pic_01_PrefabId);
        }
    }
    
    [LateAttribute]
    public GameObject _pic_02_Prefab;
    [HideInInspector]
    public string _pic_02_PrefabId;
    public GameObject Pic_02_Prefab
    {
        get
        {
            return AssetId.Resolve<GameObject>(_pic_02_Prefab, _pic_02_PrefabId);
        }
    }

    [LateAttribute]
    public GameObject _pic_03_Prefab;
    [HideInInspector]
    public string _pic_03_PrefabId;
    public GameObject Pic_03_Prefab
    {
        get
        {
            return AssetId.Resolve<GameObject>(_pic_03_Prefab, _pic_03_PrefabId);
        }
    }

    [LateAttribute]
    public GameObject _pic_04_Prefab;
    [HideInInspector]
    public string _pic_04_PrefabId;
    public GameObject Pic_04_Prefab
    {
        get
        {
            return AssetId.Resolve<GameObject>(_pic_04_Prefab, _pic_04_PrefabId);
        }
    }

    // End

    bool _showing;
    
    float _countdownCounter;
    int _prvCountdownTextValue;

    bool _shown;

    bool _pause;

    /// <summary>
    /// Filled in Start in reasonIndex order: 0 obstacle, 1 jumper, 2 claw, 3 explosion.
    /// </summary>
    string[] _deathResions = new string[4];


    // Picture
    GameObject _revivePicture;

    // Unity Function

    static ReviveMenuController _instance = null;
    /// <summary>
    /// Found lazily in the scene if Awake has not set it yet.
    /// </summary>
    public static ReviveMenuController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ReviveMenuController)) as ReviveMenuController;
            }

            return _instance;
        }
    }

    UIPanel _panel;
    
    void Awake()
    {       
        _instance = this;

        _panel = this.transform.gameObject.GetComponent<UIPanel>();
    }
    
    // Use this for initialization
    void Start()
    {
        _deathResions[0] = LocaleManager.Instance.GetString("STR_REVIVE_DEATH_BY_OBSTACLE");
        _deathResions[1] = LocaleManager.Instance.GetString("STR_REVIVE_DEATH_BY_JUMPER");
        _deathResions[2] = LocaleManager.Instance.GetString("STR_REVIVE_DEATH_BY_CLAW");
        _deathResions[3] = LocaleManager.Instance.GetString("STR_REVIVE_DEATH_BY_EXPLOSION");

        // The menu deactivates itself after loading its strings and stays hidden until
        // OpenReviveMenu activates it.
        gameObject.SetActiveRecursively(false);
    }

    // Use this for update
    // Update is called once per frame
    void Update()
    {
        // Ticking stops while paused, which happens while the no-money popup is open, and once the
        // counter is at or below zero.
        if (_showing && !_pause && _countdownCounter > 0)
        {
            _countdownCounter -= Time.deltaTime;
            // The text changes only when the floored value changes. With a countdown time of 5 the
            // counter starts at 6, so 5 stays for the first second, then 4 down to 0. Once it
            // drops below 0 the floor is -1 and the menu closes.
            int cdNow = Mathf.FloorToInt(_countdownCounter);
            if (cdNow != _prvCountdownTextValue)
            {
                if (_countdownCounter < 0)
                {
                    CloseAndGoLost();
                }
                else
                {
                    _prvCountdownTextValue = cdNow;
                    _countdownNumber.Text = cdNow.ToString();
                    _countdownSfx.Play();
                }
            }
            
        }
    }

    public bool Showing
    {
        get
        {
            return _showing;
        }
    }

    public bool Pause
    {
        get
        {
            return _pause;
        }
        set
        {
            _pause = value;
        }
    }

    public bool Shown
    {
        get
        {
            return _shown;
        }
    }

    public void OpenReviveMenu()
    {
        // A call while the menu is already open is ignored.
        if (_showing) // 已經顯示.
        {
            return;
        }

        _showing = true;
        // After a successful revive in this run, no offer is made and the lost flow starts at
        // once.
        if (_shown) // 已經顯示過了.
        {
            _showing = false;

            GoLost();

            return;
        }

        _pause = false;

        gameObject.SetActiveRecursively(true);

        ItemData itemData = Game.Instance.ItemDatabase["Revive"];
        int reviveItemCount = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(itemData);

        // The whole menu was just activated, so hiding one option leaves exactly one showing: the
        // item option when the player owns revive items, the coin option otherwise.
        if (reviveItemCount > 0)
        {
            _useMoneyRevive.SetActiveRecursively(false);
        }
        else
        {
            _useSkillRevive.SetActiveRecursively(false);
        }

        _reviveSkillCount.Text = "x " + reviveItemCount.ToString();

        // setting picture

        CarState selfState = Game.Instance.Player.SelfCarState;

        // Obstacle and corner deaths use picture 1, and mutant deaths pick by type. Any other
        // mutant type keeps reasonIndex 0 and creates no picture.
        int reasonIndex = 0;
        if ((selfState.DeathType == CarState.DeathTypes.ByObstacle) ||
            (selfState.DeathType == CarState.DeathTypes.ByCorner))
        {
            reasonIndex = 0;
            _revivePicture = Instantiate(this.Pic_01_Prefab) as GameObject;
        }
        else
        {
            switch (selfState.DeathMutantType)
            {
                case MutantTypes.Jumper:
                    reasonIndex = 1;
                    _revivePicture = Instantiate(this.Pic_02_Prefab) as GameObject;
                    break;
                case MutantTypes.ThickArmor:
                    reasonIndex = 2;
                    _revivePicture = Instantiate(this.Pic_03_Prefab) as GameObject;
                    break;
                case MutantTypes.Explosion:
                    reasonIndex = 3;
                    _revivePicture = Instantiate(this.Pic_04_Prefab) as GameObject;
                    break;
            }
        }

        if (_revivePicture != null)
        {
            Utils.SetParent(_revivePicture, gameObject.transform.FindChild("Picture"));
        }

        _deathReason.Text = _deathResions[reasonIndex];

        _countdownSfx.Play();
        // One second is added so the floored display begins at the full countdown time, as traced
        // in Update.
        _countdownCounter = Game.Instance.ReviveData._countdownTime + 1;

        // ReviveIndex selects the price from _costList; Revive reads the same entry.
        _reviveCost.Text = Define.SoftCurrencyChar + " " + Game.Instance.ReviveData._costList[Game.Instance.ReviveIndex].ToString("F0");

        _countdownNumber.Text = Game.Instance.ReviveData._countdownTime.ToString();

        UpdateMoneyText(Game.Instance.PlayerProfile.CurrentCurrency);

        InGameTaskUIController.Instance.CloseCurrentTaskTip();

        _panel.BringIn();
        StoreController.Instance.PanelBringInSfx.Play();
    }

    public void CloseReviveMenu()
    {
        _showing = false;
         
        // The picture is unparented before Destroy, which takes effect at the end of the frame, so
        // it leaves the Picture node at once.
        if (_revivePicture != null)
        {
            _revivePicture.transform.parent = null;
            Destroy(_revivePicture);
            _revivePicture = null;
        }

        gameObject.SetActiveRecursively(false);

        _panel.Dismiss();

        Resources.UnloadUnusedAssets();
    }

    void Revive()
    {
        _buttonTapSfx.Play();

        int cost = Game.Instance.ReviveData._costList[Game.Instance.ReviveIndex];

        bool hasEnoughCoinToRevive = (Game.Instance.PlayerProfile.CurrentCurrency >= cost);

        ItemData itemData = Game.Instance.ItemDatabase["Revive"];
        int reviveItemCount = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(itemData);

        // Items take priority over coins: when at least one item is owned, one item is removed and
        // no coins are spent, even if the coins would be enough.
        if (hasEnoughCoinToRevive || reviveItemCount > 0)
        {
            _shown = true;

            if (reviveItemCount > 0)
            {
                Game.Instance.PlayerProfile.PlayerInventory.RemoveItem(itemData);
            }
            else
            {
                Cost realCost = new Cost();
                realCost.Currency = cost;
                Game.Instance.PlayerProfile.ApplyCost(realCost);

                UpdateMoneyText(Game.Instance.PlayerProfile.CurrentCurrency);

                // ReviveTimes rises only on the coin path.
                Game.Instance.ReviveTimes++;
            }
            
            // Saved before Game.Revive and the close, so the spent item or coins are persisted.
            Game.Instance.Save();
            
            Game.Instance.Revive();

            CloseReviveMenu();    
        }
        else
        {
            // Pausing freezes the countdown while the popup is up; the popup's answer goes to
            // StoreController through the named event.
            _pause = true;
            
            string title = string.Empty;
            string message = LocaleManager.Instance.GetString("STR_USUAL_POP_UP_NOGOLD");
            string okLabel = LocaleManager.Instance.GetString("STR_OK");
            string cancel = LocaleManager.Instance.GetString("STR_RATE_BUTTON2");
            if (PopupManager.Instance != null)
                PopupManager.Instance.ShowTwoButtonPopup(title, message, PopupManager.PopupType.Medium, cancel, okLabel, "EventStorePopupInRevive", StoreController.Instance);
        }

        float miles = Game.Instance.Player.SelfCarState.GetMiles;
        miles = Mathf.FloorToInt(miles * 100) / 100f;

        string carType = Game.Instance.PlayerProfile.GetEpuippedVehicle().Id;
        string deadString;
        deadString = Game.Instance.Player.SelfCarState.DeathInfoMsg;

        // This event is sent whenever coins would have covered the price, even when an item paid
        // instead. The task counter rises on every successful revive.
        if (hasEnoughCoinToRevive)
        {
            FlurryManager.Instance.AddEvent(new FlurryEventGamePlayRevive(new CarType(carType), new DeadType(deadString), Game.Instance.ReviveTimes, miles));
        }
        FlurryManager.Instance.AddEvent(new FlurryEvent1stRevive(hasEnoughCoinToRevive, new DeadType(deadString), miles));
        if (TaskManager.Instance != null && (hasEnoughCoinToRevive || reviveItemCount > 0))
            TaskManager.Instance.ReviveMade++;
    }

    void Cancel()
    {
        _buttonTapSfx.Play();
        
        // Cancelling does not set _shown, so a later death in the same run shows the offer again.
        CloseReviveMenu();

        GoLost();
    }

    void GoLost()
    {
        InGameTaskUIController.Instance.ShowCompleteTaskPanel();
    }
    
    // Public Function

    public void Reset()
    {
        // Clears all three flags so the next run offers a revive again.
        _pause = false;
        _shown = false;
        _showing = false;
    }

    /// <summary>
    /// Used when the countdown runs out and by EventClose; it hides the menu and then opens the
    /// completed-task panel.
    /// </summary>
    public void CloseAndGoLost()
    {
        CloseReviveMenu();

        GoLost();
    }

    void EventClose()
    {
        // The popup is closed before the menu, then the lost flow starts.
        PopupManager.Instance.ClosePopup();
        CloseAndGoLost();
    }

    void UpdateMoneyText(int money)
    {
        // F0 shows the integer with no decimals and no grouping, e.g. 1500 stays 1500.
        _money.Text = Define.SoftCurrencyChar + " " + money.ToString("F0");
    }
}
