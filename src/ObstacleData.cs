using UnityEngine;

/// <summary>
/// Settings an obstacle takes on start: hit damage, mass, how long it flies after a hit, and its
/// broken prefab.
/// </summary>
public class ObstacleData : ScriptableObject
{
	public int _damage = 500;
	public int _mass = 500;
	public float _collisionDisapperTime = 3f;
	public GameObject _brokenPrefab;

	public int Damage					{ get { return _damage; } }
	public int Mass						{ get { return _mass; } }
	public float CollisionDisapperTime	{ get { return _collisionDisapperTime; } }
	public GameObject BrokenPrefab		{ get { return _brokenPrefab; } }
}
