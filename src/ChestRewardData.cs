using UnityEngine;

/// <summary>
/// A chest reward buff: its kind, its value and its icon.
/// </summary>
public class ChestRewardData : ScriptableObject
{
	public ChestRewardTypes _type;
	public float _buffer1;
	[Late] public GameObject _gameObjectPrefab;
	[HideInInspector] public string _gameObjectPrefabId;

	public ChestRewardTypes Type		{ get { return _type; } }
	public float Buffer1				{ get { return _buffer1; } }
	public GameObject GameObjectPrefab	{ get { return AssetId.Resolve(_gameObjectPrefab, _gameObjectPrefabId); } }
}
