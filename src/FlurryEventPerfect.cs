/// <summary>
/// A perfect stunt made in a run.
/// </summary>
public class FlurryEventPerfect : FlurryEvent
{
    public FlurryEventPerfect(string name, PerfectType perfect) : base(name)
    {
        AddParameter(perfect);
    }
}
