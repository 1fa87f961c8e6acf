/*
 * Drives one card in the store list, filling its labels, buttons, level bar, icon and discount
 * badge from a store entry and the player's profile. FillData stores both inputs and builds the
 * card through SetupSkillItem, and UpdateComponents rebuilds it in place later, including each
 * time the object is re-enabled once filled. Both walk the same item kinds: nitrogen, shock,
 * in-car and on-car weapon, coin-bag and repair-kit upgrades, and consumables. For each kind they
 * read the current level, price it through StorePriceManager and show the hard- or soft-currency
 * label. Upgrade cards route their button to OnBuy, locked coin-bag and repair-kit cards to
 * OnUnlock, and consumables use the buy button. CheckDiscountInfo shows the discount badge and
 * sets the flags Update uses to tick the countdown and replay the discount animation.
 */
using System;
using UnityEngine;

// this class is created for Store Scene's InGame Card
public class ItemSkillCardController : MonoBehaviour
{
    #region private fields

    /// <summary>
    /// Store entry this card shows. It stays null until FillData succeeds, and the other methods
    /// read it without a check, so UpdateComponents depends on FillData having run first.
    /// </summary>
    private StoreData _storeItemData;
    /// <summary>
    /// Profile that supplies the upgrade levels. The equipped skill items and the consumable owned
    /// count are read from Game.Instance.PlayerProfile instead.
    /// </summary>
    private PlayerProfile _playerProfile;

    /// <summary>
    /// Instance of the item's thumbnail prefab. SetupSkillItem destroys the previous instance
    /// before creating a new one, so refilling the card keeps only one icon under the anchor.
    /// </summary>
    private GameObject _itemIcon;
    
    #endregion

    #region public fields
    /// <summary>
    /// Item name label. Every branch that sets up an item kind clears it.
    /// </summary>
    public SpriteText        _itemName;
    /// <summary>
    /// Soft-currency price label. After a price is chosen, exactly one of this label and the
    /// hard-currency label is left active. At max level both are only emptied.
    /// </summary>
    public SpriteText        _itemPriceSC;
    /// <summary>
    /// Hard-currency price label. It is chosen whenever the hard price is above zero.
    /// </summary>
    public SpriteText        _itemPriceHC;
    public SpriteText        _itemDes;
    /// <summary>
    /// Action button caption. It gets a string key such as STR_STORE_BUY, STR_STORE_POWERUPS_UPDATE
    /// or STR_STORE_UNLCOK, or is emptied when the upgrade is maxed.
    /// </summary>
    public SpriteText        _itemButtonText;
    /// <summary>
    /// Pack size shown as "X n" for consumables. Every other item kind leaves it empty.
    /// </summary>
    public SpriteText        _itemGiveNumber;
    /// <summary>
    /// Owned count for consumables, formatted through the STR_STORE_POWERUPS_OWNED string. Every
    /// other kind leaves it empty.
    /// </summary>
    public SpriteText        _itemOwnNumber;
    public Transform        _buttonTransform;

    // the following are all needed for discount feature
    public SpriteText        _itemDiscountInfo;
    /// <summary>
    /// Remaining discount time shown as hours:minutes:seconds. It is deactivated when the price
    /// data says the countdown should not be shown.
    /// </summary>
    public SpriteText        _itemDiscountTime;
    /// <summary>
    /// Parent of the discount badge. Its child groups, and their children, are added to the list
    /// container when a discount applies and removed in UpdateComponents.
    /// </summary>
    public GameObject        _itemDiscountBg;
    /// <summary>
    /// When true, Update refreshes the countdown text every frame. CheckDiscountInfo copies it from
    /// the price data, and UpdateComponents clears it.
    /// </summary>
    private bool             _isShowDiscountTime;
    /// <summary>
    /// While true, Update counts time toward replaying the discount animation. It is set by
    /// CheckDiscountInfo and cleared at the start of UpdateComponents.
    /// </summary>
    private bool             _isDiscountTime;
    /// <summary>
    /// Seconds counted since the discount started or since the animation last started playing.
    /// </summary>
    private float            _nDiscountTime;
    /// <summary>
    /// Discount end parsed from the price data. The countdown is measured against DateTime.Now.
    /// </summary>
    private DateTime         _discountEndTime;
    /// <summary>
    /// Seconds between discount animation replays. It holds 10 until Start replaces it with a
    /// random whole number.
    /// </summary>
    private float             countTimer = 10.0f;
    /// <summary>
    /// Transform cached in Awake. Update uses it to check that the card's object is active.
    /// </summary>
    private Transform         _transform;
	/// <summary>
	/// Buy button, used only by consumables. Every other kind removes it from the container and
	/// deactivates it.
	/// </summary>
	public UIButton           _btnBuy;
    /// <summary>
    /// Shared upgrade and unlock button. Its collider's enabled state doubles as the record of
    /// whether the button is currently shown, which UpdateComponents checks before re-adding it.
    /// </summary>
    public UIButton           _btnUpgrade;
    /// <summary>
    /// Discount animation replayed by Update every countTimer seconds while a discount is active.
    /// </summary>
    public Animation          _uiDiscountAnimation;
    /// <summary>
    /// Parent for the instantiated thumbnail icon.
    /// </summary>
    public Transform          _itemIconAnchor;
    /// <summary>
    /// Level bar. Its Value is level divided by _maxBlockNumber, so level 3 on a 5-block bar gives
    /// 0.6. Locked and consumable cards remove and hide it.
    /// </summary>
    public UIProgressBlockBar _levelIndicator;
    #endregion
    

    #region public events

    /// <summary>
    /// Raised by OnBuy with this card's store entry. It may be left null.
    /// </summary>
    public Action<StoreData> EventBuy;
    /// <summary>
    /// Raised by OnUnlock with this card's store entry. It may be left null.
    /// </summary>
    public Action<StoreData> EventUnlock;
    
    #endregion

    #region private variables

    /// <summary>
    /// Level last read from the profile for this card's kind. It drives the bar and picks which
    /// upgrade description to show.
    /// </summary>
    private int  _itemLevelNumber;
    /// <summary>
    /// Set only when FillData received both inputs. OnEnable refreshes the card only after that.
    /// </summary>
    private bool _initialized;
    #endregion

    #region private delegate instance

    /// <summary>
    /// List item container found in Awake. Card parts are added to it or removed from it as they
    /// are shown or hidden.
    /// </summary>
    private UIListItemContainer _container;
    /// <summary>
    /// Together with _removeDiscountBgTimes, makes the store list reposition only when the card
    /// switches between discounted and not discounted. Each branch repositions only while its own
    /// counter is 0, then increments it and resets the other counter.
    /// </summary>
    private int _addDiscountBgTimes;
    private int _removeDiscountBgTimes;
    
    #endregion

    #region properties

    /// <summary>
    /// Read-only access to the store entry. It returns null before FillData succeeds.
    /// </summary>
    public StoreData StoreItemData
    {
        get
        {
            return _storeItemData;
        }
    }
    
    #endregion

    #region MonoBehaviour related

