/*
 * Plays runs from the main menu in the engine and checks driving, steering, fighting, pausing and
 * power-ups, then the rules behind mutants, damage and death. StartAtMenu turns every tutorial tip
 * off during a first start, so the second start lands on the menu; Play and PlayWith then tap
 * Play. MoveTo jumps the car forward along z. DriveUntil and Until move the run on and answer any
 * live corner with the swipe its turn needs, so the car survives. Tests reach into managers such
 * as MutantManager, StatisticsManager and HUDManager, change their data or state directly, and
 * assert on counters, states and HUD texts.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// A run played from the main menu: the start, driving and steering, the fight on the road, pausing; then the rules
// they rest on (mutants by distance, damage and death).
public class RunDriveFightTests
{
	/// <summary>
	/// Read through Game.Instance each time, so it follows the car of a new run.
	/// </summary>
	static CarController Car { get { return Game.Instance.Player; } }

	// A player who has seen every tip: the first start saves them as seen, the next start reaches the main menu,
	// whose buttons work once it has shown itself.
	static void StartAtMenu()
	{
		GameSession.Start(true, () =>
		{
			// Runs as the first start's setup, turning off the Enable flag on each loaded tip
			// asset.
			foreach (TutorialData tip in ((TutorialDataList)Resources.Load("Tutorial/TutorialDataList")).Items)
				tip.Enable = false;
		});
		GameSession.Start(false);
		GameSession.Run("wait 1");
	}

	static void Play()
	{
		StartAtMenu();
		// The fourth second clears the ready phase: the first test sees GS_Ready one second after
		// the tap and GS_Play by the fourth.
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
	}

	// Puts the car where its run's distance is the given one.
	static void MoveTo(float distance)
	{
		// Shifts by the gap between wanted and current distance: at 100, asking for 140 moves the
		// car 40 forward in local z.
		Car.transform.localPosition += new Vector3(0f, 0f, distance - Car.SelfCarState.Distance);
		// The short wait lets the game take in the new position before it is read again.
		GameSession.Run("wait 0.1");
	}

	// Drives on in steps short enough to stop in each corner's swipe zone, swiping the way its tip shows, until done.
	static void DriveUntil(System.Func<bool> done)
	{
		while (!done())
		{
			// Stops the drive with a failure once the car has died or missed a corner.
			Assert.NotEqual(CarState.EState.Death, Car.SelfCarState.State);
			Assert.NotEqual(CarController.CarCorneringState.InDeadCornerZone, Car.CorneringState);
			if (Car.CorneringState == CarController.CarCorneringState.InLiveCornerZone)
				GameSession.Run(Car.CornerType == TurnTypes.Right ? "swipe right" : "swipe left", "wait 3");
			else
				MoveTo(Car.SelfCarState.Distance + 40f);
		}
	}

	static void DriveTo(float distance)
	{
		DriveUntil(() => Car.SelfCarState.Distance >= distance);
	}

	// The car's largest roll either way while the game runs for the given time.
	static float MaxRoll(float seconds)
	{
		float max = 0f;
		// Times by real time rather than game time and steps the engine one frame at a time.
		for (float end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end; )
		{
			EngineLoop.Frame();
			float z = Car.transform.localEulerAngles.z;
			// Euler angles run from 0 to 360, so 350 becomes -10, a roll of 10 to the other side.
			max = Mathf.Max(max, Mathf.Abs(z > 180f ? z - 360f : z));
		}
		return max;
	}

	// Runs the game until the condition holds, for at most the given time, swiping the way a corner's tip shows.
	static bool Until(System.Func<bool> done, float seconds)
	{
		// The condition is checked before each frame, so a condition that already holds costs no
		// frames.
		for (float end = Time.realtimeSinceStartup + seconds; !done() && Time.realtimeSinceStartup < end; )
		{
			if (Car.CorneringState == CarController.CarCorneringState.InLiveCornerZone)
				GameSession.Run(Car.CornerType == TurnTypes.Right ? "swipe right" : "swipe left");
			else
				EngineLoop.Frame();
		}
		// Re-checks at the end, so a condition met on the last frame still counts as met.
		return done();
	}

	[Fact]
	public void PlayFromTheMenuStartsTheRunThatTheTiltAndSwipesSteer()
	{
		StartAtMenu();
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 1");
		Assert.Equal(Game.GameState.GS_Ready, Game.Instance.gameState);
		GameSession.Run("wait 3");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);

		float distance = Car.SelfCarState.Distance;
		GameSession.Run("wait 1");
		// One second of driving covers 30 to 50 units of distance.
		Assert.InRange(Car.SelfCarState.Distance - distance, 30f, 50f);
		// Parsed with the invariant culture. The label may trail the car's miles by up to 0.02 but
		// never run ahead of them.
		Assert.InRange(float.Parse(GameSession.Text("CombatSceneRoot/HUD/Distance/Label/Text"), CultureInfo.InvariantCulture), Car.SelfCarState.GetMiles - 0.02f, Car.SelfCarState.GetMiles);

		float x = Car.transform.localPosition.x;
		GameSession.Run("tilt 1");
		// While the car slides sideways, its roll stays within 5 degrees either way.
		Assert.InRange(MaxRoll(3f), 0f, 5f);
		Assert.True(Car.transform.localPosition.x > x + 5f);
		// The slide stops near k_max_offset_x, allowing 0.5 short or 1 beyond.
		Assert.InRange(Car.transform.localPosition.x, CarController.k_max_offset_x - 0.5f, CarController.k_max_offset_x + 1f);
		Assert.InRange(MaxRoll(1f), 0f, 5f);
		float yaw = Car.transform.localEulerAngles.y;
		// Still tilted right at the edge, the car keeps a yaw of 10 to 60 degrees.
		Assert.InRange(yaw, 10f, 60f);
		GameSession.Run("tilt -1", "wait 1");
		// Tilting the other way turns the yaw down by more than 5 degrees within a second.
		Assert.True(Car.transform.localEulerAngles.y < yaw - 5f);
		GameSession.Run("tilt 0");

		// Jumps ahead without swiping until a corner can still be taken.
		while (Car.CorneringState != CarController.CarCorneringState.InLiveCornerZone)
			MoveTo(Car.SelfCarState.Distance + 40f);
		// The left tip text shows exactly when the corner does not turn right.
		Assert.Equal(Car.CornerType != TurnTypes.Right, GameObject.Find("CombatSceneRoot/CornerTips/LeftTip/Text") != null);
		GameSession.Run(Car.CornerType == TurnTypes.Right ? "swipe right" : "swipe left", "wait 3");
		Assert.Equal(CarController.CarCorneringState.Normal, Car.CorneringState);
		Assert.NotEqual(CarState.EState.Death, Car.SelfCarState.State);
		// This corner is the run's first counted turn.
		Assert.Equal(1, TaskManager.Instance.TurnsMade);
	}

	[Fact]
	public void TheRefilledGunKillsMutantsWhoseCoinsTheHudShowsWithTheHealthAndAmmo()
	{
		Play();
		PlayerProfile profile = Game.Instance.PlayerProfile;
		OnCarWeapon gun = Game.Instance.Fcs.GetUsingOnCarWeapon();
		// The run starts with the roof gun empty.
		Assert.Equal(0, gun.AmmoLeft);
		// Rounded up: 25 rounds at 0.3 cost 7.5, shown as 8.
		int price = Mathf.CeilToInt(gun._weaponData.AmmoAmount * gun._weaponData.BulletPrice);
		Assert.Equal("Refill:" + price + " <", GameObject.Find("CombatSceneRoot/HUD/Right/Refill").GetComponent<UIButton>().Text);
		Assert.Equal(1f, GameObject.Find("CombatSceneRoot/PlayerHPBar").GetComponent<UIProgressBar>().Value);

		GameSession.Run("tap CombatSceneRoot/HUD/Right/Refill");
		Assert.Equal(150 - price, profile.CurrentCurrency);
		// Up to five rounds may already be fired before the check.
		Assert.InRange(gun.AmmoLeft, gun._weaponData.AmmoAmount - 5, gun._weaponData.AmmoAmount);
		// Until swipes through corners while waiting for the gun to kill a Jumper.
		Assert.True(Until(() => StatisticsManager.Instance.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Shoot] > 0, 15f));
		// The magazine is the whole ammo: the gun fires on past any smaller clip, and a refill costs the rounds spent.
		Assert.True(Until(() => gun.AmmoLeft < gun._weaponData.AmmoAmount / 2, 120f));
		int spent = gun._weaponData.AmmoAmount - gun.AmmoLeft;
		// Spent rounds are priced the same way: 12 spent at 0.3 is 3.6, shown as 4.
		Assert.Equal("Refill:" + Mathf.CeilToInt(spent * gun._weaponData.BulletPrice) + " <", GameObject.Find("CombatSceneRoot/HUD/Right/Refill").GetComponent<UIButton>().Text);
		Assert.True(HUDManager.Instance.RewardBar > 0);
		Assert.True(HUDManager.Instance.Energy > 0);
		GameSession.Run("wait 0.2");
		// The wait gives the HUD time to show RewardBar as plain digits.
		Assert.Equal(HUDManager.Instance.RewardBar.ToString(), GameSession.Text("CombatSceneRoot/HUD/Money/Text"));
	}

	[Fact]
	public void TheBackKeyPausesTheRunAndResumeGoesOn()
	{
		Play();
		GameSession.Run("wait 1.5", "back");
		Assert.True(Game.Instance.IsPause());
		Assert.NotNull(GameObject.Find("CombatSceneRoot/PauseMenu"));
		float distance = Car.SelfCarState.Distance;
		GameSession.Run("wait 2");
		// Two seconds of pause leave the distance exactly where it was.
		Assert.Equal(distance, Car.SelfCarState.Distance);

		GameSession.Run("tap CombatSceneRoot/PauseMenu/Resume", "wait 1");
		Assert.False(Game.Instance.IsPause());
		Assert.Null(GameObject.Find("CombatSceneRoot/PauseMenu"));
		// The first second after resuming adds 30 to 60 units.
		Assert.InRange(Car.SelfCarState.Distance - distance, 30f, 60f);
	}

	[Fact]
	public void MutantsComeFromTheLevelsWaveForTheirDistance()
	{
		Play();
		// Seeding Unity's generator makes the later random draws repeat from run to run.
		UnityEngine.Random.seed = 7;
		MutantLevelDispose[] waves = MutantManager.Instance.Data.MutantLevelDisposes;
		Assert.True(waves[0].BornDistance < waves[1].BornDistance);
		// Unity's bool conversion of i.Mutant is false for a destroyed or missing mutant, and only
		// active objects count.
		System.Func<bool> armoredOnTheRoad = () => System.Array.Exists(MutantManager.Instance.MutantInfos, i => i.Mutant && i.MutantGO.active && i.Mutant.Data.Type == MutantTypes.ThickArmor);
		Assert.DoesNotContain(waves[0].MutantDisposes, d => d.Mutant.Type == MutantTypes.ThickArmor);
		Assert.Contains(waves[1].MutantDisposes, d => d.Mutant.Type == MutantTypes.ThickArmor);

		// Mutants are placed up to the sky's offset ahead of the car.
		DriveTo(waves[1].BornDistance - SimpleSky.Instance.Offset.z - 100f);
		// Mutants from beyond the first wave's start are already on the road.
		Assert.Contains(MutantManager.Instance.MutantInfos, i => i.Mutant && i.MutantGO.active && i.Mutant.Distance > waves[0].BornDistance);
		Assert.False(armoredOnTheRoad());

		DriveTo(waves[1].BornDistance);
		// Once the car has passed the second wave's distance, an armored mutant must appear within
		// 15 seconds.
		Assert.True(Until(armoredOnTheRoad, 15f));
	}

	[Fact]
	public void HitsLowerAMutantsHealthUntilItDiesItsWayAndTheKillPays()
	{
		Play();
		// Takes the patrolling mutants; the later counters check the Jumper type for both kills.
		Mutant[] mutants = System.Array.ConvertAll(System.Array.FindAll(MutantManager.Instance.MutantInfos, i => i.Mutant && i.Mutant.State == Mutant.EState.Patrol), i => i.Mutant);
		Assert.True(mutants.Length >= 2);
		Mutant shot = mutants[0], runOver = mutants[1];
		int coins = HUDManager.Instance.RewardBar;
		float energy = HUDManager.Instance.Energy;

		shot.OnReceiveDamage(20f, Mutant.HurtTypes.Shoot);
		// Health is counted down from _maxHP, so 20 damage leaves _maxHP - 20.
		Assert.Equal(shot.Data._maxHP - 20f, shot.HP);
		// Damage equal to the remaining health is enough to kill.
		shot.OnReceiveDamage(shot.HP, Mutant.HurtTypes.Shoot);
		Assert.Equal(Mutant.EState.Die, shot.State);
		Assert.Equal(1, StatisticsManager.Instance.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Shoot]);
		// The coins added lie within the loot's _minSC to _maxSC range.
		Assert.InRange(HUDManager.Instance.RewardBar - coins, shot.Data._loot._minSC, shot.Data._loot._maxSC);
		// Energy rises by the mutant's _energy, with 0.1 of slack.
		Assert.InRange(HUDManager.Instance.Energy, energy + shot.Data._energy, energy + shot.Data._energy + 0.1f);
		Assert.Equal(1, ComBoManager.Instance.KillNumber);

		// One point of collision damage kills a mutant outright, whatever its health.
		runOver.OnReceiveDamage(1f, Mutant.HurtTypes.Collide);
		Assert.Equal(Mutant.EState.Die, runOver.State);
		Assert.Equal(1, StatisticsManager.Instance.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Collide]);
		Assert.Equal(2, ComBoManager.Instance.KillNumber);
		Assert.Equal(2, StatisticsManager.Instance.GetAllDeathMutantByPlayer());
		// After the wait, the two kills count as one combo of at least two.
		GameSession.Run("wait 3.5");
		Assert.Equal(1, TaskManager.Instance.CombosMade);
		Assert.True(Game.Instance.PlayerProfile.PlayerAchievement.MaxComboNumber >= 2);

		// A dropped bag falls on the car and is picked up.
		while (Object.FindObjectOfType(typeof(Loot)) == null)
			LootManager.Instance.OnDeathMessage(Car.transform.position, Car.SelfCarState.Distance);
		// The bag vanishing within a second means the car picked it up.
		Assert.True(Until(() => Object.FindObjectOfType(typeof(Loot)) == null, 1f));
	}

	[Fact]
	public void ObstaclesBreakOnTheCarAndMissilesAndObstaclesCostItHealth()
	{
		Play();
		CarState state = Car.SelfCarState;
		ObstacleController obstacle = null;
		// The assignment inside the lambda keeps the first hittable obstacle less than 60 ahead
		// for the steps below.
		Assert.True(Until(() => (obstacle = System.Array.Find((ObstacleController[])System.Array.ConvertAll(Object.FindObjectsOfType(typeof(ObstacleController)), o => (ObstacleController)o),
			o => o.AcceptCarHit && o.RelativePos.z - Car.transform.localPosition.z < 60f)) != null, 20f));
		Vector3 at = Car.transform.localPosition, place = obstacle.RelativePos;
		// Moves the car into the obstacle's lane, keeping its height and distance.
		Car.transform.localPosition = new Vector3(place.x, at.y, at.z);
		Assert.True(Until(() => state.HealthPoint < state.MaxHP, 3f));
		// One obstacle costs exactly one health point.
		Assert.Equal(state.MaxHP - 1f, state.HealthPoint);
		GameSession.Run("wait 0.3");
		Assert.False(obstacle.AcceptCarHit);
		// A move of more than one unit shows the obstacle was broken away.
		Assert.True(Vector3.Distance(place, obstacle.RelativePos) > 1f);
		// The health bar shows the fraction left, compared to three decimal places.
		Assert.Equal((state.MaxHP - 1f) / state.MaxHP, GameObject.Find("CombatSceneRoot/PlayerHPBar").GetComponent<UIProgressBar>().Value, 3);

		// The helicopter's first spawn distance in the level-one data.
		float born = ((AircraftLevelData)Resources.Load("Aircraft/Level1")).AircraftBornPoints[0];
		float damage = ((MissileData)Resources.Load("Aircraft/HeliMissile")).DamageAmount;
		DriveTo(born - 50f);
		Assert.Equal(HelicopterAI.EState.Idle, AircraftManager.Instance.Helicopter.State);
		DriveUntil(() => AircraftManager.Instance.Helicopter.State != HelicopterAI.EState.Idle);
		// The helicopter leaves Idle only once the car is past that distance.
		Assert.True(Car.SelfCarState.Distance >= born);
		float health = state.HealthPoint;
		bool hit = false;
		// Health is re-read on each check, so a hit means one step's loss equals the missile's
		// damage: 10 falling to 7 with damage 3.
		Assert.True(Until(() => { hit |= health - state.HealthPoint == damage; health = state.HealthPoint; return hit; }, 40f));
	}

	[Fact]
	public void TheHeadStartBoughtForTheRunRushesTheCarOn()
	{
		StartAtMenu();
		PlayerInventory inventory = Game.Instance.PlayerProfile.PlayerInventory;
		ItemSuperNitrogen headStart = (ItemSuperNitrogen)Game.Instance.ItemDatabase["SuperNitrogen"];
		inventory.AddItem(headStart, 1);
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		CarState state = Car.SelfCarState;

		Assert.False(GameObject.Find("CombatSceneRoot/HUD/SuperNitro").GetComponent<UIButton>().IsHidden());
		GameSession.Run("tap CombatSceneRoot/HUD/SuperNitro", "wait 1");
		Assert.Equal(CarState.EState.UsingSuperNitrogen, state.State);
		// A head start runs above 250; normal driving stays between 20 and 45, as the last check
		// shows.
		Assert.True(Car.Velocity.magnitude > 250f);
		Assert.Equal(0, inventory.GetItemAmount(headStart));
		Assert.True(Until(() => state.State == CarState.EState.Idle, 10f));
		// Covers at least 70% of _distance miles in metres: a _distance of 0.5 needs more than
		// 563.27.
		Assert.True(state.Distance > headStart._distance * 1609.344f * 0.7f);
		GameSession.Run("wait 2");
		Assert.InRange(Car.Velocity.magnitude, 20f, 45f);
	}

	[Fact]
	public void TheShockStrikesTheMutantsNearTheCarAndTheFullMeterSpinsAPowerUp()
	{
		StartAtMenu();
		PlayerInventory inventory = Game.Instance.PlayerProfile.PlayerInventory;
		ItemData superShock = Game.Instance.ItemDatabase["SuperShock"];
		inventory.AddItem(superShock, 1);
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		CarState state = Car.SelfCarState;
		StatisticsManager statistics = StatisticsManager.Instance;

		Assert.False(GameObject.Find("CombatSceneRoot/HUD/SuperShock").GetComponent<UIButton>().IsHidden());
		// Waits for a dashing mutant within 30 ahead, so the shock has something to strike.
		Assert.True(Until(() => System.Array.Exists(MutantManager.Instance.MutantInfos, i => i.Mutant && i.Mutant.State == Mutant.EState.Dash && i.Mutant.Distance - state.Distance < 30f), 10f));
		GameSession.Run("tap CombatSceneRoot/HUD/SuperShock");
		Assert.Equal(PowerUpStates.Burning, state.ShockState);
		Assert.Equal(0, inventory.GetItemAmount(superShock));
		// The shock's kills are counted as Bomb deaths.
		Assert.True(Until(() => statistics.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Bomb] > 0, 2f));

		// A full energy meter spins the roulette, whose power-up comes into play.
		HUDManager.Instance.Energy = HUDManager.Instance.GetEnergyMax();
		// The Name label appears once the roulette's pick comes into play.
		Assert.True(Until(() => GameObject.Find("CombatSceneRoot/HUD/PickUpItem/Name") != null, 10f));
	}

	[Fact]
	public void TheInCarGunOfAPowerUpShootsAMutantRidingOnTheCar()
	{
		Play();
		InCarWeapon gun = Game.Instance.Fcs.GetInCarUseWeapon();
		Assert.Equal(0, gun.AmmoLeft);
		// Grants the in-car weapon as if picked up.
		HUDManager.Instance.ShowPickUpItem(CollectiblesManager.CollectiblesType.InCarWeapon);
		// The in-car gun fills to its full AmmoAmount within five seconds.
		Assert.True(Until(() => gun.AmmoLeft == gun._weaponData.AmmoAmount, 5f));

		// The roof gun is empty, so only the in-car gun shoots.
		Assert.True(Until(() => StatisticsManager.Instance.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Shoot] > 0, 30f));
		// The Gun hit counter shows the in-car gun's shots landed.
		Assert.True(StatisticsManager.Instance.WeaponShootCounters[(int)WeaponTypes.Gun, (int)WeaponShootCounterTypes.Hit] > 0);
		Assert.True(gun.AmmoLeft < gun._weaponData.AmmoAmount);
	}

	// A run whose first weapon slot holds the given on-car weapon, with rounds for it.
	static OnCarWeapon PlayWith(string weapon, int rounds)
	{
		StartAtMenu();
		PlayerProfile profile = Game.Instance.PlayerProfile;
		ItemData item = Game.Instance.ItemDatabase[weapon];
		profile.PlayerInventory.AddItem(item);
		profile.AddWeaponBullet(item, rounds);
		// Equipping puts the weapon in the first slot, which the next assertion checks.
		profile.EquipItemWeapon(item);
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		Assert.Equal(weapon, Game.Instance.Fcs.GetUsingOnCarWeapon()._weaponData.Id);
		return Game.Instance.Fcs.GetUsingOnCarWeapon();
	}

	[Fact]
	public void TheRocketLaunchersFireButtonHidesOnceItsOneRoundIsFiredEvenWithAModelThatHasNoAnimation()
	{
		OnCarWeapon launcher = PlayWith("weapon02", 1);
		UIActionBtn fire = HUDManager.Instance._weaponFireButton;
		Assert.False(fire.IsHidden());
		GameSession.Run("tap CombatSceneRoot/HUD/Right/Fire", "wait 0.2");
		Assert.True(launcher.OutOfAmmo);
		// Firing the single round hides the fire button at once.
		Assert.True(fire.IsHidden());

		// A model without an Animation component is set up, shown and fired all the same.
		WeaponData data = (WeaponData)Object.Instantiate(launcher._weaponData);
		data._gameObjectPrefab = (GameObject)Object.Instantiate(launcher._weaponData.GameObjectPrefab);
		Object.DestroyImmediate(data._gameObjectPrefab.animation);
		// The prefab copy starts inactive, so the later check sees the weapon set it active.
		data._gameObjectPrefab.active = false;
		// Parallel arrays: one weapon with one round.
		Game.Instance.Fcs.SetCarWeapon(new[] { data }, new[] { 1 });
		launcher = Game.Instance.Fcs.GetUsingOnCarWeapon();
		GameSession.Run("wait 0.2");
		Assert.True(launcher.GameObject.active);
		GameSession.Run("tap CombatSceneRoot/HUD/Right/Fire", "wait 0.2");
		Assert.True(launcher.OutOfAmmo);
		Assert.Equal(0, launcher.AmmoLeft);
	}

	static void LineUp(float x)
	{
		// Moves only the car's world x, keeping its height and distance.
		Vector3 at = Car.transform.position;
		Car.transform.position = new Vector3(x, at.y, at.z);
	}

	[Fact]
	public void TheMissileLauncherLocksOnTheHelicopterAndLetsItGoOnceItIsDestroyed()
	{
		PlayWith("weapon03", 1);
		UIActionBtn fire = HUDManager.Instance._weaponFireButton;
		// The missile launcher's button stays hidden until it has a target.
		Assert.True(fire.IsHidden());
		float born = ((AircraftLevelData)Resources.Load("Aircraft/Level1")).AircraftBornPoints[0];
		DriveTo(born - 50f);
		DriveUntil(() => AircraftManager.Instance.Helicopter.State != HelicopterAI.EState.Idle);
		HelicopterAI helicopter = AircraftManager.Instance.Helicopter;
		// The car keeps under the helicopter until the launcher locks on, which shows the button.
		Assert.True(Until(() => { LineUp(helicopter.transform.position.x); return !fire.IsHidden(); }, 40f));

		// It lets go of the destroyed helicopter even with the car still lined up where it was.
		Object.Destroy(helicopter.gameObject);
		// For ten frames the car stays lined up on the helicopter's last x.
		for (int i = 0; i < 10; i++)
		{
			LineUp(helicopter.transform.position.x);
			EngineLoop.Frame();
		}
		Assert.True(fire.IsHidden());
	}

	[Fact]
	public void ARunReArmedWithoutTheInCarGunGoesOnAndItsKillsCount()
	{
		Play();
		// Replaces the weapon set with weapon01 and no rounds.
		Game.Instance.Fcs.SetCarWeapon(new[] { (WeaponData)Game.Instance.ItemDatabase["weapon01"] }, new[] { 0 });
		Mutant mutant = System.Array.Find(MutantManager.Instance.MutantInfos, i => i.Mutant && i.Mutant.State == Mutant.EState.Patrol).Mutant;
		// Log collects the log output written while the action runs.
		string log = GameSession.Log(() =>
		{
			mutant.OnReceiveDamage(mutant.HP, Mutant.HurtTypes.Shoot);
			GameSession.Run("wait 1");
		});
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(1, StatisticsManager.Instance.MutantDeathCounters[(int)MutantTypes.Jumper, (int)Mutant.HurtTypes.Shoot]);
		// HasKill shows the task system counted the kill.
		Assert.True(TaskManager.Instance.HasKill);
	}

	[Fact]
	public void TheCartoonShaderFadesInEveryRendererOfASelfExplodingMutant()
	{
		Play();
		// Works on a copy of the Jumper data, so the loaded asset is not changed.
		MutantData data = (MutantData)Object.Instantiate(Resources.Load("Mutants/Jumper"));
		data._attackType = Mutant.AttackTypes.Explosive;
		data._blinkAnimClip = new AnimationClip();
		data._explosionFirePrefab = new GameObject("ExplosionFire");
		GameObject go = (GameObject)Object.Instantiate(data._prefab);
		// Adds a renderer the prefab does not have, so the test covers renderers added later.
		GameObject arms = new GameObject("Arms");
		arms.transform.parent = go.transform;
		arms.AddComponent<SkinnedMeshRenderer>();
		Mutant mutant = go.GetComponent<Mutant>();
		mutant.Data = data;

		// Setting the property starts the fade on every renderer, the added Arms included.
		mutant.UsingCartoonShader = true;
		Assert.True(go.transform.FindChild("Body").animation.IsPlaying("FadeIn"));
		Assert.True(arms.animation.IsPlaying("FadeIn"));
	}

	[Fact]
	public void AnEnemyMissilesSightMarksWhereItMeetsTheCarAndGoesWithIt()
	{
		Play();
		MoveTo(600f);
		MissileData data = (MissileData)Resources.Load("Aircraft/HeliMissile");
		GameObject missile = Utils.GetMissileGameObject(data);
		GameSession.Run("wait 0.1");
		Vector3 car = Car.transform.position;
		// Starts the missile 10 to the side, 20 up and 80 ahead of the car.
		missile.transform.position = car + new Vector3(10f, 20f, 80f);
		// From its launch on, the sight shows where the missile meets the car.
		missile.GetComponent<MissileAI>().Attack(Car.gameObject);
		GameObject sight = GameObject.Find("Sight");
		// The sight lies within 10 units of the car on both x and z.
		Assert.InRange(sight.transform.position.x, car.x - 10f, car.x + 10f);
		Assert.InRange(sight.transform.position.z, car.z - 10f, car.z + 10f);

		// A missile that runs out its life far from the car takes its sight with it.
		Assert.True(Until(() => !missile, 5f));
		missile = Utils.GetMissileGameObject(data);
		GameSession.Run("wait 0.1");
		// Launched 2000 behind and 300 up, it cannot reach the car within its life.
		missile.transform.position = Car.transform.position + new Vector3(0f, 300f, -2000f);
		missile.GetComponent<MissileAI>().Attack(Car.gameObject);
		sight = GameObject.Find("Sight");
		Assert.True(sight.active);
		// Waits out the missile's _lifeTime plus one second.
		Assert.True(Until(() => !missile, data._lifeTime + 1f));
		GameSession.Run("wait 0.1");
		// Passes whether the sight is destroyed or only turned off.
		Assert.False(sight && sight.active);
	}

	[Fact]
	public void MutantsReadyOnTheCarAttackInTheirOwnWayAtTheFirstTry()
	{
		Play();
		// The attacks are held back until every mutant riding the car is ready, and the Jumpers pound instead of dragging.
		MutantLevelDispose wave = MutantManager.Instance.Data.MutantLevelDisposes[0];
		MutantData jumper = (MutantData)Resources.Load("Mutants/Jumper");
		float interval = wave._attackIntervalTime;
		// An endless interval holds back every attack until the riders are ready.
		wave._attackIntervalTime = float.MaxValue;
		// The wave and the Jumper data are the loaded assets, not copies, so the finally block
		// puts their values back for later tests.
		try
		{
			System.Func<MutantInfo, bool> riding = i => i.Mutant && i.Mutant.IsMountOnCar;
			// Waits for a moment off any corner with at least one rider on the car, every rider in
			// AttackReady.
			Assert.True(Until(() => !Car.SelfCarState.IsInCorner && System.Array.Exists(MutantManager.Instance.MutantInfos, i => riding(i))
				&& System.Array.TrueForAll(MutantManager.Instance.MutantInfos, i => !riding(i) || i.Mutant.State == Mutant.EState.AttackReady), 60f));
			Mutant[] ready = System.Array.ConvertAll(System.Array.FindAll(MutantManager.Instance.MutantInfos, i => riding(i)), i => i.Mutant);
			jumper._attackType = Mutant.AttackTypes.Pound;
			// Two tries, one a side, as the sides take turns; an attacker goes on to hang on once its blow is over.
			wave._attackIntervalTime = 0f;
			EngineLoop.Frame();
			EngineLoop.Frame();
			// After two frames, at least one of the ready riders is attacking or already hanging
			// on.
			Assert.Contains(ready, m => m.State == Mutant.EState.AttackAtcion || m.State == Mutant.EState.Hang);
		}
		finally
		{
			jumper._attackType = Mutant.AttackTypes.Drag;
			wave._attackIntervalTime = interval;
		}
	}

	[Fact]
	public void TheHeadStartOfAPlayerWithoutTheNitroSkillEndsToo()
	{
		StartAtMenu();
		PlayerProfile profile = Game.Instance.PlayerProfile;
		// Unequips the equipped nitrogen skill, so the run starts with no nitrogen data.
		profile.UnEquipSkillItem(profile.GetEpuippedSkillItem(ItemData.ItemTypes.Nitrogen));
		profile.PlayerInventory.AddItem(Game.Instance.ItemDatabase["SuperNitrogen"], 1);
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		CarState state = Car.SelfCarState;
		Assert.Null(state.InUseNitrogenData);

		// The HUD's nitro icon goes on without the skill's data.
		Assert.DoesNotContain("Exception", GameSession.Log(() => GameSession.Run("tap CombatSceneRoot/HUD/SuperNitro", "wait 1")));
		Assert.Equal(CarState.EState.UsingSuperNitrogen, state.State);
		Assert.True(Until(() => state.State == CarState.EState.Idle, 10f));
		GameSession.Run("wait 2");
		// Speed falls back to the normal driving range after the head start ends.
		Assert.InRange(Car.Velocity.magnitude, 20f, 45f);
	}

	[Fact]
	public void ARepairKitFillsTheHealthUpToItsMaximum()
	{
		Play();
		CarState state = Car.SelfCarState;
		// One point lost, and the kit repairs more than that.
		state.OnReceiveDamage(1f, CarState.DeathTypes.ByObstacle, null);
		HUDManager.Instance.ShowPickUpItem(CollectiblesManager.CollectiblesType.RepairKit);
		// Health ends at MaxHP, not above it.
		Assert.Equal(state.MaxHP, state.HealthPoint);
		Assert.Equal(1f, GameObject.Find("CombatSceneRoot/PlayerHPBar").GetComponent<UIProgressBar>().Value);
	}

	[Fact]
	public void TheRouletteWithTheGoldBagButNotTheRepairKitStopsOnEachPick()
	{
		// Ten stars unlock the gold bag (10) but not the repair kit (15), so the roulette packs five slots.
		StartAtMenu();
		Game.Instance.PlayerProfile.CurrentStar = 10;
		GameSession.Run("tap CombatSceneRoot/MainMenu/PlayBtn", "wait 4");
		StatisticDebugInfo stats = StatisticDebugInfo.Instance;
		// Fills the meter and spins until a gold bag comes up, failing after 60 spins.
		for (int spins = 0; stats.GetCurrent(StatisticDebugInfo.OptionTypes.MoneyBag) == 0; spins++)
		{
			Assert.True(spins < 60);
			float powerups = stats.GetCurrent(StatisticDebugInfo.OptionTypes.Powerup);
			HUDManager.Instance.Energy = HUDManager.Instance.GetEnergyMax();
			// Each spin must raise the power-up count within ten seconds, showing it stopped on a
			// pick.
			Assert.True(Until(() => stats.GetCurrent(StatisticDebugInfo.OptionTypes.Powerup) > powerups, 10f));
		}
		// With the repair kit still locked, no spin ever landed on it.
		Assert.Equal(0, stats.GetCurrent(StatisticDebugInfo.OptionTypes.RepairKit));
	}
}
