/*
 * One named mutant phase: a list of mutants with percents, a born distance, a distance interval
 * with defaults of max 80, min 10 and decrease 0.4, and an attack interval time. It only stores
 * these values; how they combine is left to its readers.
 */
using UnityEngine;

[System.Serializable]
public class MutantLevelDispose
{
	public MutantDispose[] _mutantDisposes;
	public float _bornDistance;
	public string _name = "loop";
	public float _distanceIntervalMax = 80;
	public float _distanceIntervalMin = 10;
	public float _distanceIntervalDecrease = 0.4f;
	public float _attackIntervalTime = 5;

	public string			Name					{ get { return _name; } }
	public float			BornDistance			{ get { return _bornDistance; } }
	public MutantDispose[]	MutantDisposes			{ get { return _mutantDisposes; } }
	public float			AttackIntervalTime		{ get { return _attackIntervalTime; } }
	public float			DistanceIntervalDecrease	{ get { return _distanceIntervalDecrease; } }
	public float			DistanceIntervalMax			{ get { return _distanceIntervalMax; } }
	public float			DistanceIntervalMin			{ get { return _distanceIntervalMin; } }
}
