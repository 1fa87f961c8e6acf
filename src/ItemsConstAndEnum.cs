/*
 * Shared enums for weapons, touch input, power-ups, rewards, tasks, death causes, mutants and
 * mutant animation clips. Several end with a Count member; because it comes last, its integer
 * value equals the number of members before it, so it works as an array size or loop bound rather
 * than a real entry.
 */
using UnityEngine;

public enum WeaponTypes
{
    Gun,
    Rocket,
    Missile,
    GrenadeLauncher,
    MachineGun,
	MissileRack,
    /// <summary>
    /// Count is 6, one past MissileRack, so it is a size and not a weapon.
    /// </summary>
    Count
}

public enum MissileType
{
    Normal,
    Direct,
    Rocket,
}

public enum TouchStatus
{
    Touched,
    TouchedOutside,
    Released,
}

public enum WeaponStates
{
    Idle, 
    Shooting,
    Locking,
    Reloading,
    LockingTarget,
    Attacking,
    Destoryed,
    OutOfAmmo,
}

public enum TurnTypes
{
    Left,
    Right,
    TShape
}

public enum ObstacleDestoryType
{
    /// <summary>
    /// The explicit zero fixes the start, so CarCollide is 1 and Count is 2.
    /// </summary>
    RocketBomb = 0,
    CarCollide,
    Count,
}

public enum PowerUpStates
{
	Recover,        // 充能, 技能充能
	Ready,          // 安好, 技能ready
	Burning,        // 使用, 技能使用
	CoolDown,       // 冷却, 技能冷却
}

public enum RewardTypes
{
	GoldBar,
	SmallHealthBottle,
	AllHealthBottle,
	Nitrogen, 
	Shock,
}

public enum LootTypes
{
	SmallBag, 
	BigBag,
	Treasure,
}

public enum MissionObjectTypes
{
	Distance, 
	Aircrafts,
	Mutants,
	Obstacles
}

public enum UpgradePowerupType
{
	ShockUpdate, 
	NitrogenUpdate, 
	OnCarUpdate, 
	InCarUpdata,
	SCBagUpdate,
	RepairKitUpdate,
	/// <summary>
	/// Equals 6, the number of upgrade kinds listed above it.
	/// </summary>
	Count
}

public enum UsedConsumableType
{
	SuperBomb,
	HeadStarts,
	SuperHeadStarts,
	Count
}

public enum TaskLifeCycle
{
	InARun, 
	AllTime
}

public enum TaskType
{
	DistanceSurvived,
	Kills,
	PowerupUsed,
	StarsEarned,
	GoldEarned,
	CombosMade,
	TurnsMade,
	ReviveMade,
	UpgradePowerUpTo,
	UpgradeAllPowerUpTo,
	OwnCars,
	NearMisses,
	InterruptionsAttack,
	CleanScrape,
	GameOverBy,
	ConsumablesUse,
}

public enum TaskDifficulty
{
	easy, 
	normal, 
	hard
}

public enum TaskMutantType
{
	Jumper,
	Explosion, 
	Blood, 
	ThickArmor, 
	Count
}

public enum PlayerDeathType
{
    /// <summary>
    /// Explicit values keep each cause at the integers 0 to 4 even if lines are reordered; Count
    /// follows as 5.
    /// </summary>
    Obstacles = 0,
    ExplosionMutant = 1,
    ThickArmorMutant = 2,
    JumperMutant = 3,
    Corner = 4,
    Count,
}

//MONSTER
public enum MutantTypes
{
	Jumper = 0,
	BodyWorm,
	Explosion,
	Titan,
	ThickArmor,
	InvaderBug,
	Extend1,
	Extend2,
	Count,	//use this types to count.  And this enum type mark is not used for monster creation or generateal called
}

public enum MutantAnimList
{
	/// <summary>
	/// Alert is 0, so each later clip's integer is its position in this list.
	/// </summary>
	Alert = 0,
	Attack,
	Attack_02,
	Catch,
	Die,
	DieCollideLeft,
	DieCollideRight,
	DieFall,
	DieObstacleLeft,
	DieObstacleRight,
	Eat,
	Fly,
	HangingEnd,
	HangingLoop,
	HangingStart,
	Hit,
	Hold,
	HurtLeft,
	HurtRight,
	Jump,
	KnockBack,
	Run,
	ShockOver,
	ShockStart,
	Stand,
	Walk,
	ThrowOut,
}
