/// <summary>
/// Score given for one kind of reward event.
/// </summary>
[System.Serializable]
public class ScoreReward
{
	public ScoreManager.ERewardType type;
	public int rewardScore;
}
