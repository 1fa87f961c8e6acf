/*
 * Drives one vehicle card in a store list. FillData stores the profile, store entry and buy
 * helper, builds the thumbnail and calls UpdateItem, and OnEnable calls UpdateItem again whenever
 * the card is shown. UpdateItem picks one of three layouts (equipped, owned, not owned) from the
 * inventory amount and the equipped vehicle, moving each widget in or out of the list container
 * and then rescanning it. For unowned items that are not IAP it reads remote price data, shows the
 * hard or soft price and starts the discount badge, whose countdown and periodic pulse run in
 * Update. Buy and Use taps are forwarded through EventBuy and EventUse.
 */
using System;
using UnityEngine;

public class ItemVehicleCardController : MonoBehaviour
{
    public GameObject _iconLock;
	
    public GameObject _pannelbg;
    public SpriteText _lockDescription;
    public SpriteText _buyPriceSC;
    public SpriteText _buyPriceHC;

    public UIButton _btnBuy;
    public UIButton _btnUse;
    public GameObject _btnInUse;

    public Transform _itemIconAnchor;

    public GameObject _handlingIndicator;
    public GameObject _armorIndicator;

    private GameObject _itemIcon;
    private UIListItemContainer _container;

    // store data
    private StoreData _storeItemData;

    // temp owned items container
    private PlayerProfile _playerProfile;
    private BuyHelper _buyHelper;
    private Transform _transform = null;
	
    public Action<StoreData> EventBuy;
    public Action<StoreData> EventUse;
    /// <summary>
    /// Seconds between discount badge pulses. Start overwrites it with Random.Range(10,20); that is
    /// the int overload, so each card gets 10 to 19 seconds and pulses do not line up across cards.
    /// </summary>
    private float countTimer = 10.0f;

   public Animation _uiDiscountAnimation;

   public SpriteText _itemDiscountInfo;
    public SpriteText _itemDiscountTime;
    public GameObject _itemDiscountBg;

   public Transform _buttonTransform;
    public GameObject[] _cornerIcon;

    private bool _isShowDiscountTime = false;
    private bool _isDiscountTime = false;
    private float _nDiscountTime = 0.0f;
    private System.DateTime _discountEndTime;

    private bool _initialized;

    /// <summary>
    /// These two counters alternate, since each is reset when the other fires. CheckDiscountInfo
    /// therefore asks the store list to reposition only on the first call after the discount state
    /// flips, and once on the very first call because both start at zero.
    /// </summary>
    private int _addDiscountBgTimes;
    private int _removeDiscountBgTimes;
	
    #region Initialization
    private void Awake()
    {
        _container = gameObject.GetComponent<UIListItemContainer>();
        // The buttons call back by method name, so renaming OnBuy or OnUse breaks the binding
        // without any compile error.
        _btnBuy.scriptWithMethodToInvoke = this;
        _btnBuy.methodToInvoke = "OnBuy";
        _btnUse.scriptWithMethodToInvoke = this;
        _btnUse.methodToInvoke = "OnUse";
        _transform = transform;
    }
    #endregion

    #region State Updating
    void Start()
    {
		countTimer = UnityEngine.Random.Range(10,20);
    }
    private void OnEnable()
    {
        // Before FillData there is no store data, so the refresh is skipped. After FillData, every
        // re-enable redraws state that may have changed while the card was hidden.
        if( _initialized )
        {
            UpdateItem();
        }
    }
	void OnDestroy()
	{
	}
    // Update is called once per frame
    private void Update()
    {
        if(_isShowDiscountTime)
        { 
            UpdateDiscountTime();
        }

        if(_isDiscountTime)
        {
            _nDiscountTime+=Time.deltaTime;
            // A pulse waits until the interval has passed, the previous play has finished and the
            // card is active. The timer resets only when a pulse plays.
            if(_nDiscountTime>countTimer && !_uiDiscountAnimation.isPlaying && _transform.gameObject.active)
            {
                _nDiscountTime = 0.0f;
                _uiDiscountAnimation.Play();
            }
        }
    }
	
