/*
 * Ties a named mutant asset to a start distance and an active length, all exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class SpecialLevelMutantDispose
{
	public string _name;
	public float _startDistance;
	public float _activeLength;
	public MutantData _mutant;

	public MutantData	Mutant		{ get { return _mutant; } }
	public string		Name		{ get { return _name; } }
	public float		StartDistance	{ get { return _startDistance; } }
	public float		ActiveLength	{ get { return _activeLength; } }
}
