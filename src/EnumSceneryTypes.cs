/// <summary>
/// Scenery of a track loop; the value indexes Game.ObstacleTextures, and None (before any loop) has
/// no texture.
/// </summary>
public enum EnumSceneryTypes
{
	None = -1,
	Desert,
	City,
	Snow,
}
