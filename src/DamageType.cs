/// <summary>
/// What hurt the player, as a tutorial tip on losing health names it.
/// </summary>
public enum DamageType
{
	AttackByObstacle,
	AttackByThickArmorMutant,
	AttackByExplosionMutant,
}
