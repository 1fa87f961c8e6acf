/*
 * A ScriptableObject that describes one level: track, backup and obstacle pattern loops, turn and
 * start-ground prefabs, road surface, sky material and fog settings. It also references aircraft,
 * mutant, loot, collectible and special sub-level data, along with reward and energy rates. Each
 * prefab and material is stored twice, as a direct reference and a hidden string id, and its
 * property passes both to AssetId.Resolve on every read. Only the three pattern-loop arrays have
 * setters; every other value is read-only through its property.
 */
using UnityEngine;

public class LevelData : ScriptableObject
{
	[TextId] public string _description;
    public TrackPatternLoop[]	_trackPatternLoops;
    [Late] public GameObject _TTurn;
    [HideInInspector] public string _TTurnId;
    [Late] public GameObject _leftTurn;
    [HideInInspector] public string _leftTurnId;
    [Late] public GameObject _rightTurn;
    [HideInInspector] public string _rightTurnId;
    public PatternLoop[] _backupPatternLoops;
    public PatternLoop[] _obstaclePatternLoops;
    public RoadSurfaceData _roadSurface;
    [Late] public Material _simpleSky;
    [HideInInspector] public string _simpleSkyId;
    public bool _fog;
	/// <summary>
	/// The fog values are only stored here; applying them is up to whoever reads them.
	/// </summary>
	public FogMode _fogMode = FogMode.Linear;
	public Color _fogColor = Color.white;
	public float _fogDensity = 0.03f;
	/// <summary>
	/// In Unity's fog model, the start and end distances matter for Linear mode and the density
	/// matters for the exponential modes.
	/// </summary>
	public float _fogStartDistance = 30;
	public float _fogEndDistance = 150;
	public AircraftLevelData _aircraftLevel;
	public MutantLevelData	_mutantLevel;
	public LootLevelData _lootLevel;
	public float _rewardSCPerMetre;
	public CollectiblesLevelData _collectiblesLevelData;
	public float _energyPerHundred = 0.02f;
	public SpecialLevelData		_specialLevel;
    [Late] public GameObject _startGround;
    [HideInInspector] public string _startGroundId;
	/// <summary>
	/// The start-ground mutants and the four perfect-action loot entries have no properties, so
	/// readers use the public fields.
	/// </summary>
	public MutantData[] _startGroundMutants;
	public LootData _perfectScratchMutant;
	public LootData _perfectDrift;
	public LootData _perfectBreakAttack;
	public LootData _perfectMissExplosion;


	public string Description			{ get { return _description; } }
    /// <summary>
    /// The setters write straight to the serialized field, so on a shared ScriptableObject instance
    /// the change is seen by every holder of that instance.
    /// </summary>
    public TrackPatternLoop[] TrackPatternLoops { get { return _trackPatternLoops; } set { _trackPatternLoops = value; } }
    public GameObject TTurn             { get { return AssetId.Resolve(_TTurn, _TTurnId); } }
    public GameObject LeftTurn          { get { return AssetId.Resolve(_leftTurn, _leftTurnId); } }
    public GameObject RightTurn         { get { return AssetId.Resolve(_rightTurn, _rightTurnId); } }
    public PatternLoop[] BackupPatternLoops { get { return _backupPatternLoops; } set { _backupPatternLoops = value; }}
    public PatternLoop[] ObstaclePatternLoops { get { return _obstaclePatternLoops; } set { _obstaclePatternLoops = value; } }
    public RoadSurfaceData RoadSurface  { get { return _roadSurface; } }
    public Material SimpleSky           { get { return AssetId.Resolve(_simpleSky, _simpleSkyId); } }

    public bool Fog						{ get { return _fog; } }
	public FogMode FogMode				{ get { return _fogMode; } }
	public Color FogColor				{ get { return _fogColor; } }
	public float FogDensity				{ get { return _fogDensity; } }
	public float FogStartDistance		{ get { return _fogStartDistance; } }
	public float FogEndDistance			{ get { return _fogEndDistance; } }
	public AircraftLevelData AircraftLevel		{ get { return _aircraftLevel; } }
	public MutantLevelData MutantLevel	{ get { return _mutantLevel; } }
	public LootLevelData LootLevel		{ get { return _lootLevel; } }
	public float RewardSCPerMetre		{ get { return _rewardSCPerMetre; } }
	public CollectiblesLevelData CollectiblesLevelData { get { return _collectiblesLevelData; } }
	public float EnergyPerHundred		{ get { return _energyPerHundred; } }
	public SpecialLevelData SpecialLevel { get { return _specialLevel; } }
    public GameObject StartGround       { get { return AssetId.Resolve(_startGround, _startGroundId); } }
}
