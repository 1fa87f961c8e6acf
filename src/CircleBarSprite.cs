using UnityEngine;

/// <summary>
/// A power-up icon with a ring that shows how much of the power-up is left. It comes in and goes
/// out with its panel's transitions.
/// </summary>
public class CircleBarSprite : MonoBehaviour {
    public PackedSprite _icon;

    private UIPanel _panel;
    private float _value;
    private bool _active;

    void Awake() {
        _panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Shown and not dismissed.
    /// </summary>
    public bool Active { get { return _active; } }

    /// <summary>
    /// How full the ring is, 0 to 1.
    /// </summary>
    public float Value {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }

    public void Hide(bool hide) {
        _active = !hide;
        _icon.Hide(hide);
    }

    public void BringIn() {
        _active = true;
        _panel.BringIn();
    }

    public void Dismiss() {
        _active = false;
        _panel.Dismiss();
    }
}
