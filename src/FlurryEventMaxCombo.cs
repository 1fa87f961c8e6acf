/// <summary>
/// A new best combo.
/// </summary>
public class FlurryEventMaxCombo : FlurryEvent
{
    public FlurryEventMaxCombo(string name, int maxCombo) : base(name)
    {
        AddParameter("MaxCombo", maxCombo.ToString(), true);
    }
}
