/*
 * Moves a bullet straight ahead at Data._speed and removes it once its lifetime ends or its
 * remaining distance drops below zero.
 */
using UnityEngine;

public class SimpleBullet : MonoBehaviour
{
    #region Fields ====================================
    private BulletData _data;
    public BulletData Data
    {
        get { return _data; }
        // Assigning Data also resets the remaining distance, and Update reads Data every frame, so
        // it must be set first.
        set { _data = value; _distance = _data._dist; }
    }
    private float _spawnTime;

    private Transform _tr;
    private float _distance;
    public float Distance
    {
        get { return _distance; }
        set { _distance = value; }
    }
    #endregion

    void OnEnable()
    {
        _tr = transform;
        // The lifetime restarts each time the object is enabled.
        _spawnTime = Time.time;

    }

    // Update is called once per frame
    void Update()
    {
		_tr.position += _tr.forward * Data._speed * Time.deltaTime;
		// Example: speed 100 with a distance of 50 removes the bullet after 0.5 s.
		_distance -= Data._speed * Time.deltaTime;

        if (Time.time > _spawnTime + Data._lifeTime || _distance < 0)
        {
			Spawner.Destroy(gameObject);
        }
    }
}
