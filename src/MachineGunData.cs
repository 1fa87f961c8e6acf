/*
 * Autonomous weapon settings for a machine gun: fire frequency, bullet data, the name of the spawn
 * point transform, cone angle, damage per second, bullet start and end distances, follow speed,
 * muzzle flash scale and laser scope data. The gun, dirt and spark prefabs are each kept as a
 * reference plus a hidden id and are resolved through AssetId in their properties.
 */
using UnityEngine;

public class MachineGunData : AutonomousWeaponData
{
	[Late] public GameObject _gameObjectPrefab;
    [HideInInspector] public string _gameObjectPrefabId;
	public float _frequency = 40;
	public BulletData _bullet;
	public string _spawnPointTransformName;
	public float _coneAngle = 0.4f;
	public float _damagePerSecond = 300;
	public float _muzzleFlashScaleFator = 1.0f;
	public float _bulletStartDistance = -50;
	public float _bulletEndDistance = 38;
	public float _bulletFollowSpeed = 38;

    [Late] public GameObject _dirtPrefab;
    [HideInInspector] public string _dirtPrefabId;
    [Late] public GameObject _sparkPrefab;
    [HideInInspector] public string _sparkPrefabId;
	public LaserScopeData _laserScopeData;

    public GameObject GameObjectPrefab      	{ get { return AssetId.Resolve(_gameObjectPrefab, _gameObjectPrefabId); } }
    public GameObject DirtPrefab                { get { return AssetId.Resolve(_dirtPrefab, _dirtPrefabId); } }
    public GameObject SparkPrefab               { get { return AssetId.Resolve(_sparkPrefab, _sparkPrefabId); } }
}