    /// <summary>
    /// Must be called before the card can show anything. It marks the card initialized, replaces
    /// the thumbnail and builds the layout.
    /// </summary>
    public void FillData(PlayerProfile playerProfile, StoreData data, BuyHelper buyHelper)
    {
        _initialized = true;
        _storeItemData = data;
        _playerProfile = playerProfile;
        _buyHelper = buyHelper;
        SetupItem();
        UpdateItem();
    }
    #endregion

    #region Data Updating
    private void SetupItem()
    {
        if (_storeItemData.ItemData.ThumbImagePrefab != null)
        {
            if (_itemIcon != null)
            {
                GameObject.Destroy(_itemIcon);
            }
            _itemIcon = UnityEngine.Object.Instantiate(_storeItemData.ItemData.ThumbImagePrefab) as GameObject;
            _itemIcon.transform.parent = _itemIconAnchor;
            _itemIcon.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Only the object and its direct children are unregistered, not deeper descendants. UpdateItem
    /// rescans the container after all these changes.
    /// </summary>
    private void RemoveAllFromContainer(GameObject go)
    {
        _container.RemoveChild(go);
        foreach (Transform child in go.transform)
        {
            _container.RemoveChild(child.gameObject);
        }
    }

    private void AddAllInContainer(GameObject go)
    {
        _container.AddChild(go);
        foreach (Transform child in go.transform)
        {
            _container.AddChild(child.gameObject);
        }
    }

    public void UpdateItem()
    {
        if( !_initialized )
        {
            return;
        }

        // Clears the badge and both discount flags first, so only the unowned, non-IAP branch
        // below can turn them back on.
        RemoveDiscountInfo();

        // Any non-zero amount counts as owned. Owned cards hide all pricing and the buy button,
        // then show either the in-use marker or the Use button.
        if (_playerProfile.PlayerInventory.GetItemAmount(_storeItemData.ItemData) != 0)
        {
            _pannelbg.SetActiveRecursively(false);
            RemoveAllFromContainer(_pannelbg);

            // owned items
            _iconLock.SetActiveRecursively(false);
            RemoveAllFromContainer(_iconLock);

            _lockDescription.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_lockDescription.gameObject);

            _buyPriceSC.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_buyPriceSC.gameObject);

            _buyPriceHC.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_buyPriceHC.gameObject);

            _btnBuy.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_btnBuy.gameObject);

