using UnityEngine;

/// <summary>
/// The tip line of a loading screen.
/// </summary>
public class LoadingTip : MonoBehaviour
{
    public SpriteText _text;

    public void SetTip(string tip)
    {
        _text.Text = tip;
    }
}
