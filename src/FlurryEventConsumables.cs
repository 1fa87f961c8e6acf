/// <summary>
/// A consumable bought from the store.
/// </summary>
public class FlurryEventConsumables : FlurryEventWithTotalMileSection
{
    public FlurryEventConsumables(string itemId, string storeId, float totalMile)
        : base("WH_buy_consumables", totalMile, true)
    {
        AddParameter(new ItemType(itemId));
        AddParameter("Store", storeId, true);
    }
}
