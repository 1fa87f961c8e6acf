using UnityEngine;

/// <summary>
/// The ambush waves of a level, in order of start distance.
/// </summary>
public class SpecialLevelData : ScriptableObject
{
	public SpecialLevelMutantDispose[] _mutantDispose;

	public SpecialLevelMutantDispose[] MutantDispose { get { return _mutantDispose; } }
}
