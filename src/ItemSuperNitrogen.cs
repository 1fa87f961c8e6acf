/*
 * A consumable item that holds a single distance value, zero by default.
 */
using UnityEngine;

public class ItemSuperNitrogen : ItemConsumption
{
	public float _distance;
}
