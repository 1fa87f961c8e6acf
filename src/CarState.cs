/*
 * Each car carries one of these components. It tracks the car's health, its nitro and shock
 * power-ups, the tilt from mutant attacks, death and revival, the god-mode look, and the distance
 * driven along straights and around corners. Update runs the nitro and shock timers for every car.
 * It runs the mutant-attack timer and the roll-over death check only for the player, and then runs
 * the drift sound, the distance and the god-mode countdown. ChangeState stores the new state
 * first, then calls the exit handler for the old state and the enter handler for the new one.
 * Awake caches child transforms and sound players, and Init must run once the vehicle data is set,
 * because it reads the car's width. Reset restores a fresh run, and Revive puts the car back on
 * the road after a death.
 */
using System;
using UnityEngine;

public class CarState : MonoBehaviour
{
    #region  States

    public enum DeathTypes
    {
        ByObstacle = 0,
        ByMutant,
        ByCorner,
        ByMachineGun,
        ByMissile,
    }

    public enum MutantAttackState
    {
        Idle = 0,
        Start,
        Attacking,
        Recovering,
        End,
    }

    public enum EState
    {
        Idle = 0,
        WaitPlayer,   // wait for player to control, this state only for AI
        Death,
        MutantAttack,
        UsingNitrogen,
        UsingSuperNitrogen,
    }

    public enum EAttackState
    {
        Idle = 0,
        Start,
        Attacking,
        End,
    }

    /// <summary>
    /// The current high-level state. It changes only through ChangeState, except in ResetState,
    /// which writes the field directly and so skips the enter and exit handlers.
    /// </summary>
    public EState State
    {
        get { return _state; }
    }

    /// <summary>
    /// Roll angle limit in degrees for CheckDeath, measured either way from upright.
    /// </summary>
    public const float k_death_angle = 75.0f;

    [SerializeField]
    private CarStateData _data;
    [SerializeField]
    NitrogenData _inUseNitrogenData;
    [SerializeField]
    VehicleData _inUseVehicleData = null;
    ShockData _inUseShockData = null;
    
    ShockData _superShockData;
    NitrogenData _superNitrogenData;

    ShockData _curShockData = null;
    NitrogenData _curNitrogenData = null;

    // private variables
    bool _isPlayer;
    /// <summary>
    /// Cached in Init from the same GameObject. The nitro, sound, distance and god-mode code all
    /// read it.
    /// </summary>
    CarController _carController;
    float _healthPoint = 0f;
    EAttackState _attackState = EAttackState.Idle;
    float _roadWidth = 18.0f;
    float _headDelta;
    float _deltaTarget;
    float _centerHorizontal;
    float _driverCarWidth;
    float _headCross;
    bool _mutantAttackIsLeft = false;
    /// <summary>
    /// Tilt in degrees that is applied around the local z axis. Only UpdateMutantAttackRecovering
    /// lowers it, and OnEnterState sets it to zero when an attack begins.
    /// </summary>
    float _curMutantAttackAngel = 0f;
    float _curMutantAttackDeltaAngel = 0f;
    float _curMutantAttackVelocity = 0f;

    /// <summary>
    /// Raised from OnExitState whenever the car leaves either nitro state, after nitro mode has
    /// been switched off.
    /// </summary>
    public System.Action EventHandleUsedNitrogen;

    #endregion

