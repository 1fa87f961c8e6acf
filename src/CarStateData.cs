using UnityEngine;

/// <summary>
/// What a car shows when hurt: the slots where mutants ride on it, the smoke for each damage level,
/// its explosion, and the run buffs that come with it.
/// </summary>
public class CarStateData : ScriptableObject
{
	public string _monsterSlotLFName;
	public string _monsterSlotLBName;
	public string _monsterSlotRFName;
	public string _monsterSlotRBName;
	public GameObject[] _brokenSmokePrefabs;
	public GameObject _explosionPrefab;
	public ChestRewardData[] RewardData;

	public GameObject ExplosionPrefab { get { return _explosionPrefab; } }
}
