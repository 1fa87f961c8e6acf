/// <summary>
/// A run launched, with the car driven.
/// </summary>
public class FlurryEventGamePlayStart : FlurryEvent
{
    public FlurryEventGamePlayStart(CarType car) : base("WH_gameplay_start")
    {
        AddParameter(car);
    }
}
