using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's game-centre friends with their best distances, nearest first.
/// </summary>
public class FriendManager : MonoBehaviour
{
    public List<FriendData> friendList = new List<FriendData>();

    private static FriendManager _instance = null;
    public static FriendManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        LoadFriendList();
    }

    /// <summary>
    /// Without a sign-in there are no friends to load, so the sign-in is asked for first; Game
    /// calls this again once it succeeds.
    /// </summary>
    public void LoadFriendList()
    {
        friendList.Clear();
        Game.Instance.ClearFriendList();
        if (!GameCenterControl.Instance.IsAuthenticated())
        {
            GameCenterControl.Instance.Authenticate();
            return;
        }
        GameCenterManager.friendScoresLoaded -= OnFriendScoresLoaded;
        GameCenterManager.friendScoresLoaded += OnFriendScoresLoaded;
        GameCenterManager.retrieveFriendScores(LeaderboardManager.Instance.LeaderboardId);
    }

    void OnFriendScoresLoaded(string[] aliases, int[] scores)
    {
        GameCenterManager.friendScoresLoaded -= OnFriendScoresLoaded;
        friendList.Clear();
        for (int i = 0; i < aliases.Length; i++)
        {
            FriendData friend = new FriendData();
            friend._alias = aliases[i];
            friend._score = scores[i];
            friendList.Add(friend);
        }
        // The HUD walks the list forward during a run, passing each friend in turn.
        friendList.Sort((a, b) => a._score.CompareTo(b._score));
        Game.Instance.FriendListLoaded();
    }
}
