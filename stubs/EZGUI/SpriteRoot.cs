// Stands in for EZ GUI's SpriteRoot (bought package): a sprite's size, colour, clipping and hidden state; nothing is drawn.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width, height;
	public Color Color = Color.white;
	public Rect3D ClippingRect;
	bool _hidden;

	public void Hide(bool tf) { _hidden = tf; }
	public bool IsHidden() { return _hidden; }
	public void SetColor(Color c) { Color = c; }
	public void SetSize(float w, float h) { width = w; height = h; }

	// Truncating only cuts away part of what is drawn.
	public void TruncateLeft(float pct) { }
	public void TruncateTop(float pct) { }
	public void TruncateBottom(float pct) { }
}
