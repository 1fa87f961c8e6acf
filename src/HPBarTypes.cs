/// <summary>
/// Which bar an enemy shows; the value indexes HPBarManager._barPrefabs.
/// </summary>
public enum HPBarTypes
{
	Small,
	Large,
}
