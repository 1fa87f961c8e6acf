/*
 * Declares one SC bag upgrade step with an id, cost data, a description and a money amount, and an
 * item type with an initial money amount, base bag data and an array of steps.
 */
using UnityEngine;

[System.Serializable]
public class UpdateSCBagData
{
	public string _id;
	public StoreUpdateCostData _updateCostData;
	public string _updateDes;
	public int _giveMoney;
	
	public string				UpdateDes		{ get { return _updateDes; } }
	public StoreUpdateCostData	UpdateCostData	{ get { return _updateCostData; } }
	public int					GiveMoney { get { return _giveMoney; }}
}

public class ItemSCBagUpdate : ItemData
{
	/// <summary>
	/// Stored apart from the steps; each step carries its own GiveMoney value.
	/// </summary>
	public int _initGiveMoney;
	public SCBagData _SCBagData;
	public UpdateSCBagData[] _updateData;

	public int InitGiveMoney { get { return _initGiveMoney; } }
	public UpdateSCBagData[] UpdateData { get { return _updateData; } }
	public SCBagData SCBagData { get { return _SCBagData; } }
}
