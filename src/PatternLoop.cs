using UnityEngine;

/// <summary>
/// Road pieces laid in order and repeated LoopCount times; zero or less repeats for ever.
/// </summary>
[System.Serializable]
public class PatternLoop
{
	public GameObject[] _patterns;
	public int _loopCount = 1;

	public GameObject[] Patterns	{ get { return _patterns; } }
	public int LoopCount			{ get { return _loopCount; } }
}
