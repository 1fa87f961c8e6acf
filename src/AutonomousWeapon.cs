using UnityEngine;

/// <summary>
/// A weapon that an enemy fires on its own; its FirepowerSystem numbers it and orders it through
/// IWeaponCommand.
/// </summary>
public abstract class AutonomousWeapon : MonoBehaviour
{
	private WeaponStates _state;
	private int _weaponID;

	public WeaponStates State
	{
		get { return _state; }
		protected set { _state = value; }
	}

	public int WeaponID
	{
		get { return _weaponID; }
		set { _weaponID = value; }
	}

	public abstract AutonomousWeaponData GetData();
}
