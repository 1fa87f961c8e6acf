using UnityEngine;

/// <summary>
/// The money bag dropped on the road.
/// </summary>
[System.Serializable]
public class SCBagData
{
	[Late] public GameObject _SCBagPrefab;
	[HideInInspector] public string _SCBagPrefabId;

	public GameObject SCBagPrefab { get { return AssetId.Resolve(_SCBagPrefab, _SCBagPrefabId); } }
}
