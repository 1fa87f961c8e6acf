using UnityEngine;

/// <summary>
/// A vehicle item: the car prefab, its size and armor, and the store card's indicator values.
/// </summary>
public class VehicleData : ItemData
{
	[Late] public GameObject _gameObjectPrefab;
	[HideInInspector] public string _gameObjectPrefabId;
	public float _maxHP;
	public float _width;
	public float _height;
	public float _armorIndicatorPercent;
	public float _handleIndicatorPercent;

	public GameObject GameObjectPrefab { get { return AssetId.Resolve(_gameObjectPrefab, _gameObjectPrefabId); } }
}
