/*
 * Collects gameplay counters in arrays sized by enum counts: mutant deaths by mutant type and hurt
 * type, aircraft deaths and spawns by aircraft type, obstacle destructions by destroy type, and
 * weapon shots by weapon type and outcome. The properties return the arrays themselves, so other
 * code increments entries in place, and the Get methods sum them. ResetCounters zeroes them, and
 * the instance is found lazily in the scene on first access.
 */
using UnityEngine;

public class StatisticsManager : MonoBehaviour {
	
	private static StatisticsManager _instance;
	/// <summary>
	/// Searches the scene only while no instance is cached, and returns null if none exists.
	/// </summary>
	public static StatisticsManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(StatisticsManager)) as StatisticsManager;
			}
			return _instance;
		}
	}
		
	private PlayerDeathType _deathType;
	/// <summary>
	/// Indexed as [mutant type, hurt type]; the death-way bitmask selects hurt-type columns.
	/// </summary>
	private int[,] _mutantdeathCounters = new int[(int)MutantTypes.Count, (int)Mutant.HurtTypes.Count];
	private int[] _aircraftdeathCounters = new int[(int)AircraftTypes.Max];
	private int[] _aircraftbornCounters = new int[(int)AircraftTypes.Max];
	private int[] _obstacleDestroyCounters = new int[(int)ObstacleDestoryType.Count];
	private int[,] _weaponShootCounters = new int[(int)WeaponTypes.Count, (int)WeaponShootCounterTypes.Max];
	
	public int[,] MutantDeathCounters {
		get { return _mutantdeathCounters; }
	}
	
	public int[] AircraftDeathCounters {
		get {return _aircraftdeathCounters; }
	}
	
	public int[] AircraftBornCounters {
		get {return _aircraftbornCounters; }
	}

	public int[] ObstacleDestroyCounters {
		get {return _obstacleDestroyCounters; }
	}
	
	public int[,] WeaponShootCounters {
		get {return _weaponShootCounters; }
	}
	
	public PlayerDeathType DeathType {
		get { return _deathType; }
		set { _deathType = value; }
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Bit j of the mask selects hurt type j across every mutant type; for example, a mask of 0b101
	/// adds columns 0 and 2 for all rows.
	/// </summary>
	public int GetDeathMutantByPlayer(MutantDeathWays mutantDeathWay) {
		int counter = 0;
		int x = (int)MutantTypes.Count;
		int y = (int)Mutant.HurtTypes.Count;
		for (int i = 0 ; i < x; ++i) {
			for (int j = 0 ; j < y; ++j) {
				if ((mutantDeathWay.value & 0x1 << j) != 0) {
					counter += MutantDeathCounters[i, j];
				}
			}
		}
		return counter;
	}
	
	/// <summary>
	/// Sums every death way except Fall, so only kills credited to the player are counted.
	/// </summary>
	public int GetAllDeathMutantByPlayer() {
		int counter = 0;
		int x = (int)MutantTypes.Count;
		int y = (int)Mutant.HurtTypes.Count;
		for (int i = 0 ; i < x; ++i) {
			for (int j = 0 ; j < y; ++j) {
				if (j != (int)Mutant.HurtTypes.Fall) {
					counter += MutantDeathCounters[i, j];
				}
			}
		}
		return counter;
	}
	
	public int GetAllDeathAircarftByPlayer() {
		int counter = 0;
		int x = (int)AircraftTypes.Max;
		for (int i = 0; i < x; ++i) {
			counter += AircraftDeathCounters[i];
		}
		return counter;
	}
	
	public int GetAllBornAircarft() {
		int counter = 0;

		foreach(int born in AircraftBornCounters) counter += born;
		
		return counter;
	}
	
	/// <summary>
	/// 重置杀怪统计
	/// </summary>
	public void ResetCounters() {
		// The aircraft death and spawn arrays share a length, so one loop clears both. DeathType
		// is left unchanged.
		int x = (int)AircraftTypes.Max;
		for (int i = 0; i < x; ++i) {
			AircraftDeathCounters[i] = 0;
			AircraftBornCounters[i] = 0;
		}
		
		x = (int)MutantTypes.Count;
		int y = (int)Mutant.HurtTypes.Count;
		for (int i = 0 ; i < x; ++i) {
			for (int j = 0 ; j < y; ++j) {
				MutantDeathCounters[i, j] = 0;
			}
		}
		
		y = (int)ObstacleDestoryType.Count;
		for (int j = 0 ; j < y; ++j) {
			ObstacleDestroyCounters[j] = 0;
		}
		
		// Only the All and Hit columns of each weapon row are cleared; any other
		// WeaponShootCounterTypes column keeps its value.
		x = (int)WeaponTypes.Count;
		for (int i = 0 ; i < x; ++i) {
			_weaponShootCounters[i, (int)WeaponShootCounterTypes.All] = 0;
			_weaponShootCounters[i, (int)WeaponShootCounterTypes.Hit] = 0;
		}
	}

	public int GetAllDestroyObstacle() {
		int counter = 0;
		int y = (int)ObstacleDestoryType.Count;
		for (int j = 0 ; j < y; ++j) {
			counter += ObstacleDestroyCounters[j];
		}	
		return counter;
	}
	
	/// <summary>
	/// Returns total shots divided by total hits across all weapons; for example, 50 shots and 20
	/// hits give 2.5. With zero hits the float division gives infinity, or NaN when there were also
	/// no shots.
	/// </summary>
	public float GetAllWeaponMissRate() {
		float hits = 0f;
		float shots = 0f;
		
		for (int i = 0; i < (int)WeaponTypes.Count; ++i) {
			shots += _weaponShootCounters[i, (int)WeaponShootCounterTypes.All];
		}
		
		for (int i = 0; i < (int)WeaponTypes.Count; ++i) {
			hits += _weaponShootCounters[i, (int)WeaponShootCounterTypes.Hit];
		}
		
		return shots / hits;
	}
}
