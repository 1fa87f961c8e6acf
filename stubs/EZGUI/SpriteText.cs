// Stands in for EZ GUI's SpriteText (bought package): a text label that keeps its text, colour and clipping;
// a text that is a string key is shown as the game's text for it (Translate, set by the game's LocaleManager).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public static System.Func<string, string> Translate;
	string _text = "";
	public string Text { get { return _text; } set { _text = Translate == null ? value : Translate(value); } }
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
