/*
 * An item that carries an array of nitrogen data entries, exposed read-only.
 */
using UnityEngine;

public class ItemNitrogen : ItemData
{
	public NitrogenData[] _data;

	public NitrogenData[] Data { get { return _data; } }
}
