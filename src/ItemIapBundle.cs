/*
 * An item that bundles three other items, each described by a BundleInfo with a display scale and
 * a local position, together with discount text and a discount value. HasOwnVehicle asks the
 * running game's player inventory whether any bundled vehicle is already owned.
 */
using UnityEngine;

public class ItemIapBundle : ItemData
{
	[System.Serializable]
	public class BundleInfo
	{
		public string _id;
		public string _itemId;
		public float _scale;
		public Vector3 _locPos;
		public ItemData _item;
		
		
		public string Id			{ get { return _id; } }
		public string ItemId		{ get { return _itemId; } }	
	}

	public BundleInfo _bundleInfo0;
	public BundleInfo _bundleInfo1;
	public BundleInfo _bundleInfo2;
	
	public string _discountInfo;
	public float _discountValue;



	/// <summary>
	/// Checks the three slots in order and returns true at the first vehicle-type item whose
	/// inventory amount is above zero. It returns false when Game.Instance tests false or no slot
	/// matches. A null slot or a null slot item makes the access throw.
	/// </summary>
	public bool HasOwnVehicle()
	{
		bool result = false;
		if(Game.Instance)
		{
			if(ItemData.GetItemType(_bundleInfo0._item) == ItemTypes.Vehicle)
			{
				int amount = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_bundleInfo0._item);
				if(amount > 0)
				{
					result = true;
					return result;
				}
			}
			
			if(ItemData.GetItemType(_bundleInfo1._item) == ItemTypes.Vehicle)
			{
				int amount = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_bundleInfo1._item);
				if(amount > 0)
				{
					result = true;
					return result;
				}
			}
			
			if(ItemData.GetItemType(_bundleInfo2._item) == ItemTypes.Vehicle)
			{
				int amount = Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(_bundleInfo2._item);
				if(amount > 0)
				{
					result = true;
					return result;
				}
			}
		}
		
		return result;
	}
}