    /// <summary>
    /// Awake runs before this object's first OnEnable, so the container and transform are cached
    /// before any refresh can use them.
    /// </summary>
    private void Awake()
    {
        _container = gameObject.GetComponent<UIListItemContainer>();
        _transform = this.transform;
    }


	// Use this for initialization

    private void OnEnable()
    {
        // Before FillData there is no store entry to draw. After it, re-enabling the card redraws
        // it from the current profile levels and prices.
        if (_initialized)
        {
            UpdateComponents();
        }
    }

    private void Start() {
        // The integer overload of Random.Range excludes its upper bound, so each card waits a
        // whole number of seconds from 10 to 19 between animation replays.
        countTimer = UnityEngine.Random.Range (10, 20); //每10-20秒执行

    }
	// Update is called once per frame
	void Update () {
	    // The countdown text is rewritten every frame only when the price data asked for it to be
	    // shown.
	    if(_isShowDiscountTime)
        {
            UpdateDiscountTime();
        }
        if (_isDiscountTime)
        {
            // Frame time builds up toward countTimer while the discount is active.
            _nDiscountTime += Time.deltaTime;
            // The animation replays once the counter passes countTimer, it is not already playing
            // and the object is active. With countTimer 14 it restarts every 14 seconds. If the
            // clip runs longer than that, it restarts as soon as the clip ends, because the
            // counter keeps growing during playback.
            if (_nDiscountTime > countTimer && !_uiDiscountAnimation.isPlaying && _transform.gameObject.active)
            {
                _nDiscountTime = 0;
                _uiDiscountAnimation.Play();
            }
        }
	}

	/// <summary>
	/// Public entry point. It ignores the call, and leaves _initialized unchanged, when either
	/// argument is null.
	/// </summary>
	public void FillData(StoreData storeItemData, PlayerProfile playerProfile)
	{
	    if (storeItemData == null || playerProfile == null)
	        return;
        
	    // Both fields must be set before SetupSkillItem, because every branch there reads them.
	    _storeItemData = storeItemData;
	    _playerProfile = playerProfile;
        SetupSkillItem();

	    // Set last, so OnEnable starts refreshing only for a card that has been built.
	    _initialized = true;
	}

