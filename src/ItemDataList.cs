using UnityEngine;

/// <summary>
/// A list asset of items that the database loads from.
/// </summary>
public class ItemDataList : ScriptableObject
{
	public ItemData[] _items;

	public ItemData[] Items
	{
		get { return _items; }
	}
}
