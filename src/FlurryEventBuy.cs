/// <summary>
/// A purchase, or a purchase that failed for want of currency, of one item.
/// </summary>
public class FlurryEventBuy : FlurryEventWithTotalMileSection
{
    public FlurryEventBuy(string name, ItemType item, bool withMileSection)
        : base(name, Game.Instance.PlayerProfile.PlayerAchievement.TotalMileage, withMileSection)
    {
        AddParameter(item);
    }
}
