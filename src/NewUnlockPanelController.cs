/*
 * After a run ends, this controller grants the store items that the player's stars have newly
 * unlocked and shows each one in a panel, one at a time. If no unlock happened, it may show one
 * recommended store item, chosen from the miles driven, the player's proficiency and how they
 * died. Each path finishes by setting the game state to lose. Init must supply a profile before
 * ChechNewLock can run the coroutine chain. _isMenuOpen and the panel's transition flag keep
 * unlock panels in sequence, and CloseUnlockPanel, bound to the OK button, lets the next one
 * appear. Recommendation panels are instantiated from prefabs and destroyed by the close methods.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewUnlockPanelController : MonoBehaviour
{
    public SpriteText _title;
    public SpriteText _itemDes;
    public UIButton _btnOK;
    public Transform _iconAnchor;
    public Transform _iconAnchorTwo;
    public GameObject _recommendVehiclePrefab;
    public GameObject _recommendSkillPrefab;
    public GameObject _recommendBundlePrefab;
    /// <summary>
    /// Holds the per-proficiency mile thresholds that OpenRecommendStoreItem compares against the
    /// accumulated recommend interval.
    /// </summary>
    public RecommendItemData _recommendData;

    /// <summary>
    /// The unlock panel on this same GameObject, fetched in Awake; its BringIn, Dismiss and
    /// IsTransitioning drive the unlock sequence.
    /// </summary>
    private UIPanel _panel = null;
    /// <summary>
    /// True from the moment an unlock panel is brought in until CloseUnlockPanel runs;
    /// ShowNewUnlockPanel polls it to wait for the player.
    /// </summary>
    private bool _isMenuOpen = false;
    /// <summary>
    /// The thumbnail currently shown in the unlock panel; it is destroyed before the next one is
    /// created so icons never stack.
    /// </summary>
    private GameObject _itemIcon;

    private bool _isRecommendMenuOpen = false;
    
    private IEnumerable<StoreData> _storeItemList;
    private PlayerProfile _playerProfile = null;
    private StoreDatabase _storeDatabase = null;
    private BuyHelper _buyHelper = null;
    /// <summary>
    /// Set only when Init receives a non-null profile; ChechNewLock uses it to choose between the
    /// unlock flow and going straight to lose.
    /// </summary>
    private bool _initialized = false;
    public bool IsRecommendMenuOpen
    {
        get { return _isRecommendMenuOpen; }
    }
    
    /// <summary>
    /// Shared by the unlock and recommendation panels: it is set when either opens, cleared when
    /// either closes, and read by BuyNewUnlockItem.
    /// </summary>
    private StoreData _currentStoreData = null;
    private GameObject _recommedPanelObject = null;
    
    public GameObject RecommedPanelObject
    {
        get { return _recommedPanelObject; }
    }
    
    public bool IsMenuOpen
    {
        get
        {
            return _isMenuOpen;
        }
    }

    void Awake()
    {
        _panel = gameObject.GetComponent<UIPanel>();
        // The button calls its target by method name, so renaming CloseUnlockPanel breaks the OK
        // button without a compile error.
        _btnOK.scriptWithMethodToInvoke = this;
        _btnOK.methodToInvoke = "CloseUnlockPanel";
    }
    
    public void Init(PlayerProfile playerProfile, StoreDatabase storeDatabase)
    {
        _storeDatabase = storeDatabase;
        _playerProfile = playerProfile;
        
        // Without a profile no BuyHelper exists, so every later use of _buyHelper depends on this
        // branch having run.
        if (_playerProfile != null)
        {
            _buyHelper = new BuyHelper(playerProfile);
            _buyHelper.EventOnBuySuccess += OnBuySuccess;
            _initialized = true;
        }
    }
    
    void OnDestroy()
    {
        if (_buyHelper != null)
        {
            // Unhooks the handler so the helper no longer calls back into a destroyed controller.
            _buyHelper.EventOnBuySuccess -= OnBuySuccess;
        }
    }
    
    /// <summary>
    /// Grants and shows what the stars newly unlock, else goes to the recommendation step. Without
    /// Init and a profile, it moves directly to the lose state.
    /// </summary>
    public void ChechNewLock()
    {
        if (_initialized)
        {
            StartCoroutine(CheckNewLockInternal());
        }
        else
        {
            Game.Instance.SetGameState(Game.GameState.GS_Lose);
        }
    }
    
    private IEnumerator CheckNewLockInternal()
    {
        // The query is lazy, so it is evaluated when the loop below enumerates it and reflects the
        // database at that moment.
        _storeItemList =
            _storeDatabase
                .Where(
                    i =>
                        i.VisibleOnStore && (i.ItemData.GetItemType() == ItemData.ItemTypes.Vehicle ||
                                             ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.SCBagUpdate ||
                                             ItemData.GetItemType(i.ItemData) ==
                                             ItemData.ItemTypes.RepairKitUpdate))
                                             .OrderBy(i => i.Order);

        bool unlockItem = false;
        foreach (StoreData sd in _storeItemList)
        {
            Requirements.CheckResult result = CheckRequirements(sd.Requirements);
            // Both star tests must pass. Example: with the last recorded star count at 10 and
            // current stars at 15, an item needing 12 qualifies, one needing 8 was already handled
            // by an earlier check, and one needing 20 is not reached yet.
            if (result == Requirements.CheckResult.Success &&
                sd.Requirements._numberOfStar > _playerProfile.PlayerAchievement._lastChangeStar)
            {
                if (sd.ItemData.GetItemType() == ItemData.ItemTypes.Vehicle)
                {
                    // The item is granted before its panel is shown, and only if the player has
                    // none, so a re-run never duplicates a vehicle.
                    if (_playerProfile.PlayerInventory.GetItemAmount(sd.ItemData) == 0)
                    {
                        Game.Instance.PlayerProfile.PlayerInventory.AddItem(sd.ItemData);
                        // Waits for the player to close this panel before the loop moves on, so
                        // unlocks appear one after another.
                        yield return StartCoroutine(ShowNewUnlockPanel(sd));
                        unlockItem = true;
                    }
                }
                else
                {
                    if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.SCBagUpdate ||
                        ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
                    {
                        if (_playerProfile.PlayerInventory.GetItemAmount(sd.ItemData) == 0)
                        {
                            Game.Instance.PlayerProfile.PlayerInventory.AddItem(sd.ItemData);
                            yield return StartCoroutine(ShowNewUnlockPanel(sd));
                        }
                    }

                    // Unlike vehicles, an upgrade sets unlockItem even when the player already
                    // owns it, which still suppresses the recommendation step.
                    unlockItem = true;
                }
                // One frame passes after each qualifying item.
                yield return null;
            }
        }

        // Records the stars handled here so the next check only considers thresholds above the
        // current count.
        _playerProfile.PlayerAchievement._lastChangeStar = _playerProfile.CurrentStar;

        // Any unlock saves the profile and skips the recommendation entirely.
        if (unlockItem)
        {
            Game.Instance.Save();
            Game.Instance.SetGameState(Game.GameState.GS_Lose);
        }
        else
        {
            yield return StartCoroutine(OpenRecommendStoreItem());
        }
    }

    private IEnumerator OpenRecommendStoreItem()
    {
        var reachMile = Game.Instance.Player.SelfCarState.GetMiles;
        // Truncates to two decimals: 3.4567 miles becomes 345.67, is floored to 345, and ends as
        // 3.45.
        reachMile = Mathf.FloorToInt(reachMile * 100) / 100f;
        // Miles build up across runs until a threshold is reached, at which point the interval
        // resets to zero.
        Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval += reachMile;
        
        bool recommend = false;
        ObstacleLoopManager.UserProficiency proficiency = Game.Instance.CurLevel.ObstacleLoopManagerInstance.getUserProficiency();
        // Each proficiency has its own threshold. A proficiency outside these three never triggers
        // a recommendation, although the miles still accumulate.
        if (proficiency == ObstacleLoopManager.UserProficiency.Beginner)
        {
            if (Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval >= _recommendData._beginnerIntervalMile)
            {
                Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval = 0;
                recommend = true;
            }
        }
        else if (proficiency == ObstacleLoopManager.UserProficiency.Experienced)
        {
            if (Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval >= _recommendData._ExperiencedIntervalMile)
            {
                Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval = 0;
                recommend = true;
            }
        }
        else if (proficiency == ObstacleLoopManager.UserProficiency.Expert)
        {
            if (Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval >= _recommendData._ExpertIntervalMile)
            {
                Game.Instance.PlayerProfile.PlayerAchievement.RecommendInterval = 0;
                recommend = true;
            }
        }
        int cheatValue = 0;
        // The cheat override applies only in debug builds. The values 1 to 4 pick vehicle, bundle,
        // consumable and power-up; any other positive value keeps the vehicle chosen first.
        if (Debug.isDebugBuild && CheatManager.Instance.CheatRecommond > 0)
        {
            cheatValue = CheatManager.Instance.CheatRecommond;
        }
        if (cheatValue > 0)
        {
            StoreData data = RecommendVehicle();
            if (cheatValue == 1)
            {
                data = RecommendVehicle();
            }
            else if (cheatValue == 2)
            {
                data = RecommendBundle();
            }
            else if (cheatValue == 3)
            {                
                data = RecommendConsumable();
            }
            else if (cheatValue == 4)
            {
                data = RecommendPowerup();
            }
            
            // When no candidate exists, the game moves straight to lose instead of showing a
            // panel.
            if (data != null)
            {
                ShowRecommendItemPanel(data);
            }
            else
            {
                Game.Instance.SetGameState(Game.GameState.GS_Lose);
            }
        }
        else if (recommend)
        {
            var data = GetRecommendItemData();
            if (data != null)
            {
                ShowRecommendItemPanel(data);
            }
            else
            {
                Game.Instance.SetGameState(Game.GameState.GS_Lose);
            }
        }
        else
        {
            Game.Instance.SetGameState(Game.GameState.GS_Lose);
        }

        yield return null;
    }

    private StoreData GetRecommendItemData()
    {
        // Obstacle and exploding-mutant deaths choose uniformly among whichever of vehicle, bundle
        // and power-up exist, falling back to a consumable. Armoured and jumper mutant deaths go
        // straight to a consumable. Any other death type returns null, which leads to lose.
        var type = StatisticsManager.Instance.DeathType;
        StoreData recommendData = null;
        int index = 0;

        List<StoreData> candidates = new List<StoreData>();
        
        switch (type)
        {
            case PlayerDeathType.Obstacles:
            case PlayerDeathType.ExplosionMutant:
                var data = RecommendVehicle();
                if (data != null)
                {
                    candidates.Add(data);
                }
                data = RecommendBundle();
                if (data != null)
                {
                    candidates.Add(data);
                }
                data = RecommendPowerup();
                if (data != null)
                {
                    candidates.Add(data);
                }

                if (candidates.Count > 0)
                {
                    // The integer Range excludes its upper bound, so the index always falls within
                    // the list.
                    index = UnityEngine.Random.Range(0, candidates.Count);
                    recommendData = candidates[index];
                }
                else
                {
                    recommendData = RecommendConsumable();
                }
                break;
            case PlayerDeathType.ThickArmorMutant:
            case PlayerDeathType.JumperMutant:
                recommendData = RecommendConsumable();
                break;
        }
        
        return recommendData;
    }

    private void ShowRecommendItemPanel(StoreData sd)
    {
        // The flag and the current item are set before the panel is built, and the close methods
        // clear them.
        _isRecommendMenuOpen = true;
        _currentStoreData = sd;
        
        if (sd.ItemData.GetItemType() == ItemData.ItemTypes.Currency)
        {
        }
        else if (sd.ItemData.GetItemType() == ItemData.ItemTypes.IapBundle)
        {
            // The prefab's child objects are looked up by name, so the card and back button must
            // keep the names used here.
            _recommedPanelObject = Instantiate(_recommendBundlePrefab) as GameObject;
            Transform storeCardTransform = _recommedPanelObject.transform.FindChild("ItemIAPBundle");
            ItemIAPBundleCardController cardController = storeCardTransform.gameObject.GetComponent<ItemIAPBundleCardController>();
            cardController.FillData(sd);
            cardController.EventBuy = StoreController.Instance.BuyItem;
            
            storeCardTransform = _recommedPanelObject.transform.FindChild("BackButton");
            UIButton backButton = storeCardTransform.gameObject.GetComponent<UIButton>();
            backButton.scriptWithMethodToInvoke = this;
            // The back button closes the panel and ends in the lose state.
            backButton.methodToInvoke = "CloseRecommendStoreItem";
        }
        else if (sd.ItemData.GetItemType() == ItemData.ItemTypes.Vehicle)
        {
            _recommedPanelObject = Instantiate(_recommendVehiclePrefab) as GameObject;
            Transform storeCardTransform = _recommedPanelObject.transform.FindChild("ItemVehicleCard");
            ItemVehicleCardController controller = storeCardTransform.GetComponent<ItemVehicleCardController>();
            
            controller.FillData(_playerProfile, sd, _buyHelper);
            controller.EventBuy = StoreController.Instance.BuyItem;
            controller.EventUse = StoreController.Instance.EquipVehicle;
            controller.UpdateItem();
            
            storeCardTransform = _recommedPanelObject.transform.FindChild("BackButton");
            UIButton backButton = storeCardTransform.gameObject.GetComponent<UIButton>();
            backButton.scriptWithMethodToInvoke = this;
            backButton.methodToInvoke = "CloseRecommendStoreItem";
        }
        else
        {
            _recommedPanelObject = Instantiate(_recommendSkillPrefab) as GameObject;
            Transform storeCardTransform = _recommedPanelObject.transform.FindChild("ItemSkillCard");
            ItemSkillCardController controller = storeCardTransform.GetComponent<ItemSkillCardController>();
            
            controller.FillData(sd, _playerProfile);
            controller.EventBuy = StoreController.Instance.BuyItem;
            controller.EventUnlock = StoreController.Instance.UnlockItem;
            controller.UpdateComponents();
            
            storeCardTransform = _recommedPanelObject.transform.FindChild("BackButton");
            UIButton backButton = storeCardTransform.gameObject.GetComponent<UIButton>();
            backButton.scriptWithMethodToInvoke = this;
            backButton.methodToInvoke = "CloseRecommendStoreItem";
        }
        
        // Whichever prefab was created must carry a UIPanel on its root for the slide-in and sound
        // to play.
        UIPanel panel = _recommedPanelObject.GetComponent<UIPanel>();
        panel.BringIn();
        StoreController.Instance.PanelBringInSfx.Play();
    }

    /// <summary>
    /// The back button calls this handler. It cleans up like CloseRecommendStoreItem's public
    /// counterpart and then moves to lose.
    /// </summary>
    private void CloseRecommendStoreItem()
    {
        _isRecommendMenuOpen = false;
        _currentStoreData = null;
        Destroy(_recommedPanelObject);
        Game.Instance.SetGameState(Game.GameState.GS_Lose);
    }
    
    /// <summary>
    /// Performs the same cleanup as the back button but leaves the game state unchanged, for
    /// callers that manage the state themselves.
    /// </summary>
    public void CloseRecommendStore()
    {
        _isRecommendMenuOpen = false;
        _currentStoreData = null;
        Destroy(_recommedPanelObject);
    }

    private StoreData RecommendVehicle()
    {
        // Vehicles are ordered from highest Order down, and the loop stops at the first one the
        // player owns.
        IEnumerable<StoreData> list =
            _storeDatabase
                .Where(
                    i =>
                    i.VisibleOnStore &&
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.Vehicle)
                .OrderByDescending(i => i.Order);

        int itemInedx = 0;
        StoreData recommendData = null;
        foreach (StoreData sd in list)
        {
            if (Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(sd.ItemData) != 0)
            {
                // Returns the vehicle just before the first owned one, that is, the next step up.
                // Example: with [V5, V4, V3, V2, V1] and V1 and V2 owned, V2 is found at index 3,
                // so V3 at index 2 is returned. If the top vehicle is owned, or none are, the
                // result is null.
                if (itemInedx - 1 >= 0)
                {
                    // ElementAt enumerates the lazy query again to reach that position.
                    recommendData = list.ElementAt(itemInedx - 1);
                    break;
                }
                else if (itemInedx == 0)
                {
                    break;
                }
            }
            itemInedx += 1;
        }

        return recommendData;
    }
    
    private StoreData RecommendBundle()
    {
        int index = 0;
        StoreData recommendData = null;
        IEnumerable<StoreData> list =
            _storeDatabase
                .Where(
                    i =>
                    i.VisibleOnStore &&
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.IapBundle)
                .OrderBy(i => i.Order);
        
        List<StoreData> candidates = new List<StoreData>();
        foreach (StoreData sd in list)
        {
            // Every visible bundle is cast to ItemIapBundle, so each store entry of that type must
            // hold that class.
            ItemIapBundle item = (ItemIapBundle) sd.ItemData;
            
            //client does not have this vehicle
            if (!item.HasOwnVehicle())
            {
                candidates.Add(sd);
            }
        }
        
        if (candidates.Count > 0)
        {
            index = UnityEngine.Random.Range(0, candidates.Count);
            recommendData = candidates[index];
        }
               
        return recommendData;
    }

    private StoreData RecommendConsumable()
    {
        int index = 0;
        StoreData recommendData = null;
        IEnumerable<StoreData> list =
            _storeDatabase
                .Where(
                    i =>
                    i.VisibleOnStore &&
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.Consumption)
                .OrderBy(i => i.Order);

        // Count and ElementAt each evaluate the query again; the pick is uniform over visible
        // consumables, or null when there are none.
        if (list.Count() > 0)
        {
            index = UnityEngine.Random.Range(0, list.Count());
            recommendData = list.ElementAt(index);   
        }
        return recommendData;
    }
    
    private StoreData RecommendPowerup()
    {
        StoreData recommendData = null;
        IEnumerable<StoreData> list =
            _storeDatabase
                .Where(
                    i =>
                    i.VisibleOnStore &&
                    (ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.InCarUpdata||
                     ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.OnCarUpdate || 
                     ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.NitrogenUpdate ||
                     ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.ShockUpdate ||
                     ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.SCBagUpdate ||
                     ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
                )
                .OrderBy(i => i.Order);

        List<StoreData> upgradelist = new List<StoreData>();
        
        // An upgrade stays a candidate while the profile's level for it is below its number of
        // UpdateData entries. For example, level 3 with 5 entries qualifies, while level 5 is
        // maxed and is skipped.
        foreach (StoreData sd in list)
        {
            if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.InCarUpdata)
            {
                ItemInCarWeaponUpdate item = (ItemInCarWeaponUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.InCarWeaponLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
            else if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.OnCarUpdate)
            {
                ItemOnCarWeaponUpdate item = (ItemOnCarWeaponUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.OnCarWeaponLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
            else if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.NitrogenUpdate)
            {
                ItemNitrogenUpdate item = (ItemNitrogenUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.NitrogenLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
            else if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.ShockUpdate)
            {
                ItemShockUpdate item = (ItemShockUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.ShockLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
            else if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.SCBagUpdate)
            {
                ItemSCBagUpdate item = (ItemSCBagUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.SCBagLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
            else if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
            {
                ItemRepairKitUpdate item = (ItemRepairKitUpdate)sd.ItemData;
                if (Game.Instance.PlayerProfile.RepairKitLevel < item.UpdateData.Length)
                {
                    upgradelist.Add(sd);
                }
            }
        }

        int index = 0;
        if (upgradelist.Count > 0)
        {
            index = UnityEngine.Random.Range(0, upgradelist.Count);
            recommendData = upgradelist[index];
        }
        
        return recommendData;
    }

    private Requirements.CheckResult  CheckRequirements(Requirements req)
    {
        // Only stars are checked here. The result starts as Success and gains the
        // FailedMinimumStar flag when the profile has fewer stars than required.
        Requirements.CheckResult result = Requirements.CheckResult.Success;

        if (req.NumberOfStar > _playerProfile.CurrentStar)
        {
            result |= Requirements.CheckResult.FailedMinimumStar;
        }
        
        return result;
    }
    
    private IEnumerator ShowNewUnlockPanel(StoreData sd)
    {
        // Waits until any earlier unlock panel is closed and has finished its transition before
        // reusing the shared panel.
        while(_isMenuOpen || _panel.IsTransitioning)
        {
            yield return null;
        }

        if (sd.ItemData.GetItemType() == ItemData.ItemTypes.Vehicle)
        {
            VehicleData vd = (VehicleData) sd.ItemData;
            
            Destroy(_itemIcon);
            _itemIcon = null;
            
            GameObject go = Instantiate(vd.ThumbImagePrefab) as GameObject;
            _itemIcon = go;
            
            // Vehicle thumbnails go under the first anchor and are reset to the anchor's origin
            // and unit scale.
            Utils.SetParent(go.transform, _iconAnchor);
            go.transform.localPosition = new Vector3(0,0,0);
            go.transform.localScale = new Vector3(1,1,1);
            
            // The grant is checked again here, so the item is added only if the caller has not
            // already added it.
            if (_playerProfile.PlayerInventory.GetItemAmount(sd.ItemData) == 0)
            {
                _playerProfile.PlayerInventory.AddItem(sd.ItemData);
            }
        }
        
        // SC bag and repair kit upgrades set the title from the item name and a fixed description,
        // and place their thumbnail under the second anchor.
        if (ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.SCBagUpdate || ItemData.GetItemType(sd.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
        {
            _title.Text = sd.ItemData.Name;
            _itemDes.Text = "STR_STORE_UNLCOK_TEXT_POWER_UP";
            
            Destroy(_itemIcon);
            _itemIcon = null;
            
            GameObject go = Instantiate(sd.ItemData.ThumbImagePrefab) as GameObject;
            _itemIcon = go;
            
            Utils.SetParent(go.transform, _iconAnchorTwo);
            go.transform.localPosition = new Vector3(0,0,0);
        }
        
        _currentStoreData = sd;
        _panel.BringIn();
        // The flag is raised after BringIn, and CloseUnlockPanel is what clears it.
        _isMenuOpen = true;
        
        yield return null;
        
        // Holds the coroutine until the player closes the panel and the dismiss transition ends,
        // which is what the caller's yield waits on.
        while(_isMenuOpen || _panel.IsTransitioning)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Buys whichever item the open panel shows. On success, OnBuySuccess closes the panel.
    /// </summary>
    void BuyNewUnlockItem()
    {
        _buyHelper.BuyItem(_currentStoreData);
    }

    void BuyRecommdItem()
    {
    }
    
    void CloseUnlockPanel()
    {
        // Dismissing the panel and clearing the flag releases the wait in ShowNewUnlockPanel.
        _panel.Dismiss();
        _isMenuOpen = false;
        _currentStoreData = null;
    }
    
    /// <summary>
    /// Subscribed in Init. It closes the unlock panel and refreshes the store view when a store
    /// controller exists.
    /// </summary>
    void OnBuySuccess()
    {
        CloseUnlockPanel();
        if (StoreController.Instance != null)
        {
            StoreController.Instance.UpdateStoreItemInfo();
        }
    }
}
