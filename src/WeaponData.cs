/*
 * Holds a weapon item's tuning values as serialized fields, each exposed read-only through a
 * property, with the prefab obtained by AssetId.Resolve.
 */
using UnityEngine;

/// <summary>
/// A weapon item: its kind, ammo, fire rate, damage, aiming, projectile and prefab.
/// </summary>
public class WeaponData : ItemData
{
	public WeaponTypes _weaponType;
	public int _ammoAmount;
	public int _bulletPerMag;
	public float _bulletPerMinute;
	public float _reloadTime;
	public float _damagePerHit;
	// Soft currency per round when refilling.
	public float _bulletPrice;
	public float _assitAimRange;
	public float _shootAngleRange;
	public LayerMask _layers;
	public BulletData _bullet;
	public MissileData _missile;
	/// <summary>
	/// The prefab is kept both as a reference and as an id string; GameObjectPrefab passes both to
	/// AssetId.Resolve instead of returning this field, so read the prefab through that property.
	/// </summary>
	[Late] public GameObject _gameObjectPrefab;
	[HideInInspector] public string _gameObjectPrefabId;

	public WeaponTypes WeaponType		{ get { return _weaponType; } }
	public int AmmoAmount				{ get { return _ammoAmount; } }
	public int BulletPerMag				{ get { return _bulletPerMag; } }
	public float BulletPerMinute		{ get { return _bulletPerMinute; } }
	public float ReloadTime				{ get { return _reloadTime; } }
	public float DamagePerHit			{ get { return _damagePerHit; } }
	public float BulletPrice			{ get { return _bulletPrice; } }
	public float AssitAimRange			{ get { return _assitAimRange; } }
	public float ShootAngleRange		{ get { return _shootAngleRange; } }
	public LayerMask Layers				{ get { return _layers; } }
	public BulletData Bullet			{ get { return _bullet; } }
	public MissileData Missile			{ get { return _missile; } }
	public GameObject GameObjectPrefab	{ get { return AssetId.Resolve(_gameObjectPrefab, _gameObjectPrefabId); } }
}
