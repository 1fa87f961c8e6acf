using UnityEngine;

/// <summary>
/// The list asset of store prices.
/// </summary>
public class StoreDataRemoterList : ScriptableObject
{
	public StoreDataRemoter[] _items;

	public StoreDataRemoter[] Items { get { return _items; } }
}
