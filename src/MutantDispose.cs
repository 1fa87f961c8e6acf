/*
 * Pairs a mutant asset with a percent value that defaults to 0.1, both exposed read-only.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MutantDispose
{
	public MutantData _mutant;
	public float _percent = 0.1f;

	public MutantData	Mutant		{ get { return _mutant; } }
	public float		Percent		{ get { return _percent; } }
}
