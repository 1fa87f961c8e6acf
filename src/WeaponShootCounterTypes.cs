/// <summary>
/// Columns of StatisticsManager.WeaponShootCounters: shots fired and shots that hit.
/// </summary>
public enum WeaponShootCounterTypes
{
	All,
	Hit,
	Max,
}
