/// <summary>
/// One store entry of an item: its price, what one purchase gives, its requirements and its place.
/// </summary>
[System.Serializable]
public class StoreData
{
	public enum StoreDataType
	{
		Normal,
		Iap
	}

	// Index of the soft and the hard price in StorePriceManager's values.
	public enum CurrencyType
	{
		SOFT = 0,
		HARD = 1
	}

	public string _id;
	public StoreDataType _type = StoreDataType.Normal;
	public bool _visibleOnStore = true;
	public int _order;
	public int _giveNumber = 1;
	public Cost _buyCost = new Cost();
	public IAPCost _iapCost = new IAPCost();
	public Requirements _requirements = new Requirements();

	private ItemData _itemData;

	public string Id					{ get { return _id; } }
	public bool VisibleOnStore			{ get { return _visibleOnStore; } }
	public int Order					{ get { return _order; } }
	public int GiveNumber				{ get { return _giveNumber; } }
	public Cost BuyCost					{ get { return _buyCost; } }
	public Requirements Requirements	{ get { return _requirements; } }

	public IAPCost IapCost
	{
		get { return _iapCost; }
		set { _iapCost = value; }
	}

	// The item this entry sells; set by the item database.
	public ItemData ItemData
	{
		get { return _itemData; }
		set { _itemData = value; }
	}
}
