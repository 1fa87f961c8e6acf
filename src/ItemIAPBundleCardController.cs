/*
 * Shows one bundle offer with three item slots, a title, a discount line and a price. FillData
 * stores the bundle's StoreData, builds each slot's icon and count text, fills the localized
 * texts, then replaces the price with the formatted IAP price string. A tap first checks every
 * slot against the store's item-max rule and then the store's IAP state, and only then raises
 * EventBuy with the bundle itself. Each card replays its discount animation at its own random
 * interval. Remote price data matched by IAP id overwrites the cost and symbol and refreshes the
 * price.
 */
using UnityEngine;

public class ItemIAPBundleCardController : MonoBehaviour
{
	[System.Serializable]
	public class IAPBundleInfo
	{
		public	  Transform _itemIconAnchor;
		public    SpriteText _itemNumText;
	}

	StoreData _storeItemData;

	GameObject _itemIcon0;
	GameObject _itemIcon1;
	GameObject _itemIcon2;

	public	   IAPBundleInfo _icon0;
	public	   IAPBundleInfo _icon1;
	public	   IAPBundleInfo _icon2;
	
	public SpriteText _textTitle;
	public SpriteText _discountInfo;
	public SpriteText _priceInfo;
	
	public System.Action<StoreData> EventBuy;
	
	public UIButton _btnBuy;

	public Animation _uiDiscountAnimation;
	public Transform _buttonTransform;

	float _discountTime = 0.0f;
	float countTimer = 10.0f;

	private Transform 	_transform;

	public StoreData StoreItemData
	{
		get
		{
			return _storeItemData;
		}
	}

	void Awake ()
	{
		_transform = transform;
		// Random.Range with int arguments excludes the upper bound, so the interval is a whole
		// number of seconds from 10 to 19, and cards started together animate at differing times.
		countTimer = Random.Range(10, 20);
	}

	void Start()
	{
		_btnBuy.AddInputDelegate( OnBuy );
	}
	
	void Update()
	{
		_discountTime += Time.deltaTime;
		// The animation restarts only after the interval has passed, the previous play has
		// finished and the object is active, and the timer then starts over from zero.
		if(_discountTime > countTimer && !_uiDiscountAnimation.isPlaying && _transform.gameObject.active)
		{
			_discountTime = 0;
			_uiDiscountAnimation.Play();
		}
	}
	
	public void FillData(StoreData storeItemData)
	{	
		if(storeItemData != null)
		{
			_storeItemData = storeItemData;
			
			SetupIAPBundleItem();
			// UpdateItem overwrites the plain cost written by SetupIAPBundleItem with the IAP
			// price string.
			UpdateItem();
		}
	}
	
	void SetupIAPBundleItem()
	{
		
		// The cast requires the item to be an ItemIapBundle, otherwise an InvalidCastException is
		// thrown.
		ItemIapBundle itemIap = (ItemIapBundle)_storeItemData.ItemData;
		
		SetupIcon(itemIap._bundleInfo0, _icon0, ref _itemIcon0);
		SetupIcon(itemIap._bundleInfo1, _icon1, ref _itemIcon1);
		SetupIcon(itemIap._bundleInfo2, _icon2, ref _itemIcon2);
		
		_textTitle.Text = LocaleManager.Instance.GetString(itemIap.Name);
		// The localized discount text is a format pattern whose placeholder receives
		// _discountValue.
		_discountInfo.Text = string.Format(LocaleManager.Instance.GetString(itemIap._discountInfo), itemIap._discountValue);
		_priceInfo.Text = _storeItemData.IapCost.Cost.ToString();
		
		_discountTime = 0.0f;
	}

