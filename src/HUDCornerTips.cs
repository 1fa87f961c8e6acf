/*
 * A single scene-wide instance, set in Awake and null before that, switches three HUD objects on
 * and off. Every call sets all three at once, so the objects it leaves on are exactly the ones it
 * chose.
 */
using UnityEngine;

/// <summary>
/// Arrows that show which ways the coming corner turns, and a warning when its turn was missed.
/// </summary>
public class HUDCornerTips : MonoBehaviour {
    public GameObject _leftTip;
    public GameObject _rightTip;
    public GameObject _deathTip;

    private static HUDCornerTips _instance = null;
    public static HUDCornerTips Instance {
        get { return _instance; }
    }

    void Awake() {
        _instance = this;
    }

    public void ShowTips(TurnTypes type) {
        // TShape lights both arrows; any other turn type that is not Left or Right lights neither.
        _leftTip.SetActiveRecursively(type == TurnTypes.Left || type == TurnTypes.TShape);
        _rightTip.SetActiveRecursively(type == TurnTypes.Right || type == TurnTypes.TShape);
        // A new corner clears any death warning still showing.
        _deathTip.SetActiveRecursively(false);
    }

    public void DeathTips() {
        _leftTip.SetActiveRecursively(false);
        _rightTip.SetActiveRecursively(false);
        _deathTip.SetActiveRecursively(true);
    }

    public void HideTips() {
        _leftTip.SetActiveRecursively(false);
        _rightTip.SetActiveRecursively(false);
        _deathTip.SetActiveRecursively(false);
    }

    public void Reset() {
        HideTips();
    }
}
