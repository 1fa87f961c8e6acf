using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player car's weapons: the gun fired from inside the car and the weapons mounted on it, of
/// which one is in use. Each run re-arms them with the player's ammo; the gun is filled only by
/// pickups.
/// </summary>
public class FireControlSystem : MonoBehaviour
{
	private List<Weapon> _weapons = new List<Weapon>();
	private List<int> _bullets = new List<int>();
	private List<OnCarWeapon> _onCarWeapons = new List<OnCarWeapon>();
	private InCarWeapon _inCarWeapon;
	private int _onCarWeaponIndex;
	private bool _autoFire;

	public bool AutoFire
	{
		get { return _autoFire; }
		set { _autoFire = value; }
	}

	public int OnCarWeaponIndex
	{
		set
		{
			_onCarWeapons[_onCarWeaponIndex].InUse = false;
			_onCarWeaponIndex = value;
			_onCarWeapons[_onCarWeaponIndex].InUse = true;
		}
	}

	/// <summary>
	/// Builds a weapon for each equipped entry; bullets holds each entry's ammo. On-car weapons keep
	/// the order of the equipped list, as the HUD counts them.
	/// </summary>
	public void SetCarWeapon(WeaponData[] weapons, int[] bullets)
	{
		foreach (Weapon old in _weapons)
		{
			old.Destroy();
		}
		_weapons.Clear();
		_bullets.Clear();
		_onCarWeapons.Clear();
		_inCarWeapon = null;
		_onCarWeaponIndex = 0;

		for (int i = 0; i < weapons.Length; i++)
		{
			WeaponData data = weapons[i];
			if (data == null)
			{
				continue;
			}
			Weapon weapon;
			switch (data.WeaponType)
			{
			case WeaponTypes.Gun:
				weapon = _inCarWeapon = new Gun(data);
				break;
			case WeaponTypes.MachineGun:
				weapon = new MachineGunLanucher(data, transform);
				break;
			case WeaponTypes.Missile:
				weapon = new MissileLauncher(data, transform);
				break;
			default:
				weapon = new RocketLauncher(data, transform);
				break;
			}
			if (weapon is OnCarWeapon)
			{
				_onCarWeapons.Add((OnCarWeapon)weapon);
			}
			_weapons.Add(weapon);
			_bullets.Add(bullets[i]);
		}

		if (_inCarWeapon != null && GetComponent<InCarPlayerAI>() == null)
		{
			gameObject.AddComponent<InCarPlayerAI>();
		}
		if (_onCarWeapons.Count > 0)
		{
			_onCarWeapons[0].InUse = true;
		}
	}

	public OnCarWeapon GetUsingOnCarWeapon()
	{
		return _onCarWeapons.Count > 0 ? _onCarWeapons[_onCarWeaponIndex] : null;
	}

	public InCarWeapon GetInCarUseWeapon()
	{
		return _inCarWeapon;
	}

	/// <summary>
	/// Every weapon goes back to the ammo it was given and loads.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < _weapons.Count; i++)
		{
			_weapons[i].AmmoLeft = 0;
			_weapons[i].AllAmmoLeft = _bullets[i];
			_weapons[i].PrepareWeapon();
		}
	}

	/// <summary>
	/// Empties the in-car gun; its ammo comes from pickups during the run.
	/// </summary>
	public void EmptyAmmo()
	{
		_inCarWeapon.AllAmmoLeft = 0;
		_inCarWeapon.AmmoLeft = 0;
	}

	void Update()
	{
		if (Game.Instance.gameState != Game.GameState.GS_Play)
		{
			return;
		}
		OnCarWeapon onCar = GetUsingOnCarWeapon();
		if (onCar != null)
		{
			// A weapon stowed when it ran dry comes out again once it has ammo.
			if (!onCar.OutOfAmmo && !onCar.GameObject.active)
			{
				onCar.RenderEnable(true);
			}
			onCar.Update();
		}
		if (_inCarWeapon != null)
		{
			_inCarWeapon.Update();
		}
	}
}