	void SetupIcon(ItemIapBundle.BundleInfo bundleInfo, IAPBundleInfo icon, ref GameObject itemIcon)
	{
		// A slot whose item has no thumbnail prefab hides any earlier icon and clears its count,
		// leaving the slot empty.
		if(null == bundleInfo._item.ThumbImagePrefab)
		{
			if(null != itemIcon)
			{
				itemIcon.SetActiveRecursively(false);
			}
			icon._itemNumText.Text = string.Empty;
			return ;
		}
		
		// Any earlier icon is destroyed before the new one is made, so repeated FillData calls do
		// not stack icons under the anchor.
		if(itemIcon != null)
		{
			GameObject.Destroy(itemIcon);
		}
		
		itemIcon = Instantiate(bundleInfo._item.ThumbImagePrefab) as GameObject;	
		
		itemIcon.transform.parent	  = icon._itemIconAnchor;	
		itemIcon.transform.localScale = new Vector3(bundleInfo._scale, bundleInfo._scale, bundleInfo._scale);
		itemIcon.transform.localPosition = bundleInfo._locPos;
		
		StoreData storeData = bundleInfo._item.GetStoreDataById(bundleInfo.ItemId);
		
		// The count depends on the contained item's type. Consumables show GiveNumber, and
		// currency shows the final hard amount when it is positive and the soft amount otherwise;
		// for example, hard 0 and soft 500 gives "x 500". NONE clears the text, and any other type
		// keeps the previous text.
		if(ItemData.GetItemType(storeData.ItemData) == ItemData.ItemTypes.Consumption)
		{
			icon._itemNumText.Text = "x " + storeData.GiveNumber;
		}
		else if(ItemData.GetItemType(storeData.ItemData) == ItemData.ItemTypes.Currency)
		{
			int nSoftPrice = StorePriceManager.GetFinalDataById(storeData.ItemData.Id, storeData.Id, (int)(StoreData.CurrencyType.SOFT));
			int nHardPrice = StorePriceManager.GetFinalDataById(storeData.ItemData.Id, storeData.Id, (int)(StoreData.CurrencyType.HARD));

			if(nHardPrice > 0)
			{
				icon._itemNumText.Text = "x " + nHardPrice.ToString();
			}
			else
			{
				icon._itemNumText.Text = "x " + nSoftPrice.ToString();
			}
		}
		else if(ItemData.GetItemType(storeData.ItemData) == ItemData.ItemTypes.NONE)
		{
			icon._itemNumText.Text = string.Empty;
		}
	}

	bool CheckItemMax(ItemIapBundle.BundleInfo bundleInfo)
	{
		return StoreController.Instance.CheckItemMax(bundleInfo._item.GetStoreDataById(bundleInfo.ItemId));
	}
	
	void EventBuyItem(ItemIapBundle.BundleInfo bundleInfo)
	{
		if(null != EventBuy)
		{
			EventBuy(bundleInfo._item.GetStoreDataById(bundleInfo.ItemId));
		}
	}

	public void OnBuy(ref POINTER_INFO inf)
	{	
		if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{	
			bool bItemMax = false;
			ItemIapBundle itemIAP = (ItemIapBundle)(_storeItemData.ItemData);
			
			// The three results are ORed into one flag, so a single slot at its maximum blocks the
			// whole bundle.
			bItemMax = (CheckItemMax(itemIAP._bundleInfo0)? true : bItemMax);
			bItemMax = (CheckItemMax(itemIAP._bundleInfo1)? true : bItemMax);
			bItemMax = (CheckItemMax(itemIAP._bundleInfo2)? true : bItemMax);
			
			// A bundle holding an item the player cannot get more of is not bought.
			if(bItemMax)
				return;
			
			if(!StoreController.Instance.CheckIapState())
				return;
			
			// EventBuy receives the bundle's own StoreData, not the data of a slot.
			EventBuy(_storeItemData);
			StoreController.Instance.BtnTapSfx.Play();	
		}
	}

	void OnEnable()
	{
		if(_storeItemData != null)
		{
			UpdateItem();
		}
	}
	
	public void UpdateItem()
	{
		if(_priceInfo != null)
		{
			_priceInfo.Text = _storeItemData.IapCost.PriceString();
		}
	}
	
	public void UpdateRemoteIAPInfo()
	{
		if(RemotePurchase.Instance != null)
		{
			foreach(IAPInfo iapInfo in RemotePurchase.Instance.ValidIAPIDs)
			{
				// Only the first remote entry with a matching IAP id is applied, and no match
				// leaves the stored price as it is.
				if(iapInfo._iapId == _storeItemData.IapCost._iapId)
				{
					_storeItemData.IapCost._cost = iapInfo._cost;
					_storeItemData.IapCost._symbol = iapInfo._currencySymbol;
					UpdateItem();
					break;
				}
			}
		}
	}

	void EventNetworkePopUp()
	{
		WindowManager.Instance.CloseAllWindows();
	}
}
