/// <summary>
/// The gold earned in runs so far and the gold in hand.
/// </summary>
public class FlurryEventGamePlayResultGold : FlurryEvent
{
    public FlurryEventGamePlayResultGold(TotalGoldType resultGold, TotalGoldType currentGold) : base("WH_gameplay_result_gold")
    {
        AddParameter("ResultGold", resultGold.GetValueString(), true);
        AddParameter("CurrentGold", currentGold.GetValueString(), true);
    }
}
