using UnityEngine;

/// <summary>
/// Tuning of the HUD's energy meter and its power-up roulette.
/// </summary>
public class HUDManagerData : ScriptableObject
{
    /// <summary>
    /// The meter's maximum for each star earned in a run; the last entry holds after that.
    /// </summary>
    public float[] _energyMax;
    /// <summary>
    /// Indexed by CollectiblesManager.CollectiblesType.
    /// </summary>
    public ChanceData[] _luckyRouletteChanceList;
    /// <summary>
    /// Full meters between forced repair kits, by repair-kit level.
    /// </summary>
    public int[] _repairKitActiveIntervals;

    public float[] EnergyMax { get { return _energyMax; } }
    public ChanceData[] LuckyRouletteChanceList { get { return _luckyRouletteChanceList; } }
    public int[] RepairKitActiveIntervals { get { return _repairKitActiveIntervals; } }
}
