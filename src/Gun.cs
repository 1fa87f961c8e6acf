using UnityEngine;

/// <summary>
/// The gun fired from inside the car at the mutants riding on it. InCarPlayerAI names the target by
/// the anchor it holds on the car; every shot at a mounted mutant hits.
/// </summary>
public class Gun : InCarWeapon
{
	public Gun(WeaponData data)
		: base(data)
	{
	}

	public override void Update()
	{
		if (State == WeaponStates.Reloading)
		{
			TryReload(false);
		}
	}

	public override void Destroy()
	{
	}

	/// <summary>
	/// Shoots at the weapon's rate, one round a shot; an empty magazine starts the reload.
	/// </summary>
	public void Fire(int targetId)
	{
		if (State == WeaponStates.Idle)
		{
			State = WeaponStates.Shooting;
		}
		if (State != WeaponStates.Shooting || Time.time < _timeShootStart + 60f / _weaponData._bulletPerMinute)
		{
			return;
		}
		_timeShootStart = Time.time;
		int[,] counters = StatisticsManager.Instance.WeaponShootCounters;
		counters[(int)WeaponTypes.Gun, (int)WeaponShootCounterTypes.All]++;
		foreach (MutantInfo info in MutantManager.Instance.MutantInfos)
		{
			if (info.Mutant != null && info.Mutant.IsMountOnCar && (int)info.Mutant.AnchorPos == targetId)
			{
				info.Mutant.OnReceiveDamage(_weaponData.DamagePerHit, Mutant.HurtTypes.Shoot);
				counters[(int)WeaponTypes.Gun, (int)WeaponShootCounterTypes.Hit]++;
			}
		}
		AmmoLeft--;
		if (AmmoLeft == 0)
		{
			_timeReload = Time.time;
			TryReload(false);
		}
	}

	public void StopFire()
	{
		if (State == WeaponStates.Shooting)
		{
			State = WeaponStates.Idle;
		}
	}

	/// <summary>
	/// True when the gun is not waiting for its magazine.
	/// </summary>
	public bool CheckReload()
	{
		return State != WeaponStates.Reloading;
	}
}
