// "combatScene": the store with its category filters, card prefabs, IAP bank, unlock and recommendation panel and the
// item info panels.
using UnityEngine;

public static partial class CombatScene
{
	static void BuildStore(Transform root)
	{
		Transform store = Node(root, "Store");
		// The controller shares the Store object.
		StoreController controller = Add<StoreController>(root, "Store");
		controller._storePanel = Asleep(Add<UIPanel>(store, "Panel"));
		controller._list = Add<UIScrollList>(store, "Panel/List");
		Button(store, "Panel/Close", controller, "CloseStorePanel");
		Button(store, "Panel/Bank", controller, "ShowIapPanel");
		// The categories come from the loaded prefab's StoreController, and the filters are sized
		// to match. With three categories, Tab0 to Tab2 are made under Panel.
		controller._categories = ((GameObject)Resources.Load("Store/StoreCategories")).GetComponent<StoreController>()._categories;
		controller._filters = new StoreFilterHandle[controller._categories.Length];
		for (int i = 0; i < controller._filters.Length; i++)
		{
			string tab = "Panel/Tab" + i;
			// The filter, its button and its panel all sit on the same Tab object.
			StoreFilterHandle filter = controller._filters[i] = Add<StoreFilterHandle>(store, tab);
			filter._filterButton = Add<UIButton>(store, tab);
			filter._panel = Add<UIPanel>(store, tab);
		}
		controller._vehicleCardPrefab = Prefab("ItemVehicleCard");
		controller._weaponCardPrefab = Prefab("ItemWeaponCard");
		controller._skillCardPrefab = Prefab("ItemSkillCard");
		controller._iapCardPrefab = Prefab("ItemIAPCard");
		controller._iapBundleCardPrefab = Prefab("ItemIAPBundleCard");

		controller._iapPanel = Asleep(Add<UIPanel>(store, "Bank"));
		// The bank controller shares the asleep Bank panel, so it starts inactive.
		IAPBankController bank = controller._iapBankController = Add<IAPBankController>(store, "Bank");
		bank._btnBack = Add<UIButton>(store, "Bank/Back");
		bank._iapCardPrefab = Prefab("ItemIAPCard");

		NewUnlockPanelController unlock = controller._newUnlockPanelController = Add<NewUnlockPanelController>(store, "NewUnlock");
		// This panel is not marked asleep, and dismissing it does not deactivate its children.
		Add<UIPanel>(store, "NewUnlock").deactivateAllOnDismiss = false;
		unlock._btnOK = Add<UIButton>(store, "NewUnlock/OK");
		Button(store, "NewUnlock/Buy", unlock, "BuyNewUnlockItem");
		unlock._recommendVehiclePrefab = Prefab("RecommendVehicle");
		unlock._recommendSkillPrefab = Prefab("RecommendSkill");
		unlock._recommendBundlePrefab = Prefab("RecommendBundle");
		unlock._recommendData = new RecommendItemData();
		// The recommendation intervals are 1, 2 and 3 for beginner, experienced and expert.
		unlock._recommendData._beginnerIntervalMile = 1f;
		unlock._recommendData._ExperiencedIntervalMile = 2f;
		unlock._recommendData._ExpertIntervalMile = 3f;

		StoreOfferControl offers = Add<StoreOfferControl>(store, "Panel/Offers");
		offers._storeOfferAnchor = Node(store, "Panel/Offers/Anchor");
		// Index 0 is the plain offer and index 1 is the tutorial one.
		offers._storeOfferItemPrefabe = new[] { Prefab("StoreOffer"), Prefab("StoreOfferTutorial") };
		offers._interval = 5f;

		// Awake from the start: the controller takes its panel in Awake.
		Add<UIPanel>(store, "WeaponDetail");
		controller._weaponDetailController = Add<WeaponDetailController>(store, "WeaponDetail");
	}
}
