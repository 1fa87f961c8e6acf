/*
 * Runs the store screen. Init must run first: it takes the profile and store database, creates the
 * shared BuyHelper, hooks its success events so each purchase refreshes the cards, and ties each
 * filter button to a category. ShowCategory rebuilds the scroll list from the database entries of
 * that category's item types. CreateCard picks a card prefab by item type and points the card's
 * buy, equip, unlock or detail events back at this controller. Purchases go through BuyHelper,
 * with upgrade items handled apart from other entries, and the IAP bank panel opens over the store
 * when currency runs short.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The store screen: lists a category's entries as cards, buys them, and brings in the IAP bank.
/// </summary>
public class StoreController : MonoBehaviour
{
	public UIPanel _storePanel;
	public UIScrollList _list;
	public StoreCategoryData[] _categories;
	public StoreFilterHandle[] _filters;

	public GameObject _vehicleCardPrefab;
	public GameObject _weaponCardPrefab;
	public GameObject _skillCardPrefab;
	public GameObject _iapCardPrefab;
	public GameObject _iapBundleCardPrefab;

	public UIPanel _iapPanel;
	public IAPBankController _iapBankController;
	public NewUnlockPanelController _newUnlockPanelController;
	public WeaponDetailController _weaponDetailController;

	public SfxPlayer _panelBringInSfx;
	public SfxPlayer _btnTapSfx;

	/// <summary>
	/// Set by Awake; Instance falls back to a scene search when read before any StoreController has
	/// woken.
	/// </summary>
	private static StoreController _instance = null;

	private PlayerProfile _playerProfile;
	private StoreDatabase _storeDatabase;
	private BuyHelper _buyHelper;
	/// <summary>
	/// Starts at 0 and is kept across closes, so ShowStorePanel reopens on the category shown last.
	/// </summary>
	private int _categoryIndex;
	private bool _showing;
	private bool _showingIap;

	public static StoreController Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(StoreController)) as StoreController;

			return _instance;
		}
	}

	public BuyHelper BuyHelper		{ get { return _buyHelper; } }
	public bool Showing				{ get { return _showing; } }
	public bool ShowingIap			{ get { return _showingIap; } }
	public SfxPlayer PanelBringInSfx	{ get { return _panelBringInSfx; } }
	public SfxPlayer BtnTapSfx		{ get { return _btnTapSfx; } }

	void Awake()
	{
		_instance = this;
	}

	public void Init(PlayerProfile playerProfile, StoreDatabase storeDatabase)
	{
		_playerProfile = playerProfile;
		_storeDatabase = storeDatabase;

		_buyHelper = new BuyHelper(playerProfile);
		// Each purchase success event ends in UpdateStoreItemInfo; the store-data variants pass
		// the bought entry, which the lambdas ignore.
		_buyHelper.EventOnBuySuccess += UpdateStoreItemInfo;
		_buyHelper.EventOnBuyUpdateItemSuccess += UpdateStoreItemInfo;
		_buyHelper.EventOnBuyStoreDataSuccess += storeData => UpdateStoreItemInfo();
		_buyHelper.EventOnBuyStoreDataSuccessWithBundle += storeData => UpdateStoreItemInfo();
		// A bought bundle hands over each of its items in turn.
		_buyHelper.EventOnBuyStoreDataWithBundle += _buyHelper.BuyItemWithBundle;

		// Filter i is tied to category i, so _categories needs at least as many entries as
		// _filters, or this throws IndexOutOfRangeException.
		for (int i = 0; i < _filters.Length; ++i)
		{
			// Copied on each pass so each tap handler captures its own index; capturing i would
			// give every button the value left after the loop.
			int index = i;
			_filters[i].SetInfo(_categories[i]);
			_filters[i].FilterButton.AddInputDelegate((ref POINTER_INFO inf) =>
			{
				if (inf.evt == POINTER_INFO.INPUT_EVENT.TAP)
					ShowCategory(index);
			});
		}

		_iapBankController.Init(playerProfile, storeDatabase);
		_newUnlockPanelController.Init(playerProfile, storeDatabase);
	}

	#region Panels
	public void ShowStorePanel()
	{
		_storePanel.BringIn();
		_showing = true;
		// Rebuilding the cards on each open shows their current state.
		ShowCategory(_categoryIndex);
		_panelBringInSfx.Play();
	}

	// Closes the IAP bank if it is in front, else the store.
	public void CloseStorePanel()
	{
		MainMenuManager.Instance.ClearState();
		if (_showingIap)
		{
			// With the bank in front, only the bank closes; the store stays up and Showing stays
			// true.
			CloseIapPanel();
			return;
		}
		_storePanel.Dismiss();
		_list.ClearList(true);
		_showing = false;
	}

	void ShowIapPanel()
	{
		_iapPanel.BringIn();
		_showingIap = true;
		_panelBringInSfx.Play();
	}

	// A revive waiting for currency counts down again.
	void CloseIapPanel()
	{
		_iapPanel.Dismiss();
		_showingIap = false;
		if (ReviveMenuController.Instance.Showing)
			ReviveMenuController.Instance.Pause = false;
	}

	// The IAP bank's back button.
	void GoToGarage()
	{
		CloseIapPanel();
	}

	// The "not enough currency" popups offer the IAP bank.
	void EventStorePopUp()
	{
		PopupManager.Instance.ClosePopup();
		ShowIapPanel();
	}

	void EventStorePopupInRecommend()
	{
		EventStorePopUp();
	}

	void EventStorePopupInRevive()
	{
		EventStorePopUp();
	}

	public void OpenNewlockTip()
	{
		_newUnlockPanelController.ChechNewLock();
	}
	#endregion

	#region Cards
	void ShowCategory(int index)
	{
		_categoryIndex = index;
		// The previous category's cards are cleared before the new ones are added.
		_list.ClearList(true);

		ItemData.ItemTypes[] types = _categories[index]._itemTypes;
		// Keeps entries visible on the store whose item type is one of the category's types, in
		// ascending Order; with types {Weapon}, weapon entries of Order 3 and 1 show as 1 then 3.
		var entries = from i in _storeDatabase
			where i.VisibleOnStore && Array.IndexOf(types, i.ItemData.GetItemType()) >= 0
			orderby i.Order select i;

		foreach (StoreData storeData in entries)
		{
			_list.AddItem(CreateCard(storeData));
		}
		_list.RepositionItems();
	}

	GameObject CreateCard(StoreData storeData)
	{
		GameObject card;
		// Vehicle, Weapon, Currency and IapBundle get their own cards; every other type, including
		// the upgrade items, falls to the skill card.
		switch (storeData.ItemData.GetItemType())
		{
		case ItemData.ItemTypes.Vehicle:
			card = Instantiate(_vehicleCardPrefab) as GameObject;
			ItemVehicleCardController vehicleCard = card.GetComponent<ItemVehicleCardController>();
			vehicleCard.FillData(_playerProfile, storeData, _buyHelper);
			vehicleCard.EventBuy = BuyItem;
			vehicleCard.EventUse = EquipVehicle;
			break;
		case ItemData.ItemTypes.Weapon:
			card = Instantiate(_weaponCardPrefab) as GameObject;
			ItemWeaponCardController weaponCard = card.GetComponent<ItemWeaponCardController>();
			weaponCard.FillData(storeData, _playerProfile);
			weaponCard.EventBuy = BuyItem;
			weaponCard.EventEquip = EquipWeapon;
			weaponCard.EventDetail = _weaponDetailController.ShowWeaponDetail;
			break;
		case ItemData.ItemTypes.Currency:
			card = Instantiate(_iapCardPrefab) as GameObject;
			ItemIAPCardController iapCard = card.GetComponent<ItemIAPCardController>();
			iapCard.FillData(storeData, this);
			iapCard.EventBuy = BuyItem;
			break;
		case ItemData.ItemTypes.IapBundle:
			card = Instantiate(_iapBundleCardPrefab) as GameObject;
			ItemIAPBundleCardController bundleCard = card.GetComponent<ItemIAPBundleCardController>();
			bundleCard.FillData(storeData);
			bundleCard.EventBuy = BuyItem;
			break;
		default:
			card = Instantiate(_skillCardPrefab) as GameObject;
			ItemSkillCardController skillCard = card.GetComponent<ItemSkillCardController>();
			skillCard.FillData(storeData, _playerProfile);
			skillCard.EventBuy = BuyItem;
			skillCard.EventUnlock = UnlockItem;
			skillCard.UpdateComponents();
			break;
		}
		return card;
	}

	void ForEachCard<T>(Action<T> action) where T : Component
	{
		for (int i = 0; i < _list.Count; i++)
		{
			T card = _list.GetItem(i).gameObject.GetComponent<T>();
			// Items without a T component are skipped, so one mixed list is walked once per card
			// kind.
			if (card != null)
				action(card);
		}
	}

	public void UpdateAllSkillItemState()
	{
		ForEachCard<ItemSkillCardController>(card => card.UpdateComponents());
	}

	public void UpdateAllVehicleItemState()
	{
		ForEachCard<ItemVehicleCardController>(card => card.UpdateItem());
	}

	public void UpdateAllWeaponItemState()
	{
		ForEachCard<ItemWeaponCardController>(card => card.UpdateComponents());
	}

	public void UpdateAllIapItemState()
	{
		ForEachCard<ItemIAPCardController>(card => card.UpdateItem());
		ForEachCard<ItemIAPBundleCardController>(card => card.UpdateItem());
		_iapBankController.UpdateAllIapItemState();
	}

	public void UpdateAllRemoteIAPInfo()
	{
		ForEachCard<ItemIAPCardController>(card => card.UpdateRemoteIAPInfo());
		ForEachCard<ItemIAPBundleCardController>(card => card.UpdateRemoteIAPInfo());
		ForEachCard<ItemVehicleCardController>(card => card.UpdateRemoteIAPInfo());
		_iapBankController.UpdateAllRemoteIAPInfo();
	}

	public void ResetAllIapCard()
	{
		ForEachCard<ItemIAPCardController>(card => card.HideLoadingIcon());
		_iapBankController.ResetAllIapCard();
	}

	public void UpdateStoreItemInfo()
	{
		TaskManager.Instance.CheckTaskInStroe();
		UpdateAllSkillItemState();
		UpdateAllVehicleItemState();
		UpdateAllWeaponItemState();
		UpdateAllIapItemState();
		_list.RepositionItems();
	}
	#endregion

	#region Buying
	// Upgrade items raise their level; anything else is bought unless a purchase is still pending.
	public void BuyItem(StoreData storeData)
	{
		int level, steps;
		// Upgrade items go straight to BuySkillUpdate; other entries reach BuyItem only while
		// BuyHelper.StoreData is null, so a tap during a pending purchase does nothing.
		if (GetUpgradeLevel(storeData.ItemData, out level, out steps))
		{
			_buyHelper.BuySkillUpdate(storeData.ItemData);
		}
		else if (_buyHelper.StoreData == null)
		{
			_buyHelper.BuyItem(storeData);
		}
	}

	// A locked upgrade item is bought at its entry's own price.
	public void UnlockItem(StoreData storeData)
	{
		_buyHelper.BuyUnlockSkillUpdate(storeData);
	}

	public void EquipVehicle(StoreData storeData)
	{
		_playerProfile.EpuipItemVehicle(storeData.ItemData);
		// The profile is saved before the refresh, and only vehicle cards are updated.
		Game.Instance.Save();
		UpdateAllVehicleItemState();
	}

	// A weapon takes the slot of its kind (in-car gun or on-car weapon).
	public void EquipWeapon(ItemData item)
	{
		_playerProfile.EquipItemWeapon(item);
		Game.Instance.Save();
		UpdateAllWeaponItemState();
	}

	// True when the player cannot get more of the entry: a vehicle or weapon already owned, or an
	// upgrade at its top level.
	public bool CheckItemMax(StoreData storeData)
	{
		ItemData item = storeData.ItemData;
		int level, steps;
		// An upgrade is at its top when its level reaches the step count: with 5 steps, level 4
		// can still be bought and level 5 is max.
		if (GetUpgradeLevel(item, out level, out steps))
			return level >= steps;

		ItemData.ItemTypes type = item.GetItemType();
		// Vehicles and weapons are max once owned; currency, bundles and all other types never
		// are.
		if (type == ItemData.ItemTypes.Vehicle || type == ItemData.ItemTypes.Weapon)
			return _playerProfile.PlayerInventory.GetItemAmount(item) > 0;

		return false;
	}

	// Real-money purchases need the network; without it the player is told so.
	public bool CheckIapState()
	{
		// Only NotReachable blocks; any carrier or local network connection passes, even if the
		// store itself cannot be reached.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupManager.Instance.ShowSimplePopup("", "STR_NO_INTERNET", PopupManager.PopupType.Medium);
			return false;
		}
		return true;
	}

	public void BuyComplete(string strId)
	{
		_buyHelper.OnIAPPurchaseSucceeded(strId);
		// Loading icons come off the IAP cards of both the store and the bank before all cards
		// refresh.
		ResetAllIapCard();
		UpdateStoreItemInfo();
	}

	public void GoodsComplete(string strItem)
	{
		_buyHelper.GoodsComplete(strItem);
		// The profile is saved after BuyHelper handles the goods and before the cards refresh.
		Game.Instance.Save();
		UpdateStoreItemInfo();
	}

	// The player's level of an upgrade item and its number of steps; false for other items.
	bool GetUpgradeLevel(ItemData item, out int level, out int steps)
	{
		level = 0;
		steps = 0;
		// Each upgrade type pairs a profile level with the UpdateData length of its item class; an
		// item of that type that is not that class throws InvalidCastException at the cast.
		switch (item.GetItemType())
		{
		case ItemData.ItemTypes.NitrogenUpdate:
			level = _playerProfile.NitrogenLevel;
			steps = ((ItemNitrogenUpdate)item).UpdateData.Length;
			return true;
		case ItemData.ItemTypes.ShockUpdate:
			level = _playerProfile.ShockLevel;
			steps = ((ItemShockUpdate)item).UpdateData.Length;
			return true;
		case ItemData.ItemTypes.OnCarUpdate:
			level = _playerProfile.OnCarWeaponLevel;
			steps = ((ItemOnCarWeaponUpdate)item).UpdateData.Length;
			return true;
		case ItemData.ItemTypes.InCarUpdata:
			level = _playerProfile.InCarWeaponLevel;
			steps = ((ItemInCarWeaponUpdate)item).UpdateData.Length;
			return true;
		case ItemData.ItemTypes.SCBagUpdate:
			level = _playerProfile.SCBagLevel;
			steps = ((ItemSCBagUpdate)item).UpdateData.Length;
			return true;
		case ItemData.ItemTypes.RepairKitUpdate:
			level = _playerProfile.RepairKitLevel;
			steps = ((ItemRepairKitUpdate)item).UpdateData.Length;
			return true;
		}
		// Other types return with level and steps left at 0.
		return false;
	}
	#endregion
}
