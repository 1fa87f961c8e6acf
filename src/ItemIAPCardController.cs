/*
 * Shows one currency pack in the bank list. FillData stores the data and controller, instantiates
 * the thumbnail, and then refreshes the local display and the remote IAP price. UpdateItem removes
 * the bonus banner, shows either the hard or the soft price from StorePriceManager, and lets
 * CheckBonusInfo put the banner back while a discount is in effect. While the bonus applies,
 * Update refreshes the countdown and replays the bonus animation at a random interval. A tap
 * checks the store's IAP state before raising EventBuy.
 */
using UnityEngine;
using System;

public class ItemIAPCardController : MonoBehaviour
{
	StoreData _storeItemData;
	StoreController _storeController;

	GameObject _itemIcon;

	public SpriteText _itemName;
	public SpriteText _itemPriceHC;
	public SpriteText _itemPriceSC;
	public SpriteText _buyPrice;
	public UIButton _btnBuy;
	public Animation _uiBonusAnimation;
	public System.Action<StoreData> EventBuy;

	public Transform _itemIconAnchor;
	public Transform _loadingIconAnchor;
	public SpriteText _itemBonusInfo;
	public SpriteText _itemBonusTime;
	public GameObject _itemBonusBg;
	
	float countTimer = 10.0f;
	private Transform 	_transform;
	private UIListItemContainer _container;

	bool _initialized = false;

	bool _isShowBonusTime  = false;
	
	bool _isBonusTime = false;
	
	int _addDiscountBgTimes = 0;
	int _removeDiscountBgTimes = 0;
	
	float _nBonusTime = 0f;
	DateTime _bonusEndTime;
	
	public StoreData StoreItemData
	{
		get
		{
			return _storeItemData;
		}
	}
	
	void Awake ()
	{
		_container = gameObject.GetComponent<UIListItemContainer>();
		_transform = transform;
	}
	
	void Start()
	{
		// The int overload gives a whole number from 10 to 19 seconds between bonus animation
		// plays.
		countTimer = UnityEngine.Random.Range(10, 20);
		_btnBuy.AddInputDelegate( OnBuy );
	}
	
	void Update()
	{	
		if(_isShowBonusTime)
		{
			UpdateBonusTime();
		}
		
		if(_isBonusTime) 
		{
			_nBonusTime += Time.deltaTime;
			// The animation replays only after the interval has passed, the last play has finished
			// and the object is active.
			if(_nBonusTime > countTimer && !_uiBonusAnimation.isPlaying && _transform.gameObject.active)
			{
				_nBonusTime = 0;
				_uiBonusAnimation.Play();
			}
		}		
	}

	public void FillData(StoreData storeItemData, StoreController storeController)
	{	
		if(storeItemData != null && storeController != null)
		{
			_storeItemData = storeItemData;	
			_storeController = storeController;
			SetupIAPItem();
		}
	}
	
	void SetupIAPItem()
	{
		if(_storeItemData.ItemData.ThumbImagePrefab != null)
		{
			if(_itemIcon != null)
			{
				GameObject.Destroy(_itemIcon);
			}
			
			_itemIcon = Instantiate(_storeItemData.ItemData.ThumbImagePrefab) as GameObject;	
			_itemIcon.transform.parent 	    = _itemIconAnchor;
			_itemIcon.transform.localPosition = Vector3.zero;
			
			HideLoadingIcon();
		}
		
		UpdateItem();
		UpdateRemoteIAPInfo();
	}
	
	void OnEnable()
	{
		if(_storeItemData != null)
		{
			UpdateItem();
		}
	}

	public void DisableButton()
	{
		// With its collider disabled, the button receives no touch input.
		_btnBuy.collider.enabled = false;
	}
	
	public void EnableButton()
	{
		_btnBuy.collider.enabled = true;
	}
	
	public void UpdateItem()
	{
		// Banner objects are removed from the list item container, down to two levels, before the
		// banner is hidden. CheckBonusInfo adds them back only when a discount is active.
		foreach(Transform child in _itemBonusBg.transform)
		{
			foreach(Transform grandchild in child)
			{
				_container.RemoveChild(grandchild.gameObject);
			}
			
			_container.RemoveChild(child.gameObject);
		}
		
		_itemBonusBg.SetActiveRecursively(false);
		
		_isShowBonusTime = false;
		
		if(_itemPriceHC != null && _itemPriceSC != null)
		{
			StoreDataRemoter sdRemoter = StorePriceManager.Instance.GetDataById( _storeItemData.ItemData.Id,  _storeItemData.Id);
			int nSoftPrice = StorePriceManager.GetFinalDataById(sdRemoter,(int)StoreData.CurrencyType.SOFT);
			int nHardPrice = StorePriceManager.GetFinalDataById(sdRemoter,(int)StoreData.CurrencyType.HARD);
				
			// A positive hard price wins and the soft label is hidden. For example, hard 0 and
			// soft 1500 shows the soft character followed by "1,500" under a culture that groups
			// with commas.
			if(nHardPrice > 0)
			{
				_itemPriceHC.Text = Define.HardCurrencyChar + " " + nHardPrice.ToString("N0");
				_itemPriceSC.gameObject.SetActiveRecursively(false);
			}
			else
			{
				_itemPriceSC.Text = Define.SoftCurrencyChar + " " + nSoftPrice.ToString("N0");
				_itemPriceHC.gameObject.SetActiveRecursively(false);
			}
			
			CheckBonusInfo(sdRemoter);
		}
		
		if(_buyPrice != null)
		{
			_buyPrice.Text = _storeItemData.IapCost.PriceString();
		}
		
		if(_itemName != null)
		{
			// The cast requires a currency item, which the bank list guarantees by selecting only
			// currency entries.
			_itemName.Text = ((ItemCurrency)_storeItemData.ItemData).Name;
		}
	}
	
