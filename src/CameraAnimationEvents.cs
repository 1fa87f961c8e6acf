using UnityEngine;

/// <summary>
/// On the main camera: the events of its start-show clip "player_appearance", handed to Game.
/// </summary>
public class CameraAnimationEvents : MonoBehaviour
{
    void PlayerTimeNormail()
    {
        Game.Instance.PlayerTimeNormail();
    }

    void PlayerGoNormal()
    {
        Game.Instance.PlayerGoNormal();
    }
}
