using UnityEngine;

/// <summary>
/// The forbidden areas of an obstacle pattern.
/// </summary>
public class ForbiddenAreas : MonoBehaviour
{
	public ForbiddenAreaData[] _areaList;
}
