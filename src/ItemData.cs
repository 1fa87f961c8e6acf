/*
 * Base ScriptableObject for every item: an id, a name and a description as text ids, a thumbnail
 * prefab resolved through AssetId, a type tag and an array of store entries. Validate decides
 * whether ItemDatabase accepts the item, and GetStoreDataById searches its store entries.
 */
using UnityEngine;

public class ItemData : ScriptableObject
{
	public enum ItemTypes
	{
		Vehicle = 0,
		Weapon,
		Currency,
		Consumption,
		Shock,
		Nitrogen,
		ShockUpdate,
		NitrogenUpdate,
		OnCarUpdate,
		InCarUpdata,
		SCBagUpdate,
		RepairKitUpdate,
		IapBundle,
		/// <summary>
		/// NONE comes last here, unlike ConsumptionType, so its value is 13, and it is the default
		/// for _type.
		/// </summary>
		NONE
	};
	
	public string _id;
	public StoreData[] _storeData;	

    [TextId] public string _name;
    [TextId] public string _description;
    [Late] public GameObject _thumbImagePrefab;
    [HideInInspector] public string _thumbImagePrefabId;

	public ItemTypes _type = ItemTypes.NONE;

    public string Id                { get { return _id; } }
    public string Name              { get { return _name; } }
    public string Description       { get { return _description; } }
    public GameObject ThumbImagePrefab { get { return AssetId.Resolve(_thumbImagePrefab, _thumbImagePrefabId); } }
    public StoreData[] StoreData    { get { return _storeData; } }

    /// <summary>
    /// Virtual, so subclasses can add checks. An id that is null, empty or contains a space rejects
    /// the item and logs a warning with this asset as context; for example "gun_1" passes and "gun
    /// 1" fails.
    /// </summary>
    public virtual bool Validate()
	{
		if (string.IsNullOrEmpty(_id))
		{
            Debug.LogWarning("Item disabled: Empty Id: ", this);
			return false;
		}

		if (_id.Contains(" "))
		{
            Debug.LogWarning("Item disabled: Id cannot contain spaces: " + _id, this);
			return false;
		}
		
		return true;
	}
	
	public ItemTypes GetItemType()
	{
		return _type;
	}
	
	/// <summary>
	/// Walks the entries in order and returns the first whose Id equals id by ordinal string
	/// comparison, or null when none matches; a null _storeData array throws.
	/// </summary>
	public StoreData GetStoreDataById(string id)
	{
		foreach(StoreData storeData in _storeData)
		{
			if(storeData.Id == id)
			{
				return storeData;
			}
		}
		
		return null;
	}
	
	public static ItemTypes GetItemType(ItemData item)
	{
		return item._type;
	}
};
