using UnityEngine;

/// <summary>
/// An on-screen stick moved along an arc: a finger that lands in _touchArea takes it, and its
/// angle around _center, out of _maxAngle degrees either side of upright, gives Value from -1 to 1.
/// </summary>
public class Arcstick : MonoBehaviour {
    public Rect _touchArea;
    public Vector2 _center;
    public float _maxAngle = 60f;

    private int _fingerId = -1;
    private float _value;
    private bool _freeze;

    public float Value { get { return _value; } }

    /// <summary>
    /// A frozen stick keeps its value when the finger lifts; otherwise it springs back to 0.
    /// </summary>
    public bool Freeze {
        get { return _freeze; }
        set { _freeze = value; }
    }

    public bool IsFingerDown() {
        return _fingerId >= 0;
    }

    public void Reset() {
        _fingerId = -1;
        _value = 0;
    }

    void Update() {
        foreach (Touch touch in Input.touches) {
            if (_fingerId < 0 && touch.phase == TouchPhase.Began && _touchArea.Contains(touch.position)) {
                _fingerId = touch.fingerId;
            }
            if (touch.fingerId != _fingerId) {
                continue;
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                _fingerId = -1;
                if (!_freeze) {
                    _value = 0;
                }
            } else {
                Vector2 d = touch.position - _center;
                _value = Mathf.Clamp(Mathf.Atan2(d.x, d.y) * Mathf.Rad2Deg / _maxAngle, -1f, 1f);
            }
        }
    }
}
