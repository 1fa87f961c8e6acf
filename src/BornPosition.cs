using UnityEngine;

/// <summary>
/// The ambush spawn points of an obstacle pattern.
/// </summary>
public class BornPosition : MonoBehaviour
{
	public BornPositionData[] _bornPositions;
}
