/*
 * Handles in-game purchases and upgrades for one PlayerProfile: checking prices against the
 * player's two balances, charging them, granting items, ammo or upgrade levels, saving the game
 * and raising success events for listeners. Soft-currency buys finish synchronously in BuyItem,
 * while store entries with a valid IapCost are handed to a native purchase call and completed
 * later through OnIAPPurchaseSucceeded. The field _storeData holds the one pending store entry
 * between those steps. BuySuccessed, BuySuccessedWithBundle, BuyFailed and the granting branches
 * of OnIAPPurchaseSucceeded each clear it, and BuyItemWithBundle and
 * PurchasePresentedTriggerHandler only start work while it is null.
 */
using UnityEngine;
using System;
using System.Linq;

public class BuyHelper
{
    /// <summary>
    /// Pending store entry for the current purchase; set when a purchase starts or an IAP result is
    /// matched, and set back to null once it is granted or failed.
    /// </summary>
    private StoreData _storeData;
    /// <summary>
    /// Holds the bundle entry while its three contents are dispatched in OnIAPPurchaseSucceeded,
    /// since _storeData is cleared before that dispatch.
    /// </summary>
    private StoreData _storeDataWithIapBundle;
    private PlayerProfile _playerProfile;

    /// <summary>
    /// Raised after ammo purchases; the game is saved right after the handlers return.
    /// </summary>
    public System.Action EventOnBuySuccess;
    /// <summary>
    /// Raised by BuySkillUpdate after a level has been charged and increased, before the analytics
    /// event and the save.
    /// </summary>
    public System.Action EventOnBuyUpdateItemSuccess;
    /// <summary>
    /// Raised with the granted StoreData by BuySuccessed, BuyUnlockSkillUpdate and the vehicle and
    /// currency branches of OnIAPPurchaseSucceeded.
    /// </summary>
    public System.Action<StoreData> EventOnBuyStoreDataSuccess;
	/// <summary>
	/// Raised by BuySuccessedWithBundle for each item it grants.
	/// </summary>
	public System.Action<StoreData> EventOnBuyStoreDataSuccessWithBundle;
    /// <summary>
    /// Invoked once for each of the three entries in a purchased IAP bundle; a handler can pass
    /// each entry on to BuyItemWithBundle.
    /// </summary>
    public System.Action<StoreData> EventOnBuyStoreDataWithBundle;    

    /// <summary>
    /// The profile must be non-null: a null one is only logged, yet every cost check and grant
    /// reads it.
    /// </summary>
    public BuyHelper(PlayerProfile playerProfile)
    {
        if (playerProfile == null) {
            Debug.LogError("BuyHelper init error");
        }
        _playerProfile = playerProfile;
    }

    public StoreData StoreData
    {
        get
        {
            return _storeData;
        }
    } 
    
    /// <summary>
    /// Returns a flag set in which either balance being too low adds the same FailedCurrency bit,
    /// so callers test that bit rather than compare for equality. Example: a cost of 50 currency
    /// and 0 hard currency against a balance of 40 sets FailedCurrency.
    /// </summary>
    public Cost.CheckResult CheckCost(Cost cost)
    {
        Cost.CheckResult res = Cost.CheckResult.Success;
        if (cost.Currency > _playerProfile.CurrentCurrency) {
            res |= Cost.CheckResult.FailedCurrency;
        }
        if (cost.HardCurrency > _playerProfile.CurrentHardCurrency) {
            res |= Cost.CheckResult.FailedCurrency;
        }
        return res;
    }
    
    /// <summary>
    /// Refills every weapon in the array in one charge. The total is the sum of each weapon's
    /// missing-ammo price, so a failure buys nothing and a success fills every weapon to its
    /// AmmoAmount.
    /// </summary>
    public void BuyBullet(WeaponData[] wds, bool exernalConfirmation )
    {
        Cost sc = new Cost();
        foreach (WeaponData wd in wds) {
            sc.Currency += CalculateFullBulletPrice(wd);
        }

        // Funds are checked before anything is applied, so a failed check leaves the balances and
        // ammo untouched and shows the out-of-gold popup through BuyFailed.
        Cost.CheckResult res = CheckCost(sc);
        if ((res & Cost.CheckResult.FailedCurrency) != 0)
        {
            BuyFailed(BuyResult.FailedCostCurrency);
        }
        else
        {
            // The cost is deducted before the ammo is set. The event then fires before the save,
            // so listeners see the refilled state.
            _playerProfile.ApplyCost(sc);
            foreach (WeaponData wd in wds) {
                _playerProfile.SetWeaponBullet(wd, wd.AmmoAmount);
            }
            if (EventOnBuySuccess != null)
                EventOnBuySuccess();
            Game.Instance.Save();
        }
    }

