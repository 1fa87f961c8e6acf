using UnityEngine;

/// <summary>
/// Power-up settings of a level: a repair kit restores _repairRate of the car's max HP, plus the
/// rate its upgrades add.
/// </summary>
public class CollectiblesLevelData : ScriptableObject
{
	public float _repairRate = 0.3f;
}
