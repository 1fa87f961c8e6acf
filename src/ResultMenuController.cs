/*
 * Fills and drives the end-of-run result panel. Awake and InitResultMenu both hide the Game Center
 * button and the leaderboard. InitResultMenu then writes the localized distance, best distance,
 * score and gold texts and sets the new-record icon. A badge shows how many store entries the
 * player can afford right now, with upgrades priced at the player's current level. Button presses
 * arrive by method name and hand off to the game, store, task and analytics singletons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ResultMenuController : MonoBehaviour
{
    // Panel Content
    public GameObject _iconNewRecord;
    public SpriteText _reachMileText;
    public SpriteText _bestMileText;
    public SpriteText _getGoldText;
    public SpriteText _uploadScoreText;
    public SpriteText _validPowerUpItemNumber;

    public SpriteRoot _vailidPowerCircle;
    
    public UIButton _btnPlayAgain;
    public UIButton _btnStore;
    public UIButton _btnMainMenu;
    public UIButton _btnGameCenter;
    public UIButton _btnMission;
    public LeaderboardPanelController _leaderboradPanel;

    public SfxPlayer[] _playAgainButtonSfx;
    public SfxPlayer[] PlayAgainButtonSfx
    {
        get
        {
            return _playAgainButtonSfx;
        }
    }

    // Unity Function

    void Awake()
    {
        // Each button calls the method named here on the given script, so these strings must match
        // the handler names below; renaming a handler silently disconnects its button.
        _btnPlayAgain.scriptWithMethodToInvoke = this;
        _btnPlayAgain.methodToInvoke = "OnInputPlayAgain";

        _btnMainMenu.scriptWithMethodToInvoke = this;
        _btnMainMenu.methodToInvoke = "OnInputMainMenu";

        _btnStore.scriptWithMethodToInvoke = this;
        _btnStore.methodToInvoke = "OnInputStore";

        _btnGameCenter.Hide(true);

        // Found by path under this object; the leaderboard object and all its children are
        // deactivated.
        GameObject leaderBoardRoot = transform.Find("Panel/LeaderboardController").gameObject;
        if (leaderBoardRoot != null)
        {
            leaderBoardRoot.SetActiveRecursively(false);
        }

        _btnMission.scriptWithMethodToInvoke = this;
        _btnMission.methodToInvoke = "OnInputMission";
    }


    void OnDestroy()
    {

    }

    public void InitResultMenu(float reachMile, float bestMile, int star, bool isNewRecord, int gold)
    {
        // This repeats the hiding from Awake, so the button and leaderboard stay hidden on every
        // result shown.
        _btnGameCenter.Hide(true);

        GameObject leaderBoardRoot = transform.Find("Panel/LeaderboardController").gameObject;
        if (leaderBoardRoot != null)
        {
            leaderBoardRoot.SetActiveRecursively(false);
        }

        string str;
        
        str = LocaleManager.Instance.GetString("STR_RESULT_MAIN_TITLE");
        _reachMileText.Text = string.Format(str, reachMile);
        

        str = LocaleManager.Instance.GetString("STR_RESULT_SUB_TITLE");
        _bestMileText.Text = string.Format(str, bestMile);

        str = LocaleManager.Instance.GetString("STR_RESULT_UPLOAD_SCORE_TITLE");
        // Adding 0.005 before scaling and truncating rounds to the nearest hundredth: 3.218
        // becomes 322 and 3.226 becomes 323.
        _uploadScoreText.Text = string.Format(str, (int)((reachMile + 0.005f) * 100));

        // N0 adds thousands grouping and drops decimals, e.g. 12345 becomes 12,345 under an
        // English-style culture.
        _getGoldText.Text = Define.SoftCurrencyChar + " " + gold.ToString("N0");

        if (isNewRecord)
        {
            _iconNewRecord.SetActiveRecursively(true);
        }
        else
        {
            _iconNewRecord.SetActiveRecursively(false);
        }

        // Refreshes the affordable-item badge with the current balances each time results are
        // shown.
        UpdateValidPowerUpItemNumber();
    }

    public void UpdateValidPowerUpItemNumber()
    {
        // The number and its circle are shown only when at least one entry is affordable; at zero
        // both are hidden and the old text is left unchanged.
        int validPowerUpItemNumber = GetValidPowerUpItemNumber();

        if (validPowerUpItemNumber > 0)
        {
            _validPowerUpItemNumber.Hide(false);
            _vailidPowerCircle.Hide(false);
            _validPowerUpItemNumber.Text = validPowerUpItemNumber.ToString();
        }
        else
        {
            _validPowerUpItemNumber.Hide(true);
            _vailidPowerCircle.Hide(true);
        }
    }

    private int GetValidPowerUpItemNumber()
    {
        // Only store-visible entries of these eight types are considered, sorted by Order; entries
        // of any other type are never counted.
        var validItems =
            from i in Game.Instance.StoreDatabase
            where i.VisibleOnStore &&
                (ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.InCarUpdata ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.OnCarUpdate ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.NitrogenUpdate ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.ShockUpdate ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.RepairKitUpdate ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.SCBagUpdate ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.Consumption ||
                    ItemData.GetItemType(i.ItemData) == ItemData.ItemTypes.Vehicle)
            orderby i.Order
            select i;
            
        int number = 0;

        // Balances are read once, so each entry is judged on its own: two items costing 60 each
        // both count when the player has 100 coins.
        int curCoin = Game.Instance.PlayerProfile.CurrentCurrency;
        int curDiamond = Game.Instance.PlayerProfile.CurrentHardCurrency;

        foreach (StoreData item in validItems)
        {
            // The nitrogen, shock, on-car and in-car upgrades share one rule, and each reads its
            // own level from the profile.
            if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.NitrogenUpdate)
            {  
                int level = Game.Instance.PlayerProfile.NitrogenLevel;

                ItemNitrogenUpdate updateItem = (ItemNitrogenUpdate)item.ItemData;

                // The level indexes UpdateData. A level past the last entry means fully upgraded,
                // so nothing is counted: with length 3 and level 3 the test 2 >= 3 fails.
                if (updateItem.UpdateData.Length - 1 >= level)
                {
                    // The second id selects the price entry for the player's current upgrade step.
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    // A positive diamond price decides alone. Coins are compared only when the
                    // diamond price is zero or less, so an entry costing 0 of both counts with any
                    // non-negative coin balance.
                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.ShockUpdate)
            {
                int level = Game.Instance.PlayerProfile.ShockLevel;

                ItemShockUpdate updateItem = (ItemShockUpdate)item.ItemData;

                if (updateItem.UpdateData.Length - 1 >= level)
                {
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.OnCarUpdate)
            {
                int level = Game.Instance.PlayerProfile.OnCarWeaponLevel;

                ItemOnCarWeaponUpdate updateItem = (ItemOnCarWeaponUpdate)item.ItemData;

                if (updateItem.UpdateData.Length - 1 >= level)
                {
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.InCarUpdata)
            {
                int level = Game.Instance.PlayerProfile.InCarWeaponLevel;

                ItemInCarWeaponUpdate updateItem = (ItemInCarWeaponUpdate)item.ItemData;

                if (updateItem.UpdateData.Length - 1 >= level)
                {
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.SCBagUpdate)
            {
                // Bag and repair kit upgrades are priced at the level step only when the star
                // requirement is met or one is already owned. Otherwise the base store entry's
                // price is checked.
                Requirements.CheckResult checkResult = CheckRequirements(item.Requirements);

                if (checkResult == Requirements.CheckResult.Success || Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(item.ItemData) > 0)
                {
                    int level = Game.Instance.PlayerProfile.SCBagLevel;

                    ItemSCBagUpdate updateItem = (ItemSCBagUpdate)item.ItemData;

                    if (updateItem.UpdateData.Length - 1 >= level)
                    {
                        StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			            int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			            int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                        if (diamondCost > 0)
                        {
                            if (curDiamond >= diamondCost)
                            {
                                number++;
                            }
                        }
                        else
                        {
                            if (curCoin >= coinCost)
                            {
                                number++;
                            }
                        }
                    }
                }
                else
                {
                    // The base entry's price is keyed by the store entry's own id rather than by
                    // an upgrade step.
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(item.ItemData.Id, item._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.RepairKitUpdate)
            {
                // Same rule as the bag upgrade, with the repair kit level.
                Requirements.CheckResult checkResult = CheckRequirements(item.Requirements);

                if (checkResult == Requirements.CheckResult.Success || Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(item.ItemData) > 0)
                {
                    int level = Game.Instance.PlayerProfile.RepairKitLevel;

                    ItemRepairKitUpdate updateItem = (ItemRepairKitUpdate)item.ItemData;

                    if (updateItem.UpdateData.Length - 1 >= level)
                    {
                        StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(updateItem.Id, updateItem.UpdateData[level]._id);
			            int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			            int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                        if (diamondCost > 0)
                        {
                            if (curDiamond >= diamondCost)
                            {
                                number++;
                            }
                        }
                        else
                        {
                            if (curCoin >= coinCost)
                            {
                                number++;
                            }
                        }
                    }
                }
                else
                {
                    StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(item.ItemData.Id, item._id);
			        int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			        int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                    if (diamondCost > 0)
                    {
                        if (curDiamond >= diamondCost)
                        {
                            number++;
                        }
                    }
                    else
                    {
                        if (curCoin >= coinCost)
                        {
                            number++;
                        }
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.Consumption)
            {
                // Consumables are priced from the base store entry, with no level or requirement
                // check.
                StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(item.ItemData.Id, item._id);
			    int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			    int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                if (diamondCost > 0)
                {
                    if (curDiamond >= diamondCost)
                    {
                        number++;
                    }
                }
                else
                {
                    if (curCoin >= coinCost)
                    {
                        number++;
                    }
                }
            }
            else if (ItemData.GetItemType(item.ItemData) == ItemData.ItemTypes.Vehicle
                && item.ItemData.Id != "car01")
            {
                // Vehicles other than the one with Id car01 are counted whenever they are
                // affordable; ownership is not checked.
                StoreDataRemoter itemData = StorePriceManager.Instance.GetDataById(item.ItemData.Id, item._id);
			    int coinCost = StorePriceManager.GetFinalDataById(itemData, 0);
			    int diamondCost = StorePriceManager.GetFinalDataById(itemData, 1);

                if (diamondCost > 0)
                {
                    if (curDiamond >= diamondCost)
                    {
                        number++;
                    }
                }
                else
                {
                    if (curCoin >= coinCost)
                    {
                        number++;
                    }
                }
            }
        }

        return number;
    }

    private Requirements.CheckResult CheckRequirements(Requirements req)
	{	
        // Starts at Success and ORs in failure flags. The caller compares with == Success, so any
        // flag that is set makes the requirement unmet.
        Requirements.CheckResult result = Requirements.CheckResult.Success;
        
		// The star count is the only condition tested.
		if (req.NumberOfStar > Game.Instance.PlayerProfile.CurrentStar)
        {
            result |= Requirements.CheckResult.FailedMinimumStar;
        }

		return result;
	}

    // Message Function

    void OnInputPlayAgain()
    {
        // Stats are carried over and the menu is closed first. Analytics, the sound and the
        // tutorial reset follow, and Game.PlayAgain runs last, after unused assets are unloaded.
        StatisticDebugInfo.Instance.CarryToSum();

        InGameMenuController.Instance.CloseResultMenu();

        FlurryManager.Instance.RetryTimeInASession++;
        FlurryManager.Instance.RetryTimes++;
        FlurryManager.Instance.SessionRetryTimes++;
        // The retry event is sent only when AreaId is above 0. Miles are truncated to two
        // decimals, e.g. 3.4567 gives 345, then 3.45.
        if (Game.Instance.AreaId > 0)
        {
            float miles = Game.Instance.Player.SelfCarState.GetMiles;
            miles = Mathf.FloorToInt(miles * 100) / 100f;
            FlurryManager.Instance.AddEvent(new FlurryEvent1stRetry(miles));
        }

        // The integer Range excludes its upper bound. For an empty array it returns 0, which the
        // bounds check rejects, so no sound plays.
        int rindex = UnityEngine.Random.Range(0, PlayAgainButtonSfx.Length);
        if (rindex >= 0 && rindex < PlayAgainButtonSfx.Length)
        {
            PlayAgainButtonSfx[rindex].Play();
        }
        
        TutorialManager.Instance.Init();
        Resources.UnloadUnusedAssets();
        BGMusic.Instance.PlayRandom();
        Game.Instance.PlayAgain();
    }

    void OnInputStore()
    {
        StoreController.Instance.ShowStorePanel();

        // Guarded because Player or its car state may be absent; miles are truncated to hundredths
        // as in OnInputPlayAgain.
        if (Game.Instance.Player && Game.Instance.Player.SelfCarState)
        {
            float miles = Game.Instance.Player.SelfCarState.GetMiles;
            miles = Mathf.FloorToInt(miles * 100) / 100f;
            FlurryManager.Instance.AddEvent(new FlurryEvent1stStore(miles));
        }
    }

    void OnInputMainMenu()
    {
        // The tap sound plays before the menu closes and the game moves to the main menu.
        InGameMenuController.Instance.BtnTapSfx.Play();
        InGameMenuController.Instance.CloseResultMenu();
        Game.Instance.GoToMainMenu();
    }

    void OnInputLeaderBord()
    {
        // A press while not authenticated only starts authentication, so a second press is needed
        // to open today's board.
        if (GameCenterControl.Instance.IsAuthenticated())
        {
            LeaderboardManager.Instance.ShowLeaderBoardToday();   
        }
        else
        {
            GameCenterControl.Instance.Authenticate();
        }

        InGameMenuController.Instance.BtnTapSfx.Play();
    }

    void OnInputMission()
    {
        // Opens the task panel from the result screen.
        InGameTaskUIController.Instance.ShowUnlockTaskPanel();
    }

    // End

    void OnAnimatedPopEnd()
    {
    }

    IEnumerator DelayPauseGame()
    {
        // Waits one second of scaled time, then calls Game.Pause with false.
        yield return new WaitForSeconds(1f);
        Game.Instance.Pause(false);
    }
}
