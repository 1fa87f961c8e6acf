/*
 * A ScriptableObject asset of tunable helicopter settings: movement and speed limits, target
 * distance, hover height, patrol range, timing values, hit points and the names of its rotor child
 * transforms. The broken-smoke prefab is stored twice, as a direct reference and as a hidden
 * string id, and the BrokenSmokePrefab property passes both to AssetId.Resolve on each read.
 */
using UnityEngine;

public class HelicopterData : ScriptableObject
{
	public float _bodyVertialAngleMax = 0;
	public DifficultyLevel _level;
    public HPBarTypes	_HPBarType;
    [Late] public GameObject _brokenSmokePrefab;
    [HideInInspector] public string _brokenSmokePrefabId;
	public SignalSender _dieSignals;
	public SpawnObjectDispose _damagePosObject;

	public float _mass = 2000;
	public float _maxSpeed = 90;
	public float _acceleration = 20;
	public float _keepDistanceFromTarget = 88;
	public float _hoverHeight = 22;
	public float _patrolRange = 1000;
	public float _considerationTime = 4;
	public float _stayTime = 3;
	public float _bodyHorizontalAngleMax = 20;
	public float _maxHP = 2000;
	public float _brokenEffectRate = 0.5f;	// rate of HP to start effect

	/// <summary>
	/// Slash-separated child paths below the helicopter object, kept as plain strings.
	/// </summary>
	public string _rotorName = "root/rotor";
	public string _tailRotorName = "root/tail_rotor";
    public GameObject BrokenSmokePrefab     { get { return AssetId.Resolve(_brokenSmokePrefab, _brokenSmokePrefabId); } }
}
