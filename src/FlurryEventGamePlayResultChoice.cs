/// <summary>
/// How many times the player chose to retry before leaving the result menu.
/// </summary>
public class FlurryEventGamePlayResultChoice : FlurryEvent
{
    public FlurryEventGamePlayResultChoice(RetryType retry) : base("WH_gameplay_result_choice")
    {
        AddParameter(retry);
    }
}
