using UnityEngine;

/// <summary>
/// One shock level: how long it lasts, its damage and timing, and its effect.
/// </summary>
[System.Serializable]
public class ShockData
{
	public float _shockTime;
	public float _shockDamage;
	public float _attackInterval;
	public float _recoverTime;
	public float _coolDownTime;
	// How far ahead a super shock hits.
	public float _range;
	[Late] public GameObject _shockPrefab;
	[HideInInspector] public string _shockPrefabId;

	public GameObject ShockPrefab { get { return AssetId.Resolve(_shockPrefab, _shockPrefabId); } }
}
