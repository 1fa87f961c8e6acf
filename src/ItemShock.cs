/*
 * An item that carries an array of shock data entries, exposed read-only.
 */
using UnityEngine;

public class ItemShock : ItemData
{
	public ShockData[] _data;

	public ShockData[] Data { get { return _data; } }
}
