/// <summary>
/// Cost data of one upgrade step; the prices themselves come from StorePriceManager by the step's id.
/// </summary>
[System.Serializable]
public class StoreUpdateCostData
{
}
