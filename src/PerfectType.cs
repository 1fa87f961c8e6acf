/// <summary>
/// Analytics parameter: the kind of perfect stunt.
/// </summary>
public class PerfectType : ParameterType
{
    private string _perfectName;

    public PerfectType(string perfectName)
    {
        _perfectName = perfectName;
    }

    public string GetKeyString()
    {
        return "Perfect";
    }

    public string GetValueString()
    {
        return _perfectName;
    }
}
