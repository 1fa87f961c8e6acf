/// <summary>
/// The store first opened from the result menu, with the miles of the run before it.
/// </summary>
public class FlurryEvent1stStore : FlurryEvent
{
    public FlurryEvent1stStore(float miles) : base("WH_1st_store", true)
    {
        AddParameter("Miles", miles.ToString("F2"), true);
    }
}
