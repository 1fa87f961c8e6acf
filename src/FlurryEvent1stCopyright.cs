/// <summary>
/// The legal notice shown for the first time.
/// </summary>
public class FlurryEvent1stCopyright : FlurryEvent
{
    public FlurryEvent1stCopyright() : base("WH_1st_copyright", true)
    {
    }
}