	public void UpdateRemoteIAPInfo()
	{
		if(RemotePurchase.Instance != null)
		{
			foreach(IAPInfo iapInfo in RemotePurchase.Instance.ValidIAPIDs)
			{
				if(iapInfo._iapId == _storeItemData.IapCost._iapId)
				{
					_storeItemData.IapCost._cost = iapInfo._cost;
					_storeItemData.IapCost._symbol = iapInfo._currencySymbol;

					// This flag is set only when a remote price matches.
					_initialized = true;
					UpdateItem();
					
					break;
				}
			}
		}
	}

	public void ShowLoadingIcon()
	{
	}
	
	public void HideLoadingIcon()
	{
	}

	public void OnBuy(ref POINTER_INFO inf)
	{	
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{	
			if(!StoreController.Instance.CheckIapState())
				return;
			
			if(EventBuy != null)
			{
				EventBuy(_storeItemData);
			}
					
			StoreController.Instance.BtnTapSfx.Play();
		}
	}
	
	public void CheckBonusInfo(StoreDataRemoter sdr)
	{
		if(StorePriceManager.IsDiscountInEffect(sdr))
		{
			foreach(Transform child in _itemBonusBg.transform)
			{
				_container.AddChild(child.gameObject);
				
				foreach(Transform grandchild in child)
				{
					_container.AddChild(grandchild.gameObject);
				}
			}
			
			_itemBonusBg.SetActiveRecursively(true);
			
			// The rate is scaled to a percentage, truncated and made positive; for example, -0.25
			// shows 25 and 0.333 shows 33.
			float fDiscount = 100 * sdr._showDiscountRate;
			int nDiscount = (int)fDiscount;
			nDiscount = Math.Abs(nDiscount);
			
			_itemBonusInfo.Text = string.Format(LocaleManager.Instance.GetString("STR_STORE_BONUS_LABLE"), nDiscount.ToString());
			
			_bonusEndTime = StorePriceManager.StringToDateTime(sdr._discountEndTime);
			_isShowBonusTime = sdr._isShowDiscountTime;
			
			// When the discount has no visible end time, the countdown label is hidden and Update
			// stops refreshing it.
			if(!_isShowBonusTime)
			{
				_itemBonusTime.gameObject.SetActiveRecursively(false);
			}

			_nBonusTime = 0.0f;
			_isBonusTime = true;
			
			// The countdown is drawn right away so the label is not stale until the next frame.
			UpdateBonusTime();
			
			// The two counters act as a toggle, so the store list is laid out again only when the
			// banner switches on or off, not on every refresh. When both are zero, as at the
			// start, either branch triggers a layout.
			if(0 == _addDiscountBgTimes)
			{
				StoreController.Instance._list.RepositionItems();
				_addDiscountBgTimes++;
				_removeDiscountBgTimes = 0;
			}
		}
		else
		{
			if(0 == _removeDiscountBgTimes)
			{
				StoreController.Instance._list.RepositionItems();
				_removeDiscountBgTimes++;
				_addDiscountBgTimes = 0;
			}
		}
	}
	
	public void UpdateBonusTime()
	{			
		// Hours are the whole total hours and can exceed 24; for example, 1 day 2 h 5 m 9 s shows
		// "26:05:09". Once the end time passes, the label keeps its last value.
		if(DateTime.Now < _bonusEndTime)
		{
			DateTime dtNow = DateTime.Now;
			
			TimeSpan timeInterval = _bonusEndTime - dtNow;
			
			_itemBonusTime.Text = ( string.Empty + ((int)timeInterval.TotalHours).ToString("00") + ":" + 
			                        timeInterval.Minutes.ToString("00") + ":" + timeInterval.Seconds.ToString("00"));
		}
	}
	
	void EventNetworkePopUp()
	{
		WindowManager.Instance.CloseAllWindows();
	}
}
