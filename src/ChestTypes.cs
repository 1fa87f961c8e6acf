/// <summary>
/// The three chest kinds: bronze, silver and gold.
/// </summary>
public enum ChestTypes
{
	BronzeChest,
	SilverChest,
	GoldChest
}
