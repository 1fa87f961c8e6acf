public enum AircraftTypes
{
	Helicopter,
	/// <summary>
	/// Max is not an aircraft; it sizes the per-type counters, so new types go before it.
	/// </summary>
	Max
}
