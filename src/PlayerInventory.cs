/*
 * Keeps the player's owned items in a dictionary keyed by item Id, with each entry pairing the
 * item data and an amount. Vehicles and weapons already present are not stacked, while other items
 * accumulate. Removing an item drops its entry once the amount reaches zero. Save writes [Id,
 * Amount] pairs under one key, and Load rebuilds the dictionary by resolving each Id through the
 * game's item database and re-adding it.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One inventory slot: an item and how many of it are held.
/// </summary>
public class ItemInventory
{
    #region Fields
    public ItemData ItemData
    {
        get { return _itemData; }
        set { _itemData = value; }
    }

    public int Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    private ItemData _itemData;

    private int _amount;
    #endregion
}

public class PlayerInventory : IEnumerable<ItemInventory>
{
    private const string SAVE_INVENTORY = "Items";

    #region IEnumerable
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    #endregion

    #region Indexer
    /// <summary>
    /// Returns null for an unknown name instead of throwing, so callers must check for null.
    /// </summary>
    public ItemInventory this[string name]
    {
        get
        {
            ItemInventory itemInventory = null;
            if (_inventory.TryGetValue(name, out itemInventory))
            {
                return itemInventory;
            }
            else
            {
                return null;
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// A first add creates an entry with amount 1. Repeat adds raise the amount, except for
    /// vehicles and weapons, which stay at their current count.
    /// </summary>
    public void AddItem(ItemData itemData)
    {
        ItemInventory itemInventory = null;
        if (_inventory.TryGetValue(itemData.Id, out itemInventory))
        {
            if ((ItemData.GetItemType(itemData) != ItemData.ItemTypes.Vehicle) && (ItemData.GetItemType(itemData) != ItemData.ItemTypes.Weapon))
            {
                ++itemInventory.Amount;
            }
            _inventory[itemData.Id] = itemInventory;
        }
        else
        {
            itemInventory = new ItemInventory();
            itemInventory.ItemData = itemData;
            itemInventory.Amount = 1;
            _inventory.Add(itemData.Id, itemInventory);
        }
    }

    /// <summary>
    /// Same rules as the single add, but a new entry takes the amount as given, even for vehicles
    /// and weapons. For example, a first add of a vehicle with 3 stores 3, and later adds leave it
    /// at 3.
    /// </summary>
    public void AddItem(ItemData itemData, int amount)
    {
        ItemInventory itemInventory = null;
        if (_inventory.TryGetValue(itemData.Id, out itemInventory))
        {
            if ((ItemData.GetItemType(itemData) != ItemData.ItemTypes.Vehicle) && (ItemData.GetItemType(itemData) != ItemData.ItemTypes.Weapon))
            {
                itemInventory.Amount += amount;
            }
            _inventory[itemData.Id] = itemInventory;
        }
        else
        {
            itemInventory = new ItemInventory();
            itemInventory.ItemData = itemData;
            itemInventory.Amount = amount;
            _inventory.Add(itemData.Id, itemInventory);
        }
    }

    /// <summary>
    /// Returns true only when the entry was removed. A decrement that leaves a positive amount
    /// returns false, and so does an item not held; amount 2 becomes 1 and returns false, while
    /// amount 1 becomes 0, is removed and returns true.
    /// </summary>
    public bool RemoveItem(ItemData itemData)
    {
        ItemInventory itemInventory = null;
        if (_inventory.TryGetValue(itemData.Id, out itemInventory))
        {
            --itemInventory.Amount;
            if (itemInventory.Amount <= 0)
            {
                _inventory.Remove(itemData.Id);
                return true;
            }
            _inventory[itemData.Id] = itemInventory;
        }
        return false;
    }

    /// <summary>
    /// Reports 0 for items not held.
    /// </summary>
    public int GetItemAmount(ItemData itemData)
    {
        ItemInventory itemInventory = null;
        if (_inventory.TryGetValue(itemData.Id, out itemInventory))
        {
            return itemInventory.Amount;
        }
        return 0;
    }

    /// <summary>
    /// Counts distinct vehicle entries, not their amounts.
    /// </summary>
    public int GetVehicleAmount()
    {
        int count = 0;
        foreach (ItemInventory itemInventory in _inventory.Values)
        {
            if (ItemData.GetItemType(itemInventory.ItemData) == ItemData.ItemTypes.Vehicle)
            {
                ++count;
            }
        }
        return count;
    }
    public IEnumerator<ItemInventory> GetEnumerator() { return _inventory.Values.GetEnumerator(); }

    private Dictionary<string, ItemInventory> _inventory = new Dictionary<string, ItemInventory>();

    /// <summary>
    /// Replaces the dictionary instead of clearing it, so an enumerator obtained earlier keeps
    /// walking the old collection.
    /// </summary>
    public void Reset()
    {
        _inventory = new Dictionary<string, ItemInventory>();
    }

    /// <summary>
    /// Each entry becomes a two-element array of Id then Amount, and Load reads them back by those
    /// positions.
    /// </summary>
    public void Save(SaveObject saveObject, SaveDocument document)
    {
        SaveArray inventoryArray = new SaveArray();
        List<ItemInventory> itemInventoryList = new List<ItemInventory>(_inventory.Values);
        foreach (ItemInventory itemInventory in itemInventoryList)
        {
            SaveArray itemInventoryArray = new SaveArray();
            itemInventoryArray.Add(itemInventory.ItemData.Id);
            itemInventoryArray.Add(itemInventory.Amount);
            inventoryArray.Add(itemInventoryArray);
        }
        saveObject[SAVE_INVENTORY] = inventoryArray;
    }

    public void Load(SaveObject saveObject, SaveDocument document)
    {
        // A null array leaves the current inventory untouched; otherwise the inventory is cleared
        // before entries are re-added.
        SaveArray inventoryArray = (SaveArray)saveObject[SAVE_INVENTORY];
        if (inventoryArray != null)
        {
            Reset();
            foreach (SaveArray itemInventoryArray in inventoryArray)
            {
                ItemInventory itemInventory = new ItemInventory();
                string name = (string)itemInventoryArray[0];
                itemInventory.Amount = (int)itemInventoryArray[1];
                // If the game instance is unavailable, loading stops here, leaving the inventory
                // cleared or only partly filled.
                if (Game.Instance == null)
                {
                    return;
                }
                ItemData itemData = Game.Instance.ItemDatabase[name];
                // Names the database does not resolve to an item are skipped. The rest go through
                // AddItem with the saved amount, so a vehicle or weapon Id repeated in the data
                // keeps its first amount.
                if (itemData)
                {
                    AddItem(itemData, itemInventory.Amount);
                }
            }
        }
    }
    #endregion
}
