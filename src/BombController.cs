using UnityEngine;

/// <summary>
/// A bomb on the road; MutantManager gathers mutants next to it while it is in view, and counts
/// them in MutantCloseCount.
/// </summary>
public class BombController : MonoBehaviour
{
    public int MutantCloseCount { get; set; }

    public bool InVisualField
    {
        get
        {
            // In view while ahead of the player and nearer than the view distance.
            float z = transform.localPosition.z - Game.Instance.Player.transform.localPosition.z;
            return z > 0 && z < Level.k_view_distance;
        }
    }
}
