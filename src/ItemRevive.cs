/*
 * A consumable item that holds an integer revive value, zero by default.
 */
using UnityEngine;

public class ItemRevive : ItemConsumption
{
	public int _revive = 0;
}
