/*
 * Per-level loot settings: drop groups that each carry a start distance, plus UI and reward-star
 * prefabs. Each prefab is stored as a reference and an id and resolved through AssetId on read.
 */
using UnityEngine;

public class LootLevelData : ScriptableObject
{
	public LootDropDisposeGroup[] _lootDropDisposeGroups;
	[Late] public GameObject _lootUIPrefab;
	[HideInInspector] public string _lootUIPrefabId;
	[Late] public GameObject _rewardStarPrefab;
	[HideInInspector] public string _rewardStarPrefabId;

	public LootDropDisposeGroup[] 	LootDropDisposeGroups	{ get { return _lootDropDisposeGroups; } }
	public GameObject				LootUIPrefab			{ get { return AssetId.Resolve(_lootUIPrefab, _lootUIPrefabId); } }
	public GameObject				RewardStarPrefab		{ get { return AssetId.Resolve(_rewardStarPrefab, _rewardStarPrefabId); } }
}
