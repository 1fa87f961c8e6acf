/// <summary>
/// A revive paid with coins: the car, what killed it, the coin revives so far and the run's miles.
/// </summary>
public class FlurryEventGamePlayRevive : FlurryEvent
{
    public FlurryEventGamePlayRevive(CarType car, DeadType dead, int reviveTimes, float miles) : base("WH_gameplay_revive")
    {
        AddParameter(car);
        AddParameter(dead);
        AddParameter("ReviveTimes", reviveTimes.ToString(), true);
        AddParameter("Miles", miles.ToString("F2"), true);
    }
}
