/*
 * Builds and refreshes a scrolling list of purchasable currency cards. Init keeps the profile,
 * takes the store controller's shared BuyHelper when a profile is given, and selects the visible
 * currency entries of the store database ordered by Order. It then instantiates one card per entry
 * and routes each card's buy event to BuyItem. Later calls walk the list items to refresh their
 * display, re-apply remote prices or hide loading icons, and OnEnable runs the display refresh
 * every time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IAPBankController : MonoBehaviour
{
	public  UIScrollList 	  _list;
	public  GameObject 	  	  _iapCardPrefab;
	public  UIButton 	  	  _btnBack;

	bool 					  _initialized = false;

	UIButton 				  _btnIndicatorUp;
	UIButton 				  _btnIndicatorDown;

	PlayerProfile 			  _playerProfile;

	IEnumerable<StoreData>    _storeIAPItemList;

	BuyHelper 				  _buyHelper;
	
	int 					  _pageTurningTime = 0;
	float 					  _pageTurningInterval = 0;

	public UIScrollList ScrollList
	{
		get
		{
			return _list;
		}
	}

	void Awake()
	{
		
		// The back button calls GoToGarage by name on the store controller singleton.
		_btnBack.scriptWithMethodToInvoke = StoreController.Instance; 
		_btnBack.methodToInvoke = "GoToGarage";
	}

	void OnEnable()
	{
		UpdateAllIapItemState();
	}
	
	void Update()
	{
		
	}

	public BuyHelper BuyHelper
	{
		get
		{
			return _buyHelper;
		}
	}

	public void Init(PlayerProfile playerProfile, StoreDatabase storeDatabase)
	{
		_playerProfile = playerProfile;
		
		if(null != _playerProfile)
		{
			_buyHelper = StoreController.Instance.BuyHelper;
		}

		if(storeDatabase != null)
		{
			// The LINQ query is deferred, so it runs only when CreateIAPItemList enumerates it,
			// against the database contents at that moment.
			_storeIAPItemList = from i in storeDatabase where i.VisibleOnStore && 
				ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.Currency orderby i.Order select i;
		}

		CreateIAPItemList();

		_initialized = true;
	}

	/// <summary>
	/// Cards are appended to whatever the list already holds, so each call to Init adds another
	/// full set of cards.
	/// </summary>
	void CreateIAPItemList()
	{
		if(null != _storeIAPItemList && null != _list)
		{
			foreach(StoreData storeData in _storeIAPItemList)
			{
				GameObject iapCard = Instantiate(_iapCardPrefab) as GameObject;
				
				ItemIAPCardController itemIAPCardController = iapCard.GetComponent<ItemIAPCardController>();
				// The card needs its StoreData and controller before EventBuy is set, since
				// FillData already builds the icon and prices.
				itemIAPCardController.FillData(storeData,StoreController.Instance);
				itemIAPCardController.EventBuy = BuyItem;
				
				_list.AddItem(iapCard);
			}
			_list.RepositionItems();
		}
	}

	void BuyItem(StoreData storeData)
	{
		// A purchase starts only while the helper holds no StoreData, so taps made while a
		// purchase is pending are ignored.
		if(_buyHelper.StoreData == null)
		{
			_buyHelper.BuyItem(storeData);
		}
	}

	public void UpdateAllIapItemState()
	{
		
		if(_list == null)
		{
			return ;
		}
		
		// Cards are reached by list index, and each list item must carry an ItemIAPCardController.
		for(int i = 0; i < _list.Count; i++)
		{
			GameObject iapCard = _list.GetItem(i).gameObject;
			ItemIAPCardController itemIAPCardController = iapCard.GetComponent<ItemIAPCardController>();
			itemIAPCardController.UpdateItem();
		}
		
		// Refreshing can show or hide bonus banners and change card heights, so the list is laid
		// out again afterwards.
		_list.RepositionItems();
	}
	
	public void UpdateAllRemoteIAPInfo()
	{
		
		if(_list == null)
		{
			return ;
		}
		
		for(int i = 0; i < _list.Count; i++)
		{
			GameObject iapCard = _list.GetItem(i).gameObject;
			ItemIAPCardController itemIAPCardController = iapCard.GetComponent<ItemIAPCardController>();
			itemIAPCardController.UpdateRemoteIAPInfo();
		}
	}
	
	public void ResetAllIapCard()
	{
		if(_list == null)
		{
			return ;
		}
		
		for(int i = 0; i < _list.Count; i++)
		{
			GameObject iapCard = _list.GetItem(i).gameObject;
			ItemIAPCardController itemIAPCardController = iapCard.GetComponent<ItemIAPCardController>();
			itemIAPCardController.HideLoadingIcon();
		}
	}
}
