/// <summary>
/// An event that can carry the player's total mileage as a section such as "10-20", so the
/// analytics group players by how far they have come.
/// </summary>
public class FlurryEventWithTotalMileSection : FlurryEvent
{
    private static readonly int[] MileSections = { 1, 5, 10, 20, 50, 100, 200, 500, 1000 };

    public FlurryEventWithTotalMileSection(string name, float totalMile, bool withMileSection) : base(name)
    {
        if (withMileSection)
        {
            AddParameter("TotalMile", GetMileSection(totalMile), true);
        }
    }

    /// <summary>
    /// For example 12.5 gives "10-20", 0.3 gives "0-1" and 1500 gives "1000+".
    /// </summary>
    public static string GetMileSection(float mile)
    {
        int low = 0;
        foreach (int high in MileSections)
        {
            if (mile < high)
            {
                return low + "-" + high;
            }
            low = high;
        }
        return low + "+";
    }
}
