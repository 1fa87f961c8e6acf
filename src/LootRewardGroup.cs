/*
 * One reward entry: a reward type, a count (default 1) and a drop chance (default 0.01).
 */
using UnityEngine;

[System.Serializable]
public class LootRewardGroup
{
	public RewardTypes _reward;
	public int _numberOfRewards = 1;
	public float _dropChance = 0.01f;
}
