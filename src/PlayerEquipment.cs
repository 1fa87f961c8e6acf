/// <summary>
/// Holds the equipped vehicle, two weapon slots and two skill item slots. The properties wrap the
/// public fields directly, so assigning an array replaces the whole slot array, including its
/// length.
/// </summary>
public class PlayerEquipment
{
    #region Fields
    public WeaponData[] ItemWeapons
    {
        get { return _itemWeapons; }
        set { _itemWeapons = value; }
    }

    public VehicleData ItemVehicle
    {
        get { return _itemVehicle; }
        set { _itemVehicle = value; }
    }

    public ItemData[] SkillItems
    {
        get { return _skillItems; }
        set { _skillItems = value; }
    }
    
    public VehicleData _itemVehicle;

    public WeaponData[] _itemWeapons = new WeaponData[2];
    
    public ItemData[] _skillItems = new ItemData[2];
    #endregion
}
