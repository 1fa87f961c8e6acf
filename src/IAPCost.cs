/// <summary>
/// A real-money price: the product id, and the price and symbol (a negative cost is not known yet).
/// </summary>
[System.Serializable]
public class IAPCost
{
	public string _iapId;
	public float _cost = -1f;
	public string _symbol = string.Empty;

	public string IapId	{ get { return _iapId; } }
	public float Cost	{ get { return _cost; } }

	// Only entries with a product id are bought with real money.
	public bool IsValid()
	{
		return !string.IsNullOrEmpty(_iapId);
	}

	public string PriceString()
	{
		if (_cost < 0)
			return string.Empty;

		return _symbol + _cost.ToString("F2");
	}
}
