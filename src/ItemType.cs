/// <summary>
/// Analytics parameter: the id of an item or product.
/// </summary>
public class ItemType : ParameterType
{
    private string _itemId;

    public ItemType(string itemId)
    {
        _itemId = itemId;
    }

    public string GetKeyString()
    {
        return "Item";
    }

    public string GetValueString()
    {
        return _itemId;
    }
}
