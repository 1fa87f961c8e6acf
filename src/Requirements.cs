/// <summary>
/// What the player needs before an entry unlocks: a number of stars.
/// </summary>
[System.Serializable]
public class Requirements
{
	[System.Flags]
	public enum CheckResult
	{
		Success = 0,
		FailedMinimumStar = 1
	}

	public int _numberOfStar;

	public int NumberOfStar { get { return _numberOfStar; } }
}
