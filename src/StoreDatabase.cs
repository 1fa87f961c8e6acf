using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every store entry of the item database, in the order they were added.
/// </summary>
public class StoreDatabase : IEnumerable<StoreData>
{
	private List<StoreData> _storeData = new List<StoreData>();

	public void Add(StoreData storeData)
	{
		_storeData.Add(storeData);
	}

	public IEnumerator<StoreData> GetEnumerator() { return _storeData.GetEnumerator(); }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
