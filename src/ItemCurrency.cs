/*
 * An item that grants amounts of regular and hard currency, both zero by default.
 */
using UnityEngine;

public class ItemCurrency : ItemData
{
	public int _currency = 0;
	public int _hardCurrency = 0;
	
	public int Currency			{ get { return _currency; } }
	public int HardCurrency		{ get { return _hardCurrency; } }
}
