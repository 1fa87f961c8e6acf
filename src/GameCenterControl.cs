using UnityEngine;

/// <summary>
/// The player's sign-in to the game centre.
/// </summary>
public class GameCenterControl : MonoBehaviour
{
    private bool _authenticated = false;

    private static GameCenterControl _instance = null;
    public static GameCenterControl Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    public bool IsAuthenticated()
    {
        return _authenticated;
    }

    /// <summary>
    /// Asks the game centre to sign the player in; once it answers, Game loads the friends' list.
    /// </summary>
    public void Authenticate()
    {
        GameCenterManager.playerAuthenticated -= OnPlayerAuthenticated;
        GameCenterManager.playerAuthenticated += OnPlayerAuthenticated;
        GameCenterManager.playerAuthenticated -= Game.Instance.GameCenterLogined;
        GameCenterManager.playerAuthenticated += Game.Instance.GameCenterLogined;
        GameCenterManager.authenticateLocalPlayer();
    }

    void OnPlayerAuthenticated()
    {
        GameCenterManager.playerAuthenticated -= OnPlayerAuthenticated;
        _authenticated = true;
    }
}
