// Stands in for EZ GUI's UIProgressBar (bought package): keeps its filled part, 0 to 1.
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	float _value;

	public float Value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}
