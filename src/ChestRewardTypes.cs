/// <summary>
/// The kinds of buff a ChestRewardData names in its type field.
/// </summary>
public enum ChestRewardTypes
{
	FastMeterFillBuff,
	SCForKillMutantsBuff,
	WeaponDamageBuff,
	ArmorPlatingBuff,
	MileBoostBuff
}
