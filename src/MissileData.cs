/*
 * Editor-filled tuning asset with no logic of its own: all fields are public with the defaults
 * shown here. Only the three effect prefabs and the damage have properties, and only DamageAmount
 * has a setter, so damage alone can be changed through one.
 */
using UnityEngine;

/// <summary>
/// A missile or rocket: its prefab, flight, homing and blast.
/// </summary>
public class MissileData : ScriptableObject
{
	public GameObject _prefab;
	public GameObject _explosionPrefab;
	public GameObject _sightPrefab;
	public GameObject _barrelFirePrefab;
	public MissileType _missileType;
	public float _speedMax = 60;
	public float _acceleration = 40;
	public float _seekPrecision = 2;
	public float _noise = 4;
	public float _lifeTime = 8;
	public float _radius = 2;
	public LayerMask _ignoreLayers;
	public float _damageAmount = 1;
	public float _forceAmount = 10;

	public GameObject ExplosionPrefab { get { return _explosionPrefab; } }
	public GameObject SightPrefab { get { return _sightPrefab; } }
	public GameObject BarrelFirePrefab { get { return _barrelFirePrefab; } }

	public float DamageAmount
	{
		get { return _damageAmount; }
		set { _damageAmount = value; }
	}
}
