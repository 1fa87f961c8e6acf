/*
 * Holds one leaderboard id on a scene-wide instance set in Awake; FriendManager reads it to fetch
 * friends' scores, and ShowLeaderBoardToday passes it to the game centre.
 */
using UnityEngine;

/// <summary>
/// The game centre's distance leaderboard.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public string _leaderboardId;

    private static LeaderboardManager _instance = null;
    public static LeaderboardManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public string LeaderboardId
    {
        get { return _leaderboardId; }
    }

    public void ShowLeaderBoardToday()
    {
        GameCenterManager.showLeaderboardToday(_leaderboardId);
    }
}
