/// <summary>
/// An upgrade bought, or refused for want of currency, at the given upgrade level.
/// </summary>
public class FlurryEventUpgradeItem : FlurryEventWithTotalMileSection
{
    public FlurryEventUpgradeItem(string name, float totalMile, int level, bool withMileSection)
        : base(name, totalMile, withMileSection)
    {
        AddParameter("Level", level.ToString(), true);
    }
}
