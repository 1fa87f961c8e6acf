/// <summary>
/// A tutorial step reached.
/// </summary>
public class FlurryEventTutorial : FlurryEvent
{
    public FlurryEventTutorial(string name) : base(name)
    {
    }
}
