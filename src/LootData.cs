/*
 * A ScriptableObject that describes a loot pickup: its type, a prefab resolved through AssetId
 * from a reference and an id, optional reward groups, a text-id name and an SC range of 1 to 999
 * by default.
 */
using UnityEngine;

public class LootData : ScriptableObject
{
	public LootTypes _type;
	[Late] public GameObject _gameObjectPrefab;
	[HideInInspector] public string _gameObjectPrefabId;
	public LootRewardGroups	_rewardGroupsObject = null;
	
	[TextId] public string _name = "SmallBag";
	public int _minSC = 1;
	public int _maxSC = 999;
	
	
	public GameObject GameObjectPrefab 			{ get { return AssetId.Resolve(_gameObjectPrefab, _gameObjectPrefabId); } }
	public LootRewardGroups RewardGroupsObject 	{ get { return _rewardGroupsObject; } }
}
