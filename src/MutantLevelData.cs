using UnityEngine;

/// <summary>
/// Mutant spawning for a level: how many can live at once, the spawn rules by distance, the road
/// width they spread over, and what blocks their walk.
/// </summary>
public class MutantLevelData : ScriptableObject
{
	public int _mutantsSize = 8;
	public MutantLevelDispose[] _mutantLevelDisposes;
	public float _roadWidth = 16;
	public LayerMask _moveColliderLayers;
	/// <summary>
	/// Car speed at or above which a run-over mutant shatters.
	/// </summary>
	public float _fragmentDeathSpeed = 30;
	/// <summary>
	/// Seconds without a car collision that make an obstacle kill a perfect scratch.
	/// </summary>
	public float _perfectLengthTime = 2;

	public int MutantsSize							{ get { return _mutantsSize; } }
	public MutantLevelDispose[] MutantLevelDisposes	{ get { return _mutantLevelDisposes; } }
	public float RoadWidth							{ get { return _roadWidth; } }
	public LayerMask MoveColliderLayers				{ get { return _moveColliderLayers; } }
}
