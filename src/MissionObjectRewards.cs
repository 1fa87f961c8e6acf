/*
 * One mission reward: a reward type and a count, which defaults to one.
 */
using UnityEngine;

[System.Serializable]
public class MissionObjectRewards
{
	public RewardTypes _rewardType;
	public int _number = 1;
	
	public int Number	{ get { return _number; } }
	public RewardTypes RewardType { get { return _rewardType; } }
}
