using UnityEngine;

/// <summary>
/// The game's configuration asset.
/// </summary>
public class GameConfiguration : ScriptableObject
{
}