    #region Interface
    /// <summary>
    /// The setter also looks up the four monster slot transforms by the child names stored in the
    /// data. Assigning the data is therefore what fills the MonsterSlot properties. Until then they
    /// stay null.
    /// </summary>
    public CarStateData Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
            _monsterSlotLF = transform.FindChild(_data._monsterSlotLFName);
            _monsterSlotLB = transform.FindChild(_data._monsterSlotLBName);
            _monsterSlotRF = transform.FindChild(_data._monsterSlotRFName);
            _monsterSlotRB = transform.FindChild(_data._monsterSlotRBName);
        }
    }

    public NitrogenData InUseNitrogenData
    {
        get
        {
            return _inUseNitrogenData;
        }
        set
        {
            _inUseNitrogenData = value;
        }
    }

    public VehicleData InUseVehicleData
    {
        get
        {
            return _inUseVehicleData;
        }
        set
        {
            _inUseVehicleData = value;
        }
    }

    public ShockData InUseShockData
    {
        get
        {
            return _inUseShockData;
        }
        set
        {
            _inUseShockData = value;
        }
    }

    public NitrogenData SuperNitrogenData
    {
        get
        {
            return _superNitrogenData;
        }
        set
        {
            _superNitrogenData = value;
        }
    }

    public ShockData SuperShockData
    {
        get
        {
            return _superShockData;
        }
        set
        {
            _superShockData = value;
        }
    }

    public CarController SelfCarController
    {
        get { return _carController; }
    }

    public float CurMutantAttackAngel
    {
        get { return _curMutantAttackAngel; }
    }

    /// <summary>
    /// Height lift caused by the attack tilt. Only its y part is written, in
    /// UpdateMutantAttackRotation.
    /// </summary>
    private Vector3 _mutantAttackOffset = Vector3.zero;

    public Vector3 MutantAttackOffset
    {
        get { return _mutantAttackOffset; }
    }

    private Transform _monsterSlotLF;
    private Transform _monsterSlotLB;
    private Transform _monsterSlotRF;
    private Transform _monsterSlotRB;

    public Transform MonsterSlotLB
    {
        get { return _monsterSlotLB; }
    }

    public Transform MonsterSlotLF
    {
        get { return _monsterSlotLF; }
    }

    public Transform MonsterSlotRB
    {
        get { return _monsterSlotRB; }
    }

    public Transform MonsterSlotRF
    {
        get { return _monsterSlotRF; }
    }

    #endregion

    // private variables
    float _curNitrogenEnergy;
    /// <summary>
    /// One timer serves two nitro phases. It counts the slowdown phase up to k_slowdown_time, is
    /// set back to zero, and then counts the cooldown up to _coolDownTime.
    /// </summary>
    float _curNitogenCollDownTime;
    bool _needRecoverCar;
	/// <summary>
	/// True while a nitro boost is easing its max speed back down, before the boost counts as
	/// finished.
	/// </summary>
	bool _NOSSlowDown;
    /// <summary>
    /// Max speed captured when the slowdown starts. The lerp in UpdateNitrogen eases down from this
    /// value.
    /// </summary>
    float _saveMaxSpeed;

    /// <summary>
    /// Nitro cycle: Recover fills the energy, Ready waits for UseNitrogen, Burning drains it, and
    /// CoolDown then leads back to Recover.
    /// </summary>
    PowerUpStates _nitrogenState = PowerUpStates.Recover;
    PowerUpStates _shockState = PowerUpStates.Ready;

    float _shockStateTime = 0f;
    float _attackCircleTime = 0f;
    /// <summary>
    /// A 0 to 1 gauge for the shock. It falls from 1 while the shock burns, stays at 0 during
    /// cooldown and climbs back to 1 during recovery.
    /// </summary>
    float _shockValue01 = 1.0f;

    SfxPlayer _engineSfxPlayer;
    SfxPlayer _driftingSfxPlayer;
    SfxPlayer _useNitrogenSfxPlayer;
    SfxPlayer _useShockSfxPlayer;
    SfxPlayer _powerupCollectSfxPlayer;
    SfxPlayer _repairSfxPlayer;
    SfxPlayer _goldBagSfxPlayer;
    SfxPlayer _carDeathSfxPlayer;

    /// <summary>
    /// Floors the stored energy. UpdateNitrogen compares this whole-number value against the
    /// maximum, so 99.7 reads as 99 and keeps recovering toward a maximum of 100.
    /// </summary>
    public int CurNitrogenEnergy
    {
        get
        {
            return Mathf.FloorToInt(_curNitrogenEnergy);
        }
    }

    public PowerUpStates NitrogenState
    {
        get { return _nitrogenState; }
    }

    public PowerUpStates ShockState
    {
        get { return _shockState; }
    }

    public float ShockValue01
    {
        get { return _shockValue01; }
    }

    public float HeadCross
    {
        get { return _headCross; }
    }

    public EAttackState AttackState
    {
        get
        {
            return _attackState;
        }

        set
        {
            _attackState = value;
        }
    }

    public float HealthPoint
    {
        get
        {
            return _healthPoint;
        }
        set
        {
            _healthPoint = value;
        }
    }

    /// <summary>
    /// Base HP from the vehicle data, plus the value of the armor plating buff when that buff is
    /// active. Example: base 100 with a buff of 20 gives 120.
    /// </summary>
    public float MaxHP
    {
        get
        {
            if (Game.Instance.InUseChestRewardBuffs.ContainsKey(ChestRewardTypes.ArmorPlatingBuff))
            {
                SFValueType curBuff;
                Game.Instance.InUseChestRewardBuffs.TryGetValue(ChestRewardTypes.ArmorPlatingBuff, out curBuff);
                return InUseVehicleData._maxHP + curBuff.Number;
            }
            else
            {
                return InUseVehicleData._maxHP;
            }
        }
    }

    float _mutantAttackPower = 0.0f;

    /// <summary>
    /// Non-zero only while the state is MutantAttack. Its sign gives the side of the attack, as set
    /// in OnMutantAttackCar.
    /// </summary>
    public float MutantAttackPower
    {
        get
        {
            if (_state == EState.MutantAttack)
                return _mutantAttackPower;
            return 0.0f;
        }
    }

    /// <summary>
    /// Kept so that the Death enter handler can see whether the car was using nitro just before it
    /// died.
    /// </summary>
    EState _prvState = EState.Idle;
    EState _state = EState.Idle;
    float _stateTimer = 0.0f;

    //constant variable
    const float _gravityYFactor = 20.0f;
    const float _mutantAttackDegreeFrom = -87.0f;
    const float _mutantAttackDegreeTo = -80.0f;

    /// <summary>
    /// Length in seconds of the nitro slowdown phase.
    /// </summary>
    const float k_slowdown_time = 3f;

    /// <summary>
    /// Seconds the MutantAttack state lasts before UpdateMutantAttack returns the car to Idle.
    /// </summary>
    const float MutantAttackTime = 1.0f;
    const float MutantDashSpeed = 12.0f;

    /// <summary>
    /// Unparents whatever hangs under the monster slots before the car goes away. Unity destroys
    /// children together with their parent, so detaching them lets the mounted objects survive the
    /// car.
    /// </summary>
    private void OnDestroy()
    {
        Transform[] slotList = new Transform[]
        {
            _monsterSlotLF, _monsterSlotLB,
            _monsterSlotRF, _monsterSlotRB,
        };
        foreach (Transform slot in slotList)
        {
            if (slot != null)
            {
                while (slot.GetChildCount() > 0)
                {
                    slot.GetChild(0).parent = null;
                }
            }
        }
    }

    /// <summary>
    /// Setting the same state again does nothing. Both fields are updated before the handlers run,
    /// so OnEnterState reads the new value through State, and OnExitState gets the old value passed
    /// to it.
    /// </summary>
    public void ChangeState(EState state)
    {
        if (_state == state)
            return;
        _prvState = _state;
        _state = state;
        OnExitState(_prvState);
        OnEnterState(_state);
    }

    /// <summary>
    /// Only MutantAttack and Death have enter logic. Every other state is entered silently.
    /// </summary>
    void OnEnterState(EState state)
    {
        switch (State)
        {
            case EState.MutantAttack:
                _curMutantAttackAngel = 0.0f;
                _stateTimer = 0.0f;
                break;

            // Death shuts down the player controls and the auto-fire, stops sounds, shows the
            // explosion and frees the rigidbody. It then schedules the revive screen.
            case EState.Death:
                //hide pause button
                HUDManager.Instance._btnPause.Hide(true);
                //close task tips
                InGameTaskUIController.Instance.CloseCurrentTaskTip();
                StopSoundsWhenDie();
                _carDeathSfxPlayer.Play();
                
				// Camera drift distance: 200 when no corner lies ahead, otherwise the gap to the
				// corner. Example: CornerZ 500 and the car at z 420 give 80.
				float dif = 200;
				if(SelfCarController.CornerZ > 0)
				{
					dif = SelfCarController.CornerZ - _myTR.localPosition.z;
				}
				Game.Instance.MainCamera.GetComponent<CarCamera>().InertialMotion(dif);
				
                ShowExplosionEffect(true);
                Game.Instance.Fcs.AutoFire = false;
                if (_prvState == EState.UsingNitrogen || _prvState == EState.UsingSuperNitrogen)
                {
                    ExitNitrogenMode();
                }
                if (_shockState == PowerUpStates.Burning)
                {
                    _shockState = PowerUpStates.Ready;
                }
                // LoseGame runs 2.5 s later. Reset calls CancelInvoke, which drops this call if
                // the run restarts first.
                Invoke("LoseGame", 2.5f);
                // The car becomes non-kinematic so that physics, including the explosion force
                // from bomb damage, can move the wreck.
                rigidbody.isKinematic = false;
                HPBarManager.Instance.Clear();
                break;
        }
    }

    /// <summary>
    /// Leaving either nitro state switches nitro mode off, raises the used-nitro event, and for
    /// super nitro also tells the HUD.
    /// </summary>
    void OnExitState(EState state)
    {
        switch (state)
        {
            case EState.Idle:
                break;
            case EState.MutantAttack:
                // Flags that a leftover tilt must be eased back to level. UpdateNitrogen does that
                // easing only while nitro is burning.
                _needRecoverCar = _curMutantAttackAngel > 0.0f;
                break;
            case EState.UsingNitrogen:
            case EState.UsingSuperNitrogen:
                ExitNitrogenMode();
                if (EventHandleUsedNitrogen != null)
                {
                    EventHandleUsedNitrogen();
                }
                if (state == EState.UsingSuperNitrogen)
                {
                    HUDManager.Instance.OnExitSuperNitrogen();
                }
                break;
        }
    }

    private Transform _myTR;
    private Transform _brokenTR;

    private Renderer _frameRenderer;
    private Renderer _bodyRenderer;
    /// <summary>
    /// Seconds of invulnerability left. While it is above zero, ExitGodMode and ResetToNormailMode
    /// do nothing.
    /// </summary>
    private float _godTime = 0f;
    public bool InGodMode
    {
        get { return _inGodMode; }
    }
    private bool _inGodMode = false;

    private float _lastCollisionTime = 0f;

    public float LastCollisionTime
    {
        get { return _lastCollisionTime; }
        set { _lastCollisionTime = value; }
    }

    public Transform BrokenTR
    {
        get { return _brokenTR; }
    }

    /// <summary>
    /// Thresholds for the fraction of HP lost, used by CheckDamageEffect. Index i is damage level
    /// i.
    /// </summary>
    static float[] damageLevel = new float[] {0f, 0.25f, 0.5f, 0.75f};
	
	public int ExitCornerCounter
	{
		get
		{
			return _exitCornerCounter;
		}
	}
	
	int _exitCornerCounter = 0;

    bool _isInCorner = false;
    public bool IsInCorner
    {
        get
        {
            return _isInCorner;
        }
        set
        {
            // Reacts only to an actual change. Setting the same value twice adds no distance.
            if (_isInCorner != value)
            {
                _isInCorner = value;
                if (_isInCorner)
                {
                    // On entering a corner, the straight distance so far is folded into the base.
                    // That distance is also kept as the fragment base, so UpdateDistance can
                    // rebase from it later.
                    _baseDistance += _fragmentDistance;
                    _baseFragementDistance = _fragmentDistance;
                    // Saves the level root's pose at the corner entry. It is written into the
                    // StatisticsManager transform, which _prvWorld points at, and UpdateDistance
                    // measures the turn against it.
                    _prvWorld.position = Game.Instance.LevelRootTransform.position;
                    _prvWorld.forward = Game.Instance.LevelRootTransform.forward;
                }
                else
                {
                    // On leaving a corner, a fixed 75 is added along with the arc covered, and the
                    // corner count goes up.
                    _baseDistance += 75 + _fragmentDistance;
                    _exitCornerCounter++;
                }
            }
        }
    }

    int _cornerDirection = 0;

    public int CornerDirection
    {
        get
        {
            return _cornerDirection;
        }
        set
        {
            _cornerDirection = value;
        }
    }

    /// <summary>
    /// Set from outside while a corner moves the world around the car. UpdateDistance and Revive
    /// use it to choose how to measure the car's position.
    /// </summary>
    bool _relocateWorld = false;
    
    public bool RelocateWorld
    {
        get
        {
            return _relocateWorld;
        }
        // Turning it on weakens the mounted mutants and applies any pending cheat distance skip
        // once. Turning it off restores them, unless a shock or a nitro is still burning and still
        // needs them weak.
        set
        {
            _relocateWorld = value;
            if (_relocateWorld)
            {
                OnCarMutantEnterWeakState();
                if (CheatManager.Instance.NeedSkipDistance)
                {
                    _baseDistance += CheatManager.Instance.SkipDistance;
                    CheatManager.Instance.NeedSkipDistance = false;
                }
            }
            else
            {
                if (_shockState != PowerUpStates.Burning && _nitrogenState != PowerUpStates.Burning)
                    OnCarMutantExitWeakState();
            }
        }
    }

    DeathTypes _deathType;

    public DeathTypes DeathType
    {
        get { return _deathType; }
        set { _deathType = value; }
    }

    string _deathInfoMsg;

    public string DeathInfoMsg
    {
        get { return _deathInfoMsg; }
        set { _deathInfoMsg = value; }
    }

    MutantTypes _deathMutantType;
    public MutantTypes DeathMutantType
    {
        get { return _deathMutantType; }
    }

    /// <summary>
    /// Assigned in Awake to the StatisticsManager transform. The IsInCorner setter then uses it to
    /// hold the level root pose taken at the corner entry.
    /// </summary>
    Transform _prvWorld;

    bool _perfectDriftTrun = false;

    public bool PerfectDriftTrun
    {
        get { return _perfectDriftTrun; }
        set { _perfectDriftTrun = value; }
    }
    
    /// <summary>
    /// Must run after Awake and after InUseVehicleData is set. It reads the car width and picks the
    /// nitro and shock data from the profile's equipped skills.
    /// </summary>
    public void Init()
    {
        Utils.CheckAndDisplayBoxCollder(gameObject);
        _isPlayer = Game.Instance.Player.gameObject == gameObject;
        _carController = gameObject.GetComponent<CarController>();

        _centerHorizontal = Game.Instance.LevelRootTransform.localPosition.x;
        // Captured once here. Later width changes in the vehicle data do not reach this field.
        _driverCarWidth = InUseVehicleData._width;

        var nitrogenSkill = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Nitrogen);
        if (nitrogenSkill != null)
        {
            int inuseLevel = Game.Instance.PlayerProfile.NitrogenLevel;
            int nitrogenCount = ((ItemNitrogen)nitrogenSkill).Data.Length;

            // Uses the entry for the player's level when one exists, and otherwise the last entry.
            // Example: 3 entries and level 5 select entry 2. With no entries the data keeps its
            // previous value.
            if (nitrogenCount > inuseLevel)
                InUseNitrogenData = ((ItemNitrogen)nitrogenSkill).Data[inuseLevel];
            else if (nitrogenCount > 0)
                InUseNitrogenData = ((ItemNitrogen)nitrogenSkill).Data[nitrogenCount - 1];
        }
        else
        {
            InUseNitrogenData = null;
        }

        var shockSkill = Game.Instance.PlayerProfile.GetEpuippedSkillItem(ItemData.ItemTypes.Shock);
        if (shockSkill != null)
        {
            int inuseLevel = Game.Instance.PlayerProfile.ShockLevel;
            int shockCount = ((ItemShock)shockSkill).Data.Length;

            if (shockCount > inuseLevel)
                InUseShockData = ((ItemShock)shockSkill).Data[inuseLevel];
            else if (shockCount > 0)
                InUseShockData = ((ItemShock)shockSkill).Data[shockCount - 1];
        }
        else
        {
            InUseShockData = null;
        }
    }

    /// <summary>
    /// Each child path must exist. FindChild returns null for a missing path, and the GetComponent
    /// call chained onto it then throws.
    /// </summary>
    void Awake()
    {

        _engineSfxPlayer = transform.FindChild("Sound Effects/Sfx Engine").GetComponent<SfxPlayer>();
        _driftingSfxPlayer = transform.FindChild("Sound Effects/Sfx Drifting").GetComponent<SfxPlayer>();
        _useNitrogenSfxPlayer = transform.FindChild("Sound Effects/Sfx Use Nitrogen").GetComponent<SfxPlayer>();
        _useShockSfxPlayer = transform.FindChild("Sound Effects/Sfx Use Shock").GetComponent<SfxPlayer>();
        _powerupCollectSfxPlayer = transform.FindChild("Sound Effects/Sfx Powerup Collect").GetComponent<SfxPlayer>();
        _repairSfxPlayer = transform.FindChild("Sound Effects/Sfx Repair").GetComponent<SfxPlayer>();
        _goldBagSfxPlayer = transform.FindChild("Sound Effects/Sfx Gold Bag").GetComponent<SfxPlayer>();
        _carDeathSfxPlayer = transform.FindChild("Sound Effects/Sfx Car Death").GetComponent<SfxPlayer>();

        _myTR = transform;
        _brokenTR = _myTR.FindChild("BrokenPos");
        // _prvWorld aliases the StatisticsManager transform instead of owning a transform of its
        // own.
        _prvWorld = StatisticsManager.Instance.transform;

        _frameRenderer = _myTR.FindChild("root/Frame").renderer;
        _bodyRenderer = _myTR.FindChild("root/Body").renderer;
    }

    void Start()
    {
        _engineSfxPlayer.Play();
    }

    /// <summary>
    /// The order is fixed each frame: the power-up timers first, then the player-only checks, then
    /// sound, distance and god mode.
    /// </summary>
    void Update()
    {
        UpdateNitrogen();
        UpdateShock();

        // AI cars skip the mutant-attack timer and the roll-over death check.
        if (_isPlayer)
        {
            switch (State)
            {
                case EState.Idle:
                    break;
                case EState.Death:
                    break;
                case EState.MutantAttack:
                    UpdateMutantAttack();
                    break;
            }
        
            CheckDeath();
        }

        UpdateSound();
        UpdateDistance();
        UpdateGodMode();
    }

    /// <summary>
    /// eulerAngles.z runs from 0 to 360, so values above 180 are mapped to negative angles.
    /// Example: 290 becomes -70 and passes, while 280 becomes -80, beyond 75, and kills.
    /// </summary>
    void CheckDeath()
    {
        float angel = transform.eulerAngles.z;
        if (angel > 180.0f)
            angel -= 360.0f;
        if (_state != EState.Death && Mathf.Abs(angel) > k_death_angle)
        {
            DeathType = DeathTypes.ByMutant;
            DeathInfoMsg = "Car roll over death angle, maybe by mutant drag.";
            _deathMutantType = MutantTypes.Jumper;
            StatisticsManager.Instance.DeathType = PlayerDeathType.JumperMutant;
            ChangeState(EState.Death);
        }
    }

    /// <summary>
    /// Invoked by name from the Death enter handler after a delay.
    /// </summary>
    void LoseGame()
    {
        HUDCornerTips.Instance.Reset();
        Game.Instance.SetGameState(Game.GameState.GS_Revive);
    }

    /// <summary>
    /// Cars whose MaxHP is exactly 1 ignore repairs. Otherwise the HP bar and the smoke effect are
    /// refreshed even when HP was already full.
    /// </summary>
    public void OnRepairHP(float repairPoint)
    {
        if(MaxHP == 1)
        {
            return;
        }
        // A repair never pushes HP above MaxHP.
        if (_healthPoint < MaxHP)
        {
            _healthPoint = Mathf.Min(_healthPoint + repairPoint, MaxHP);
        }
        PlayerHPBarManager.Instance.UpdateHP(Mathf.FloorToInt(_healthPoint));
        CheckDamageEffect();
    }

    /// <summary>
    /// OnReceiveDamage clamps lethal damage to exactly 0, so any killing bomb hit meets this
    /// equality. The wreck is then thrown away from the bomb's local position.
    /// </summary>
    public void OnReceiveBombDamage(float damagePoint, DeathTypes damageType, GameObject go)
    {
        OnReceiveDamage(damagePoint, damageType, go);
        if (HealthPoint == 0)
        {
            rigidbody.AddExplosionForce(100000 * 10, go.transform.localPosition, 5000, 100000 * 10);
        }
    }

    /// <summary>
    /// Damage is ignored when the car is already dead or in god mode. It is also ignored when the
    /// HP bar says to ignore damage, except for mutant damage. The cheat god mode still runs the
    /// death checks, but leaves HP untouched.
    /// </summary>
    public void OnReceiveDamage(float damagePoint, DeathTypes damageType, GameObject go)
    {
        if ((PlayerHPBarManager.Instance.IgnoreDamage && damageType != DeathTypes.ByMutant)
            || State == EState.Death || InGodMode)
            return;

        if (!CheatManager.Instance.IsGodMode)
        {
            _healthPoint -= damagePoint;
            PlayerHPBarManager.Instance.UpdateHP(Mathf.FloorToInt(_healthPoint));
        }

        // HP never goes below zero, so every later check for death compares against 0.
        if (_healthPoint <= 0.0f)
        {
            _healthPoint = 0f;
        }

        if (_isPlayer)
        {
            // Only the player's car records the cause of death and changes state. AI cars just
            // lose HP.
            if (_healthPoint <= 0.0f && State != EState.Death)
            {
                if (damageType == DeathTypes.ByMutant && go != null)
                {
                    Mutant mutant = go.GetComponent<Mutant>();
                    if (mutant != null)
                        _deathMutantType = mutant.Data.Type;
                }

                DeathType = damageType;
                string infoMsg = string.Empty;
                // Builds the hit object's full hierarchy path with the root first, one name per
                // level. Example: Barrel under Obstacles under Level gives
                // "Level/Obstacles/Barrel/".
                if (go != null)
                {
                    for (Transform t = go.transform; t != null; t = t.parent)
                    {
                        infoMsg = t.name + "/" + infoMsg;
                    }
                }
                DeathInfoMsg = infoMsg;

                //event handle
                if (TaskManager.Instance != null)
                {
                    if (damageType == DeathTypes.ByObstacle)
                    {
                        TaskManager.Instance.TotalCarDeathType[(int)PlayerDeathType.Obstacles]++;
                        StatisticsManager.Instance.DeathType = PlayerDeathType.Obstacles;
                    }
                    else if (damageType == DeathTypes.ByCorner)
                    {
                        TaskManager.Instance.TotalCarDeathType[(int)PlayerDeathType.Corner]++;
                        StatisticsManager.Instance.DeathType = PlayerDeathType.Corner;
                    }
                    else if (damageType == DeathTypes.ByMutant)
                    {
                        if (_deathMutantType == MutantTypes.Explosion)
                        {
                            TaskManager.Instance.TotalCarDeathType[(int)PlayerDeathType.ExplosionMutant]++;
                            StatisticsManager.Instance.DeathType = PlayerDeathType.ExplosionMutant;
                        }
                        else if (_deathMutantType == MutantTypes.ThickArmor)
                        {
                            TaskManager.Instance.TotalCarDeathType[(int)PlayerDeathType.ThickArmorMutant]++;
                            StatisticsManager.Instance.DeathType = PlayerDeathType.ThickArmorMutant;
                        }
                        else if (_deathMutantType == MutantTypes.Jumper)
                        {
                            TaskManager.Instance.TotalCarDeathType[(int)PlayerDeathType.JumperMutant]++;
                            StatisticsManager.Instance.DeathType = PlayerDeathType.JumperMutant;
                        }
                    }
                }

                ChangeState(EState.Death);
            }
            CheckDamageEffect();
        }
        #region Tutorial Handle
        // During the tutorial check state, each kind of damage bumps its own counter. When a
        // counter equals one of the tip's trigger counts, that tip fires and the method returns at
        // once, so later tips are not checked for this hit.
        if(TutorialManager.Instance != null && TutorialManager.Instance.Fsm.CurrentState == TutorialManager.Instance.StateCheck)
        {
            if(damageType == DeathTypes.ByMutant || damageType == DeathTypes.ByObstacle)
            {
                foreach(TutorialData tip in TutorialManager.Instance.TutorialDataList.Items)
                {
                    if(tip.Enable && tip.ConditionType == TutorialConditionType.ReduceHealth)
                    {
                        if(tip.DamageType == DamageType.AttackByThickArmorMutant && damageType == DeathTypes.ByMutant)
                        {
                            Mutant mutant = go != null ? go.GetComponent<Mutant>() : null;
                            if(mutant != null && mutant.Data.Type == MutantTypes.ThickArmor)
                            {
                                TutorialManager.Instance.ReduceHealthThickArmorEventCount ++;
                                foreach(int count in tip.TriggersTimes)
                                {
                                    if(TutorialManager.Instance.ReduceHealthThickArmorEventCount == count)
                                    {
                                        TutorialManager.Instance.TriggerTutorialData = tip;
                                        TutorialManager.Instance.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                        return;
                                    }
                                }
                            }
                        }
                        else if(tip.DamageType == DamageType.AttackByExplosionMutant && damageType == DeathTypes.ByMutant)
                        {
                            Mutant mutant = go != null ? go.GetComponent<Mutant>() : null;
                            if(mutant != null && mutant.Data.Type == MutantTypes.Explosion)
                            {
                                TutorialManager.Instance.ReduceHealthExplosionEventCount ++;
                                foreach(int count in tip.TriggersTimes)
                                {
                                    if(TutorialManager.Instance.ReduceHealthExplosionEventCount == count)
                                    {
                                        TutorialManager.Instance.TriggerTutorialData = tip;
                                        TutorialManager.Instance.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                        return;
                                    }
                                }
                            }
                        }
                        else if(tip.DamageType == DamageType.AttackByObstacle && damageType == DeathTypes.ByObstacle)
                        {
                            TutorialManager.Instance.ReduceHealthObstacleEventCount ++;
                            foreach(int count in tip.TriggersTimes)
                            {
                                if(TutorialManager.Instance.ReduceHealthObstacleEventCount == count)
                                {
                                    TutorialManager.Instance.TriggerTutorialData = tip;
                                    TutorialManager.Instance.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                    if (TutorialManager.Instance.ReduceHealthObstacleEventCount == 1)
                                    {
                                        FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_hp"));
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Skipped at the lowest quality level. Levels 1 to 3 map to the smoke prefabs 0 to 2, and a
    /// different prefab replaces the current one only when its name no longer matches.
    /// </summary>
    private void CheckDamageEffect()
    {
        if (QualitySettings.GetQualityLevel() == 0)
            return;

        int length = damageLevel.Length;
        // lostRatio is the fraction of HP lost. It picks the highest threshold in damageLevel that
        // has been reached: 0.3 lost gives level 1, 0.8 lost gives level 3. Level 0 shows no smoke.
        float lostRatio = (MaxHP - _healthPoint) / MaxHP;
        int targetLevel = -1;
        for (int i = 0; i < length; i++)
        {
            if (lostRatio >= damageLevel[i])
            {
                targetLevel = i;
            }
            else
                break;
        }

        // At 1 HP the heaviest effect is forced, whatever the ratio says.
        if (Mathf.FloorToInt(_healthPoint) == 1)
            targetLevel = 3;

        if (targetLevel >= 1)
        {
            // The instance name contains the prefab name, which shows whether the current effect
            // already matches the target level.
            if (_damageGO != null && !_damageGO.name.Contains(Data._brokenSmokePrefabs[targetLevel - 1].name))
            {
                Destroy(_damageGO);
                _damageGO = null;
            }

            if (_damageGO == null)
            {
                _damageGO = Instantiate(Data._brokenSmokePrefabs[targetLevel - 1]) as GameObject;
                Utils.SetParent(_damageGO, _brokenTR);

                if (QualitySettings.GetQualityLevel() == 1)
                {
                    //hide Flames02_Environment
                    Transform t = _damageGO.transform.FindChild("Flames02_Environment");
                    if (t != null)
                        Destroy(t.gameObject);
                }
            }
        }
        else
        {
            if (_damageGO != null) { Destroy(_damageGO); }
        }
    }

    /// <summary>
    /// Pushes the car up and to the right at a point 0.9 to its left, which rolls it.
    /// </summary>
    public void AddStrikeFroce(Mutant mutant)
    {
        // Example: a mutant mass of 2 at a frame time of 0.02 gives 2 × 12 / 0.02 = 1200 along
        // each of the right and up axes.
        Vector3 froceNormal = mutant.Data._mass * MutantDashSpeed * (transform.right + transform.up) / Time.deltaTime;
        Vector3 froceStart = transform.position - transform.right * 0.9f;
        rigidbody.AddForceAtPosition(froceNormal, froceStart, ForceMode.Force);
    }

    /// <summary>
    /// While the player's car burns nitro, a mutant that grabs it takes its full max HP as damage.
    /// Otherwise the player's car gets a rolling push. Every car gains the mutant's mass.
    /// </summary>
    public void OnMutantHangCar(Mutant mutant)
    {
        if (_isPlayer && mutant != null)
        {
            if (State == EState.UsingNitrogen || State == EState.UsingSuperNitrogen)
            {
                mutant.OnReceiveDamage(mutant.Data._maxHP, Mutant.HurtTypes.Strike);
            }
            else
            {
                AddStrikeFroce(mutant);
            }
        }
        // OnMutantGetOffCar takes this mass away again, but only for the player.
        rigidbody.mass += mutant.Data._mass;
    }

    /// <summary>
    /// Records a signed attack power for the player and then enters MutantAttack, unless the car is
    /// already dead.
    /// </summary>
    public void OnMutantAttackCar(bool isLeft, float attackForce, float enemyReactiveMass)
    {
        if (_isPlayer)
        {
            // Example: an attack force of 0.5 gives a power of 50, which becomes -50 for an attack
            // from the left.
            _mutantAttackPower = GetAttackPower(attackForce, enemyReactiveMass);
            if (isLeft)
            {
                _mutantAttackPower = -_mutantAttackPower;
            }
        }
        if (State != EState.Death)
        {
            ChangeState(EState.MutantAttack);
        }
    }

    /// <summary>
    /// Scales the attack force by 100 to get the attack power.
    /// </summary>
    float GetAttackPower(float attackForce, float enemyReactiveMass)
    {
        return attackForce * 100.0f;
    }

    /// <summary>
    /// Drops the tilt back to zero under an increasing angular speed, once per frame. Returns true
    /// while some tilt remained at the start of the call, which keeps _needRecoverCar set for the
    /// next frame.
    /// </summary>
    bool UpdateMutantAttackRecovering()
    {
        if (_curMutantAttackAngel > 0)
        {
            float velocity = _curMutantAttackVelocity;
            float dt = Time.deltaTime;
            float mg = Physics.gravity.y * _gravityYFactor;
            float angle = _curMutantAttackAngel;

            // mg is the scene gravity's y times 20, which with the usual downward gravity makes
            // the speed grow more negative each frame. The change adds v·dt and the half mg·dt²
            // term.
            velocity += mg * dt;
            _curMutantAttackDeltaAngel = velocity * dt + (mg * dt * dt) / 2.0f;
            angle += _curMutantAttackDeltaAngel;
            _curMutantAttackVelocity = velocity;
            _curMutantAttackAngel = angle;
            // Any overshoot below zero is clamped to level before the pose is applied.
            if (_curMutantAttackAngel <= 0.0f)
            {
                _curMutantAttackAngel = 0.0f;
                UpdateMutantAttackRotation();
            }
            else
            {
                UpdateMutantAttackRotation();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tilts the car by the signed attack angle around local z, keeps x and y, and lifts it so the
    /// low edge stays on the road. Example: width 2 at 30° gives 1 × sin 30° = 0.5.
    /// </summary>
    void UpdateMutantAttackRotation()
    {
        Vector3 curAngel = transform.localRotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(curAngel.x, curAngel.y, _mutantAttackIsLeft ? _curMutantAttackAngel : -_curMutantAttackAngel);

        _mutantAttackOffset.y = InUseVehicleData._width / 2.0f * Mathf.Sin(_curMutantAttackAngel * Mathf.Deg2Rad);
        transform.localPosition = new Vector3(transform.localPosition.x, _mutantAttackOffset.y, transform.localPosition.z);
    }

    /// <summary>
    /// Runs only for the player in the MutantAttack state. Once more than one second has passed,
    /// the car returns to Idle.
    /// </summary>
    void UpdateMutantAttack()
    {
        _stateTimer += Time.deltaTime;

        if (_stateTimer > MutantAttackTime)
        {
            ChangeState(EState.Idle);
        }
    }

    /// <summary>
    /// CancelInvoke drops any pending LoseGame or ExitGodMode call. State is cleared before the
    /// position, and god-mode visuals are restored last.
    /// </summary>
    public void Reset()
    {
        CancelInvoke();
        ResetState();
        ResetPosition();
        ResetToNormailMode();
    }

    /// <summary>
    /// Restores full HP, a ready shock, a recovering nitro with full energy when nitro data exists,
    /// and the Idle state. It also removes the damage and explosion visuals.
    /// </summary>
    public void ResetState()
	{
		_perfectDriftTrun = false;
        _lastCollisionTime = 0f;
        Game.Instance.Fcs.AutoFire = true;
        _shockValue01 = 1.0f;
        _shockState = PowerUpStates.Ready;
        _NOSSlowDown = false;
        _needRecoverCar = false;
		
        if (InUseNitrogenData != null)
        {
            _curNitrogenEnergy = InUseNitrogenData._energyMax;
        }
        _nitrogenState = PowerUpStates.Recover;
        _healthPoint = MaxHP;
        // Written directly, so no enter or exit handler runs on reset.
        _state = EState.Idle;
		
        if (_damageGO != null)
        {
			_damageGO.transform.parent = null;
			Destroy(_damageGO);
        }
		
        ShowExplosionEffect(false);
		
		_exitCornerCounter = 0;
        StopSoundsWhenDie();
        ExitGodMode();
    }

    /// <summary>
    /// Distance is cleared first, so that UpdateDistance, run at the start point, leaves a distance
    /// of -75, which is the car's z.
    /// </summary>
    public void ResetPosition()
    {
        if (_isPlayer)
        {
            ResetDistance();
            transform.localPosition = new Vector3(0, 0.001f, -75);
            transform.localRotation = Quaternion.identity;
            
			UpdateDistance();
        }
    }



    /// <summary>
    /// Enters UsingNitrogen first, which runs any exit handler, and then fills the energy and
    /// enters nitro mode.
    /// </summary>
    public void UseNitrogen()
    {
        ChangeState(EState.UsingNitrogen);
        _curNitrogenEnergy = InUseNitrogenData._energyMax;
		// God time equals the whole burn time. Example: 100 energy at 20 per second gives 5 s.
		_godTime = InUseNitrogenData._energyMax / InUseNitrogenData._expendPreSecond;
        _dashDistance = 0;
        SetNitrogen();
    }

	int _dashDistance = 0;

    /// <summary>
    /// Distance is given in miles. The burn ends once the distance driven passes the dash distance.
    /// </summary>
    public void UseSuperNitrogen(float distance)
    {
		// EnterGodMode runs before the god time is computed, so the computed time below replaces
		// the 3 s floor it sets.
		EnterGodMode ();
		// Miles are turned into meters, then divided by the rush speed to give seconds.
		_godTime = ((distance*1609.344f)/CarController.k_NOS_rush_speed);
        ChangeState(EState.UsingSuperNitrogen);
        _curNitrogenEnergy = 1000f;
		// The dash stops 0.3 miles short of the full distance. Example: 1 mile gives round(0.7 ×
		// 1609.344) = 1127.
		_dashDistance = Mathf.RoundToInt((distance - 0.3f)*1609.344f);
        SetNitrogen();
    }

    /// <summary>
    /// Shared by normal and super nitro. It sets Burning, weakens the mounted mutants and enters
    /// the controller's nitro mode with the dash distance, which is 0 for normal nitro.
    /// </summary>
    private void SetNitrogen()
    {
		
        _NOSSlowDown = false;
        _useNitrogenSfxPlayer.Play();
        _nitrogenState = PowerUpStates.Burning;
        OnCarMutantEnterWeakState();
		
        #region Enter Dash Mode
		_carController.EnterNitrogenMode(_dashDistance);
        #endregion
    }

    private void UpdateNitrogen()
    {
        // With no nitro data only a super nitro is tracked. The Recover and CoolDown branches read
        // the nitro data and rely on this guard.
        if (InUseNitrogenData == null && State != EState.UsingSuperNitrogen)
            return;

        switch (_nitrogenState)
        {
            case PowerUpStates.Recover:
                // Adds _recoverSpeed per second. Once the floored energy reaches the maximum, it
                // snaps to the maximum and becomes Ready.
                if (CurNitrogenEnergy < InUseNitrogenData._energyMax)
                {
                    _curNitrogenEnergy += InUseNitrogenData._recoverSpeed * Time.deltaTime;
                }
                else
                {
                    _curNitrogenEnergy = InUseNitrogenData._energyMax;
                    _nitrogenState = PowerUpStates.Ready;
                    
					_NOSSlowDown = false;
                }
                break;
            case PowerUpStates.Ready:
                break;
            // While burning, the energy drains and any leftover attack tilt is eased back. Super
            // nitro starts at 1000 energy and ends by distance instead.
            case PowerUpStates.Burning:
                // The recovery runs only here, so a tilt flagged outside a nitro burn stays until
                // the next burn.
                if (_needRecoverCar)
                    _needRecoverCar = UpdateMutantAttackRecovering();
                if (InUseNitrogenData != null)
                    _curNitrogenEnergy -= InUseNitrogenData._expendPreSecond * Time.deltaTime;
                // Slowdown phase: over k_slowdown_time (3 s) the max speed eases from the saved
                // value down to MinSpeed, then the boost ends and cooldown starts. Example: 1.5 s
                // in, the lerp factor is 0.5, halfway between MinSpeed and the saved speed. With
                // no nitro skill equipped, recovery follows instead of cooldown.
                if (_NOSSlowDown)
                {
                    _curNitogenCollDownTime += Time.deltaTime;
                    if (_curNitogenCollDownTime > k_slowdown_time)
                    {
                        if (State == EState.UsingNitrogen || State == EState.UsingSuperNitrogen)
                        {
                            ChangeState(EState.Idle);
                        }
                        _nitrogenState = InUseNitrogenData != null ? PowerUpStates.CoolDown : PowerUpStates.Recover;

                        _curNitogenCollDownTime = 0.0f;
                        _useNitrogenSfxPlayer.Stop();
                        _NOSSlowDown = false;
                    }
                    else
                    {
                        _carController.MaxSpeed = Mathf.Lerp(_carController.MinSpeed, _saveMaxSpeed, 1.0f - _curNitogenCollDownTime / k_slowdown_time);
                    }

                    //Adjust airflowGo animation
                    if (SelfCarController.AirflowGO != null)
                    {
                        // The airflow animation slows along with the car: speed 1.0 at the start
                        // of the slowdown and 0.1 at its end. Example: 1.5 s in gives 0.5 × 0.9 +
                        // 0.1 = 0.55.
                        SelfCarController.AirflowGO.animation["airflows"].speed =
                            (1 - _curNitogenCollDownTime / k_slowdown_time) * 0.9f + 0.1f;
                    }


                }
				else if( (State == EState.UsingSuperNitrogen && _distance > _dashDistance )|| (InUseNitrogenData != null && CurNitrogenEnergy < InUseNitrogenData._slowdownValue))
				{
					// The slowdown starts once a super nitro has gone past its dash distance, or a
					// normal nitro has fallen below its slowdown value.
					_NOSSlowDown = true;
					_curNitogenCollDownTime = 0.0f;
					_carController.PrepareExitNigrogenMode();
                    // Read after PrepareExitNigrogenMode, so the lerp starts from the max speed
                    // the controller has at that moment.
                    _saveMaxSpeed = _carController.MaxSpeed;
				}
                break;
            case PowerUpStates.CoolDown:
                // Reuses the slowdown timer, which was set to zero when the slowdown ended, to
                // count the cooldown.
                if (_curNitogenCollDownTime < InUseNitrogenData._coolDownTime)
                {
                    _curNitogenCollDownTime += Time.deltaTime;
                }
                else
                {
                    _nitrogenState = PowerUpStates.Recover;
                }
                break;
        }
    }

    /// <summary>
    /// Starts a shock with the given data. It restarts the timers, spawns the effect on the car and
    /// damages and weakens every mounted mutant at once. UpdateShock repeats the damage on each
    /// interval.
    /// </summary>
    public void UseShock(ShockData data)
    {
        _curShockData = data;
        _shockState = PowerUpStates.Burning;
        _useShockSfxPlayer.Play();
        _attackCircleTime = 0;
        _shockStateTime = 0;

        GameObject go = Spawner.Spawn(_curShockData.ShockPrefab, Vector3.zero, Quaternion.identity);
        if (go)
        {
            if (go.animation != null && go.animation["Shock"] != null)
            {
                // Scales the clip by the shock length. Example: a 2 s shock plays the clip at half
                // speed.
                go.animation["Shock"].speed = 1.0f / _curShockData._shockTime;
            }
            go.GetComponent<AutoDestoryObject>().lifeTime = _curShockData._shockTime;
            Utils.SetParent(go, _carController.CenterOfMass);
            go.transform.localPosition = new Vector3(0, InUseVehicleData._height * 0.3f, 0);
        }
        foreach (var mutantInfo in MutantManager.Instance.MutantInfos)
        {
            if (mutantInfo.Mutant && mutantInfo.Mutant.IsMountOnCar)
            {
                mutantInfo.Mutant.OnReceiveDamage(_curShockData._shockDamage, Mutant.HurtTypes.Shock);
                mutantInfo.Mutant.EnterWeakState();
            }
        }
    }

    public void UseShock()
    {
        if (InUseShockData == null)
            return;
        UseShock(InUseShockData);
        // God time matches the shock length, so the god-mode look ends together with the shock.
        _godTime = InUseShockData._shockTime;
    }

    /// <summary>
    /// Needs one SuperShock in the inventory, and uses up one. It hits everything ahead within the
    /// item's range: mutants get bomb damage and obstacles react as if hit.
    /// </summary>
    public void UseSuperShock()
    {
        ItmeSuperShock superShock = Game.Instance.ItemDatabase["SuperShock"] as ItmeSuperShock;
        if (superShock == null)
            return;
        if (Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(superShock) > 0)
        {
            UseShock(superShock.Data);
            Game.Instance.PlayerProfile.PlayerInventory.RemoveItem(superShock);

            float validRadius = superShock.Data._range;

            // kill mutants
            foreach (var mutantInfo in MutantManager.Instance.MutantInfos)
            {
                if (mutantInfo.Mutant && mutantInfo.Mutant.State != Mutant.EState.Die && mutantInfo.Mutant.State != Mutant.EState.ThrownOut)
                {
                    // Only the forward gap is measured. A mutant behind the car has a negative gap
                    // and always counts as in range.
                    if ((mutantInfo.Mutant.Distance - Distance) < validRadius)
                    {
                        mutantInfo.Mutant.OnReceiveBombDamage(_myTR.localPosition, 300);
                    }
                }
            }

            // kill obstcales
            foreach (var list in Game.Instance.CurLevel.ObstaclePatternLists)
            {
                foreach (GameObject go in list)
                {
                    if (go.active)
                    {
                        ObstacleCreater creater = go.GetComponent<ObstacleCreater>();
                        if (creater != null)
                        {
                            foreach (var placement in creater.Obstacles)
                            {
                                if (placement != null && placement.Position != null)
                                {
                                    Vector3 localPos = Game.Instance.LevelRootTransform.InverseTransformPoint(placement.Position.position);
                                    // Obstacle positions are turned into level-root space to
                                    // compare their z with the car's local z, using the same rule
                                    // as for mutants.
                                    if ((localPos.z - _myTR.localPosition.z) < validRadius)
                                    {
                                        ObstacleController[] childArray = placement.Position.GetComponentsInChildren<ObstacleController>();
                                        foreach (ObstacleController child in childArray)
                                        {
                                            child.OnCollisionWithPlayer(0, 0.6f, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (TaskManager.Instance != null)
            {
                TaskManager.Instance.UsedConsumableCounters[(int)UsedConsumableType.SuperBomb]++;
            }
        }
    }

    /// <summary>
    /// Nothing runs until a shock has been used once. Burning moves to CoolDown, then to Recover,
    /// then to Ready, and each phase resets its timer.
    /// </summary>
    void UpdateShock()
    {
        if (_curShockData == null)
            return;

        switch (_shockState)
        {
            // Example: with a recovery time of 4 s, one second in gives a gauge of 0.25.
            case PowerUpStates.Recover:
                _shockStateTime += Time.deltaTime;
                if (_shockStateTime >= _curShockData._recoverTime)
                {
                    _shockStateTime = 0;
                    _shockValue01 = 1.0f;
                    _shockState = PowerUpStates.Ready;
                }
                else
                    _shockValue01 = _shockStateTime / _curShockData._recoverTime;
                break;

            case PowerUpStates.Ready:
                break;

            // When the burn ends the mutants are released from the weak state. Damage ticks still
            // run in the same frame.
            case PowerUpStates.Burning:
                _shockStateTime += Time.deltaTime;
                if (_shockStateTime >= _curShockData._shockTime)
                {
                    _shockValue01 = 0;
                    _shockStateTime = 0;
                    _shockState = PowerUpStates.CoolDown;

                    _useShockSfxPlayer.Stop();
                    OnCarMutantExitWeakState();
                }
                else
                    _shockValue01 = 1.0f - _shockStateTime / _curShockData._shockTime;

                _attackCircleTime += Time.deltaTime;
                //perform attack on circle later
                if (_attackCircleTime >= _curShockData._attackInterval)
                {
                    // Keeps the leftover time past the interval so that ticks stay evenly
                    // spaced. Example: interval 0.5, accumulated 0.52, which leaves 0.02 as the
                    // start of the next cycle.
                    _attackCircleTime -= _curShockData._attackInterval;
                    foreach (var mutantInfo in MutantManager.Instance.MutantInfos)
                    {
                        if (mutantInfo.Mutant && mutantInfo.Mutant.IsMountOnCar)
                        {
                            mutantInfo.Mutant.OnReceiveDamage(_curShockData._shockDamage, Mutant.HurtTypes.Shock);
                            mutantInfo.Mutant.EnterWeakState();
                        }
                    }
                }
                break;
                
            case PowerUpStates.CoolDown:
                _shockStateTime += Time.deltaTime;
                if (_shockStateTime >= _curShockData._coolDownTime)
                {
                    _shockState = PowerUpStates.Recover;
                    _shockStateTime = 0;
                }
                // The gauge stays empty for the whole cooldown.
                _shockValue01 = 0;
                break;
        }
    }

    /// <summary>
    /// Muted while dead, while sound is off or while paused. Forced cornering plays at full volume.
    /// Otherwise the volume follows the sideways slip, clamp(|slip| × 0.2 − 0.5), so 5 gives 0.5
    /// and anything up to 2.5 is silent.
    /// </summary>
    void UpdateSound()
    {
        if (_state == EState.Death || !SettingsManager.Instance.SoundEnabled || Game.Instance.IsPause())
        {
            _driftingSfxPlayer.audio.volume = 0;
            return;
        }
        if (_carController.CorneringState == CarController.CarCorneringState.AutoCornering)
            _driftingSfxPlayer.audio.volume = 1.0f;
        else
            _driftingSfxPlayer.audio.volume = Mathf.Clamp01(
                Mathf.Abs(_carController.SidewaysSlipRatio) * 0.2f - 0.5f);
    }

    // other events
    public void OnMutantGetOffCar(Mutant mutant)
    {
        // Undoes the mass that OnMutantHangCar added.
        if (_isPlayer && mutant != null)
        {
            rigidbody.mass -= mutant.Data._mass;
        }
    }

    /// <summary>
    /// Distance is the base plus the current fragment. On a straight the fragment is the car's
    /// local z. In a corner it comes from the angle swept around the corner axis.
    /// </summary>
    public void UpdateDistance()
    {
        bool inCorner = _isInCorner;
        bool recalculate = false;
        if (inCorner)
        {
            // Reference direction at the corner entry: the saved pose's left for a direction of 0
            // or more, its right otherwise.
            Vector3 standard = Vector3.zero;
            if (_cornerDirection >= 0)
            {
                standard = _prvWorld.right;
                standard *= -1;
            }
            else
            {
                standard = _prvWorld.right;
            }
            // Vector from the corner axis to the car. Its angle to the reference direction
            // measures how far around the turn the car has gone.
            Vector3 normal = _myTR.position - _carController.CornerAxis;
            float angle = Vector3.Angle(normal, standard);
            Vector3 cross = Vector3.Cross(normal, standard);
            // A positive cross product y means the car has swung past the reference direction. The
            // base is then rebuilt from the car's z, taken in the saved frame while the world is
            // relocated and in local space otherwise.
            if (cross.y > 0.0f)
            {
                _baseDistance -= _baseFragementDistance;
                Vector3 curLocalPos;
                if (_relocateWorld)
                {
                    curLocalPos = _prvWorld.InverseTransformPoint(_myTR.position);
                }
                else
                {
                    curLocalPos = _myTR.localPosition;
                }
                _baseFragementDistance = curLocalPos.z;
                _baseDistance += _baseFragementDistance;
                _fragmentDistance = 0;
                recalculate = true;
            }
            else
            {
                // Example: 90° gives π × (π/2) × 30 ≈ 148.0.
                _fragmentDistance = Mathf.PI * angle * Mathf.Deg2Rad * 30f;
            }
        }
        else
        {
            _fragmentDistance = _myTR.localPosition.z;
        }
        
        // Time driven grows by the frame time each time this runs.
        _distance = _baseDistance + _fragmentDistance;
        _driveTime += Time.deltaTime;
    }

    /// <summary>
    /// Writes the fields directly, so the corner and relocation setters add no distance and do not
    /// touch the mutants.
    /// </summary>
    public void ResetDistance()
    {
        _distance = 0;
        _baseDistance = 0;
        _fragmentDistance = 0;
        _cornerDirection = 0;
        _isInCorner = false;
        _driveTime = 0;
        _relocateWorld = false;
    }

    GameObject _damageGO;
    GameObject _explosionEffect;

    /// <summary>
    /// Stops only the nitro and shock loops. The engine and drift players are left as they are.
    /// </summary>
    public void StopSoundsWhenDie()
    {
        _useNitrogenSfxPlayer.Stop();
        _useShockSfxPlayer.Stop();
    }

    /// <summary>
    /// The explosion object is created on first use and kept, and later calls only show or hide it.
    /// </summary>
    void ShowExplosionEffect(bool newStatus)
    {
        if (_explosionEffect == null)
        {
            _explosionEffect = Instantiate(Data.ExplosionPrefab) as GameObject;
            Utils.SetParent(_explosionEffect, transform);
        }
        _explosionEffect.SetActiveRecursively(newStatus);
    }

    public void PlayPowerCollect()
    {
        _powerupCollectSfxPlayer.Play();
    }

    public void PlayRepairSoundEffect()
    {
        _repairSfxPlayer.Play();
    }

    public void PlayGoldBagSoundEffect()
    {
        _goldBagSfxPlayer.Play();
    }

    /// <summary>
    /// Thrown-out mutants are skipped, so only the ones still mounted become weak.
    /// </summary>
    void OnCarMutantEnterWeakState()
    {
        foreach (var mutantInfo in MutantManager.Instance.MutantInfos)
        {
            if (mutantInfo.Mutant != null && mutantInfo.Mutant.IsMountOnCar && mutantInfo.Mutant.State != Mutant.EState.ThrownOut)
            {
                mutantInfo.Mutant.EnterWeakState();
            }
        }
    }

    /// <summary>
    /// Unlike entering, this does not skip thrown-out mutants.
    /// </summary>
    void OnCarMutantExitWeakState()
    {
        foreach (MutantInfo mutantInfo in MutantManager.Instance.MutantInfos)
        {
            if (mutantInfo.Mutant != null && mutantInfo.Mutant.IsMountOnCar)
            {
                mutantInfo.Mutant.ExitWeakState();
            }
        }
    }

    /// <summary>
    /// The mutants are released before the controller leaves nitro mode.
    /// </summary>
    void ExitNitrogenMode()
    {
        OnCarMutantExitWeakState();
        _carController.ExitNitrogenMode();
    }
	
	/// <summary>
	/// Distance already credited for the current fragment. Rebases in a corner subtract it before
	/// adding the new value.
	/// </summary>
	float _baseFragementDistance = 0;
	float _baseDistance = 0;
	float _distance = 0;
	float _driveTime = 0;

    public float DriveTime
    {
        get { return _driveTime; }
    }
	
	public float BaseDistance
	{
		get { return _baseDistance; }
	}
	
	public float Distance
    {
        get { return _distance; }
    }

    /// <summary>
    /// Converts distance to miles. Example: 1609.344 gives about 1.0.
    /// </summary>
    public float GetMiles
    {
        get { return _distance * 0.000621371f; }
    }
	
	float _fragmentDistance = 0f;
	
	/// <summary>
	/// Puts the car level and back at x 0, backs it away from any corner it died in or near, kills
	/// the mounted mutants and refreshes the distance.
	/// </summary>
	public void Revive()
    {
        _myTR.localPosition = new Vector3(0, 0.001f, _myTR.localPosition.z);
        _myTR.localRotation = Quaternion.identity;
        if (IsInCorner)
        {
            // A relocated world only needs the flag cleared, which through the setter also
            // releases the weak mutants.
            if (RelocateWorld)
            {
                RelocateWorld = false;
            }
            else
            {
                // Otherwise the distance credited in the corner is taken back, and the car moves
                // 200 back along z.
                _baseDistance -= _baseFragementDistance;
                _myTR.localPosition += Vector3.back * 200f;
            }
        }
        else if (SelfCarController.CornerZ > 0)
        {
            // Keeps at least 200 before a corner ahead. Example: CornerZ 500 and z 400 give a gap
            // of 100, so the car moves back 100, to z 300.
            float minGap = 200f;
            float dif = SelfCarController.CornerZ - _myTR.localPosition.z;
            if (dif < minGap)
            {
                _myTR.localPosition += Vector3.back * (minGap - dif);
            }
        }
		
        // Cleared through the field, so the setter's exit-corner distance and counter are not
        // applied.
        _isInCorner = false;

        foreach (var mutantInfo in MutantManager.Instance.MutantInfos)
        {
            if (mutantInfo.Mutant && mutantInfo.Mutant.IsMountOnCar)
            {
                mutantInfo.Mutant.OnReceiveDamage(mutantInfo.Mutant.Data._maxHP, Mutant.HurtTypes.Shoot);
            }
        }

        UpdateDistance();
        HUDManager.Instance.UpdateDistanceText();
    }

    /// <summary>
    /// Looks the item up by name and applies it to the player's car. It then uses up one item,
    /// tells the HUD and counts the item type by its name.
    /// </summary>
    public void UseSuperNitrogen(string superNitrogenName)
    {
        ItemSuperNitrogen superNitrogen = Game.Instance.ItemDatabase[superNitrogenName] as ItemSuperNitrogen;
        if (superNitrogen != null)
        {
            Game.Instance.Player.SelfCarState.UseSuperNitrogen(superNitrogen._distance);
            Game.Instance.PlayerProfile.PlayerInventory.RemoveItem(superNitrogen);
            HUDManager.Instance.OnEnterSuperNitrogen();
            if (TaskManager.Instance != null)
            {
                if (superNitrogenName == "SuperNitrogen")
                {
                    TaskManager.Instance.UsedConsumableCounters[(int)UsedConsumableType.HeadStarts]++;
                }
                else if (superNitrogenName == "SuperNitrogen_long")
                {
                    TaskManager.Instance.UsedConsumableCounters[(int)UsedConsumableType.SuperHeadStarts]++;
                }
            }
        }
    }
	
    /// <summary>
    /// God time is raised to at least 3 s. The body and frame get special shaders and colors, and
    /// the frame starts a looping alpha blink.
    /// </summary>
    public void EnterGodMode()
    {
        _inGodMode = true;
        if (_godTime < 3)
        {
            _godTime = 3;
        }
		
        _bodyRenderer.animation.Stop();
        _bodyRenderer.sharedMaterial.shader = Game.Instance._carShaders[1];
        _bodyRenderer.sharedMaterial.SetColor("_Color", new Color(126.0f / 255, 228.0f / 255, 255.0f / 255));

        _frameRenderer.sharedMaterial.shader = Game.Instance._carShaders[2];
        _frameRenderer.sharedMaterial.SetColor("_Color", new Color(232.0f / 255, 253.0f / 255, 122.0f / 255));
        // The blink clip is built once: alpha holds a base value at 0 and 0.8 s and peaks at 1 at
        // 0.4 s, on a loop.
        if (_frameRenderer.animation["blink"] == null)
        {
            AnimationCurve ac = AnimationCurve.Linear(0f, 0.47843137f, 0.8f, 0.47843137f);
            ac.AddKey(0.4f, 1);
            AnimationClip clip = new AnimationClip();
            clip.SetCurve(string.Empty, typeof(Material), "_Color.a", ac);
            clip.wrapMode = WrapMode.Loop;
            _frameRenderer.animation.AddClip(clip, "blink");
        }
        _frameRenderer.animation.Play("blink", PlayMode.StopAll);
        if (_frameRenderer.animation["blinkEnd"] == null)
        {
            AnimationClip clip = new AnimationClip();
            clip.wrapMode = WrapMode.Once;
            _frameRenderer.animation.AddClip(clip, "blinkEnd");
        }
        // The frame's end clip is rebuilt on every call from the frame's current color, so it
        // fades from that color's luma to black over 0.5 s while alpha rises to 1.
        if (_frameRenderer.animation["blinkEnd"] != null)
        {
            AnimationClip clip = _frameRenderer.animation["blinkEnd"].clip;
            clip.ClearCurves();
            Color c = _frameRenderer.sharedMaterial.color;
            // Standard Rec. 601 luma weights for red, green and blue.
            float luma = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
            clip.SetCurve(string.Empty, typeof(Material), "_Color.r", AnimationCurve.Linear(0f, luma, 0.5f, 0));
            clip.SetCurve(string.Empty, typeof(Material), "_Color.g", AnimationCurve.Linear(0f, luma, 0.5f, 0));
            clip.SetCurve(string.Empty, typeof(Material), "_Color.b", AnimationCurve.Linear(0f, luma, 0.5f, 0));
            clip.SetCurve(string.Empty, typeof(Material), "_Color.a", AnimationCurve.Linear(0f, c.a, 0.5f, 1));
        }
        // The body's end clip is created once with fixed curves that blend toward 0.5 grey over
        // 0.5 s.
        if (_bodyRenderer.animation["blinkEnd"] == null)
        {
            AnimationClip clip = new AnimationClip();
            clip.SetCurve(string.Empty, typeof(Material), "_Color.r", AnimationCurve.Linear(0f, (126.0f / 255), 0.5f, 0.5f));
            clip.SetCurve(string.Empty, typeof(Material), "_Color.g", AnimationCurve.Linear(0f, (228.0f / 255), 0.5f, 0.5f));
            clip.SetCurve(string.Empty, typeof(Material), "_Color.b", AnimationCurve.Linear(0f, 1f, 0.5f, 0.5f));
            clip.wrapMode = WrapMode.Once;
            _bodyRenderer.animation.AddClip(clip, "blinkEnd");
        }
    }

    Shader DefaultCarBodyShader
    {
        get { return Game.Instance._carShaders[0]; }
    }

    /// <summary>
    /// Does nothing while god time remains. UpdateGodMode schedules this call 0.5 s after the timer
    /// runs out.
    /// </summary>
    public void ExitGodMode()
    {
        if (_godTime > 0)
            return;
        ResetToNormailMode();
    }
    
    /// <summary>
    /// When the timer reaches zero, both end clips play. The exit call is delayed by 0.5 s to match
    /// the clips' length.
    /// </summary>
    private void UpdateGodMode()
    {
        if (_godTime > 0)
        {
            _godTime -= Time.deltaTime;
            if (_godTime <= 0)
            {
                _godTime = 0f;
                _frameRenderer.animation.Play("blinkEnd", PlayMode.StopAll);
                _bodyRenderer.animation.Play("blinkEnd", PlayMode.StopAll);
                Invoke("ExitGodMode", 0.5f);
            }
        }
    }
    /// <summary>
    /// Restores the default shaders and a black frame color, and destroys everything under the
    /// center of mass, which includes the shock effects placed there.
    /// </summary>
    public void ResetToNormailMode()
    {
        if (_godTime > 0)
            return;
        _inGodMode = false;
        _bodyRenderer.sharedMaterial.shader = DefaultCarBodyShader;
        _frameRenderer.sharedMaterial.shader = Game.Instance._carShaders[1];
        _frameRenderer.sharedMaterial.SetColor("_Color", new Color(0, 0, 0, 1));
        GameObject go = null;
        if (_carController.CenterOfMass != null)
        {
            // Each child is unparented before Destroy. Destroy takes effect only later in the
            // frame, so without this the child count would never drop and the loop would not end.
            while (_carController.CenterOfMass.GetChildCount() > 0)
            {
                go = _carController.CenterOfMass.GetChild(0).gameObject;
                go.transform.parent = null;
                go.SetActiveRecursively(false);

                Destroy(go);
            }
        }
    }
}
