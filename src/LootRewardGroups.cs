/*
 * A ScriptableObject that wraps an array of reward groups, exposed read-only.
 */
using UnityEngine;

public class LootRewardGroups : ScriptableObject
{
	public LootRewardGroup[] _rewardGroups;
	
	public LootRewardGroup[] RewardGroups
	{
		get { return _rewardGroups; }
	}
}
