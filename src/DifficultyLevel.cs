/// <summary>
/// Three difficulty settings, ordered Easy = 0, Normal = 1, Hard = 2.
/// </summary>
public enum DifficultyLevel
{
	Easy,
	Normal,
	Hard,
}
