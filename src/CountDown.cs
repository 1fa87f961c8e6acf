/*
 * Ends a countdown: ShowGo sets the Game to play state when an instance exists, and DisplayEnd
 * destroys this object.
 */
using UnityEngine;

public class CountDown : MonoBehaviour
{

    public void SwitchNext()
    {
    }

    private void ShowGo()
    {
        if (Game.Instance!=null)
            Game.Instance.SetGameState(Game.GameState.GS_Play);
    }

    private void DisplayEnd()
    {
        Destroy(this.gameObject);
    }
}
