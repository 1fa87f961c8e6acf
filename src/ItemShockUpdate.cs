/*
 * Declares one shock upgrade step, made of an id, cost data and a description, and an item type
 * that holds an array of such steps.
 */
using UnityEngine;

[System.Serializable]
public class UpdateShockData
{
	public string _id;
	public StoreUpdateCostData _updateCostData;
	public string _updateDes;
	
	public StoreUpdateCostData	UpdateCostData	{ get { return _updateCostData; } }
	public string				UpdateDes		{ get { return _updateDes; } }
}

public class ItemShockUpdate : ItemData
{	
	public UpdateShockData[] _updateData;

	public UpdateShockData[] UpdateData { get { return _updateData; } }
}
