/// <summary>
/// One weapon upgrade step: the weapon it gives and its description.
/// </summary>
[System.Serializable]
public class UpdateWeaponData
{
	public string _id;
	public WeaponData _itemData;
	public string _updateDes;

	public WeaponData ItemData	{ get { return _itemData; } }
	public string UpdateDes		{ get { return _updateDes; } }
}
