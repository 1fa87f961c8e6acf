/// <summary>
/// The prices (by DataCostTypes) of one store entry or upgrade step, with an optional timed discount.
/// </summary>
[System.Serializable]
public class StoreDataRemoter
{
	public enum DataCostTypes
	{
		Currency = 0,
		HardCurrency,
		GiveCurrency,
		GiveHardCurrency,
		All
	}

	public string _id;
	public string _packId;
	public int[] _costValue = new int[(int)DataCostTypes.All];
	public bool _isDiscount;
	public int[] _discountCostValue = new int[(int)DataCostTypes.All];
	// "yyyy-MM-ddTHH:mm:ss", local time.
	public string _discountStartTime = string.Empty;
	public string _discountEndTime = string.Empty;
	// The discount shown on the card, as a fraction (0.25 is 25%).
	public float _showDiscountRate;
	public bool _isShowDiscountTime;

	public int[] CostValue			{ get { return _costValue; } }
	public int[] DiscountCostValue	{ get { return _discountCostValue; } }
}
