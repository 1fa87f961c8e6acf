/*
 * A consumable item that carries one shock data entry, exposed read-only.
 */
using UnityEngine;

public class ItmeSuperShock : ItemConsumption
{
	public ShockData _data;

	public ShockData Data { get { return _data; } }
}
