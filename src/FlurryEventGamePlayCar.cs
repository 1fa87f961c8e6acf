/// <summary>
/// The car that a run is played with.
/// </summary>
public class FlurryEventGamePlayCar : FlurryEvent
{
    public FlurryEventGamePlayCar(CarType car) : base("WH_gameplay_car")
    {
        AddParameter(car);
    }
}
