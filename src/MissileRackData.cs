/// <summary>
/// Helicopter missile rack: the missile it loads, the wait before reloading and how many it fires.
/// </summary>
public class MissileRackData : AutonomousWeaponData
{
	public MissileData _missile;
	public float _reloadTime = 3;
	public int _maxMissile = 2;
}
