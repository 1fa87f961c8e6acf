using UnityEngine;

/// <summary>
/// The HUD's weapon or skill button: the item icons sit under _button, the number shows ammo or
/// stock, and a dark overlay shows the cool-down.
/// </summary>
public class HUDItemButton : MonoBehaviour {
    public UIButton _button;
    public SpriteText _numberText;
    public PackedSprite _black;

    private float _blackValue;
    private bool _ready;
    private bool _canSwithItems;

    /// <summary>
    /// How much of the button the overlay covers, 1 while cooling down from a use, 0 when clear.
    /// </summary>
    public float BlackValue {
        get { return _blackValue; }
        set {
            _blackValue = Mathf.Clamp01(value);
            _black.TruncateBottom(_blackValue);
        }
    }

    /// <summary>
    /// Ready again clears the overlay.
    /// </summary>
    public bool Ready {
        get { return _ready; }
        set {
            _ready = value;
            if (_ready) {
                BlackValue = 0;
            }
        }
    }

    public bool CanSwithItems {
        get { return _canSwithItems; }
        set { _canSwithItems = value; }
    }
}
