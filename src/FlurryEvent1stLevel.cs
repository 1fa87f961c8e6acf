/// <summary>
/// The first run started.
/// </summary>
public class FlurryEvent1stLevel : FlurryEvent
{
    public FlurryEvent1stLevel() : base("WH_1st_level", true)
    {
    }
}
