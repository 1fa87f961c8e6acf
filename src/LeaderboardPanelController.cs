using UnityEngine;

/// <summary>
/// The leaderboard panel inside the result menu.
/// </summary>
public class LeaderboardPanelController : MonoBehaviour
{
}
