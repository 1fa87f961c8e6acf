/// <summary>
/// Analytics parameter: an amount of gold.
/// </summary>
public class TotalGoldType : ParameterType
{
    private int _gold;

    public TotalGoldType(int gold)
    {
        _gold = gold;
    }

    public string GetKeyString()
    {
        return "Gold";
    }

    public string GetValueString()
    {
        return _gold.ToString();
    }
}
