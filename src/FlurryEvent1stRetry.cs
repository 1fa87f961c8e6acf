/// <summary>
/// The first retry, with the miles of the run before it.
/// </summary>
public class FlurryEvent1stRetry : FlurryEvent
{
    public FlurryEvent1stRetry(float miles) : base("WH_1st_retry", true)
    {
        AddParameter("Miles", miles.ToString("F2"), true);
    }
}