    /// <summary>
    /// Charges a caller-given amount of currency and returns true only when it was positive and
    /// affordable. A zero or negative amount, or too little money, returns false and changes
    /// nothing.
    /// </summary>
    public bool AppleWeaponRefill(int money)
    {
        if (money > 0)
        {
            Cost sc = new Cost();
            sc.Currency = money;
            Cost.CheckResult res = CheckCost(sc);
            if (res == Cost.CheckResult.Success)
            {
                _playerProfile.ApplyCost(sc);
                return true;
            }
        }

        return false;

    }
    /// <summary>
    /// Single-weapon version of the refill, priced by CalculateFullBulletPrice.
    /// </summary>
    public void BuyBullet(WeaponData wd, bool exernalConfirmation)
    {
        Cost sc = new Cost();
        sc.Currency = CalculateFullBulletPrice(wd);
        // A price of zero or less means there is nothing to buy, for example a magazine that is
        // already full, so the method returns without a check, a charge, an event or a save.
        if (sc.Currency > 0)
        {
            Cost.CheckResult res = CheckCost(sc);
            if ((res & Cost.CheckResult.FailedCurrency) != 0)
            {
                BuyFailed(BuyResult.FailedCostCurrency);
            }
            else
            {
                _playerProfile.ApplyCost(sc);
                _playerProfile.SetWeaponBullet(wd, wd.AmmoAmount);
                if (EventOnBuySuccess != null)
                    EventOnBuySuccess();
                Game.Instance.Save();
            }
        }
    }    

    /// <summary>
    /// Buys an upgrade described by a StoreData and adds its ItemData to the inventory. Unlike
    /// BuySkillUpdate, it does not raise any level counter here.
    /// </summary>
    public void BuyUnlockSkillUpdate(StoreData data)
    {
        Cost sc = new Cost();
        // Price index 0 fills Currency and index 1 fills HardCurrency, the same pairing used
        // everywhere in this class that builds a Cost from StorePriceManager.
        sc.Currency = StorePriceManager.GetFinalDataById(data.ItemData.Id, data.Id, 0);
        sc.HardCurrency = StorePriceManager.GetFinalDataById(data.ItemData.Id, data.Id, 1);
        Cost.CheckResult res = CheckCost(sc);
        if ((res & Cost.CheckResult.FailedCurrency) != 0)
        {
            // Only the repair-kit and gold-bag upgrade types log a failed-purchase analytics
            // event; any other type just reaches BuyFailed.
            if (data.ItemData.GetItemType() == ItemData.ItemTypes.RepairKitUpdate)
            {
                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_repair_failed",Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage,100,true)) ;
            }
            if (data.ItemData.GetItemType() == ItemData.ItemTypes.SCBagUpdate)
            {
                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_goldbag_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, 100, true));
            }

