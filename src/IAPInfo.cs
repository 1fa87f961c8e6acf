/// <summary>
/// A product's price as the billing service reports it.
/// </summary>
public class IAPInfo
{
	public string _iapId;
	public float _cost;
	public string _currencySymbol;
}
