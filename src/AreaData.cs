using UnityEngine;

/// <summary>
/// One area of the game and its levels, indexed by level id.
/// </summary>
public class AreaData : ScriptableObject
{
	public LevelData[] _levels;

	public LevelData[] Levels { get { return _levels; } }
}
