/*
 * Builds an id-keyed lookup from several item lists and, while doing so, registers each store
 * entry of every item that passes Validate in a StoreDatabase. The constructor does all the work.
 * After that, the indexer looks items up by id, enumeration yields the stored items, and
 * StoreDatabase exposes the collected store entries.
 */
using System.Collections;
using System.Collections.Generic;

public class ItemDatabase : IEnumerable<ItemData>
{
	private Dictionary<string, ItemData> _database;
	private StoreDatabase	_storeDatabase;

    public ItemDatabase(ItemDataList[] itemDataLists)
	{
		_database = new Dictionary<string, ItemData>();
		_storeDatabase = new StoreDatabase();
		foreach (ItemDataList itemDataList in itemDataLists)
		{
			foreach (ItemData item in itemDataList.Items)
			{
                // Logs the list name to help find a null entry, which is then skipped.
                if (item == null)   UnityEngine.Debug.Log(itemDataList.name);
				if (item == null || !item.Validate())
					continue;

				// Dictionary.Add throws on a repeated key. The error is logged and the first item
				// keeps the id, but the loop still goes on to register the duplicate's store
				// entries below.
				try 
				{
					_database.Add(item.Id, item); 
				}
				catch
				{
					UnityEngine.Debug.LogError("Duplicated item found in database: " + item.Id);
				}
				
				// Each store entry gets a back-reference to its owning item before it is added, so
				// an entry can lead back to its item.
				for (int i = 0; i < item.StoreData.Length; ++i)
				{
					item.StoreData[i].ItemData = item;
					_storeDatabase.Add(item.StoreData[i]);
				}
			}
		}
	}
	
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	
	/// <summary>
	/// Returns null rather than throwing for an unknown id; a null name makes TryGetValue throw.
	/// </summary>
	public ItemData this[string name]
	{
		get
		{
			ItemData item;
			if (_database.TryGetValue(name, out item))
				return item;
			else
				return null; // Item database do not contain items
		}
	}
	
	public IEnumerator<ItemData> GetEnumerator()
	{
		return _database.Values.GetEnumerator();
	}
	
	
	public StoreDatabase StoreDatabase
	{
		get { return _storeDatabase; }
	}
}
