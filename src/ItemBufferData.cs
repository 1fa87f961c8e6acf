/*
 * A consumable item that also carries a chest reward data asset, exposed read-only.
 */
using UnityEngine;

public class ItemBufferData : ItemConsumption
{
	public ChestRewardData _rewardData;
	
	public ChestRewardData RewardData { get { return _rewardData; } }
}
