/*
 * Declares a repair kit upgrade step with an id, cost data, a description and an increase rate,
 * and an item type that pairs base repair data with an array of such steps.
 */
using UnityEngine;

[System.Serializable]
public class UpdateRepairKitData
{
	public string _id;
	public StoreUpdateCostData _updateCostData;
	public string _updateDes;
	public float _increasesRate;
	
	public string				UpdateDes		{ get { return _updateDes; } }
	public StoreUpdateCostData	UpdateCostData	{ get { return _updateCostData; } }
	public float				IncreasesRate	{ get { return _increasesRate; } }
}

public class ItemRepairKitUpdate : ItemData
{
	public RepairData _repairData;
	public UpdateRepairKitData[] _updateData;

	public RepairData RepairData { get { return _repairData; } }
	public UpdateRepairKitData[] UpdateData { get { return _updateData; } }
}
