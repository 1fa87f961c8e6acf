/*
 * Applies per-language layout tweaks to a sprite text once at start. The set whose _id matches the
 * current language can override the scale, shift the position and change the color.
 */
using UnityEngine;

public class LocaleTextUI : MonoBehaviour
{
	[System.Serializable]
	public class LocaleSet
	{
		public float _scale = 1.0f;
		public string _id;
		public bool _fixScale = false;
		public bool _fixPos = false;
		public Vector3 _locPos = new Vector3();
		public Color _color = Color.white;
		public bool _fixColor = false;
	}

	public LocaleTextUI.LocaleSet[] _locs;

	public SpriteText _st;

	// Use this for initialization
	void Start ()
	{
		// Nothing changes when no set matches, when the locale manager is missing, or when no text
		// is assigned.
		LocaleTextUI.LocaleSet lanSet = GetCurLangSet();
		if (null != lanSet && null != _st)
		{
			if (lanSet._fixScale)
				_st.gameObject.transform.localScale = new Vector3(lanSet._scale, lanSet._scale, 1.0f);

			if (lanSet._fixPos)
				_st.gameObject.transform.position += lanSet._locPos;

			if (lanSet._fixColor)
				_st.SetColor(lanSet._color);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Returns the first matching set in array order, so any later set with the same id is ignored.
	/// </summary>
	public LocaleTextUI.LocaleSet GetCurLangSet()
	{
		if (null != LocaleManager.Instance)
		{
			string lan = LocaleManager.Instance.CurrentLang;
			foreach (LocaleTextUI.LocaleSet s in _locs)
			{
				if (lan == s._id)
					return s;
			}
		}

		return null;
	}
}