    /// <summary>
    /// FillData calls this. It has one branch per item kind, selected by ItemData.GetItemType, and
    /// a kind with no branch skips straight to the icon step at the end.
    /// </summary>
    private void SetupSkillItem()
    {
        // Nitrogen upgrade: price the next level, fill the bar, and describe how many seconds the
        // equipped nitrogen lasts.
        if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.NitrogenUpdate)
        {
					_itemName.Text = string.Empty;

            // The level doubles as the index of the next upgrade to buy in UpdateData, so any
            // level at or above its length means every upgrade is bought.
            int level = _playerProfile.NitrogenLevel;
            ItemNitrogenUpdate item = (ItemNitrogenUpdate)_storeItemData.ItemData;
            // Example: with five upgrade entries, level 5 is maxed and both prices are emptied,
            // while level 4 prices UpdateData[4].
            if (level >= item.UpdateData.Length)
            {
                // it is max level
                _itemPriceSC.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
            }
            else
            {
                // The price record is looked up by the item id together with the id of the next
                // level's upgrade entry.
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                // A positive hard price wins. Otherwise the soft label is used, even when the soft
                // price is 0.
                if (hardCurrency > 0)
                {
                    // GetUpdatePowerupPrice repeats this lookup and also calls CheckDiscountInfo,
                    // so the discount badge is set up as a side effect of filling this label.
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    // This deactivates the unused label and its children. UpdateComponents
                    // reactivates whichever label it picks, because a later refresh may need the
                    // other currency.
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceHC.gameObject.SetActiveRecursively (false);
                }
            }
            
            // level number
            _itemLevelNumber = _playerProfile.NitrogenLevel;
            // Both operands are cast to float so the division is not integer division: 2 of 5
            // blocks gives 0.4 rather than 0.
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            // The equipped nitrogen item is taken from the global profile and cast to
            // ItemNitrogen.
            ItemData equippedNitrogen = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Nitrogen);
            // Data is indexed by upgrade level, so it needs one more entry than UpdateData: at max
            // level the level equals UpdateData.Length and still indexes Data.
            NitrogenData nitrogenData = ((ItemNitrogen)equippedNitrogen).Data[level];
            // The result is the maximum energy divided by the energy spent per second, which is
            // the number of seconds one full bar lasts.
            float finalResult = nitrogenData._energyMax / nitrogenData._expendPreSecond; 
            // Truncates to one decimal place rather than rounding: 3.47 becomes 34.7, floors to 34
            // and gives 3.4.
            finalResult = Mathf.FloorToInt(finalResult * 10.0f) / 10.0f; 
            // Level 0 shows the item's base description. Level n shows the UpdateDes of entry n-1,
            // the upgrade bought last. Both are localized, and the value fills their first
            // placeholder.
            if (level == 0)//when level is 0, use initial data
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), finalResult);
            }
            else
            {
                ItemNitrogenUpdate itemnitrogentype = (ItemNitrogenUpdate)_storeItemData.ItemData;
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(itemnitrogentype.UpdateData[level - 1].UpdateDes), finalResult);
            }
           
            // The button invokes the method named here on this script, so the string must match
            // OnBuy's name.
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            // Upgrade kinds use only the upgrade button, so the buy button is taken out of the
            // container's layout and deactivated.
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);
            
            // Caption key for the upgrade action. It stays set even when the card is maxed,
            // because this branch does not hide the upgrade button.
            _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
            
            _itemGiveNumber.Text = string.Empty;
            _itemOwnNumber.Text = string.Empty;
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.ShockUpdate)
        {
					// Shock upgrade: the same flow as nitrogen, but the value shown is the
					// equipped shock's duration at the current level.
					_itemName.Text = string.Empty;

            // Profile shock level. It is used both as the next-upgrade index and as the index into
            // the equipped shock's Data.
            int itemshocklevel = _playerProfile.ShockLevel;
            ItemShockUpdate itemshock = (ItemShockUpdate)_storeItemData.ItemData;
            // Maxed when every entry in UpdateData has been bought. For example, a level of 3 with
            // 3 entries empties both prices.
            if (itemshocklevel >= itemshock.UpdateData.Length)
            {
                // it is max level
                _itemPriceSC.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
            }
            else
            {
                // The price record for the next shock upgrade, keyed by item id and that entry's
                // id.
                StoreDataRemoter dataitemshock = StorePriceManager.Instance.GetDataById(itemshock.Id, itemshock.UpdateData[itemshocklevel]._id);
                int softCurrencyitemshock = StorePriceManager.GetFinalDataById(dataitemshock, 0);
                int hardCurrencyitemshock = StorePriceManager.GetFinalDataById(dataitemshock, 1);
                if (hardCurrencyitemshock> 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
					_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
            }

            // level number
            _itemLevelNumber = _playerProfile.ShockLevel;
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            ItemData equippedShock = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Shock);
            // Data needs an entry at index UpdateData.Length, because a maxed level still indexes
            // it.
            ShockData shocksdataitemshock = ((ItemShock)equippedShock).Data[itemshocklevel];
            float finalResultitemshock = shocksdataitemshock._shockTime; 
            // Truncated to one decimal: 2.75 becomes 27.5, floors to 27 and gives 2.7.
            finalResultitemshock = Mathf.FloorToInt(finalResultitemshock * 10.0f) / 10.0f; 
            if (itemshocklevel == 0)//when level is 0, use initial data
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), finalResultitemshock);
            }
            else
            {
                ItemShockUpdate itemshocktype = (ItemShockUpdate)_storeItemData.ItemData;
                // Level n describes upgrade entry n-1, localized and formatted with the shock
                // time.
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(itemshocktype.UpdateData[itemshocklevel - 1].UpdateDes), finalResultitemshock);
            }
            
            _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
            
            _itemGiveNumber.Text = string.Empty;
            _itemOwnNumber.Text = string.Empty;
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);

        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.InCarUpdata)
        {
					_itemName.Text = string.Empty;

            // In-car weapon upgrade: the same pricing and bar as nitrogen, but the description is
            // a plain string.
            ItemInCarWeaponUpdate itemincar = (ItemInCarWeaponUpdate)_storeItemData.ItemData;
            int itemincarlevel = _playerProfile.InCarWeaponLevel;
            // A level at or past the number of upgrade entries means every upgrade is bought.
            if (itemincarlevel >= itemincar.UpdateData.Length)
            {
                // it is max level
                _itemPriceSC.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
            }
            else
            {
                // Price record for the next in-car weapon upgrade.
                StoreDataRemoter dataitemincar = StorePriceManager.Instance.GetDataById(itemincar.Id, itemincar.UpdateData[itemincarlevel]._id);
                int softCurrencyitemincar = StorePriceManager.GetFinalDataById(dataitemincar, 0);
                int hardCurrencyitemincar = StorePriceManager.GetFinalDataById(dataitemincar, 1);
                if (hardCurrencyitemincar > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
            }

            // level number
            _itemLevelNumber = _playerProfile.InCarWeaponLevel;
            // Level over block count, computed in float.
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            ItemInCarWeaponUpdate itemincarweaponupdate = (ItemInCarWeaponUpdate)_storeItemData.ItemData;
            // The description string is assigned directly, with no LocaleManager lookup and no
            // value filled in: the base text at level 0, otherwise entry level-1.
            if (_itemLevelNumber == 0)
            {
                _itemDes.Text = _storeItemData.ItemData.Description;
            }
            else
            {
                _itemDes.Text = itemincarweaponupdate.UpdateData[_itemLevelNumber - 1].UpdateDes;
            }

            _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";

            _itemGiveNumber.Text = string.Empty;
            _itemOwnNumber.Text = string.Empty;
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);

        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.OnCarUpdate)
        {
					_itemName.Text = string.Empty;

            // On-car weapon upgrade: handled the same way as the in-car weapon branch.
            ItemOnCarWeaponUpdate itemoncar = (ItemOnCarWeaponUpdate)_storeItemData.ItemData;
            int itemoncarlevel = _playerProfile.OnCarWeaponLevel;
            // A level at or past the number of upgrade entries means every upgrade is bought.
            if (itemoncarlevel >= itemoncar.UpdateData.Length)
            {
                // it is max level
                _itemPriceSC.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
            }
            else
            {
                // Price record for the next on-car weapon upgrade.
                StoreDataRemoter dataitemoncar = StorePriceManager.Instance.GetDataById(itemoncar.Id, itemoncar.UpdateData[itemoncarlevel]._id);
                int softCurrencyitemoncar = StorePriceManager.GetFinalDataById(dataitemoncar, 0);
                int hardCurrencyitemoncar = StorePriceManager.GetFinalDataById(dataitemoncar, 1);
                if (hardCurrencyitemoncar > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
            }

            // level number
            _itemLevelNumber = _playerProfile.OnCarWeaponLevel;
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            ItemOnCarWeaponUpdate itemoncarweaponupdate = (ItemOnCarWeaponUpdate)_storeItemData.ItemData;
            // Level 0 shows the base description. Higher levels show the entry for the upgrade
            // bought last, unformatted.
            if (_itemLevelNumber == 0)
            {
                _itemDes.Text = _storeItemData.ItemData.Description;
            }
            else
            {
                _itemDes.Text = itemoncarweaponupdate.UpdateData[_itemLevelNumber - 1].UpdateDes;
            }

            _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";

            _itemGiveNumber.Text = string.Empty;
            _itemOwnNumber.Text = string.Empty;
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
              _container.RemoveChild(_btnBuy.gameObject);
              _btnBuy.gameObject.SetActiveRecursively(false);

        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.SCBagUpdate)
        {
            // Coin-bag upgrade: the card counts as unlocked when the star requirement passes or
            // the player already holds the item.
            Requirements.CheckResult result = CheckRequirements(_storeItemData.Requirements);
            // Only an exact Success counts. Any failure flag set by CheckRequirements falls
            // through to the ownership test.
            if (result == Requirements.CheckResult.Success ||
                _playerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData) > 0)
            {
				_itemName.Text = string.Empty;

                // Unlocked coin bag: priced per upgrade level, like the other upgrade kinds.
                ItemSCBagUpdate itemcoin = (ItemSCBagUpdate)_storeItemData.ItemData;
                int itemcoinlevel = _playerProfile.SCBagLevel;
                if (itemcoinlevel >= itemcoin.UpdateData.Length)
                {
                    // it is max level
                    _itemPriceSC.Text = string.Empty;
                    _itemPriceHC.Text = string.Empty;
                }
                else
                {
                    StoreDataRemoter dataitemcoin = StorePriceManager.Instance.GetDataById(itemcoin.Id, itemcoin.UpdateData[itemcoinlevel]._id);
                    int softCurrencyitemcoin = StorePriceManager.GetFinalDataById(dataitemcoin, 0);
                    int hardCurrencyitemcoin = StorePriceManager.GetFinalDataById(dataitemcoin, 1);
                    if (hardCurrencyitemcoin > 0)
                    {
                        _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                        _itemPriceSC.gameObject.SetActiveRecursively (false);
                    }
                    else
                    {
                        _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                        _itemPriceHC.gameObject.SetActiveRecursively (false);
                    }
                }

                // level number
                _itemLevelNumber = _playerProfile.SCBagLevel;
          
				// The level bar is added to the container and shown here, because the locked
				// branch removes and hides it.
				_container.AddChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (true);
				_levelIndicator.Value = (float)_itemLevelNumber / (float)_levelIndicator._maxBlockNumber;
                ItemSCBagUpdate itemcointype = (ItemSCBagUpdate)_storeItemData.ItemData;
                // When maxed, the upgrade button is removed from the layout, its collider is
                // disabled and it is hidden, so it cannot be tapped. UpdateComponents later reads
                // that disabled collider to decide whether to restore the button.
                if (_itemLevelNumber >= itemcointype.UpdateData.Length)
                {
                    _container.RemoveChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = false;
					_btnUpgrade.Hide (true);
                    _itemButtonText.Text = string.Empty;
                }
                else
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                }
                // The coins shown come from InitGiveMoney at level 0, otherwise from entry
                // level-1. At level 2 that is UpdateData[1].GiveMoney.
                int giveMoney = 0;
                if (_itemLevelNumber == 0)
                {
                    giveMoney = itemcointype.InitGiveMoney;
                    _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), giveMoney);
                }
                else
                {
                    giveMoney = itemcointype.UpdateData[_itemLevelNumber - 1].GiveMoney;
                    _itemDes.Text = string.Format(LocaleManager.Instance.GetString(itemcointype.UpdateData[_itemLevelNumber - 1].UpdateDes), giveMoney);
                }

                
                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;
                // The invoke target is set even when the button was just hidden for max level.
                _btnUpgrade.scriptWithMethodToInvoke = this;
                _btnUpgrade.methodToInvoke = "OnBuy";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }
            else
            {
				// Locked coin bag: the price is the unlock price of the store entry itself, not of
				// an upgrade level.
				_itemName.Text = string.Empty;

                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.Id, _storeItemData._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    // "N0" formats the integer with group separators and no decimals, so 12500
                    // shows as "12,500" in a culture that uses commas.
                    _itemPriceHC.Text = Define.HardCurrencyChar + " " + StorePriceManager.GetFinalDataById(data, 1).ToString("N0");
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = Define.SoftCurrencyChar + " " + StorePriceManager.GetFinalDataById(data, 0).ToString("N0");
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // GetUpdatePowerupPrice is not used on this path, so the discount badge has to be
                // checked directly.
                CheckDiscountInfo(data); // check discount info for top-up items

                // work in store data sc  
                ItemSCBagUpdate itemcointype = (ItemSCBagUpdate)_storeItemData.ItemData;
                // A locked bag always describes the initial coin amount.
                int giveMoney = itemcointype.InitGiveMoney;
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), giveMoney);

				// No level is shown while the item is locked.
				_container.RemoveChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (false);
                _btnUpgrade.scriptWithMethodToInvoke = this;
                // A locked card's button unlocks instead of buying.
                _btnUpgrade.methodToInvoke = "OnUnlock";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
                
                _itemButtonText.Text = "STR_STORE_UNLCOK";
                
                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;
            }    
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
        {
            // Repair-kit upgrade: the same unlocked and locked split as the coin bag.
            Requirements.CheckResult result = CheckRequirements(_storeItemData.Requirements);
            if (result == Requirements.CheckResult.Success ||
                _playerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData) > 0)
            {
				_itemName.Text = string.Empty;

                ItemRepairKitUpdate repairkitupdate = (ItemRepairKitUpdate)_storeItemData.ItemData;
                int repairkitlevel = _playerProfile.RepairKitLevel;
                // Maxed when every entry in UpdateData has been bought, so both prices are
                // emptied.
                if (repairkitlevel >= repairkitupdate.UpdateData.Length)
                {
                    // it is max level
                    _itemPriceSC.Text = string.Empty;
                    _itemPriceHC.Text = string.Empty;
                }
                else
                {
                    // Price record for the next repair-kit upgrade.
                    StoreDataRemoter datarepairkit = StorePriceManager.Instance.GetDataById(repairkitupdate.Id, repairkitupdate.UpdateData[repairkitlevel]._id);
                    int softCurrencyrepairkit = StorePriceManager.GetFinalDataById(datarepairkit, 0);
                    int hardCurrencyrepairkit = StorePriceManager.GetFinalDataById(datarepairkit, 1);
                    if (hardCurrencyrepairkit > 0)
                    {
                        _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                        _itemPriceSC.gameObject.SetActiveRecursively (false);
                    }
                    else
                    {
                        _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
						_itemPriceHC.gameObject.SetActiveRecursively (false);
                    }
                }

                // level number
                _itemLevelNumber = _playerProfile.RepairKitLevel;            
				_container.AddChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (true);
				_levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
                ItemRepairKitUpdate repairkitupdateitemtype = (ItemRepairKitUpdate)_storeItemData.ItemData;
                // Maxed: the button is disabled, hidden and removed, and its caption is emptied.
                if (_itemLevelNumber >= repairkitupdateitemtype.UpdateData.Length)
                {
                    _btnUpgrade.collider.enabled = false;
					_btnUpgrade.Hide (true);
                    _itemButtonText.Text = string.Empty;
                    _container.RemoveChild(_btnUpgrade.gameObject);
                }
                else
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                }
                // Plain descriptions: the base text at level 0, otherwise the entry for the
                // upgrade bought last.
                if (_itemLevelNumber == 0)
                {
                    _itemDes.Text = _storeItemData.ItemData.Description;
                }
                else
                {
                    _itemDes.Text = repairkitupdateitemtype.UpdateData[_itemLevelNumber - 1].UpdateDes;
                }


                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;
                _btnUpgrade.scriptWithMethodToInvoke = this;
                _btnUpgrade.methodToInvoke = "OnBuy";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }
            else
            {
				_itemName.Text = string.Empty;

                // Locked repair kit: priced as an unlock from the store entry's own record.
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.Id, _storeItemData._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = Define.HardCurrencyChar + " " + StorePriceManager.GetFinalDataById(data, 1).ToString("N0");
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = Define.SoftCurrencyChar + " " + StorePriceManager.GetFinalDataById(data, 0).ToString("N0");
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // This path does not call GetUpdatePowerupPrice, so the discount badge is checked
                // here.
                CheckDiscountInfo(data); // check discount info for top-up items
          
                _itemDes.Text = _storeItemData.ItemData.Description;

				// The level bar is hidden while the item is locked.
				_container.RemoveChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (false);
                _btnUpgrade.scriptWithMethodToInvoke = this;
                // A locked card's button unlocks instead of buying.
                _btnUpgrade.methodToInvoke = "OnUnlock";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
                
                _itemButtonText.Text = "STR_STORE_UNLCOK";
                
                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;
            }        
        }
        else if(ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.Consumption)
        {
			// Consumable: bought by count, with no level, so the store entry's own price is shown
			// on the buy button.
			_itemName.Text = string.Empty;
            
            StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.Id, _storeItemData._id);
            int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
            int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
            if (hardCurrency > 0)
            {
                // The label shows the currency symbol, a space and the grouped amount.
                _itemPriceHC.Text = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                _itemPriceSC.gameObject.SetActiveRecursively (false);
            }
            else
            {
                _itemPriceSC.Text = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
				_itemPriceHC.gameObject.SetActiveRecursively (false);
            }
            // Checks whether the consumable's price is currently discounted and shows the badge if
            // so.
            CheckDiscountInfo(data); // check discount info for top-up items
          
			// Consumables have no level, so the bar is removed and hidden.
			_container.RemoveChild(_levelIndicator.gameObject);
			_levelIndicator.gameObject.SetActiveRecursively (false);
            _itemDes.Text = _storeItemData.ItemData.Description;
            _itemButtonText.Text = "STR_STORE_BUY";

            // This is the first-time fill for a consumable. It shows the pack size as "X n" and the
            // owned count through the localized format, as UpdateComponents does.
            _itemGiveNumber.Text = "X " + _storeItemData.GiveNumber.ToString();
            // The owned count comes from the global profile's inventory, not from the
            // _playerProfile field.
            int count = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData); 
            _itemOwnNumber.Text = string.Format(LocaleManager.Instance.GetString("STR_STORE_POWERUPS_OWNED"), count);
            // The buy button is routed to OnBuy. SetupSkillItem leaves the upgrade button as it is
            // here, while UpdateComponents removes and deactivates it for consumables.
            _btnBuy.scriptWithMethodToInvoke = this;
            _btnBuy.methodToInvoke = "OnBuy";
        }
        
        // Runs after the branch for every item kind: it replaces the icon only when the item has a
        // thumbnail prefab.
        if (_storeItemData.ItemData.ThumbImagePrefab != null)
        {
            // Destroys the earlier icon so that repeated fills do not stack thumbnails.
            if (_itemIcon != null)
                GameObject.Destroy(_itemIcon);
            
            // Instantiate returns an Object, so the result is cast with as to GameObject before
            // use.
            _itemIcon = (GameObject.Instantiate(_storeItemData.ItemData.ThumbImagePrefab) as GameObject);
            // Setting transform.parent keeps the world position, so the local position is zeroed
            // afterwards to sit the icon on the anchor.
            _itemIcon.transform.parent = _itemIconAnchor;
            _itemIcon.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Starts from Success and ORs in FailedMinimumStar when the required stars exceed the player's
    /// current stars. Needing 30 with 25 fails, and needing 25 with 25 passes. req must be
    /// non-null, because it is dereferenced directly.
    /// </summary>
    private Requirements.CheckResult CheckRequirements(Requirements req)
    {
        Requirements.CheckResult result = Requirements.CheckResult.Success;
        
        if (req.NumberOfStar > Game.Instance.PlayerProfile.CurrentStar)
            result |= Requirements.CheckResult.FailedMinimumStar;
        
        return result;
    }
    #endregion

    /// <summary>
    /// Builds the price text for the next upgrade of the card's own item kind, and sets up the
    /// discount badge as it goes.
    /// </summary>
    private string GetUpdatePowerupPrice(ItemData data)
    {
        // Each branch reads the matching profile level and upgrade table, and they differ only in
        // which ones they read.
        if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.NitrogenUpdate)
        {
            int level = _playerProfile.NitrogenLevel;
            ItemNitrogenUpdate item = (ItemNitrogenUpdate)_storeItemData.ItemData;
            // Equivalent to level < Length: with five entries, levels 0 through 4 are priced and
            // level 5 gets the max text.
            if (item.UpdateData.Length - 1 >= level)
            {
                // Price record for the upgrade at the current level.
                StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
                string finalString = string.Empty;
                // The hard price wins when positive, the same rule the callers use to pick which
                // label to fill.
                if (hardCurrency > 0)
                {
                    finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                }
                else
                {
                    finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
                }
                // Every successful price lookup refreshes the discount badge, so each call can
                // reposition the list once per change in discount state.
                CheckDiscountInfo(priceData);
                return finalString;
            }
            else
            {
                // The callers in this class only call this when a next level exists, so this max
                // text is a fallback.
                return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
            }


        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.ShockUpdate)
        {
            int level = _playerProfile.ShockLevel;
            ItemShockUpdate item = (ItemShockUpdate)_storeItemData.ItemData;
            // Same bound check for the shock upgrade table.
            if (item.UpdateData.Length - 1 >= level)
            {
                StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
                string finalString = string.Empty;
                if (hardCurrency > 0)
                {
                    finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                }
                else
                {
                    finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
                }
                CheckDiscountInfo(priceData);
                return finalString;
            }
            else
            {
                return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
            }
            


        } 
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.OnCarUpdate)
        {
            int level = _playerProfile.OnCarWeaponLevel;
            ItemOnCarWeaponUpdate item = (ItemOnCarWeaponUpdate)_storeItemData.ItemData;
			// Same bound check for the on-car weapon table.
			if (item.UpdateData.Length - 1 >= level)
			{
	            StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
	            int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
	            int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
	            string finalString = string.Empty;
	            if (hardCurrency > 0)
	            {
	                finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
	            }
	            else
	            {
	                finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
	            }
	            CheckDiscountInfo(priceData);
	            return finalString;
			}
			else
			{
				return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
			}

        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.InCarUpdata)
        {
            int level = _playerProfile.InCarWeaponLevel;
            ItemInCarWeaponUpdate item = (ItemInCarWeaponUpdate)_storeItemData.ItemData;
			// Same bound check for the in-car weapon table.
			if (item.UpdateData.Length - 1 >= level)
			{
	            StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
	            int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
	            int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
	            string finalString = string.Empty;
	            if (hardCurrency > 0)
	            {
	                finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
	            }
	            else
	            {
	                finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
	            }
	            CheckDiscountInfo(priceData);
	            return finalString;
			}
			else
			{
           		return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
			}
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.SCBagUpdate)
        {
            int level = _playerProfile.SCBagLevel;
            ItemSCBagUpdate item = (ItemSCBagUpdate)_storeItemData.ItemData;
            // Same bound check for the coin-bag table.
            if (item.UpdateData.Length - 1 >= level)
            {
                StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
                string finalString = string.Empty;
                if (hardCurrency > 0)
                {
                    finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                }
                else
                {
                    finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
                }
                CheckDiscountInfo(priceData);
                return finalString;
            }
            else
            {
                return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
            }
            
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
        {
            int level = _playerProfile.RepairKitLevel;
            ItemRepairKitUpdate item = (ItemRepairKitUpdate)_storeItemData.ItemData;
            // Same bound check for the repair-kit table.
            if (item.UpdateData.Length - 1 >= level)
            {
                StoreDataRemoter priceData = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(priceData, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(priceData, 1);
                string finalString = string.Empty;
                if (hardCurrency > 0)
                {
                    finalString = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                }
                else
                {
                    finalString = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
                }
                CheckDiscountInfo(priceData);
                return finalString;
            }
            else
            {
                return LocaleManager.Instance.GetString("STR_STORE_POWERUPS_Max");
            }
            


        }
        // cannot reach here
        return "0";
    }

    /// <summary>
    /// Rebuilds the card after the profile or prices change. It first strips the discount badge and
    /// its flags, so each price check below can re-add them only if a discount still applies.
    /// </summary>
    public void UpdateComponents()//! Call after data refreshed
    {
        // clear discount info
        foreach (Transform discountGroup in _itemDiscountBg.transform)
        {
            // Each group's children are taken out of the container before the group itself, the
            // reverse of the order CheckDiscountInfo adds them.
            foreach (Transform item in discountGroup)
            {
                _container.RemoveChild(item.gameObject);
            }
			_container.RemoveChild(discountGroup.gameObject);
        }
        // The badge is deactivated until a price check finds an active discount.
        _itemDiscountBg.SetActiveRecursively(false);
        _isShowDiscountTime = false;
        // Stops Update's countdown and animation timer until CheckDiscountInfo turns them back on.
        _isDiscountTime = false;

        if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.NitrogenUpdate)
        {
            string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");
            
            // Refreshes the stored level, so the bar and description follow an upgrade that was
            // just bought.
            _itemLevelNumber = _playerProfile.NitrogenLevel; 
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            int level = _playerProfile.NitrogenLevel;
            ItemNitrogenUpdate item = (ItemNitrogenUpdate)_storeItemData.ItemData;
            // At max level the upgrade button is removed, disabled and hidden, and both prices are
            // cleared.
            if (_itemLevelNumber >= item.UpdateData.Length)
            {
                _container.RemoveChild(_btnUpgrade.gameObject);
                _btnUpgrade.collider.enabled = false;
				_btnUpgrade.Hide (true);
                _itemButtonText.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
                _itemPriceSC.Text = string.Empty;
            }
            else
            {
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    // The chosen label is reactivated, because an earlier pass may have hidden it
                    // when the other currency applied.
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
					_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // A disabled collider means an earlier maxed state hid the button. Only then is it
                // re-added and unhidden, so it is never added twice.
                if (!_btnUpgrade.collider.enabled)
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
            }
            // The description is recomputed the same way as in SetupSkillItem: seconds a full bar
            // lasts, truncated to one decimal.
            ItemData equippedNitrogen = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Nitrogen);
            NitrogenData nitrogenData = ((ItemNitrogen)equippedNitrogen).Data[level];
            float finalResult = nitrogenData._energyMax / nitrogenData._expendPreSecond; 
            finalResult = Mathf.FloorToInt(finalResult * 10.0f) / 10.0f; 
            if (level == 0)//when level is 0, use initial data
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), finalResult);
            }
            else
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(item.UpdateData[level - 1].UpdateDes), finalResult);
            }
            
            // The button target is set again each refresh, regardless of max state.
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.ShockUpdate)
        {
            string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");
            
            int level = _playerProfile.ShockLevel;
            ItemShockUpdate item = (ItemShockUpdate)_storeItemData.ItemData;
            // The stored level drives the bar and the max check for shock.
            _itemLevelNumber = _playerProfile.ShockLevel; 
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            // A maxed shock upgrade hides and removes the button and empties its caption and
            // prices.
            if (_itemLevelNumber >= item.UpdateData.Length)
            {
                _btnUpgrade.collider.enabled = false;
				_btnUpgrade.Hide (true);
                _itemButtonText.Text = string.Empty;
                _container.RemoveChild(_btnUpgrade.gameObject);
                _itemPriceHC.Text = string.Empty;
                _itemPriceSC.Text = string.Empty;
            }
            else
            {
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    // Reactivates the hard label, which an earlier soft-priced pass may have
                    // hidden.
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
    				_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // Restores the button only when an earlier maxed state disabled its collider.
                if (!_btnUpgrade.collider.enabled)
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
            }
            
            ItemData equippedShock = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Shock);
            // Data must hold an entry for the current level, including a maxed one.
            ShockData shocksdataitemshock = ((ItemShock)equippedShock).Data[level];
            float finalResultitemshock = shocksdataitemshock._shockTime; 
            finalResultitemshock = Mathf.FloorToInt(finalResultitemshock * 10.0f) / 10.0f; 
            if (level == 0)//when level is 0, use initial data
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), finalResultitemshock);
            }
            else
            {
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(item.UpdateData[level - 1].UpdateDes), finalResultitemshock);
            }
            
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);
        } 
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.OnCarUpdate)
        {
            string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");
            ItemOnCarWeaponUpdate item = (ItemOnCarWeaponUpdate)_storeItemData.ItemData;
            
            int level = _playerProfile.OnCarWeaponLevel;
            _itemLevelNumber = _playerProfile.OnCarWeaponLevel; 
            // Level over block count, as a float.
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            ItemOnCarWeaponUpdate itemoncarweaponupdate = (ItemOnCarWeaponUpdate)_storeItemData.ItemData;
            // Max check against the on-car weapon upgrade table.
            if (_itemLevelNumber >= itemoncarweaponupdate.UpdateData.Length)
            {
                _container.RemoveChild(_btnUpgrade.gameObject);
                _btnUpgrade.collider.enabled = false;
				_btnUpgrade.Hide (true);
                _itemButtonText.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
                _itemPriceSC.Text = string.Empty;
            }
            else
            {
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
					_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // Brings the upgrade button back only if it had been hidden at max.
                if (!_btnUpgrade.collider.enabled)
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
            }
            // Plain description: the base text at level 0, otherwise entry level-1.
            if (_itemLevelNumber == 0)
            {
                _itemDes.Text = _storeItemData.ItemData.Description;
            }
            else
            {
                _itemDes.Text = itemoncarweaponupdate.UpdateData[_itemLevelNumber - 1].UpdateDes;
            }
            
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);
            
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.InCarUpdata)
        {
            string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");
            ItemInCarWeaponUpdate item = (ItemInCarWeaponUpdate)_storeItemData.ItemData;
            
            int level = _playerProfile.InCarWeaponLevel;
            _itemLevelNumber = _playerProfile.InCarWeaponLevel; 
            // Level over block count for the in-car weapon.
            _levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
            ItemInCarWeaponUpdate itemincarweaponupdate = (ItemInCarWeaponUpdate)_storeItemData.ItemData;
            // Max check against the in-car weapon upgrade table.
            if (_itemLevelNumber >= itemincarweaponupdate.UpdateData.Length)
            {
                _container.RemoveChild(_btnUpgrade.gameObject);
                _btnUpgrade.collider.enabled = false;
                _btnUpgrade.Hide(true);
                _itemButtonText.Text = string.Empty;
                _itemPriceHC.Text = string.Empty;
                _itemPriceSC.Text = string.Empty;
            }
            else
            {
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // Brings the upgrade button back only if it had been hidden at max.
                if (!_btnUpgrade.collider.enabled)
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
            }
            
            if (_itemLevelNumber == 0)
            {
                _itemDes.Text = _storeItemData.ItemData.Description;
            }
            else
            {
                // Entry level-1 describes the upgrade bought last.
                _itemDes.Text = itemincarweaponupdate.UpdateData[_itemLevelNumber - 1].UpdateDes;
            }
            
            _btnUpgrade.scriptWithMethodToInvoke = this;
            _btnUpgrade.methodToInvoke = "OnBuy";
            _container.RemoveChild(_btnBuy.gameObject);
            _btnBuy.gameObject.SetActiveRecursively(false);
            
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.SCBagUpdate)
        {
            // The coin bag can switch from locked to unlocked between refreshes, so this branch
            // rebuilds whichever state applies now.
            Requirements.CheckResult result = CheckRequirements(_storeItemData.Requirements);
            if (result == Requirements.CheckResult.Success ||
                _playerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData) > 0)//!Unlocked
            {
                string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");

                ItemSCBagUpdate item = (ItemSCBagUpdate)_storeItemData.ItemData;
                int level = _playerProfile.SCBagLevel; 
                _itemLevelNumber = _playerProfile.SCBagLevel; 
                // The bar is re-added and shown, since a locked pass may have removed it.
                _container.AddChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (true);
				_levelIndicator.Value = (float)_itemLevelNumber / (float)_levelIndicator._maxBlockNumber;
                ItemSCBagUpdate itemcoin = (ItemSCBagUpdate)_storeItemData.ItemData;
                // Maxed coin bag: the button is hidden and both prices are emptied.
                if (_itemLevelNumber >= itemcoin.UpdateData.Length)
                {
                    _container.RemoveChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = false;
					_btnUpgrade.Hide (true);
                    _itemButtonText.Text = string.Empty;
                    _itemPriceHC.Text = string.Empty;
                    _itemPriceSC.Text = string.Empty;
                }
                else
                {
                    // The caption is set before pricing, so the restore block below needs only the
                    // button itself.
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    StoreDataRemoter data = StorePriceManager.Instance.GetDataById(item.Id, item.UpdateData[level]._id);
                    int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                    int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                    if (hardCurrency > 0)
                    {
                        _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                        _itemPriceHC.gameObject.SetActiveRecursively (true);
                        _itemPriceSC.gameObject.SetActiveRecursively (false);
                    }
                    else
                    {
						_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
						_itemPriceSC.gameObject.SetActiveRecursively (true);
						_itemPriceHC.gameObject.SetActiveRecursively (false);
                    }
                    // Restores the button only if an earlier maxed state had disabled it.
                    if (!_btnUpgrade.collider.enabled)
                    {
                        _container.AddChild(_btnUpgrade.gameObject);
                        _btnUpgrade.collider.enabled = true;
                        _btnUpgrade.Hide(false);
                    }
                }
                // Same coin rule as SetupSkillItem: InitGiveMoney at level 0, otherwise the
                // GiveMoney of entry level-1.
                int giveMoney = 0;
                if (_itemLevelNumber == 0)
                {
                    giveMoney = itemcoin.InitGiveMoney;
                    _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), giveMoney);
                }
                else
                {
                    giveMoney = itemcoin.UpdateData[_itemLevelNumber - 1].GiveMoney;
                    _itemDes.Text = string.Format(LocaleManager.Instance.GetString(itemcoin.UpdateData[_itemLevelNumber - 1].UpdateDes), giveMoney);
                }
                
                _btnUpgrade.scriptWithMethodToInvoke = this;
                _btnUpgrade.methodToInvoke = "OnBuy";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }
            else
            {
				// Still locked: the unlock price is shown and the button is routed to OnUnlock.
				_itemName.Text = string.Empty;

                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.ItemData.Id, _storeItemData._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // Locked prices can be discounted too, so the badge check runs here as well.
                CheckDiscountInfo(data); // check discount info for top-up items
          
                
                // work in store data sc  
                ItemSCBagUpdate itemcoin = (ItemSCBagUpdate)_storeItemData.ItemData;
                // A locked bag always shows the initial coin amount.
                int giveMoney = itemcoin.InitGiveMoney;
                _itemDes.Text = string.Format(LocaleManager.Instance.GetString(_storeItemData.ItemData.Description), giveMoney);
                
                _container.RemoveChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (false);
                // A maxed state before a relock, or any earlier hide, is undone so the unlock
                // button is visible.
                if (!_btnUpgrade.collider.enabled)
                {
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
                _itemButtonText.Text = "STR_STORE_UNLCOK";
                
                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;
                _btnUpgrade.scriptWithMethodToInvoke = this;
                // The button target switches to OnUnlock while the item is locked.
                _btnUpgrade.methodToInvoke = "OnUnlock";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }        
        }
        else if (ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
        {
            // Repair kit: unlocked when the star requirement passes or the player already owns it.
            Requirements.CheckResult result = CheckRequirements(_storeItemData.Requirements);
            if (result == Requirements.CheckResult.Success ||
                _playerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData) > 0)
            {
                string levelLabel = LocaleManager.Instance.GetString("STR_STORE_POWERUPS_LV");

                ItemRepairKitUpdate repairkitupdate = (ItemRepairKitUpdate)_storeItemData.ItemData;
                int level = _playerProfile.RepairKitLevel; 
                _itemLevelNumber = _playerProfile.RepairKitLevel; 
                
                _container.AddChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (true);
				// Level over block count, as a float.
				_levelIndicator.Value = (float)_itemLevelNumber/ (float)_levelIndicator._maxBlockNumber;
                ItemRepairKitUpdate repairkitupdateitemtype = (ItemRepairKitUpdate)_storeItemData.ItemData;
                // Maxed repair kit: the button is disabled, hidden and removed, and prices are
                // cleared.
                if (_itemLevelNumber >= repairkitupdateitemtype.UpdateData.Length)
                {
                    _btnUpgrade.collider.enabled = false;
					_btnUpgrade.Hide (true);
                    _itemButtonText.Text = string.Empty;
                    _container.RemoveChild(_btnUpgrade.gameObject);
                    _itemPriceHC.Text = string.Empty;
                    _itemPriceSC.Text = string.Empty;
                }
                else
                {
                    _itemButtonText.Text = "STR_STORE_POWERUPS_UPDATE";
                    StoreDataRemoter data = StorePriceManager.Instance.GetDataById(repairkitupdate.Id, repairkitupdate.UpdateData[level]._id);
                    int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                    int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                    if (hardCurrency > 0)
                    {
                        _itemPriceHC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
                        _itemPriceHC.gameObject.SetActiveRecursively (true);
                        _itemPriceSC.gameObject.SetActiveRecursively (false);
                    }
                    else
                    {
						_itemPriceSC.Text = GetUpdatePowerupPrice(_storeItemData.ItemData);
						_itemPriceSC.gameObject.SetActiveRecursively (true);
						_itemPriceHC.gameObject.SetActiveRecursively (false);
                    }
                    // Brings the button back if it had been hidden.
                    if (!_btnUpgrade.collider.enabled)
                    {
                        _container.AddChild(_btnUpgrade.gameObject);
                        _btnUpgrade.collider.enabled = true;
						_btnUpgrade.Hide (false);
                    }
                }
                // Level 0 shows the base description, otherwise the entry for the upgrade bought
                // last.
                if (_itemLevelNumber == 0)
                {
                    _itemDes.Text = _storeItemData.ItemData.Description;
                }
                else
                {
                    _itemDes.Text = repairkitupdateitemtype.UpdateData[_itemLevelNumber - 1].UpdateDes;
                }
                
                _btnUpgrade.scriptWithMethodToInvoke = this;
                _btnUpgrade.methodToInvoke = "OnBuy";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }
            else
            {
				_itemName.Text = string.Empty;

                // Locked repair kit: priced from the store entry's own record.
                StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.ItemData.Id, _storeItemData._id);
                int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
                int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
                if (hardCurrency > 0)
                {
                    _itemPriceHC.Text = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                    _itemPriceHC.gameObject.SetActiveRecursively (true);
                    _itemPriceSC.gameObject.SetActiveRecursively (false);
                }
                else
                {
                    _itemPriceSC.Text = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
					_itemPriceSC.gameObject.SetActiveRecursively (true);
					_itemPriceHC.gameObject.SetActiveRecursively (false);
                }
                // Shows the discount badge when the unlock price is discounted.
                CheckDiscountInfo(data); // check discount info for top-up items
          
                
                _itemDes.Text = _storeItemData.ItemData.Description;

                _container.RemoveChild(_levelIndicator.gameObject);
				_levelIndicator.gameObject.SetActiveRecursively (false);
                _itemButtonText.Text = "STR_STORE_UNLCOK";
                
                _itemGiveNumber.Text = string.Empty;
                _itemOwnNumber.Text = string.Empty;

                // The button must be visible to unlock, so a hidden one is restored first.
                if (!_btnUpgrade.collider.enabled)
                {
                    _container.AddChild(_btnUpgrade.gameObject);
                    _btnUpgrade.collider.enabled = true;
					_btnUpgrade.Hide (false);
                }
                _btnUpgrade.scriptWithMethodToInvoke = this;
                // The button target is OnUnlock while the item is locked.
                _btnUpgrade.methodToInvoke = "OnUnlock";
                _container.RemoveChild(_btnBuy.gameObject);
                _btnBuy.gameObject.SetActiveRecursively(false);
            }        
        }
		else if(ItemData.GetItemType(_storeItemData.ItemData) == ItemData.ItemTypes.Consumption)
		{
		// Consumable refresh: it reprices, updates the owned count after a purchase, and keeps
		// only the buy button.
		ItemConsumption item = (ItemConsumption)_storeItemData.ItemData;
		_itemName.Text = string.Empty;
            
            // Price record for the consumable itself.
            StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.ItemData.Id, _storeItemData._id);
            int softCurrency = StorePriceManager.GetFinalDataById(data, 0);
            int hardCurrency = StorePriceManager.GetFinalDataById(data, 1);
            if (hardCurrency > 0)
            {
                _itemPriceHC.Text = Define.HardCurrencyChar + " " + hardCurrency.ToString("N0");
                // Reactivates the hard label, since an earlier pass may have hidden it.
                _itemPriceHC.gameObject.SetActiveRecursively (true);
                _itemPriceSC.gameObject.SetActiveRecursively (false);
            }
            else
            {
                _itemPriceSC.Text = Define.SoftCurrencyChar + " " + softCurrency.ToString("N0");
				_itemPriceSC.gameObject.SetActiveRecursively (true);
				_itemPriceHC.gameObject.SetActiveRecursively (false);
            }
            // Checks the consumable's price for an active discount.
            CheckDiscountInfo(data); // check discount info for top-up items
            
            _container.RemoveChild(_levelIndicator.gameObject);
            _levelIndicator.gameObject.SetActiveRecursively (false);
            
            _itemDes.Text = _storeItemData.ItemData.Description;
            _itemButtonText.Text = "STR_STORE_BUY";

		// The count is re-read so the owned label reflects a purchase that just happened.
		int count = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData); 
		_itemOwnNumber.Text = string.Format(LocaleManager.Instance.GetString("STR_STORE_POWERUPS_OWNED"), count);
		_itemGiveNumber.Text = "X " + _storeItemData.GiveNumber.ToString();
            _btnBuy.scriptWithMethodToInvoke = this;
            _btnBuy.methodToInvoke = "OnBuy";
            // Consumables do not use the upgrade button, so it is removed from the layout and
            // deactivated.
            _container.RemoveChild(_btnUpgrade.gameObject);
            _btnUpgrade.gameObject.SetActiveRecursively(false);
        }

    }

    public void DisableButton()
    {
        
    }

    public void EnableButton()
    {
        
    }

    // check if in discount time
    public void CheckDiscountInfo(StoreDataRemoter sdr)
    {
        // Shows the badge only while StorePriceManager reports the discount in effect. Otherwise
        // it only handles the one-time list reposition.
        if (StorePriceManager.IsDiscountInEffect(sdr))
        {
            // Each group and its children are re-added to the container, mirroring the removal at
            // the start of UpdateComponents.
            foreach (Transform discountGroup in _itemDiscountBg.transform)
            {
                _container.AddChild(discountGroup.gameObject);
                foreach (Transform item in discountGroup)
                {
                    _container.AddChild(item.gameObject);
                }
            }
            _itemDiscountBg.SetActiveRecursively(true);
            // The rate is turned into a whole percentage: 0.25 gives 25 and -0.3 gives 30. The int
            // cast truncates toward zero, so 0.255 gives 25.
            float discountRate = 100.0f * sdr._showDiscountRate;
            int discountRateInt = (int)discountRate;
            discountRateInt = System.Math.Abs(discountRateInt);
            // The percentage fills the localized "off" label.
            _itemDiscountInfo.Text = string.Format(LocaleManager.Instance.GetString("STR_STORE_OFF_LABLE"), discountRateInt.ToString());
            
            // update discount time
            _discountEndTime = StorePriceManager.StringToDateTime(sdr._discountEndTime); 
            // The price data decides whether the countdown is ticked each frame.
            _isShowDiscountTime = sdr._isShowDiscountTime;
            if (!_isShowDiscountTime)
            {
                _itemDiscountTime.gameObject.SetActiveRecursively(false);
            }
            // Restarts the animation counter, so the first replay comes countTimer seconds after
            // the discount appears.
            _nDiscountTime = 0;
            _isDiscountTime = true;
            // Fills the countdown at once, so it shows the right time before the next Update.
            UpdateDiscountTime();

            // Repositions the list only on the first discounted call after a non-discounted state.
            // A run of discounted, discounted, not discounted repositions on the first and third
            // calls only.
            if (_addDiscountBgTimes == 0)
            {
                StoreController.Instance._list.RepositionItems();
                _addDiscountBgTimes++;
                _removeDiscountBgTimes = 0;
            }
        }
        else 
        {
            // Repositions once when the discount goes away, then waits until a discount returns.
            if(_removeDiscountBgTimes == 0)
            {
                StoreController.Instance._list.RepositionItems();
                _removeDiscountBgTimes++;
                _addDiscountBgTimes = 0;
            }
        }

        
    }

    // update discount time
    public void UpdateDiscountTime()
    {
        // Writes only while the end time is still ahead, so after expiry the label keeps its last
        // value.
        if(DateTime.Now < _discountEndTime)
        {
            DateTime currentTime = DateTime.Now;
            TimeSpan timespan = _discountEndTime - currentTime;
            // TotalHours is cast to int, so hours beyond a day accumulate: 1 day, 2 hours, 5
            // minutes and 9 seconds shows as "26:05:09".
            _itemDiscountTime.Text = string.Empty + ((int)timespan.TotalHours).ToString("00") +
                ":" + timespan.Minutes.ToString("00") + ":" + timespan.Seconds.ToString("00");
        }
    }

    /// <summary>
    /// Both buttons invoke this by name. It hands the store entry to EventBuy listeners, then plays
    /// the tap sound for consumables only.
    /// </summary>
    public void OnBuy()
    {
        if(EventBuy != null)
        {
            EventBuy(_storeItemData);
        }
        // The sound plays after the listeners run, and only for consumables.
        if(_storeItemData.ItemData.GetItemType() == ItemData.ItemTypes.Consumption)
        {
            StoreController.Instance.BtnTapSfx.Play();
        }
    }

    /// <summary>
    /// Invoked by the upgrade button while a coin bag or repair kit is locked. It hands the store
    /// entry to EventUnlock listeners.
    /// </summary>
    public void OnUnlock()
    {
        if(EventUnlock!= null)
        {
            EventUnlock(_storeItemData);
        }
    }


}
