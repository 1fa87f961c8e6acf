/// <summary>
/// The first revive offer answered: whether the coins sufficed, what killed the car and the run's
/// miles.
/// </summary>
public class FlurryEvent1stRevive : FlurryEvent
{
    public FlurryEvent1stRevive(bool hasEnoughCoin, DeadType dead, float miles) : base("WH_1st_revive", true)
    {
        AddParameter("EnoughCoin", hasEnoughCoin.ToString(), true);
        AddParameter(dead);
        AddParameter("Miles", miles.ToString("F2"), true);
    }
}
