/*
 * Spawns one object when OnSignal arrives. If receivers are configured, it then checks the object
 * every frame and fires its destroyed signals once the object is gone or inactive.
 */
using UnityEngine;

/// <summary>
/// Spawn a single object
/// </summary>
public class SpawnObject : MonoBehaviour
{
	public GameObject objectToSpawn;
	public SignalSender onDestroyedSignals;
	
	GameObject spawned;

	SpawnObjectData _data;
	public SpawnObjectData Data
	{
		get { return _data; }
		// Takes the prefab and signal sender from the data and checks the receivers against this
		// transform.
		set {
			_data = value;
            objectToSpawn = null;
            onDestroyedSignals = null;
			
			objectToSpawn = _data.ObjectToSpawnPrefab;
            onDestroyedSignals = _data._onDestroyedSignals;
            _data._onDestroyedSignals.CheckReceiver(transform);            
		}		
	}

	void Start()
	{
		// Starts disabled, so Update checks run only after a spawn that has receivers.
		enabled = false;
	}
	void OnSignal()
	{
		spawned = Spawner.Spawn(objectToSpawn, transform.position, transform.rotation);
		if (onDestroyedSignals.receivers.Length > 0) {
			enabled = true;
		}
	}
	void Update()
	{
		if (spawned == null || !spawned.active)
		{
			onDestroyedSignals.SendSignals(this);
			enabled = false;
		}
	}
}
