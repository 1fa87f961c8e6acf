/// <summary>
/// The weight of one power-up in the energy roulette.
/// </summary>
[System.Serializable]
public class ChanceData
{
    public float _chance = 1;

    public float Chance { get { return _chance; } }
}
