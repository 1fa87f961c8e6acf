using UnityEngine;

/// <summary>
/// A box on a pattern, in its local space, where mutants of one type on the given layers may not
/// be placed or walk through.
/// </summary>
[System.Serializable]
public class ForbiddenAreaData
{
	public LayerMask _layer;
	public MutantTypes _mutantType;
	public Vector3 _position;
	public Vector3 _size = Vector3.one;

	public LayerMask Layer			{ get { return _layer; } }
	public MutantTypes MutantType	{ get { return _mutantType; } }
	public Vector3 Position			{ get { return _position; } }
	public Vector3 Size				{ get { return _size; } }
}
