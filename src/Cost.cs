/// <summary>
/// A price in soft and hard currency.
/// </summary>
[System.Serializable]
public class Cost
{
	[System.Flags]
	public enum CheckResult
	{
		Success = 0,
		FailedCurrency = 1
	}

	public int _currency;
	public int _hardCurrency;

	public int Currency
	{
		get { return _currency; }
		set { _currency = value; }
	}

	public int HardCurrency
	{
		get { return _hardCurrency; }
		set { _hardCurrency = value; }
	}
}
