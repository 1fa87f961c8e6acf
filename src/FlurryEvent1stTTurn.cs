/// <summary>
/// The first T-shaped turn met: passed, or crashed into.
/// </summary>
public class FlurryEvent1stTTurn : FlurryEvent
{
    public FlurryEvent1stTTurn(string name, bool passed) : base(name, true)
    {
        AddParameter("Passed", passed.ToString(), true);
    }
}
