/// <summary>
/// Analytics parameter: what killed the car.
/// </summary>
public class DeadType : ParameterType
{
    private string _deathInfo;

    public DeadType(string deathInfo)
    {
        _deathInfo = deathInfo;
    }

    public string GetKeyString()
    {
        return "Dead";
    }

    public string GetValueString()
    {
        return _deathInfo;
    }
}
