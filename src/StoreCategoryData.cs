/// <summary>
/// A store category: its name on the filter button and the item types it lists.
/// </summary>
[System.Serializable]
public class StoreCategoryData
{
	public string _categoryName;
	public ItemData.ItemTypes[] _itemTypes;

	public string CategoryName { get { return _categoryName; } }
}
