/*
 * An item whose only extra data is an array of weapon upgrade entries.
 */
using UnityEngine;

public class ItemInCarWeaponUpdate : ItemData
{
	public UpdateWeaponData[] _updateData;

	public UpdateWeaponData[] UpdateData { get { return _updateData; } }
}
