/*
 * Keeps the player's soft and hard currency, stars, upgrade levels, equipped vehicle, two weapon
 * slots and two skill slots, ammo per weapon id and chest reward buffs. It also owns an inventory
 * and an achievement object. Save writes all of these into a SaveObject under the tag constants,
 * with the inventory and achievements in nested objects of their own. Load reads the same keys
 * back and looks up equipment ids through Game.Instance.ItemDatabase. The bullet map also serves
 * as a record of which weapons are present: adding ammo creates an entry, but setting ammo changes
 * only entries that already exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerProfile {
	/// <summary>
	/// Save and Load share these keys, so renaming one makes Load look under a key that older saves
	/// never wrote.
	/// </summary>
	private const string SAVE_TAG_CURRENT_CURRENCY = "eko8964423";
	private const string SAVE_TAG_CURRENT_HARD_CURRENCY = "eft231473";
	private const string SAVE_TAG_CURRENT_STAR = "CurrentStar";
	private const string SAVE_TAG_PLAYER_EQUIPMENT = "PlayerEquipment";
	private const string SAVE_TAG_WEAPON_BULLET = "WeaponBullet";
	private const string SAVE_TAG_INVENTORY = "Inventory";
	private const string SAVE_TAG_PLAYER_ACHIEVEMENT = "PlayerAchievement";
	private const string SAVE_TAG_NITROGEN_LEVEL = "NitrogenLevel";
	private const string SAVE_TAG_SHOCK_LEVEL = "ShockLevel";
	private const string SAVE_TAG_ON_CAR_LEVEL = "OnCarLevel";
	private const string SAVE_TAG_IN_CAR_LEVEL = "InCarLevel";
	private const string SAVE_TAG_GOLD_BAG_LEVEL = "GoldBagLevel";
	private const string SAVE_TAG_REPAIRKIT_LEVEL = "RepairKitLevel";
	private const string SAVE_TAG_CHEST_REWARD_BUFFERS = "C";
	private const string SAVE_TAG_REPAIR_KIT_PREPARE_COUNTER = "B";
	private const string SAVE_TAG_FEATUREDAPP_COUNT = "FACount";

	private int _currentCurrency;
	private int _currentHardCurrency;
	private int _currentStar;
	private int _nitrogenLevel;
	private int _shockLevel;
	private int _onCarWeaponLevel;
	private int _inCarWeaponLevel;
	private int _SCBagLevel;
	private int _repairKitLevel;
	private int _repairKitPrepareCounter;
	/// <summary>
	/// IncreaseFACount cycles this value through 0 to 8.
	/// </summary>
	private int _featuredAppCount;
	
	private PlayerInventory _playerInventory = new PlayerInventory();
	private PlayerEquipment _playerEquipment = new PlayerEquipment();
	private PlayerAchievement _playerAchievement = new PlayerAchievement();
	/// <summary>
	/// Maps weapon id to ammo count. SetWeaponBullet treats a weapon as unlocked only when its key
	/// is present here.
	/// </summary>
	private Dictionary<string, int> _weaponBullets = new Dictionary<string, int>();
	
	/// <summary>
	/// Save writes each entry as its type, its number and its text, and Load rebuilds it from
	/// those.
	/// </summary>
	private Dictionary<ChestRewardTypes, SFValueType> _chestRewards = new Dictionary<ChestRewardTypes, SFValueType>();

	public PlayerProfile() {

	}
	
	public int CurrentCurrency {
		get {
			return _currentCurrency;
		}
	}
	
	public int CurrentHardCurrency {
		get {
			return _currentHardCurrency;
		}
	}

	public int CurrentFeaturedAppCount {
		get {
			return _featuredAppCount;
		}
	}
	
	public int CurrentStar {
		get {
			return _currentStar;
		}
		set {
			_currentStar = value;
		}
	}
	
	public int NitrogenLevel {
		get {
			return _nitrogenLevel;
		}
		set {
			_nitrogenLevel = value;
		}
	}
	
	public int ShockLevel {
		get {
			return _shockLevel;
		}
		set {
			_shockLevel = value;
		}
	}

	public int InCarWeaponLevel {
		get {
			return _inCarWeaponLevel;
		}
		set {
			_inCarWeaponLevel = value;
		}
	}

	public int OnCarWeaponLevel {
		get {
			return _onCarWeaponLevel;
		}
		set {
			_onCarWeaponLevel = value;
		}
	}

	public int SCBagLevel {
		get {
			return _SCBagLevel;
		}
		set {
			_SCBagLevel = value;
		}
	}

	public int RepairKitLevel {
		get {
			return _repairKitLevel;
		}
		set {
			_repairKitLevel = value;
		}
	}
	public int RepairKitPrepareCounter {
		get {
			return _repairKitPrepareCounter;
		}
		set {
			_repairKitPrepareCounter = value;
		}
	}	

	public Dictionary<ChestRewardTypes, SFValueType> ChestRewardBuffs {
		get {
			// Hands out the profile's own dictionary, so changes made by callers change the saved
			// state.
			return _chestRewards;
		}
	}

	public Dictionary<string, int> WeaponBullets {
		get {
			return _weaponBullets;
		}
	}

	public PlayerInventory PlayerInventory {
		get {
			return _playerInventory;
		}
	}

	public PlayerAchievement PlayerAchievement {
		get {
			return _playerAchievement;
		}
	}

	public void IncreaseFACount()
	{
		// When the count reaches 9 it wraps to 0, so it never goes past 8.
		++_featuredAppCount;
		if(_featuredAppCount > 8)
			_featuredAppCount = 0;
	}
	
	public void AddCurrency(int currency) {
		// A change that would go below zero is rejected whole. For example, 100 plus -150 is
		// ignored, leaves 100 and is not recorded in the statistics. An allowed negative amount is
		// recorded as MoneyEarned with its negative value.
		if(_currentCurrency + currency < 0) {
			return;
		}
		
		_currentCurrency+=currency;
		StatisticDebugInfo.Instance.AddCurrent(StatisticDebugInfo.OptionTypes.MoneyEarned, currency);
	}
	
	public void AddHardCurrency(int currency) {
		// The same rule as AddCurrency: a change that would go below zero is ignored, but nothing
		// is sent to the statistics here.
		if(_currentHardCurrency + currency < 0) {
			return;
		}
		
		_currentHardCurrency+=currency;
	}
	
	public void AddStar(int star) {
		if(_currentStar + star < 0) {
			return;
		}
		
		_currentStar+=star;
	}
	
	/// <summary>
	/// Items are matched by Id, not by reference. Item types other than Vehicle, Weapon, Shock and
	/// Nitrogen return false.
	/// </summary>
	public bool IsEquipped(ItemData item) {
		switch(ItemData.GetItemType(item)) {
		case ItemData.ItemTypes.Vehicle:
			if(_playerEquipment.ItemVehicle.Id == item.Id) {
				return true;
			}
			break;
		case ItemData.ItemTypes.Weapon:
			foreach(WeaponData w in _playerEquipment.ItemWeapons) {
				if(w != null && w.Id == item.Id) {
					return true;
				}
			}
			break;
		case ItemData.ItemTypes.Shock:
		case ItemData.ItemTypes.Nitrogen:
			foreach(ItemData d in _playerEquipment.SkillItems) {
				if(d != null && d.Id == item.Id) {
					return true;
				}
			}
			break;
		}
		return false;
	}
	
	/// <summary>
	/// Writes slot 0 and slot 1 directly and replaces whatever is there. A null or non-weapon
	/// argument leaves its slot unchanged. Load uses this overload to restore both weapons.
	/// </summary>
	public void EquipItemWeapon(ItemData item1, ItemData item2) {
		if(item1 != null && ItemData.GetItemType(item1) == ItemData.ItemTypes.Weapon) {
			_playerEquipment.ItemWeapons[0] = (WeaponData)item1;
		}
		if(item2 != null && ItemData.GetItemType(item2) == ItemData.ItemTypes.Weapon) {
			_playerEquipment.ItemWeapons[1] = (WeaponData)item2;
		}
	}
	
	/// <summary>
	/// The item fills the first empty slot. If both slots are full, it replaces the first slot of
	/// its own kind: a gun replaces a gun, and anything else replaces a non-gun. With slots [gun A,
	/// gun B], a non-gun finds no slot of its kind and nothing changes, while gun D replaces slot
	/// 0.
	/// </summary>
	public void EquipItemWeapon(ItemData item) {
		if(item != null && ItemData.GetItemType(item) == ItemData.ItemTypes.Weapon) {
			if(_playerEquipment.ItemWeapons[0] == null) {
				_playerEquipment.ItemWeapons[0] = (WeaponData)item;
				return;
			}
			
			if(_playerEquipment.ItemWeapons[1] == null) {
				_playerEquipment.ItemWeapons[1] = (WeaponData)item;
				return;
			}

			var w = (WeaponData)item;
			if(w.WeaponType == WeaponTypes.Gun) {
				for(int i = 0; i < _playerEquipment.ItemWeapons.Length; i++) {
					if(_playerEquipment.ItemWeapons[i].WeaponType == WeaponTypes.Gun) {
						_playerEquipment.ItemWeapons[i] = w;
						break;
					}
				}
			} else {
				for(int i = 0; i < _playerEquipment.ItemWeapons.Length; i++) {
					if(_playerEquipment.ItemWeapons[i].WeaponType != WeaponTypes.Gun) {
						_playerEquipment.ItemWeapons[i] = w;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Each item goes only into its own slot, and only while that slot is empty, so items already
	/// equipped are never replaced here.
	/// </summary>
	public void EquipSkillItem(ItemData item1, ItemData item2) {
		if(item1 != null) {
			if(ItemData.GetItemType(item1) == ItemData.ItemTypes.Shock || ItemData.GetItemType(item1) == ItemData.ItemTypes.Nitrogen) {
				if(_playerEquipment.SkillItems[0] == null) {
					_playerEquipment.SkillItems[0] = item1;
				}
			}
		}
		if(item2 != null) {
			if(ItemData.GetItemType(item2) == ItemData.ItemTypes.Shock || ItemData.GetItemType(item2) == ItemData.ItemTypes.Nitrogen) {
				if(_playerEquipment.SkillItems[1] == null) {
					_playerEquipment.SkillItems[1] = item2;
				}
			}
		}
	}
	
	/// <summary>
	/// The item fills slot 0, or slot 1 if slot 0 is taken. If both slots are full, it is ignored.
	/// </summary>
	public void EquipSkillItem(ItemData item) {
		if(item != null) {
			if(ItemData.GetItemType(item) == ItemData.ItemTypes.Shock || ItemData.GetItemType(item) == ItemData.ItemTypes.Nitrogen) {
				if(_playerEquipment.SkillItems[0] == null) {
					_playerEquipment.SkillItems[0] = item;
				} else if(_playerEquipment.SkillItems[1] == null) {
					_playerEquipment.SkillItems[1] = item;
				}
			}
		}
	}
	
	
	/// <summary>
	/// item must not be null, because its Id is read. When both slots hold the same id, only slot 0
	/// is cleared.
	/// </summary>
	public void UnEquipItemWeapon(ItemData item) {
		if(_playerEquipment.ItemWeapons[0] != null && _playerEquipment.ItemWeapons[0].Id == item.Id) {
			_playerEquipment.ItemWeapons[0] = null;
		} else if(_playerEquipment.ItemWeapons[1] != null && _playerEquipment.ItemWeapons[1].Id == item.Id) {
			_playerEquipment.ItemWeapons[1] = null;
		}
	}
	
	public void UnEquipSkillItem(ItemData item) {
		if(item != null) {
			if(ItemData.GetItemType(item) == ItemData.ItemTypes.Shock || ItemData.GetItemType(item) == ItemData.ItemTypes.Nitrogen) {
				if(_playerEquipment.SkillItems[0] != null && _playerEquipment.SkillItems[0].Id == item.Id) {
					_playerEquipment.SkillItems[0] = null;
				} else if(_playerEquipment.SkillItems[1] != null && _playerEquipment.SkillItems[1].Id == item.Id) {
					_playerEquipment.SkillItems[1] = null;
				}
			}
		}
	}
	
	public void EpuipItemVehicle(ItemData item) {
		// A null or non-vehicle argument keeps the current vehicle.
		if(item != null && ItemData.GetItemType(item) == ItemData.ItemTypes.Vehicle) {
			_playerEquipment.ItemVehicle = (VehicleData)item;
		}
	}
	
	public VehicleData GetEpuippedVehicle() {
		return _playerEquipment.ItemVehicle;
	}
	
	/// <summary>
	/// Entries may be null for empty slots.
	/// </summary>
	public WeaponData[] GetEpuippedWeapon() {
		return _playerEquipment.ItemWeapons;
	}

	/// <summary>
	/// Skips empty slots and guns, so the result can be an empty array.
	/// </summary>
	public WeaponData[] GetEpuippedOnCarWeapon()
	{
		List<WeaponData> onCarWeapons = new List<WeaponData>();
		foreach(WeaponData wd in _playerEquipment.ItemWeapons)
		{
			if (wd != null && wd.WeaponType != WeaponTypes.Gun)
				onCarWeapons.Add(wd);
		}

		return onCarWeapons.ToArray();
	}

	public ItemData[] GetEpuippedSkills() {
		return _playerEquipment.SkillItems;
	}

	/// <summary>
	/// Returns the first equipped skill item of the given type, or null if there is none.
	/// </summary>
	public ItemData GetEpuippedSkillItem(ItemData.ItemTypes type) {
		
		foreach(ItemData itemData in _playerEquipment.SkillItems) {
			if(itemData != null && itemData.GetItemType() == type) {
				return itemData;
			}
		}
		
		return null;
	}
	
	public ItemData.ItemTypes GetEpuippedSkillItemType(int index) {
		// An index out of range or an empty slot gives NONE.
		if(_playerEquipment.SkillItems.Length > index && index >= 0 && _playerEquipment.SkillItems[index] != null) {
			return _playerEquipment.SkillItems[index].GetItemType();
		}
		
		return ItemData.ItemTypes.NONE;
	}
	
	public void AddWeaponBullet(ItemData item, int addNumber) {
		if(item != null && ItemData.GetItemType(item) == ItemData.ItemTypes.Weapon) {
			AddWeaponBulletInternal(item.Id, addNumber);
		}
	}
	
	/// <summary>
	/// Creates the entry on first use, so adding ammo also marks the weapon as present in the bullet
	/// map.
	/// </summary>
	private void AddWeaponBulletInternal(string weaponId, int addNumber) {
		int number = 0;
		// There is no lower bound. An entry of 30 plus -10 becomes 20, and an id that is absent is
		// added with addNumber as its count, even when addNumber is negative.
		if(_weaponBullets.TryGetValue(weaponId, out number)) {
			_weaponBullets[weaponId] = number + addNumber;
		} else {
			_weaponBullets.Add(weaponId,addNumber);
		}
	}
	
	public void SetWeaponBullet(ItemData item, int number) {
		if(item != null && ItemData.GetItemType(item) == ItemData.ItemTypes.Weapon) {
			SetWeaponBulletInternal(item.Id, number);
		}
	}
	
	/// <summary>
	/// Ids that are not already in the map are left absent, and the method returns false for them.
	/// </summary>
	private bool SetWeaponBulletInternal(string weaponId, int number) {
		bool unlocked = _weaponBullets.ContainsKey(weaponId);
		if(unlocked) {
			_weaponBullets[weaponId] = number;
		} 
		return unlocked;
	}
	
	public void RemoveWeaponBullet(string weaponId) {
		_weaponBullets.Remove(weaponId);
	}
	
	public void RemoveWeaponsBullet(string[] weaponIds) {
		foreach(string s in weaponIds) {
			RemoveWeaponBullet(s);
		}
	}
	
	private int GetWeaponBulletById(string weaponId) {
		int bullet = 0;
		// TryGetValue leaves the count at 0 for an id that is missing.
		_weaponBullets.TryGetValue(weaponId, out bullet);
		return bullet;
	}
	
	public int GetWeaponBullet(WeaponData data) {
		if(data != null) {
			return GetWeaponBulletById(data.Id);
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// An empty array gives null rather than an empty result, and null entries count as 0.
	/// </summary>
	public int[] GetWeaponsBullet(WeaponData[] data) {
		
		int len = data.Length;
		
		if(len > 0) {
			int[] bullets = new int[len];
			for(int i=0;i<len;++i) {
				bullets[i] = GetWeaponBullet(data[i]);
			}
			return bullets;
		}
		
		return null;
	}
	
	/// <summary>
	/// data must not be null, because AmmoAmount is read. The share is rounded down to tens: 37 of
	/// 100 is 0.37, which gives 3, then 30. At or above a full load it gives 100, and below zero it
	/// gives 0. With an AmmoAmount of 0, any positive count gives 100, while a count of 0 divides
	/// to NaN, fails both tests and gives 0.
	/// </summary>
	public int GetWeaponBulletPercent(WeaponData data) {
		int bulletNumber = GetWeaponBullet(data);
		float bulletPercent = (float) bulletNumber /(float) data.AmmoAmount;
		int bulletReturn = 0;
		if(bulletPercent < 1 && bulletPercent >= 0) {
			bulletReturn = ((int)(bulletPercent * 10)) * 10;
		} else if(bulletPercent >= 1) {
			bulletReturn = 100;
		}
		
		return bulletReturn;
	}
	
	public void ApplyCost(Cost cost) {
		// The cost is subtracted without checking first, and each balance is then clamped at 0.
		// The statistics still record the full cost: 50 currency against a cost of 80 leaves 0 and
		// records 80.
		_currentCurrency -= cost._currency;
		_currentHardCurrency -= cost._hardCurrency;
		if(_currentCurrency < 0) {
			_currentCurrency = 0;
		}
		if(_currentHardCurrency < 0) {
			_currentHardCurrency = 0;
		}
		StatisticDebugInfo.Instance.AddCurrent(StatisticDebugInfo.OptionTypes.MoneyCost, cost._currency);
		StatisticDebugInfo.Instance.AddCurrent(StatisticDebugInfo.OptionTypes.HardMoneyCost, cost._hardCurrency);
	}
	
	public void Save(SaveObject saveObject, SaveDocument document) {
		saveObject[SAVE_TAG_CURRENT_CURRENCY] = _currentCurrency;
		saveObject[SAVE_TAG_CURRENT_HARD_CURRENCY] = _currentHardCurrency;
		saveObject[SAVE_TAG_CURRENT_STAR] = _currentStar;
		saveObject[SAVE_TAG_NITROGEN_LEVEL] = _nitrogenLevel;
		saveObject[SAVE_TAG_SHOCK_LEVEL] = _shockLevel;
		saveObject[SAVE_TAG_ON_CAR_LEVEL] = _onCarWeaponLevel;
		saveObject[SAVE_TAG_IN_CAR_LEVEL] = _inCarWeaponLevel;
		saveObject[SAVE_TAG_GOLD_BAG_LEVEL] = _SCBagLevel;
		saveObject[SAVE_TAG_REPAIRKIT_LEVEL] = _repairKitLevel;
		saveObject[SAVE_TAG_REPAIR_KIT_PREPARE_COUNTER] = _repairKitPrepareCounter;
		saveObject[SAVE_TAG_FEATUREDAPP_COUNT] = _featuredAppCount;

		// The order is fixed: vehicle, weapon 0, weapon 1, skill 0, skill 1. An empty string keeps
		// the place of an empty slot so that Load can read by index.
		var equipment = new SaveArray();
		if(_playerEquipment.ItemVehicle) {
			equipment.Add(_playerEquipment.ItemVehicle.Id);
		} else {
			equipment.Add(string.Empty);
		}
		if(_playerEquipment.ItemWeapons[0]) {
			equipment.Add(_playerEquipment.ItemWeapons[0].Id);
		} else {
			equipment.Add(string.Empty);
		}
		if(_playerEquipment.ItemWeapons[1]) {
			equipment.Add(_playerEquipment.ItemWeapons[1].Id);
		} else {
			equipment.Add(string.Empty);
		}
		if(_playerEquipment.SkillItems[0]) {
			equipment.Add(_playerEquipment.SkillItems[0].Id);
		} else {
			equipment.Add(string.Empty);
		}
		if(_playerEquipment.SkillItems[1]) {
			equipment.Add(_playerEquipment.SkillItems[1].Id);
		} else {
			equipment.Add(string.Empty);
		}

		saveObject[SAVE_TAG_PLAYER_EQUIPMENT] = equipment;	

		
		var ivObj = new SaveObject();
		_playerInventory.Save(ivObj, document);
		saveObject[SAVE_TAG_INVENTORY] = ivObj;
		
		var bulletArray = new SaveArray();
		
		foreach(KeyValuePair<string,int> bullet in _weaponBullets) {
			// Each entry is an [id, count] pair.
			var bulletEntry = new SaveArray();
			bulletEntry.Add(bullet.Key);
			bulletEntry.Add(bullet.Value);
			bulletArray.Add(bulletEntry);
		}
		
		saveObject[SAVE_TAG_WEAPON_BULLET] = bulletArray;
		
		var buffArray = new SaveArray();
		
		foreach(KeyValuePair<ChestRewardTypes, SFValueType> buff in ChestRewardBuffs) {			
			var buffEntry = new SaveArray();
			// The saved order is type, number, text. Load depends on this order.
			buffEntry.Add((int)buff.Key);
			buffEntry.Add(buff.Value.Number);
			buffEntry.Add(buff.Value.Text);
			buffArray.Add(buffEntry);
		}
		
		saveObject[SAVE_TAG_CHEST_REWARD_BUFFERS] = buffArray;

		var achievementObject = new SaveObject();
		_playerAchievement.Save(achievementObject, document);
		saveObject[SAVE_TAG_PLAYER_ACHIEVEMENT] = achievementObject;		

		AJavaTools.DataChanged();
	}
	
	public void Load(SaveObject saveObject, SaveDocument document) {
		// A null save object leaves every value unchanged.
		if (saveObject == null) {
			return;
		}
		_currentCurrency = (int) saveObject[SAVE_TAG_CURRENT_CURRENCY];
		_currentHardCurrency = (int) saveObject[SAVE_TAG_CURRENT_HARD_CURRENCY];
		_currentStar = (int) saveObject[SAVE_TAG_CURRENT_STAR];
		_nitrogenLevel = (int) saveObject[SAVE_TAG_NITROGEN_LEVEL];
		_shockLevel = (int) saveObject[SAVE_TAG_SHOCK_LEVEL];
		_onCarWeaponLevel = (int) saveObject[SAVE_TAG_ON_CAR_LEVEL];
		_inCarWeaponLevel = (int) saveObject[SAVE_TAG_IN_CAR_LEVEL];
		_SCBagLevel = (int) saveObject[SAVE_TAG_GOLD_BAG_LEVEL];
		_repairKitLevel = (int) saveObject[SAVE_TAG_REPAIRKIT_LEVEL];
		_repairKitPrepareCounter = (int) saveObject[SAVE_TAG_REPAIR_KIT_PREPARE_COUNTER];
		_featuredAppCount = (int) saveObject[SAVE_TAG_FEATUREDAPP_COUNT];
		
		var equipment = (SaveArray)saveObject[SAVE_TAG_PLAYER_EQUIPMENT];

		if(equipment != null) {
			string vehicle = (string) equipment[0];
			string weapon1 = (string) equipment[1];
			string weapon2 = (string) equipment[2];
			string skill1 = (string) equipment[3];
			string skill2 = (string) equipment[4];
			
			// Load never clears slots first. Weapons go through the two-item overload, which
			// overwrites only where the lookup gives a weapon. Skills go through the one-item
			// overload, which fills empty slots in order, so a saved skill is placed only if a
			// slot is still free.
			EpuipItemVehicle(Game.Instance.ItemDatabase[vehicle]);
			EquipItemWeapon(Game.Instance.ItemDatabase[weapon1], Game.Instance.ItemDatabase[weapon2]);
			EquipSkillItem(Game.Instance.ItemDatabase[skill1]);
			EquipSkillItem(Game.Instance.ItemDatabase[skill2]);
		}

		
		_playerInventory.Load(saveObject[SAVE_TAG_INVENTORY] as SaveObject, document);
		
		
		var bulletArray = (SaveArray)saveObject[SAVE_TAG_WEAPON_BULLET];
		if(bulletArray != null) {
			// The map is cleared only when the saved array exists, so a missing array keeps the
			// current entries. A duplicate id in the saved data makes Dictionary.Add throw.
			_weaponBullets.Clear();
			foreach(var bulletValue in bulletArray) {
				var bulletEntry = (SaveArray)bulletValue;
				string id = (string) bulletEntry[0];
				int bullets = (int) bulletEntry[1];
				_weaponBullets.Add(id, bullets);
			}
		}
		
		var buffArray = (SaveArray)saveObject[SAVE_TAG_CHEST_REWARD_BUFFERS];
		if(buffArray != null) {
			ChestRewardBuffs.Clear();
			foreach(var buffValue in buffArray) {
				var buffEntry = (SaveArray)buffValue;
				int type = (int) buffEntry[0];
				// The constructor takes the text first and the number second, the reverse of the
				// saved order.
				var sfv = new SFValueType((string)buffEntry[2], (float)buffEntry[1]);
				ChestRewardBuffs.Add((ChestRewardTypes)type, sfv);
			}
		}

		_playerAchievement.Load(saveObject[SAVE_TAG_PLAYER_ACHIEVEMENT] as SaveObject, document);
	}

	public void SetCurrency(int currency) {
		// This sets the value directly, with none of the negative check or statistics that
		// AddCurrency applies.
		_currentCurrency = currency;
	}

	public void SetFeaturedAppCount(int count) {
		_featuredAppCount = count;
	}
}
