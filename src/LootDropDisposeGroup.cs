/*
 * A set of loot drop entries tagged with a start distance, both exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class LootDropDisposeGroup
{
	public float _startDistance;
	public LootDropDispose[] _lootDropDisposes;


	public LootDropDispose[] LootDropDisposes	{ get { return _lootDropDisposes; } }
	public float StartDistance					{ get { return _startDistance; } }
}