            // equipped
            if (_playerProfile.GetEpuippedVehicle().Id == _storeItemData.ItemData.Id)
            {
                // Reached when the profile's equipped vehicle has the same Id. The Use button is
                // swapped for the in-use marker, and the corner icons appear only here.
                _btnUse.gameObject.SetActiveRecursively(false);
                RemoveAllFromContainer(_btnUse.gameObject);

                _btnInUse.SetActiveRecursively(true);
                AddAllInContainer(_btnInUse);

                foreach (GameObject child in _cornerIcon)
                {
                    child.SetActiveRecursively(true);
                }
            }
            // owned but not equipped
            else
            {
                _btnUse.gameObject.SetActiveRecursively(true);
                AddAllInContainer(_btnUse.gameObject);

                _btnInUse.SetActiveRecursively(false);
                RemoveAllFromContainer(_btnInUse);

                foreach (GameObject child in _cornerIcon)
                {
                    child.SetActiveRecursively(false);
                }
            }
        }
        // not owned
        else
        {
            _pannelbg.SetActiveRecursively(false);
            RemoveAllFromContainer(_pannelbg);

            _btnBuy.gameObject.SetActiveRecursively(true);
            AddAllInContainer(_btnBuy.gameObject);

            _btnUse.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_btnUse.gameObject);

            _btnInUse.SetActiveRecursively(false);
            RemoveAllFromContainer(_btnInUse);

            _iconLock.SetActiveRecursively(false);
            RemoveAllFromContainer(_iconLock);

            // The required star count is formatted into the label, and the label is then kept
            // hidden.
            string lockDesc = LocaleManager.Instance.GetString("STR_STORE_UNLCOK_CAR");
            _lockDescription.Text = string.Format(lockDesc, _storeItemData.Requirements._numberOfStar);
            _lockDescription.gameObject.SetActiveRecursively(false);
            RemoveAllFromContainer(_lockDescription.gameObject);

            foreach (GameObject child in _cornerIcon)
            {
                child.SetActiveRecursively(false);
            }

            // IAP entries show the store price string in the hard-currency label and never start a
            // discount badge here.
            if (_storeItemData._type == StoreData.StoreDataType.Iap)
            {
                _buyPriceHC.Text = _storeItemData.IapCost.PriceString();
                _buyPriceHC.gameObject.SetActiveRecursively(true);
                AddAllInContainer(_buyPriceHC.gameObject);

                _buyPriceSC.gameObject.SetActiveRecursively(false);
                RemoveAllFromContainer(_buyPriceSC.gameObject);
            }
            else
            {
                // Price data is looked up by item Id and store entry Id. CheckDiscountInfo runs
                // before the prices are read, so the badge matches the same data.
                StoreDataRemoter sdr = StorePriceManager.Instance.GetDataById(_storeItemData.ItemData.Id, _storeItemData.Id);
                CheckDiscountInfo(sdr);

                int nSoftCash = StorePriceManager.GetFinalDataById(sdr, 0);
                int nHardCash = StorePriceManager.GetFinalDataById(sdr, 1);

                // Hard currency is shown when its final price is above zero; otherwise the soft
                // price is shown. With hard 0 and soft 12000, the label reads the soft symbol, a
                // space and 12,000, because N0 adds culture group separators and no decimals.
                if (nHardCash > 0)
                {
                    _buyPriceHC.gameObject.SetActiveRecursively(true);
                    AddAllInContainer(_buyPriceHC.gameObject);

                    _buyPriceSC.gameObject.SetActiveRecursively(false);
                    RemoveAllFromContainer(_buyPriceSC.gameObject);
                    _buyPriceHC.Text = Define.HardCurrencyChar + " "+ nHardCash.ToString("N0");
                }
                else
                {
                    _buyPriceSC.gameObject.SetActiveRecursively(true);
                    AddAllInContainer(_buyPriceSC.gameObject);

                    _buyPriceHC.gameObject.SetActiveRecursively(false);
                    RemoveAllFromContainer(_buyPriceHC.gameObject);
                    _buyPriceSC.Text = Define.SoftCurrencyChar + " " +  nSoftCash.ToString("N0");
                }
            }
        }

        // The armor and handling bars take the vehicle's stored percentages, whatever the
        // ownership state.
        VehicleData vehicleData = (VehicleData)_storeItemData.ItemData;
        if (vehicleData != null)
        {
            _armorIndicator.GetComponent<UIProgressBlockBar>().Value = vehicleData._armorIndicatorPercent;
            _handlingIndicator.GetComponent<UIProgressBlockBar>().Value = vehicleData._handleIndicatorPercent;
        }

        _container.ScanChildren();

        StoreDataRemoter data = StorePriceManager.Instance.GetDataById(_storeItemData.ItemData.Id, _storeItemData.Id);
                
        // A fresh lookup hides the badge whenever no discount is in effect, which covers IAP and
        // owned cards too.
        if(!StorePriceManager.IsDiscountInEffect(data))
        {
            RemoveDiscountInfo();
        }
    }
    /// <summary>
    /// When a discount is in effect, this registers the badge's children and grandchildren with the
    /// container, shows the badge, fills the percent and end time, and restarts the pulse timer.
    /// Otherwise it only handles list repositioning.
    /// </summary>
    public void CheckDiscountInfo(StoreDataRemoter sdr)
    {
        if (StorePriceManager.IsDiscountInEffect(sdr))
        {
            foreach (Transform child in _itemDiscountBg.transform)
            {
                _container.AddChild(child.gameObject);
                foreach (Transform grandchild in child)
                {
                    _container.AddChild(grandchild.gameObject);
                }
            }
            _itemDiscountBg.SetActiveRecursively(true);

            // The rate is scaled to a percent, truncated toward zero and made positive. A rate of
            // -0.255 becomes -25.5, then -25, then 25.
            float fPrecentDiscount = 100.0f*sdr._showDiscountRate;
            int nPrecentDiscount = (int)fPrecentDiscount;
            nPrecentDiscount = System.Math.Abs(nPrecentDiscount);
            _itemDiscountInfo.Text = string.Format(LocaleManager.Instance.GetString("STR_STORE_OFF_LABLE"),nPrecentDiscount.ToString());
            _discountEndTime = StorePriceManager.StringToDateTime(sdr._discountEndTime);
            _isShowDiscountTime = sdr._isShowDiscountTime;

            // With the countdown turned off the time label is hidden, and Update does not refresh
            // it because the flag is false.
            if (!_isShowDiscountTime)
            {
                _itemDiscountTime.gameObject.SetActiveRecursively(false);
            }

            _nDiscountTime = 0.0f;
            _isDiscountTime = true;

            UpdateDiscountTime();

            if (_addDiscountBgTimes == 0)
            {
                StoreController.Instance._list.RepositionItems();
                _addDiscountBgTimes++;
                _removeDiscountBgTimes = 0;
            }
        }
        else
        {
            if (_removeDiscountBgTimes == 0)
            {
                StoreController.Instance._list.RepositionItems();
                _removeDiscountBgTimes++;
                _addDiscountBgTimes = 0;
            }
        }
    }

    private void RemoveDiscountInfo()
    {
        // Grandchildren are removed before each child, which mirrors what CheckDiscountInfo
        // registered.
        foreach (Transform child in _itemDiscountBg.transform)
        {
            foreach (Transform grandchild in child)
            {
                _container.RemoveChild(grandchild.gameObject);
            }
            _container.RemoveChild(child.gameObject);
        }
        
        _itemDiscountBg.SetActiveRecursively(false);
        // Both flags are cleared so the countdown and the discount pulse stop.
        _isShowDiscountTime = false;
        _isDiscountTime = false;
    }

    /// <summary>
    /// Writes hours:minutes:seconds using total hours, so 26 h 5 min 3 s left shows as 26:05:03
    /// rather than wrapping at a day. Once the end time passes, the label keeps its last value.
    /// </summary>
    public void UpdateDiscountTime()
    {
        if (DateTime.Now < _discountEndTime)
        {
            var now = DateTime.Now;
            var discountTimeLeft = _discountEndTime - now;
            _itemDiscountTime.Text = string.Empty + ((int)discountTimeLeft.TotalHours).ToString("00") + ":" + discountTimeLeft.Minutes.ToString("00") + ":" + discountTimeLeft.Seconds.ToString("00");
        }
    }

    /// <summary>
    /// An IAP purchase goes ahead only if the store reports a usable IAP state; otherwise the
    /// method returns before both the event and the tap sound. The sound plays only for consumption
    /// items.
    /// </summary>
    public void OnBuy()
    {
        if (EventBuy != null)
        {
            if(_storeItemData._type == StoreData.StoreDataType.Iap)
            {
                if(!StoreController.Instance.CheckIapState())
                {
                    return;
                }
            }
            EventBuy(_storeItemData);
        }

        if (_storeItemData.ItemData.GetItemType() == ItemData.ItemTypes.Consumption)
        {
            StoreController.Instance.BtnTapSfx.Play();
        }
    }

    public void OnUse()
    {
        if (EventUse != null)
        {
            EventUse(_storeItemData);
        }

        if (_storeItemData.ItemData.GetItemType() == ItemData.ItemTypes.Consumption)
        {
            StoreController.Instance.BtnTapSfx.Play();
        }
    }

    public void UpdatePrice()
    {
        if (_buyPriceHC != null)
        {
            _buyPriceHC.Text = _storeItemData.IapCost.PriceString();
        }
    }

    /// <summary>
    /// For IAP entries, this copies the cost and currency symbol from the first remote entry with
    /// the same IAP id into the store data, then refreshes the label. With no match, nothing
    /// changes.
    /// </summary>
    public void UpdateRemoteIAPInfo()
    {
        if(_storeItemData._type == StoreData.StoreDataType.Iap && RemotePurchase.Instance != null)
        {
            foreach (IAPInfo info in RemotePurchase.Instance.ValidIAPIDs)
            {
                if (info._iapId == _storeItemData.IapCost._iapId)
                {
                    _storeItemData.IapCost._cost = info._cost;
                    _storeItemData.IapCost._symbol = info._currencySymbol;
                    UpdatePrice();
                    break;
                }
            }
        }
    }

    #endregion
}
