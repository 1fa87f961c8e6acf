/*
 * Pairs spawn object data with a name string.
 */
using UnityEngine;

[System.Serializable]
public class SpawnObjectDispose
{
	public SpawnObjectData	_spawnObjectData;
	public string			_name = "game object name";
}
