/// <summary>
/// A track loop with its scenery and the turns drawn on it: a turn comes every Min to Max-1
/// pieces (a negative Max means none), left, right or T by the two chances and the rest.
/// </summary>
[System.Serializable]
public class TrackPatternLoop : PatternLoop
{
	public EnumSceneryTypes _sceneryType;
	public int _minPatternIntervalForTurn = 10;
	public int _maxPatternIntervalForTurn = 15;
	public float _leftTurnPossibility = 0.4f;
	public float _rightTurnPossibility = 0.4f;

	public EnumSceneryTypes SceneryType		{ get { return _sceneryType; } }
	public int MinPatternIntervalForTurn	{ get { return _minPatternIntervalForTurn; } }
	public int MaxPatternIntervalForTurn	{ get { return _maxPatternIntervalForTurn; } }
	public float LeftTurnPossibility		{ get { return _leftTurnPossibility; } }
	public float RightTurnPossibility		{ get { return _rightTurnPossibility; } }
}
