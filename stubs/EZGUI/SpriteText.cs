// Stands in for EZ GUI's SpriteText (bought package): a text label that keeps its text, colour and clipping.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = "";
	public float characterSize = 1f;
	public Color color = Color.white;
	public Rect3D ClippingRect;
	bool _hidden;

	// No font here: every character is taken as characterSize wide.
	public float TotalWidth { get { return Text.Length * characterSize; } }

	public void SetColor(Color c) { color = c; }
	public void Hide(bool tf) { _hidden = tf; }
	public bool IsHidden() { return _hidden; }
}
