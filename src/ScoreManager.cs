/*
 * Adds up a score from fixed per-event rewards. Start builds a lookup table from rewardList and
 * zeroes the score. OnRewardScore then adds the reward for each event type, so Start must run
 * before any reward arrives.
 */
#region Include

using System.Collections.Generic;
using UnityEngine;

#endregion

#region ScoreManager

public class ScoreManager : MonoBehaviour
{
    #region Constants
    #endregion

    #region Construction (Singleton)

    #region Static Members

    #endregion

    #endregion

    #region Members
    public enum ERewardType
    {
        KillEnemy,
        UsingNitrogen,
        CollideOutObstacle,
    }
    public ScoreReward[] rewardList;
    private Dictionary<ERewardType, int> _database;
    private uint score;
    public uint Score
    {
        get
        {
            return score;
        }
        private set
        {
            score = value;
        }
    }
    #endregion

    #region MonoBehavior Methods

    // Use this for initialization
    void Start()
    {
        _database = new Dictionary<ERewardType, int>();
        foreach (var scoreItem in rewardList)
        {
            // Dictionary.Add throws on a repeated type. The first entry is kept and each repeat is
            // only logged.
            try
            {
                _database.Add(scoreItem.type, scoreItem.rewardScore);
            }
            catch
            {
                Debug.LogError("Duplicated item found in score database" + scoreItem.type + " " + scoreItem.rewardScore);
            }
        }

        Reset();
    }

    public void Reset()
    {
        score = 0;
    }

    public void OnRewardScore(ERewardType type)
    {
        int reward = 0;
        // TryGetValue leaves reward at 0 for a type missing from rewardList, so unknown events add
        // nothing.
        _database.TryGetValue(type, out reward);
        score += (uint)reward;
    }
    #endregion

}

#endregion
