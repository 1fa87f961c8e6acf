/*
 * Drives the store through simulated taps on UI paths and reads the cards back as text. OpenStore
 * writes a save on a first start, restarts into the main menu from it, sets the coins and opens
 * one tab. Judged by the cards each test expects, tabs 0 to 4 hold vehicles, power-ups,
 * consumables, bank packs and bundles, and weapons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The store from the main menu: its categories, buying with coins, equipping, the bank's billing, and the cost and
// requirement rules.
public class StoreTests
{
	/// <summary>
	/// Path prefix for the store list; each card is a clone of its template, hence the (Clone)
	/// names the taps append.
	/// </summary>
	const string List = "CombatSceneRoot/Store/Panel/List/";

	// A saved game at the main menu with coins, the store open on a category.
	static PlayerProfile OpenStore(int coins, int tab)
	{
		// The first start writes a fresh save; the second loads it and lands on the main menu,
		// where every store test begins.
		GameSession.Start(true);
		GameSession.Start(false);
		Game.Instance.PlayerProfile.SetCurrency(coins);
		GameSession.Run("wait 1", "tap CombatSceneRoot/MainMenu/StoreBtn", "tap CombatSceneRoot/Store/Panel/Tab" + tab);
		return Game.Instance.PlayerProfile;
	}

	// The shown texts of each card in the list.
	static string[] Cards()
	{
		// Each card becomes one string: its active, non-empty SpriteText labels joined by " | " in
		// child order, so a hidden or blank label leaves no gap.
		UIScrollList list = StoreController.Instance._list;
		return Enumerable.Range(0, list.Count).Select(i => string.Join(" | ", list.GetItem(i).GetComponentsInChildren<SpriteText>()
			.Where(t => t.gameObject.active && t.Text != "").Select(t => t.Text))).ToArray();
	}

	/// <summary>
	/// Gets a component on the card at the index, used to call a controller without a tap.
	/// </summary>
	static T Card<T>(int index) where T : Component
	{
		return StoreController.Instance._list.GetItem(index).GetComponent<T>();
	}

	[Fact]
	public void EachCategoryListsItsCardsWithNamePriceAndState()
	{
		OpenStore(150, 0);
		// With 150 coins, the owned car01 shows In use and the other two vehicles show only their
		// prices, 100 and 2,000.
		Assert.Equal(new[] { "In use", "< 100", "< 2,000" }, Cards());

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab1");
		string[] powerUps = Cards();
		Assert.Equal(6, powerUps.Length);
		Assert.Equal("< 30 | Nitro lasts 4 seconds. | Upgrade", powerUps[0]);
		Assert.Equal("< 200 | Each gold bag gives 50 coins. | Unlock", powerUps[4]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab2");
		Assert.Equal("< 20 | A shock that blasts every mutant ahead. | X 1 | Owned: 0", Cards()[0]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab3");
		Assert.Equal(new[] { "Bag of Coins | < 1,000", "Chest of Coins | < 5,000" }, Cards().Take(2));
		Assert.Contains("Starter Bundle", Cards()[2]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab4");
		Assert.Equal(new[] { "Machine Gun | Details | Equipped", "Rocket Launcher | 100 | Details" }, Cards().Take(2));
	}

	[Fact]
	public void BuyingAVehicleAWeaponAnUpgradeAndAConsumablePaysCoinsAndIsSaved()
	{
		PlayerProfile profile = OpenStore(400, 0);

		// From 400 coins: car02 costs 100, then the launcher 100, the first nitro level 30 and one
		// SuperShock 20, ending at 150.
		GameSession.Run("tap " + List + "ItemVehicleCard(Clone)/Buy");
		Assert.Equal(300, profile.CurrentCurrency);
		Assert.Equal(1, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["car02"]));
		Assert.Equal("Use", Cards()[1]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab4", "tap " + List + "ItemWeaponCard(Clone)/Buy");
		Assert.Equal(200, profile.CurrentCurrency);
		Assert.Equal("Rocket Launcher | Equip | Details", Cards()[1]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab1", "tap " + List + "ItemSkillCard(Clone)/Upgrade");
		Assert.Equal(170, profile.CurrentCurrency);
		Assert.Equal(1, profile.NitrogenLevel);
		// The next nitro level is priced at 60, double the first.
		Assert.StartsWith("< 60", Cards()[0]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab2", "tap " + List + "ItemSkillCard(Clone)/Buy");
		Assert.Equal(150, profile.CurrentCurrency);
		Assert.EndsWith("Owned: 1", Cards()[0]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Close", "tap CombatSceneRoot/MainMenu/MissionsBtn");
		Assert.Equal("150", GameSession.Text("CombatSceneRoot/Tasks/All/Coins"));

		// A restart reloads from the save, so each purchase must have been written.
		GameSession.Start(false);
		profile = Game.Instance.PlayerProfile;
		Assert.Equal(150, profile.CurrentCurrency);
		Assert.Equal(1, profile.NitrogenLevel);
		Assert.Equal(1, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["car02"]));
		Assert.NotNull(profile.PlayerInventory["weapon02"]);
		Assert.Equal(1, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["SuperShock"]));
	}

	[Fact]
	public void ABuyWithoutEnoughCoinsOffersTheBankAndALockedItemSaysSoWithoutChangingTheProfile()
	{
		// 99 coins is one short of car02's 100, so the buy ends at a popup whose second button
		// opens the bank.
		PlayerProfile profile = OpenStore(99, 0);

		GameSession.Run("tap " + List + "ItemVehicleCard(Clone)/Buy");
		Assert.Equal("You don't have enough coins. Get more in the bank?", GameSession.Text("Popup(Clone)/Message"));
		GameSession.Run("tap Popup(Clone)/Two");
		Assert.NotNull(GameObject.Find("CombatSceneRoot/Store/Bank/List/ItemIAPCard(Clone)"));
		GameSession.Run("tap CombatSceneRoot/Store/Bank/Back", "tap CombatSceneRoot/Store/Panel/Tab1");
		Assert.EndsWith("Unlock", Cards()[4]);
		GameSession.Run("tap " + List + "ItemSkillCard(Clone)/Upgrade 5");

		Assert.NotNull(GameObject.Find("Popup(Clone)"));
		Assert.Equal(99, profile.CurrentCurrency);
		Assert.Equal(0, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["car02"]));
		Assert.Equal(0, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["GoldBagUpdate"]));
	}

	[Fact]
	public void EquippingAVehicleAndAWeaponChangesTheEquipmentAndTheNextRunUsesThem()
	{
		// With no coins, car02 and weapon02 go straight into the inventory, with ten rounds for
		// the launcher.
		PlayerProfile profile = OpenStore(0, 0);
		profile.PlayerInventory.AddItem(Game.Instance.ItemDatabase["car02"]);
		profile.PlayerInventory.AddItem(Game.Instance.ItemDatabase["weapon02"]);
		profile.AddWeaponBullet(Game.Instance.ItemDatabase["weapon02"], 10);
		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab0", "tap " + List + "ItemVehicleCard(Clone)/Use",
			"tap CombatSceneRoot/Store/Panel/Tab4", "tap " + List + "ItemWeaponCard(Clone)/Equip");

		Assert.Equal("car02", profile.GetEpuippedVehicle().Id);
		// The chosen launcher takes the first weapon slot and the in-car weapon stays second.
		Assert.Equal(new[] { "weapon02", "InCarWeapon_1" }, profile.GetEpuippedWeapon().Select(w => w.Id));
		Assert.Equal("Rocket Launcher | Details | Equipped", Cards()[1]);

		GameSession.Run("tap CombatSceneRoot/Store/Panel/Close", "tap CombatSceneRoot/MainMenu/PlayBtn", "wait 1");

		// Play starts a run, whose car and on-car weapon must be the equipped ones.
		Assert.Equal("car02", Game.Instance.Player.SelfCarState.InUseVehicleData.Id);
		Assert.Equal("weapon02", Game.Instance.Fcs.GetUsingOnCarWeapon()._weaponData.Id);
	}

	[Fact]
	public void BankPacksAndBundlesGoToBillingWhichAnswersUnpaid()
	{
		// Each billing answer arrives within the four-second wait as a failure popup.
		PlayerProfile profile = OpenStore(0, 3);
		const string failed = "The purchase failed. Nothing was charged.";

		GameSession.Run("tap " + List + "ItemIAPBundleCard(Clone)/Buy", "wait 4");
		Assert.Equal(failed, GameSession.Text("Popup(Clone)/Message"));
		GameSession.Run("tap Popup(Clone)/One", "tap CombatSceneRoot/Store/Panel/Bank");
		// Two bank buys in a row each get their own failure popup, and none is left open before
		// the next tap.
		for (int i = 0; i < 2; i++)
		{
			Assert.Null(GameObject.Find("Popup(Clone)"));
			GameSession.Run("tap CombatSceneRoot/Store/Bank/List/ItemIAPCard(Clone)/Buy", "wait 4");
			Assert.Equal(failed, GameSession.Text("Popup(Clone)/Message"));
			GameSession.Run("tap Popup(Clone)/One");
		}

		// Failed billing grants nothing: no coins, no car, no consumable.
		Assert.Equal(0, profile.CurrentCurrency);
		Assert.Equal(0, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["car02"]));
		Assert.Equal(0, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["SuperShock"]));
	}

	[Fact]
	public void CoinsMustCoverThePriceUpgradesStopAtTheTopLevelAndStarsUnlock()
	{
		// 29 coins is one short of the first nitro level's 30, so the tap changes nothing and
		// opens a popup.
		PlayerProfile profile = OpenStore(29, 1);
		GameSession.Run("tap " + List + "ItemSkillCard(Clone)/Upgrade");
		Assert.Equal(0, profile.NitrogenLevel);
		Assert.Equal(29, profile.CurrentCurrency);
		GameSession.Run("tap Popup(Clone)/One");

		// 90 coins pay 30 then 60, reaching level 2 with nothing left, and the card stops offering
		// Upgrade.
		profile.SetCurrency(90);
		GameSession.Run("tap " + List + "ItemSkillCard(Clone)/Upgrade", "tap " + List + "ItemSkillCard(Clone)/Upgrade");
		Assert.Equal(2, profile.NitrogenLevel);
		Assert.Equal(0, profile.CurrentCurrency);
		Assert.DoesNotContain("Upgrade", Cards()[0]);

		profile.SetCurrency(100);
		// Calling OnBuy directly at the top level, with 100 coins on hand, still changes nothing.
		Card<ItemSkillCardController>(0).OnBuy();
		Assert.Equal(2, profile.NitrogenLevel);
		Assert.Equal(100, profile.CurrentCurrency);

		// Ten stars, with the tab reopened, turn the fifth card from Unlock to Upgrade while the
		// sixth stays locked.
		profile.CurrentStar = 10;
		GameSession.Run("tap CombatSceneRoot/Store/Panel/Tab1");
		Assert.EndsWith("Upgrade", Cards()[4]);
		Assert.EndsWith("Unlock", Cards()[5]);
	}

	[Fact]
	public void BuyingTheSecondCarFinishesTheOwnCarMissionInTheStore()
	{
		OpenStore(150, 0);
		// own_car02 is unfinished before the purchase and finished right after it, while the store
		// is still open.
		TaskData mission = TaskManager.Instance.Database["own_car02"];
		Assert.False(mission.IsFinished);

		GameSession.Run("tap " + List + "ItemVehicleCard(Clone)/Buy");
		Assert.True(mission.IsFinished);
	}

	// A bundle holding a car the player owns is not sent to billing; a bundle with nothing owned still is.
	[Fact]
	public void ABundleWithAnOwnedCarIsNotBought()
	{
		PlayerProfile profile = OpenStore(0, 3);
		profile.PlayerInventory.AddItem(Game.Instance.ItemDatabase["car02"]);

		string log = GameSession.Log(() => GameSession.Run("tap " + List + "ItemIAPBundleCard(Clone)/Buy", "wait 4"));
		Assert.DoesNotContain("BuyProduct bundle_starter", log);
		Assert.Null(GameObject.Find("Popup(Clone)"));
		log = GameSession.Log(() => GameSession.Run("tap " + List + "ItemIAPBundleCard(Clone)/Buy 2", "wait 4"));
		Assert.Contains("BuyProduct bundle_big", log);
	}

	// An empty slot in an item list, as a deleted asset leaves, is passed over and the items after it load.
	[Fact]
	public void AnEmptySlotInAnItemListIsPassedOver()
	{
		GameSession.Start(true, () =>
		{
			// The callback puts a null slot at the front of the loaded Consumables list, so
			// SuperShock lies after the empty slot.
			ItemDataList list = (ItemDataList)Resources.Load("Items/Consumables");
			list._items = new ItemData[] { null }.Concat(list._items).ToArray();
		});
		Assert.NotNull(Game.Instance.ItemDatabase["SuperShock"]);
	}
}
