using UnityEngine;

/// <summary>
/// A bullet's look and flight: it is removed after _lifeTime or after flying _dist.
/// </summary>
public class BulletData : ScriptableObject
{
	public GameObject _prefab;
	public float _speed = 300;
	public float _lifeTime = 1;
	public float _dist = 300;
}
