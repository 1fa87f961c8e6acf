using UnityEngine;

/// <summary>
/// Tuning shared by the weapons an enemy fires on its own.
/// </summary>
public class AutonomousWeaponData : ScriptableObject
{
	public float _lockingTime = 2;
}
