using UnityEngine;

/// <summary>
/// Distances at which an aircraft comes in, in increasing order.
/// </summary>
public class AircraftLevelData : ScriptableObject
{
	public float[] _aircraftBornPoints;

	public float[] AircraftBornPoints { get { return _aircraftBornPoints; } }
}
