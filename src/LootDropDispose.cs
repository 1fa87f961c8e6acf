/*
 * Pairs a loot asset with its drop chance, which defaults to 0.01.
 */
using UnityEngine;

[System.Serializable]
public class LootDropDispose
{
	public LootData _loot;
	public float _dropChance = 0.01f;
}
