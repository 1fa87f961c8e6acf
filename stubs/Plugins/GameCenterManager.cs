// Stand-in for the game centre plug-in: nobody signs in here, so playerAuthenticated and friendScoresLoaded are never raised; calls go to the log.
using System;
using UnityEngine;

public static class GameCenterManager
{
    public static event Action playerAuthenticated;
    public static event Action<string[], int[]> friendScoresLoaded;

    public static void authenticateLocalPlayer()
    {
        Debug.Log("GameCenterManager.authenticateLocalPlayer: not signed in");
    }

    public static void retrieveFriendScores(string leaderboardId)
    {
        Debug.Log("GameCenterManager.retrieveFriendScores " + leaderboardId + ": not signed in");
    }

    public static void showLeaderboardToday(string leaderboardId)
    {
        Debug.Log("GameCenterManager.showLeaderboardToday " + leaderboardId + ": not signed in");
    }
}
