/// <summary>
/// Analytics parameter: how many retries a session of play had.
/// </summary>
public class RetryType : ParameterType
{
    private int _retryTimes;

    public RetryType(int retryTimes)
    {
        _retryTimes = retryTimes;
    }

    public string GetKeyString()
    {
        return "Retry";
    }

    public string GetValueString()
    {
        return _retryTimes.ToString();
    }
}
