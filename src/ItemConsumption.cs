/*
 * An item subtype tagged with one consumption kind, which defaults to NONE (-1) until it is set on
 * the asset.
 */
using UnityEngine;

public class ItemConsumption : ItemData
{
	public enum ConsumptionType
	{
		NONE = -1,
		superShock = 0,
		superNitrogen,
		FastMeterFill,
		SCForKillMutants,
		WeaponDamage,
		ArmorPlating,
		revive,
		/// <summary>
		/// Sentinel equal to the number of real kinds (7), so it can serve as a loop bound or an
		/// array size.
		/// </summary>
		ConsumptionTypeCount
	};

	public ConsumptionType _consumptionType = ConsumptionType.NONE;

	public ConsumptionType GetConsumptionType()
	{
		return _consumptionType;
	}
	
	/// <summary>
	/// Static form of the getter; it dereferences item, so a null argument throws.
	/// </summary>
	public static ConsumptionType GetConsumptionType(ItemConsumption item)
	{
		return item._consumptionType;
	}
};
