using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy's fire control. It binds the weapon commands under it (giving the missile rack and the
/// laser scope their data), has the current weapon (and the aids that are no weapon, such as the
/// laser scope) lock and attack, and tells its HelicopterAI when that weapon's attack is over; the
/// next attack uses the next weapon.
/// </summary>
public class FirepowerSystem : MonoBehaviour
{
	public MissileRackData _missileRackData;
	public LaserScopeData _laserScopeData;

	private HelicopterAI _owner;
	private List<IWeaponCommand> _commands = new List<IWeaponCommand>();
	private List<AutonomousWeapon> _weapons = new List<AutonomousWeapon>();
	private int _curWeapon;

	public GameObject AttackTarget
	{
		get { return _owner.TargetTranform.gameObject; }
	}

	// HelicopterAI keeps the aim point in its parent's space.
	public Vector3 AttackTargetPos
	{
		get { return transform.parent.TransformPoint(_owner.AttackTargetPos); }
	}

	public void Init()
	{
		_owner = GetComponent<HelicopterAI>();
		_commands.Clear();
		_weapons.Clear();
		foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
		{
			IWeaponCommand command = behaviour as IWeaponCommand;
			if (command != null)
			{
				AutonomousWeapon weapon = behaviour as AutonomousWeapon;
				if (weapon != null)
				{
					weapon.WeaponID = _weapons.Count;
					_weapons.Add(weapon);
				}
				if (command is MissileRack) ((MissileRack)command).Data = _missileRackData;
				if (command is LaserScope) ((LaserScope)command).Data = _laserScopeData;
				_commands.Add(command);
				command.Init(this);
			}
		}
	}

	public void Reset()
	{
		_curWeapon = 0;
		foreach (IWeaponCommand command in _commands)
		{
			command.Reset();
		}
	}

	public void LockingTarget()
	{
		Order(command => command.LockingTarget());
	}

	public void Attack()
	{
		Order(command => command.Attack());
	}

	public float GetCurWeaponLockingTime()
	{
		return _weapons[_curWeapon].GetData()._lockingTime;
	}

	public void AttackFinished(int weaponID)
	{
		if (weaponID == _curWeapon)
		{
			_curWeapon = (_curWeapon + 1) % _weapons.Count;
			_owner.AttackFinished();
		}
	}

	// The current weapon is taken first: a weapon may report AttackFinished while it is ordered.
	private void Order(System.Action<IWeaponCommand> order)
	{
		AutonomousWeapon current = _weapons[_curWeapon];
		foreach (IWeaponCommand command in _commands)
		{
			if (!(command is AutonomousWeapon) || command == (IWeaponCommand)current)
			{
				order(command);
			}
		}
	}
}
