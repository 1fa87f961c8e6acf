using UnityEngine;

/// <summary>
/// What a SpawnObject spawns on its signal, and the signals sent once that object is gone.
/// </summary>
public class SpawnObjectData : ScriptableObject
{
	public GameObject _objectToSpawnPrefab;
	public SignalSender _onDestroyedSignals;

	public GameObject ObjectToSpawnPrefab { get { return _objectToSpawnPrefab; } }
}
