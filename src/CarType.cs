/// <summary>
/// Analytics parameter: the id of a vehicle.
/// </summary>
public class CarType : ParameterType
{
    private string _carId;

    public CarType(string carId)
    {
        _carId = carId;
    }

    public string GetKeyString()
    {
        return "Car";
    }

    public string GetValueString()
    {
        return _carId;
    }
}