            BuyFailed(BuyResult.FailedCostCurrency);
            return;
        }
        // The charge comes first and the item is added second. The save runs before
        // EventOnBuyStoreDataSuccess, so handlers see a state that is already saved.
        _playerProfile.ApplyCost(sc);
        _playerProfile.PlayerInventory.AddItem(data.ItemData);

        if (data.ItemData.GetItemType() == ItemData.ItemTypes.RepairKitUpdate)
        {
            FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_repair", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, 100, true));
        }
        if (data.ItemData.GetItemType() == ItemData.ItemTypes.SCBagUpdate)
        {
            FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_goldbag", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, 100, true));
        }

        Game.Instance.Save();

        if (EventOnBuyStoreDataSuccess != null)
            EventOnBuyStoreDataSuccess(data);
    }


    /// <summary>
    /// Buys the next level of one of six upgrade tracks, chosen by the item type. In each branch
    /// the player's current level for that track indexes the item's UpdateData array. The price
    /// comes from that entry's _id, and on success the level is raised by one. Any other item type
    /// does nothing.
    /// </summary>
    public void BuySkillUpdate(ItemData data)
    {
        if (ItemData.GetItemType(data) == ItemData.ItemTypes.NitrogenUpdate)
        {
            // The level is read before the purchase and used both as the array index and as the
            // analytics value. Example: NitrogenLevel 2 prices UpdateData[2], and after success
            // the level is 3 while the event still reports 2.
            int level = _playerProfile.NitrogenLevel;
            ItemNitrogenUpdate updateData = data as ItemNitrogenUpdate;

            // At the top level, when the level equals UpdateData.Length, nothing happens: no
            // charge, no event and no failure popup.
            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_nitro_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.NitrogenLevel++;
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();

                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_nitro", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                Game.Instance.Save();
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemTypes.ShockUpdate)
        {
            int level = _playerProfile.ShockLevel;
            ItemShockUpdate updateData = data as ItemShockUpdate;

            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_shock_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.ShockLevel++;
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();

                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_shock", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));
                Game.Instance.Save();
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemTypes.OnCarUpdate)
        {
            int level = _playerProfile.OnCarWeaponLevel;
            ItemOnCarWeaponUpdate updateData = data as ItemOnCarWeaponUpdate;
            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_oncar_weapon_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.OnCarWeaponLevel++;

                // The weapon for the level just bought is looked up by id in the item database and
                // equipped at once, so the player does not keep the old weapon after paying.
                string newId = updateData.UpdateData[level].ItemData.Id;
                ItemData dataWeapon = Game.Instance.ItemDatabase[newId];

                _playerProfile.EquipItemWeapon(dataWeapon);
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();

                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_oncar_weapon_since030", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));
                Game.Instance.Save();
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemTypes.InCarUpdata)
        {
            int level = _playerProfile.InCarWeaponLevel;
            ItemInCarWeaponUpdate updateData = data as ItemInCarWeaponUpdate;
            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_incar_weapon_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.InCarWeaponLevel++;;

                string newId = updateData.UpdateData[level].ItemData.Id;
                ItemData dataWeapon = Game.Instance.ItemDatabase[newId];
                _playerProfile.EquipItemWeapon(dataWeapon);
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();
                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_incar_weapon", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));
                Game.Instance.Save();
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemTypes.SCBagUpdate)
        {
            int level = _playerProfile.SCBagLevel;
            ItemSCBagUpdate updateData = data as ItemSCBagUpdate;
            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_goldbag_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.SCBagLevel++;
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();

                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_goldbag", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                Game.Instance.Save();
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemTypes.RepairKitUpdate)
        {

            int level = _playerProfile.RepairKitLevel;
            ItemRepairKitUpdate updateData = data as ItemRepairKitUpdate;
            if (updateData.UpdateData.Length > level)
            {
                Cost sc = new Cost();
                sc.Currency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 0);
                sc.HardCurrency = StorePriceManager.GetFinalDataById(updateData.Id, updateData.UpdateData[level]._id, 1);
                Cost.CheckResult res = CheckCost(sc);
                if ((res & Cost.CheckResult.FailedCurrency) != 0)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_repair_failed", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                    BuyFailed(BuyResult.FailedCostCurrency);
                    return;
                }
                _playerProfile.ApplyCost(sc);
                _playerProfile.RepairKitLevel++;
                
                if (EventOnBuyUpdateItemSuccess != null)
                    EventOnBuyUpdateItemSuccess();

                FlurryManager.Instance.AddEvent(new FlurryEventUpgradeItem("WH_buy_upgrade_repair", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, level, true));

                Game.Instance.Save();
            }
        }
    }

    /// <summary>
    /// Price to top a weapon up to its full AmmoAmount. It reads the current count from the game's
    /// global profile rather than from this helper's profile, and a null weapon costs 0.
    /// </summary>
    public static int CalculateFullBulletPrice(WeaponData wd)
    {
        if (wd != null)
        {
            int currentBullets = Game.Instance.PlayerProfile.GetWeaponBullet(wd);
            // Example: AmmoAmount 30 with 12 loaded gives 18 missing; at 2 per bullet the price is
            // 36. If more bullets are loaded than AmmoAmount, the count and the price go negative.
            int needBullets = wd.AmmoAmount - currentBullets;
            float price = needBullets * wd.BulletPrice;

            // The cast to int drops any fractional part of the float product.
            return (int)price;
        }

        return 0; 
    }

    /// <summary>
    /// Sums the single-weapon prices. Null entries add 0, and any negative prices are summed as
    /// they are.
    /// </summary>
    public static int CalculateFullBulletPrice(WeaponData[] wds)
    {
        int price = 0;
        foreach (WeaponData wd in wds) {
            price += CalculateFullBulletPrice(wd);
        }
        return price;
    }

    /// <summary>
    /// Starts a purchase with no external confirmation.
    /// </summary>
    public void BuyItem(StoreData storeData)
    {
        this.BuyItem(storeData, false);
    }

    /// <summary>
    /// Grants a store entry with no price check and no charge, for items that come inside an
    /// already paid bundle. It does nothing while another purchase is pending, and
    /// BuySuccessedWithBundle clears _storeData again when it finishes.
    /// </summary>
    public void BuyItemWithBundle(StoreData storeData)
    {
        if (_storeData == null)
        {
            _storeData = storeData;
            this.BuySuccessedWithBundle();
        }
    }
    
    /// <summary>
    /// Replaces any pending entry with the new one before dispatching, so at most one purchase is
    /// tracked at a time.
    /// </summary>
    public void BuyItem(StoreData storeData, bool externalConfirmation)
    {
        _storeData = storeData;
        BuyItemInternal(externalConfirmation);
    }

    /// <summary>
    /// Splits the purchase by whether the entry has a valid IapCost. IAP entries go to the native
    /// store and stay pending in _storeData. The others are checked against the balances and then
    /// either granted by BuySuccessed or failed by BuyFailed. The externalConfirmation flag is
    /// passed in and not read here.
    /// </summary>
    private void BuyItemInternal(bool externalConfirmation)
    {
        Debug.Log("[mira] BuyItemInternal in BuyHelper");
        if (_storeData.IapCost.IsValid())
        {
            Debug.Log("[mira] BuyItemInternal - Valid in BuyHelper");
            ProcessRemotePurchase();
        }
        else
        {
            Debug.Log("[mira] BuyItemInternal - inValid in BuyHelper");
            Cost sc = new Cost();
            // Only the affordability check happens here; BuySuccessed reads the same two price
            // indexes again when it charges.
            sc.Currency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id , 0);
			sc.HardCurrency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id, 1);

            Cost.CheckResult res = CheckCost(sc);
            if ((res & Cost.CheckResult.FailedCurrency) != 0)
            {
                BuyFailed(BuyResult.FailedCostCurrency);
            }
            else
            {
                BuySuccessed();
            }
        }
    }    

    /// <summary>
    /// Calls a static Java method named BuyProduct, with signature (String) returning void, through
    /// Unity's AndroidJNI. It passes the entry's IAP id as a new Java UTF string. The method
    /// returns right after the call; the purchase result comes back through a separate call.
    /// </summary>
    private void ProcessRemotePurchase()
    {
        Debug.Log("[mira] ProcessRemotePurchase in BuyHelper");
        IntPtr ip;
        UnityEngine.jvalue[] args = new UnityEngine.jvalue[1];

        // The Java string is built from the pending entry, so _storeData must be set and hold a
        // valid IapCost before this runs.
        args[0].l = AndroidJNI.NewStringUTF(_storeData.IapCost.IapId);

        ip = AndroidJNI.FindClass("com.zenmetor.android.glucnIAP.GlucnIAP");
        IntPtr mid = AndroidJNI.GetStaticMethodID(ip,"BuyProduct", "(Ljava/lang/String;)V");
        AndroidJNI.CallStaticVoidMethod(ip, mid, args);

        Debug.Log("[mira] ProcessRemotePurchase in BuyHelper [" + _storeData.IapCost.IapId + "]");
    }

    /// <summary>
    /// Alternate IAP route through RemotePurchase. It runs only when that service reports it is
    /// available and an entry is pending, and it records an analytics IAP call when the
    /// FlurryManager instance exists.
    /// </summary>
    public void IAPBuyProduct()
    {
        if (RemotePurchase.Instance.IsAvailable() && _storeData != null)
        {
            Debug.Log("IAPBuyProduct");
            RemotePurchase.Instance.BuyProduct(_storeData.IapCost.IapId);

            if (FlurryManager.Instance)
            {
                FlurryManager.Instance.OnBuyIAP();
            }
        }
    }

    /// <summary>
    /// Starts a purchase for a product id presented by a PlayHaven purchase trigger. It returns
    /// early if another purchase is pending, if there is no Game instance or if there is no store
    /// database.
    /// </summary>
    private void PurchasePresentedTriggerHandler(int requestId, PlayHaven.Purchase purchase)
    {
        if (_storeData != null)
        {
            return;
        }

        if (null == Game.Instance)
        {
            return;
        }

        if (Game.Instance.StoreDatabase == null)
            return;

        StoreDatabase sd = Game.Instance.StoreDatabase;

        // Only visible IAP entries are searched, in Order. The id compare here is case-sensitive,
        // and because the loop keeps assigning, the last match in Order wins.
        var data = from i in sd where((i.VisibleOnStore)&&(StoreData.StoreDataType.Iap == i._type)) orderby i.Order select i;
        foreach (StoreData iter in data)
        {
            if (iter._type == StoreData.StoreDataType.Iap && iter.IapCost.IapId == purchase.productIdentifier)
            {
                _storeData = iter;
            }
        }

        // The matched entry goes through the normal BuyItem path, which sends a valid IAP entry to
        // the native purchase call.
        BuyItem(_storeData);
    }

    /// <summary>
    /// Completes a finished IAP purchase for product id. First it finds the matching store entry,
    /// then it grants by item type: vehicles go to the inventory, bundles are split into their
    /// three contents, and anything else adds currency amounts. Each granting branch saves and
    /// clears the pending entry, and nothing is granted when the id does not match the selected
    /// entry.
    /// </summary>
    public void OnIAPPurchaseSucceeded(string id)
    {
        // With no pending entry, for example after a restart, the entry is looked up by id. This
        // compare ignores case, and the last match in Order wins.
        if (_storeData == null && null != Game.Instance)
        {
            StoreDatabase sd = Game.Instance.StoreDatabase;

            var data = from i in sd where ((i.VisibleOnStore) && (StoreData.StoreDataType.Iap == i._type)) orderby i.Order select i;
            foreach (StoreData iter in data)
            {
                if (iter._type == StoreData.StoreDataType.Iap && iter.IapCost.IapId.ToLower().Equals(id.ToLower()))
                {
                    _storeData = iter;
                }
            }
            // This one product id only shows the completion popup and returns. It grants nothing
            // here and leaves _storeData as the search set it.
            if (id == "com.zenmetor.android.wastland_hard1")
            {
                if (PopupManager.Instance != null)
                {
                    PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                                LocaleManager.Instance.GetString("STR_IAP_COMPLETE"),
                                                                PopupManager.PopupType.Medium,
                                                                LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                                "CloseAllWindows", WindowManager.Instance);
                }
                return;
            }
        }
        // A pending entry for a different product is replaced by a lookup of the reported id. This
        // check compares case-sensitively, while the lookup and the later checks ignore case.
        if (_storeData != null && _storeData.IapCost.IapId != id && null != Game.Instance)
        {
            StoreDatabase sd = Game.Instance.StoreDatabase;

            var data = from i in sd where ((i.VisibleOnStore) && (StoreData.StoreDataType.Iap == i._type)) orderby i.Order select i;
            foreach (StoreData iter in data)
            {
                if (iter._type == StoreData.StoreDataType.Iap && iter.IapCost.IapId.ToLower().Equals(id.ToLower()))
                {
                    _storeData = iter;
                }
            }
        }

        // The three branches depend on the pending entry's ItemData; the completion popup in each
        // is skipped when AJavaTools.GetBuildType returns one particular build-type string.
        if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Vehicle)
        {
            if (_storeData.IapCost.IapId.ToLower().Equals(id.ToLower()))
            {
                string BuildType = AJavaTools.GetBuildType();
                if (PopupManager.Instance != null && BuildType != "amazon")
                {
                    PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                                LocaleManager.Instance.GetString("STR_IAP_COMPLETE"),
                                                                PopupManager.PopupType.Medium,
                                                                LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                                "CloseAllWindows", WindowManager.Instance);
                }
                // A vehicle bought by IAP goes straight into the inventory; no currency is
                // charged.
                _playerProfile.PlayerInventory.AddItem(_storeData.ItemData);

                if (EventOnBuyStoreDataSuccess != null)
                    EventOnBuyStoreDataSuccess(_storeData);

                // The analytics event carries the vehicle's item id, plus a key and value
                // parameter taken from the product id.
                FlurryEventBuy buyEvent = new FlurryEventBuy("WH_buy_car",new ItemType(_storeData.ItemData.Id),true);
                ItemType itemTypeTemp = new ItemType(id);
                buyEvent.AddParameter(itemTypeTemp.GetKeyString(), itemTypeTemp.GetValueString(),true);
                FlurryManager.Instance.AddEvent(buyEvent);

                Game.Instance.Save();

                _storeData = null;
            }
        }
        else if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.IapBundle)
        {
            if (_storeData.IapCost.IapId.ToLower().Equals(id.ToLower()))
            {
                _storeDataWithIapBundle = _storeData;
                ItemIapBundle itemIapBundle = (ItemIapBundle)_storeDataWithIapBundle.ItemData;
                // _storeData is cleared before the three events fire. A handler that calls
                // BuyItemWithBundle then passes that method's null check, and
                // BuySuccessedWithBundle clears it again after each item.
                _storeData = null;
                // Each bundle slot resolves its own StoreData from the slot's item and ItemId. All
                // three slots are raised in order 0, 1, 2.
                EventOnBuyStoreDataWithBundle(itemIapBundle._bundleInfo0._item.GetStoreDataById(itemIapBundle._bundleInfo0.ItemId));
                EventOnBuyStoreDataWithBundle(itemIapBundle._bundleInfo1._item.GetStoreDataById(itemIapBundle._bundleInfo1.ItemId));
                EventOnBuyStoreDataWithBundle(itemIapBundle._bundleInfo2._item.GetStoreDataById(itemIapBundle._bundleInfo2.ItemId));

                string BuildType = AJavaTools.GetBuildType();
                if (PopupManager.Instance != null && BuildType != "amazon")
                {
                    PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                                LocaleManager.Instance.GetString("STR_IAP_COMPLETE"),
                                                                PopupManager.PopupType.Medium,
                                                                LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                                "CloseAllWindows", WindowManager.Instance);
                }

                FlurryEventWithTotalMileSection buyEvent = new FlurryEventWithTotalMileSection("WH_buy_promotion_bundle", Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage,true);
                ItemType itemTypeTemp = new ItemType(id);
                buyEvent.AddParameter(itemTypeTemp.GetKeyString(), itemTypeTemp.GetValueString(), true);
                FlurryManager.Instance.AddEvent(buyEvent);

                Game.Instance.Save();

                _storeData = null;
                _storeDataWithIapBundle = null;
            }
        }
        else
        {
            // This branch covers every other item type. It grants currency amounts from the
            // entry's price table rather than adding an item.
            if (_storeData.IapCost.IapId.ToLower().Equals(id.ToLower()))
            {
                // Price index 2 is passed to AddCurrency and also added to ResultGold, while index
                // 3 is passed to AddHardCurrency. The local names are kept as they stand. Example:
                // values 500 and 10 add 500 to the first balance and to ResultGold, and 10 to the
                // second balance.
                int hardCurrency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData.Id, 2);
                int medals = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData.Id, 3);

                _playerProfile.AddCurrency(hardCurrency);
                _playerProfile.AddHardCurrency(medals);
                _playerProfile.PlayerAchievement.ResultGold += hardCurrency;

                if (EventOnBuyStoreDataSuccess != null)
                    EventOnBuyStoreDataSuccess(_storeData);
                string BuildType = AJavaTools.GetBuildType();
                if (PopupManager.Instance != null && BuildType != "amazon")
                {
                    PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                                LocaleManager.Instance.GetString("STR_IAP_COMPLETE"),
                                                                PopupManager.PopupType.Medium,
                                                                LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                                "CloseAllWindows", WindowManager.Instance);
                }
                Game.Instance.Save();

                _storeData = null;
            }
        }
    }

    /// <summary>
    /// Grants a soft-currency purchase after the caller has checked funds. It charges the price
    /// again by reading indexes 0 and 1, then grants, raises the event, saves and clears the
    /// pending entry. For an entry with a valid IapCost it does nothing and leaves _storeData set.
    /// </summary>
    public void BuySuccessed()
    {
        if (!_storeData.IapCost.IsValid())
        {
            Cost sc = new Cost();
            sc.Currency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id , 0);
            sc.HardCurrency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id, 1);

            // The charge is applied without a second affordability check, so the caller must have
            // run CheckCost first, as BuyItemInternal does.
            _playerProfile.ApplyCost(sc);
            if (_storeData.ItemData != null)
            {
                // Consumables are added GiveNumber times in one call and logged with their item
                // and store ids. Any other item is added once.
                if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Consumption)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventConsumables(_storeData.ItemData.Id, _storeData.Id, Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage));
                    _playerProfile.PlayerInventory.AddItem(_storeData.ItemData, _storeData.GiveNumber);
                }
                else
                {
                    _playerProfile.PlayerInventory.AddItem(_storeData.ItemData);

                    if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Weapon)
                    {
                        // A newly bought weapon also receives a full AmmoAmount of bullets, added
                        // on top of any count the profile already holds.
                        _playerProfile.AddWeaponBullet(_storeData.ItemData, ((WeaponData)_storeData.ItemData).AmmoAmount);
                    }
                }
            }
            // Of the types not excluded here, only vehicles get a purchase analytics event.
            if (_storeData.ItemData != null && ItemData.GetItemType(_storeData.ItemData) != ItemData.ItemTypes.Nitrogen && ItemData.GetItemType(_storeData.ItemData) != ItemData.ItemTypes.Shock && ItemData.GetItemType(_storeData.ItemData) != ItemData.ItemTypes.Weapon)
            {
                if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Vehicle)
                {
                    FlurryManager.Instance.AddEvent(new FlurryEventBuy("WH_buy_car", new ItemType(_storeData.ItemData.Id), true));
                }
            }

            if (EventOnBuyStoreDataSuccess != null)
                EventOnBuyStoreDataSuccess(_storeData);

            Game.Instance.Save();

            // Clearing the pending entry lets the next BuyItemWithBundle or trigger-driven
            // purchase proceed.
            _storeData = null;
        }
    }

	/// <summary>
	/// Grants the pending entry for free, as one part of a paid bundle. It expects _storeData to be
	/// set, which BuyItemWithBundle does just before calling it.
	/// </summary>
	public void BuySuccessedWithBundle()
	{
		if (_storeData.ItemData != null)
		{
        	// Consumables add GiveNumber units, currency entries add their index 2 and index 3
        	// amounts as OnIAPPurchaseSucceeded does, and all other items are added once, with
        	// full ammo for weapons.
        	if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Consumption)
        	{
                _playerProfile.PlayerInventory.AddItem(_storeData.ItemData, _storeData.GiveNumber);
        	}
            else if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Currency)
        	{
                int hardCurrency = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id, 2);
				int medals = StorePriceManager.GetFinalDataById(_storeData.ItemData.Id, _storeData._id, 3);
				
				_playerProfile.AddCurrency(hardCurrency);
				_playerProfile.AddHardCurrency(medals);
				_playerProfile.PlayerAchievement.ResultGold += hardCurrency;
        	}
        	else
        	{
        		_playerProfile.PlayerInventory.AddItem(_storeData.ItemData);

        		if (ItemData.GetItemType(_storeData.ItemData) == ItemData.ItemTypes.Weapon)
        		{
    				_playerProfile.AddWeaponBullet(_storeData.ItemData, ((WeaponData)_storeData.ItemData).AmmoAmount);
				}
        	}
        }
		
		// Raised with the entry before it is cleared, so handlers still receive the StoreData that
		// was granted.
		if (EventOnBuyStoreDataSuccessWithBundle != null)
    		EventOnBuyStoreDataSuccessWithBundle(_storeData);		

        Game.Instance.Save();

        _storeData = null;
	}

    /// <summary>
    /// Reports a failed purchase and always clears the pending entry. Each result gets its own
    /// popup: FailedIAP and FailedIAPTimeout show a one-button IAP message, and FailedCostCurrency
    /// offers a two-button prompt. The other BuyResult values show nothing.
    /// </summary>
    public void BuyFailed(BuyResult result)
    {
        // Whatever the result, a pending non-IAP entry is logged with the out-of-currency
        // analytics event. Skill upgrades bought through BuyUnlockSkillUpdate or BuySkillUpdate do
        // not set _storeData, so they reach this point only if some other entry is still pending.
        if (_storeData != null && (_storeData._type != StoreData.StoreDataType.Iap))
        {           
            FlurryManager.Instance.AddEvent(new FlurryEventBuy("WH_buy_out_of_currency", new ItemType(_storeData.ItemData.Id), true));
        }

        if (result == BuyResult.FailedIAP)
        {
            string BuildType = AJavaTools.GetBuildType();
            if (PopupManager.Instance != null && BuildType != "amazon")
            {
                PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                            LocaleManager.Instance.GetString("STR_IAP_FAILED"),
                                                            PopupManager.PopupType.Medium,
                                                            LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                            "CloseAllWindows", WindowManager.Instance);
            }
        }

        if (result == BuyResult.FailedIAPTimeout)
        {
            string BuildType = AJavaTools.GetBuildType();
            if (PopupManager.Instance != null && BuildType != "amazon")
            {
                PopupManager.Instance.ShowSingleButtonPopup(LocaleManager.Instance.GetString("STR_IAP_TITLE"),
                                                            LocaleManager.Instance.GetString("STR_IAP_TIMEOUT"),
                                                            PopupManager.PopupType.Medium,
                                                            LocaleManager.Instance.GetString("STR_IAP_OK"),
                                                            "CloseAllWindows", WindowManager.Instance);
            }
        }

        // The out-of-gold prompt needs StoreController.Instance, because its button callback is
        // sent to that controller.
        if (result == BuyResult.FailedCostCurrency && StoreController.Instance != null)
        {
            string title = String.Empty;
            string desc = LocaleManager.Instance.GetString("STR_USUAL_POP_UP_NOGOLD");
            string strLeft = LocaleManager.Instance.GetString("STR_OK");
            string strRight = LocaleManager.Instance.GetString("STR_RATE_BUTTON2");
            // The callback name depends on game state: the main menu uses EventStorePopUp and
            // every other state uses EventStorePopupInRecommend.
            if (Game.Instance.gameState == Game.GameState.GS_MainMenu)
            {
                if (PopupManager.Instance != null)
                {
                    // The STR_RATE_BUTTON2 text is passed before the STR_OK text, so the two
                    // buttons keep that order in the popup.
                    PopupManager.Instance.ShowTwoButtonPopup(title, desc, PopupManager.PopupType.Medium, strRight,
                        strLeft, "EventStorePopUp", StoreController.Instance);
                }
            }
            else
            {
                if (PopupManager.Instance != null)
                {
                    PopupManager.Instance.ShowTwoButtonPopup(title, desc, PopupManager.PopupType.Medium, strRight,
                        strLeft, "EventStorePopupInRecommend", StoreController.Instance);
                }
            }
        }
        
        // Clearing last means the popups above have already been shown for the entry being failed.
        _storeData = null;
    }

    /// <summary>
    /// Same flag-style check as CheckCost: needing more stars than the player has adds
    /// FailedMinimumStar.
    /// </summary>
    public Requirements.CheckResult CheckRequirements(Requirements req)
    {
        Requirements.CheckResult res = Requirements.CheckResult.Success;
        if (req.NumberOfStar > _playerProfile.CurrentStar)
        {
            res |= Requirements.CheckResult.FailedMinimumStar;
        }

        return res;
    }

    /// <summary>
    /// Outcome codes passed to BuyFailed. Only FailedCostCurrency, FailedIAP and FailedIAPTimeout
    /// produce a popup there.
    /// </summary>
    public enum BuyResult
    {
        Success = 0,
        SugestedItemSuccess,
        FailedCostCurrency,
        FailedCancel,
        FailedSugestedItemCancel,
        FailedIAP,
        FailedIAPCancelled,
        FailedIAPTimeout,
        FailedAnotherOrderInProgress // not use but just make it here
    }
	
	/// <summary>
	/// Credits a balance from a short code: the first character picks the balance and the rest is
	/// parsed as an integer. Example: "A250" adds 250 through AddCurrency, and "b5" adds 5 through
	/// AddHardCurrency.
	/// </summary>
	public void GoodsComplete(string strItem)
	{
		Debug.Log("[mira.ven goods] enter" + strItem);
		// Strings shorter than two characters have no amount and are ignored. Any first letter
		// other than A or B, in either case, is also ignored.
		if (strItem.Length < 2)
		{
			return;
		}
		string strValue = strItem.Substring(1);
		if (strItem[0] == 'A' || strItem[0] == 'a')
		{
			// int.Parse throws when the rest is not a plain integer, so the code must be well
			// formed before it is passed in.
			_playerProfile.AddCurrency(int.Parse(strValue));
		}
		else if (strItem[0] == 'B' || strItem[0] == 'b')
		{
			_playerProfile.AddHardCurrency(int.Parse(strValue));
		}
	}
}
