using UnityEngine;

/// <summary>
/// An ambush spawn point in its pattern's local space.
/// </summary>
[System.Serializable]
public class BornPositionData
{
	public Vector3 _position;

	public Vector3 Position { get { return _position; } }
}
