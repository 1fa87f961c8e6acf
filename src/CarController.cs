/*
 * Drives a player car along a straight track with wheel physics, and at corner track patterns
 * hands over to a scripted circular turn. Each FixedUpdate first advances the corner state
 * machine: Normal, then InLiveCornerZone, which leads to AutoCornering or to InDeadCornerZone.
 * Outside AutoCornering it turns stick or tilt input into per-wheel motor, brake and steer values
 * and applies stabilizer, anti-drift and roll-compensation forces. It then clamps lateral
 * position, rotation and speed to a speed band graded by distance. During AutoCornering physics is
 * off and the transform orbits a computed circle center while the level relocates the world.
 * Obstacle hits go through ManualOnTriggerEnter, which measures sideways overlap to tell a scratch
 * from damage, and nitrogen mode swaps the speed band and effects.
 */
using UnityEngine;
using System;

/// <summary>
/// Car controller class for handling drift control
/// </summary>
public class CarController : MonoBehaviour, ICarSteerInputInterface
{
	/// <summary>
	/// Limits in degrees used by ApplyLimits for pitch and yaw; GetInput also maps a full stick
	/// deflection to k_max_rotation_y of target yaw.
	/// </summary>
	private const float k_max_rotation_x = 15.0f;
    private const float k_max_rotation_y = 60.0f;
    private const float k_max_rotation_z = 10.0f;

	/// <summary>
	/// Half-width of the drivable lane in level-local x. ApplyLimits clamps position to ±12 and
	/// sets _isCloseSide when it had to, and the corner pass time measures from this edge.
	/// </summary>
	public const float k_max_offset_x = 12f;
	
	/// <summary>
	/// Thresholds on the absolute overlap ratio from GetCollisionResult. Below 0.6 is a scratch
	/// that nudges the car sideways, above 0.6 counts as damage, and 1 or more selects the heavy
	/// collision sound.
	/// </summary>
	public const float k_damage_ratio_full = 1f;
	public const float k_damage_ratio_scratch = 0.6f;
	
	private const float k_compensation_force_factor = 1.0f;

	/// <summary>
	/// UpdateAntiDrifting acts only when the rear-left wheel's sideways slip exceeds 2 in
	/// magnitude, with a force of mass × sqrt(excess) × 10.
	/// </summary>
	private const float k_anti_drifting_threshold = 2f;
	private const float k_anti_drifting_forceBase = 10;

	/// <summary>
	/// Corner geometry in level-local units, measured along z to the corner pattern. The zone opens
	/// 65 before it, the scripted turn starts within 50 once a choice is held, and the dead zone
	/// starts 10 before it. k_corner_width is the sideways offset of the relocation point, and the
	/// turn ends 25 past the pattern.
	/// </summary>
	public const float k_corner_radius = 30;
	public const float k_corner_alert_distance = 65;
	public const float k_corner_start_distance = 50;
	public const float k_corner_dead_distance = 10;
	public const float k_corner_width = 100;
	public const float k_corner_max_offset_x = 25;

	/// <summary>
	/// During AutoCornering, passing x = 11 on the side away from the turn direction counts as
	/// hitting the death block.
	/// </summary>
	private const float k_death_block_x = 11;

	/// <summary>
	/// Anti-roll levels chosen by UpdateStablizer. Auto mode uses 0.25 below speed 3.25, 0.8 below
	/// 19.5, and 1.0 above.
	/// </summary>
	private const float STAB_OFFROAD = 0.25f;
	private const float STAB_COMFORT = 0.8f;
	private const float STAB_SPORT = 1.0f;

	private const float k_min_gear_speed = 0.2f;

	/// <summary>
	/// After a damaging hit _collisionTimer runs from 0 to 3 s. Over that time the minimum speed
	/// recovers from 80% to full, and drag is zeroed when the timer passes 3. A shake lasts 0.5 s.
	/// </summary>
	private const float k_slowdown_time = 3.0f;
	private const float k_shake_time = 0.5f;
	/// <summary>
	/// Super nitrogen pins the speed band to 300–301.
	/// </summary>
	public const int k_NOS_rush_speed = 300;

	[SerializeField] private CarControllerData _data;
	private Transform _centerOfMass;
	private Level _level;

	/// <summary>
	/// Corner state kept by UpdateCorner. _cornerZ is the pending corner pattern's z, with 0
	/// meaning none, and it is copied to _backupCornerZ for Revive. _cornerAxis is the world point
	/// the car orbits, _cornerExpectedRotY its base yaw, and _cornerPassTime the expected turn
	/// duration that normalizes the tilt and drift curves.
	/// </summary>
	private CarCorneringState _corneringState;
	private int _cornerDirection;
	private float _cornerPassTime;
	private float _cornerTimeElipsed;
	private float _cornerExpectedRotY;
	private Vector3 _destPos;
	private float _corneringSpeed;
	private Vector3 _cornerAxis;
	private float _cornerZ;
	private float _backupCornerZ;
	private TurnTypes _cornerType;
	private int _cornerMutantCount;

	/// <summary>
	/// _defaultForward and _defaultRight start as the level root's axes and are rotated 90° at each
	/// scripted turn. After a turn they therefore give the new track direction, which the exit
	/// velocity and Reset use.
	/// </summary>
	private Transform _startTrans;
	private Vector3 _defaultForward;
	private Vector3 _defaultRight;
	private bool _usingNitrogen;
	private bool _prepareNitrogen;
	private CarState _selfCarState;

	/// <summary>
	/// Driver aids taken from data in ApplyCarSettings. _autoSteerLevel caps steer angle by speed,
	/// and _autoMotorMax and _autoBrakeMax cap slip at the wheel's peak. _motorBalance is 0 for
	/// front, 1 for rear and 0.5 for all-wheel drive, and it feeds the axle split in UpdateControl.
	/// </summary>
	private float _autoSteerLevel;
	private bool _autoMotorMax;
	private bool _autoBrakeMax;
	private float _antiRollLevel = 1.0f;
	private float _motorBalance;
	private float _motorForceFactor;
	
    /// <summary>
    /// Per-step control values; GetInput sets the steer and sets throttle to 1 on every control
    /// step.
    /// </summary>
    private float _steerInput;
	private float _throttleInput;
	private float _brakeInput;
	private float _handbrakeInput;
	
	/// <summary>
	/// _gearInput 0 cuts the motor and a negative value reverses it.
	/// </summary>
	private int _gearInput = 1;
	/// <summary>
	/// Period in seconds between refreshes of the speed band from distance travelled.
	/// </summary>
	private float k_speed_update_timer = 0.5f;
	
	/// <summary>
	/// Turn committed in the live corner zone by the player or by the nitrogen auto-pick. It is
	/// None until made and is reset each time the zone is entered.
	/// </summary>
	private enum CornerChoice {
		None,
		Left,
		Right,
	}
	private CornerChoice _cornerChoiceMade = CornerChoice.None;
	
	/// <summary>
	/// Tilt readings from the previous and current step. A _currentRawSteer beyond ±0.5 also counts
	/// as a corner choice in UpdateCorner, and _accSteer is their rate of change per second.
	/// </summary>
	private float _previousRawSteer;
	private float _currentRawSteer;
	private float _accSteer;
	private readonly float _threshold_input_acceleration = 1.0f / Time.fixedDeltaTime * 0.8f;
	
    /// <summary>
    /// Latest swipe, set through setGestureData and cleared at the end of every UpdateCorner, so
    /// each swipe is seen by one corner update only.
    /// </summary>
    private CarSteerGesture.GestureData _userGesture = new CarSteerGesture.GestureData(CarSteerGesture.Direction.None, 0);

	private CarWheel _wheelFL;
	private CarWheel _wheelFR;
	private CarWheel _wheelRL;
	private CarWheel _wheelRR;
	/// <summary>
	/// Ordered FL, FR, RL, RR by InitWheels.
	/// </summary>
	private CarWheel[] _wheels;

	private CarAntiRollBar _antiRollFront;
	private CarAntiRollBar _antiRollRear;

	/// <summary>
	/// Speed band enforced in ApplySpeedLimit; _speedUpdateTimer counts up toward the next refresh
	/// of the band.
	/// </summary>
	private float _maxSpeed;
	private float _minSpeed;
	private float _speedUpdateTimer;
    /// <summary>
    /// Target slips from UpdateControl, first as totals and then split per axle; _steerL and
    /// _steerR are the left and right front steer angles in degrees.
    /// </summary>
    private float _motorSlip;
    private float _brakeSlip;
    private float _frontMotorSlip;
    private float _frontBrakeSlip;
    private float _rearMotorSlip;
    private float _rearBrakeSlip;
    private float _steerL;
    private float _steerR;

	private CarCamera _carCamera;
	private Transform _trans;
	private BoxCollider _collider;

	// slots
	private Transform _NOSEffectSlotLeft;
	/// <summary>
	/// Child transforms found by name in Awake that host effect instances. Missing NOS slots are
	/// tolerated, while the tyre smoke and scratch slots are expected to exist.
	/// </summary>
	private Transform _NOSEffectSlotRight;
	private Transform _tyreSmokeSlotFL;
	private Transform _tyreSmokeSlotFR;
	private Transform _tyreSmokeSlotRL;
	private Transform _tyreSmokeSlotRR;
	private Transform _scratchSlotLeft;
	private Transform _scratchSlotRight;
	private Transform _scratchEffect;
	/// <summary>
	/// Seconds since the last scratch; UpdateScratchEffect hides the effect once it reaches 0.2.
	/// </summary>
	private float _scratchTimer;

	// Sounds
	private VoiceDirector _voiceDirector;
	private SfxPlayer _sfxCollisionHeavy;
	private SfxPlayer _sfxCollisionMedium;
	private SfxPlayer _sfxCollisionScratch1;
	private SfxPlayer _sfxCollisionScratch2;
	private SfxPlayer _sfxCollisionScratch3;

	// internal variables
	private float _trackWidth;
	/// <summary>
	/// _trackWidth and _axleDistance are measured in Start and used by ApplyCompensationForce.
	/// _carCornerRaidus is the orbit radius of the current scripted turn.
	/// </summary>
	private float _axleDistance;
	private GameObject _airflowGO;
	private float _carCornerRaidus;

	public CarControllerData Data {
		get{ return _data; }
		set{ _data = value;}
	}
	
	public Transform CenterOfMass {
		get{
			return _centerOfMass;
		}
	}
	
	/// <summary>
	/// Velocity expressed in the level root's axes, not the car's own.
	/// </summary>
	public Vector3 LocalVelocity {
		get { return Game.Instance.LevelRootTransform.InverseTransformDirection(rigidbody.velocity); }
	}

	public Vector3 Velocity {
		get { return rigidbody.velocity; }
	}
	
	public Vector3 Forward {
		get { return _trans.forward; }
	}
	
	public CarCorneringState CorneringState {
		get { return _corneringState; }
	}
	
	public int CornerDirection {
		get { return _cornerDirection; }
	}
	
	public TurnTypes CornerType {
		get { return _cornerType; }
	}
	
	public float CornerZ {
		get { return _cornerZ; }
	}
	
	public Vector3 CornerAxis {
		get { return _cornerAxis; }
	}
	
	/// <summary>
	/// Mean of the four wheels' sideways slip ratios; the divisor matches the four-entry _wheels
	/// array.
	/// </summary>
	public float SidewaysSlipRatio {
		get {
			float val = 0.0f;
			foreach (CarWheel wheel in _wheels)
			{
				val += wheel.SidewaysSlipRatio;
			}
			val /= 4.0f;
			return val;
		}
	}

	public CarState SelfCarState {
		get {
			return _selfCarState;
		}
	}

	public CarWheel WheelFL {
		get {return _wheelFL;}
	}

	public CarWheel WheelFR {
		get {return _wheelFR;}
	}

	public CarWheel WheelRL {
		get {return _wheelRL;}
	}

	public CarWheel WheelRR {
		get {return _wheelRR;}
	}

	public float MaxSpeed {
		get {return _maxSpeed;}
		set {_maxSpeed = value;}
	}

	public float MinSpeed {
		get {return _minSpeed;}
	}

	public GameObject AirflowGO{
		get {return _airflowGO;}
	}

	public Transform Trans{
		get { return _trans;}
	}

	private bool _disabledPlayerControl;
	/// <summary>
	/// Step length cached at the top of each FixedUpdate, where Time.deltaTime equals the fixed
	/// step.
	/// </summary>
	private float _dt;
	/// <summary>
	/// Distance left before the dead zone, recomputed each step while in the live corner zone.
	/// </summary>
	private float _cornerDeadDistance;

	public void DisablePlayerControl()
	{
		_disabledPlayerControl = true;
	}

	public void ActivePlayerControl()
	{
		_disabledPlayerControl = false;
	}

	/// <summary>
	/// Requires a child named CoG. It is looked up once and its local position is pushed to the
	/// rigidbody. Start, Init and UpdateCorner call this, the last whenever the rigidbody's center
	/// of mass reads above 0.5 in y.
	/// </summary>
	private void SetupCenterOfMass() {
		if (_centerOfMass == null) {
			_centerOfMass = transform.FindChild("CoG");
		}
		rigidbody.centerOfMass = _centerOfMass.localPosition;
	}

	/// <summary>
	/// All-wheel drive uses a force factor of 1. Single-axle modes use 2, which
	/// ApplyCommonParameters applies to every wheel, while the balance split in UpdateControl gives
	/// the undriven axle zero motor slip. An unknown mode leaves both fields at their defaults.
	/// </summary>
	private void ApplyCarSettings() {
		_autoMotorMax = _data.Abs;
		_autoBrakeMax = _data.Abs;
		_autoSteerLevel = _data.Esp ? _data.EspLevel : 0.0f;
		switch (_data.TractionAxle) {
		case CarControllerData.TractionAxleMode.Front:
			_motorBalance = 0.0f;
			_motorForceFactor = 2.0f;
			break;
		case CarControllerData.TractionAxleMode.Rear:
			_motorBalance = 1.0f;
			_motorForceFactor = 2.0f;
			break;
		case CarControllerData.TractionAxleMode.AllWheels:
			_motorBalance = 0.5f;
			_motorForceFactor = 1.0f;
			break;
		}
	}

	/// <summary>
	/// The level times StabilizerFactor becomes _antiRollLevel, which UpdateControl passes to both
	/// anti-roll bars. Example: Auto mode at speed 10 gives 0.8 × StabilizerFactor. An unlisted
	/// mode leaves the level at 0.
	/// </summary>
	private void UpdateStablizer() {
		float level = 0.0f;
		switch(_data.StabilizerMode) {
		case CarControllerData.StablizerMode.Auto:
			float speed = rigidbody.velocity.magnitude;
			if(speed < 3.25f) {
				level = STAB_OFFROAD;
			} else if (speed < 19.5f) {
				level = STAB_COMFORT;
			} else {
				level = STAB_SPORT;
			}
			break;
		case CarControllerData.StablizerMode.OffRoad:
			level = STAB_OFFROAD;
			break;
		case CarControllerData.StablizerMode.Comfort:
			level = STAB_COMFORT;
			break;
		case CarControllerData.StablizerMode.Sport:
			level = STAB_SPORT;
			break;
		}

		_antiRollLevel = level * _data.StabilizerFactor;
	}

	/// <summary>
	/// Only the rear-left wheel's slip is used as the gauge. Example: slip 6 exceeds 2 by 4, so
	/// forceExtra = sqrt(4) × 10 = 20 and a force of 20 × mass acts along the car's right. It is
	/// applied at the rear-left wheel for negative slip, or negated at the rear-right wheel for
	/// positive slip.
	/// </summary>
	private void UpdateAntiDrifting() {
		float slipRatio = _wheelRL.SidewaysSlipRatio;
		if(Mathf.Abs(slipRatio) > k_anti_drifting_threshold) {
			float forceExtra = Mathf.Sqrt(Mathf.Abs(slipRatio) - k_anti_drifting_threshold) * k_anti_drifting_forceBase;
			Vector3 forceAntiDrifting = rigidbody.mass * forceExtra * _trans.right;
			if (slipRatio < 0f) {
				rigidbody.AddForceAtPosition(forceAntiDrifting, _wheelRL.transform.position);
			} else {
				rigidbody.AddForceAtPosition(-forceAntiDrifting, _wheelRR.transform.position);
			}
		}
	}

	/// <summary>
	/// Runs before Start, so the CarWheel components exist when Start configures them.
	/// </summary>
	private void Awake() {
		_trans = transform;
		_NOSEffectSlotLeft = _trans.FindChild("NOS Effect Slot Left");
		_NOSEffectSlotRight = _trans.FindChild("NOS Effect Slot Right");
		_tyreSmokeSlotFL = _trans.FindChild("Tyre Smoke Slot FL");
		_tyreSmokeSlotRL = _trans.FindChild("Tyre Smoke Slot RL");
		_tyreSmokeSlotFR = _trans.FindChild("Tyre Smoke Slot FR");
		_tyreSmokeSlotRR = _trans.FindChild("Tyre Smoke Slot RR");
		_scratchSlotLeft = _trans.FindChild("Scratch Slot Left");
		_scratchSlotRight = _trans.FindChild("Scratch Slot Right");

		InitWheels();
	}

	/// <summary>
	/// The pooled scratch effect is named, parented to the car, then moved under the left scratch
	/// slot; ShowScratchEffect later moves it to whichever side is hit.
	/// </summary>
	private void Start() {
		GameObject scratchEffect = EffectManager.instance.GetScratchEffect();
		scratchEffect.name = "ScratchSlot";
		scratchEffect.transform.parent = this.transform;
		
		_scratchEffect = scratchEffect.transform;
		_scratchEffect.parent = _scratchSlotLeft;

		SetupCenterOfMass();
		// ApplyCarSettings must precede SetupWheels because ApplyCommonParameters copies
		// _motorForceFactor into each wheel. SetupAntiRollBar then needs the wheel colliders.
		ApplyCarSettings();
		SetupWheels();

		// The front-right wheel's local x serves as the lever arm for the roll compensation force.
		// _axleDistance is the z gap between the front and rear right wheels.
		_trackWidth = _wheelFR.transform.localPosition.x;
		_axleDistance = _wheelFR.transform.localPosition.z - _wheelRR.transform.localPosition.z;

		SetupAntiRollBar();

		_voiceDirector = GetComponentInChildren<VoiceDirector>();
		_sfxCollisionHeavy = _trans.FindChild("Sound Effects/Sfx Collision Heavy").GetComponent<SfxPlayer>();
		_sfxCollisionMedium = _trans.FindChild("Sound Effects/Sfx Collision Medium").GetComponent<SfxPlayer>();
		_sfxCollisionScratch1 = _trans.FindChild("Sound Effects/Sfx Collision Scratch 1").GetComponent<SfxPlayer>();
		_sfxCollisionScratch2 = _trans.FindChild("Sound Effects/Sfx Collision Scratch 2").GetComponent<SfxPlayer>();
		_sfxCollisionScratch3 = _trans.FindChild("Sound Effects/Sfx Collision Scratch 3").GetComponent<SfxPlayer>();
	}

	/// <summary>
	/// Must run before the first physics step, since FixedUpdate, ApplyLimits and EnablePhysics
	/// read the car state and collider set here. Each effect slot is cleared and then given a new
	/// effect instance. The NOS effect is chosen by the player's nitrogen level.
	/// </summary>
	public void Init() {
		_startTrans = Game.Instance.LevelRootTransform;
		_collider = collider as BoxCollider;
		_defaultForward = _startTrans.forward;
		_defaultRight = _startTrans.right;
		
		rigidbody.useGravity = true;
		rigidbody.mass = _data.Mass;

		if (_NOSEffectSlotLeft) {
			Utils.ClearChild(_NOSEffectSlotLeft);
			Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetNOSEffect(Game.Instance.PlayerProfile.NitrogenLevel)) as GameObject), _NOSEffectSlotLeft);
		}

		if (_NOSEffectSlotRight) {
			Utils.ClearChild(_NOSEffectSlotRight);
			Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetNOSEffect(Game.Instance.PlayerProfile.NitrogenLevel)) as GameObject), _NOSEffectSlotRight);
		}
		
		Utils.ClearChild(_tyreSmokeSlotFL);
		Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetTyreSmokeEffect()) as GameObject), _tyreSmokeSlotFL);
		Utils.ClearChild(_tyreSmokeSlotRL);
		Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetTyreSmokeEffect()) as GameObject), _tyreSmokeSlotRL);
		Utils.ClearChild(_tyreSmokeSlotFR);
		Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetTyreSmokeEffect()) as GameObject), _tyreSmokeSlotFR);
		Utils.ClearChild(_tyreSmokeSlotRR);
		Utils.BindToSlot((GameObject.Instantiate(EffectManager.instance.GetTyreSmokeEffect()) as GameObject), _tyreSmokeSlotRR);

		_selfCarState = gameObject.GetComponent<CarState>();
		_carCamera = Game.Instance.MainCamera.GetComponent<CarCamera>();

		SetupCenterOfMass();
	}

	/// <summary>
	/// Registers OnTrackPatternChange with the level; OnDestroy unregisters the same handler by
	/// passing false.
	/// </summary>
	public void SetLevel(Level level) {
		_level = level;
		_level.SetOnTrackChange(OnTrackPatternChange, true);
	}

	/// <summary>
	/// The four paths under WheelColliders must exist; each wheel object gets a newly added
	/// CarWheel.
	/// </summary>
	private void InitWheels() {
		Transform wheelTransform = transform.FindChild("WheelColliders/WheelFL");
		_wheelFL = wheelTransform.gameObject.AddComponent<CarWheel>();
		wheelTransform = transform.FindChild("WheelColliders/WheelFR");
		_wheelFR = wheelTransform.gameObject.AddComponent<CarWheel>();
		wheelTransform = transform.FindChild("WheelColliders/WheelRL");
		_wheelRL = wheelTransform.gameObject.AddComponent<CarWheel>();
		wheelTransform = transform.FindChild("WheelColliders/WheelRR");
		_wheelRR = wheelTransform.gameObject.AddComponent<CarWheel>();

		_wheels = new CarWheel[4];
		_wheels[0] = _wheelFL;
		_wheels[1] = _wheelFR;
		_wheels[2] = _wheelRL;
		_wheels[3] = _wheelRR;
	}
	
	/// <summary>
	/// Common parameters are applied first, then the per-axle sideways grip, then a final
	/// RecalculateStuff on each wheel so the grip set after the common pass is included.
	/// </summary>
	private void SetupWheels() {
		// One durable solution is to clamp angular velocity to an automatically calculated allowable max value. 
		// To calculate the max angular velocity, take the speed of sound and divide it by radius of the collider 
		// to get the theoretical maximum rotations per second, and then multiply that by Pi*2 to get radians.

		// 340/0.365*2*3.141592=5853.868183
		// 340/0.365*2*3.141592/1024=5.7
		rigidbody.maxAngularVelocity = 5.7f;
		rigidbody.useConeFriction = false;

		ApplyCommonParameters(_wheelFL);
		ApplyCommonParameters(_wheelFR);
		ApplyCommonParameters(_wheelRL);
		ApplyCommonParameters(_wheelRR);
		ApplyFrontParameters(_wheelFL);
		ApplyFrontParameters(_wheelFR);
		ApplyRearParameters(_wheelRL);
		ApplyRearParameters(_wheelRR);

		_wheelFL.RecalculateStuff();
		_wheelFR.RecalculateStuff();
		_wheelRL.RecalculateStuff();
		_wheelRR.RecalculateStuff();

		CarVisuals visuals = gameObject.AddComponent<CarVisuals>();
		visuals.SetWheelGraphics(transform);
	}

	/// <summary>
	/// Switches kinematic mode, the body collider and every wheel collider together. The scripted
	/// turn calls it with false so that physics does not act on the directly moved transform.
	/// _collider must be set by Init first.
	/// </summary>
	public void EnablePhysics(bool enabled) {
		rigidbody.isKinematic = !enabled;
		_collider.enabled = enabled;
		if (_wheels != null) {
			foreach (CarWheel wheel in _wheels) {
				wheel.wheelCollider.enabled = enabled;
			}
		}
	}

	/// <summary>
	/// One bar per axle; UpdateControl refreshes their AntiRollFactor from _antiRollLevel on each
	/// control step.
	/// </summary>
	private void SetupAntiRollBar() {
		_antiRollFront = gameObject.AddComponent<CarAntiRollBar>();
		_antiRollFront.WheelL = _wheelFL.wheelCollider;
		_antiRollFront.WheelR = _wheelFR.wheelCollider;
		_antiRollFront.AntiRoll = _data.AntiRollFront;
		_antiRollFront.AntiRollBias = _data.AntiRollBiasFront;
		_antiRollFront.StrictMode = _data.AntiRollStrictModeFront;

		_antiRollRear = gameObject.AddComponent<CarAntiRollBar>();
		_antiRollRear.WheelL = _wheelRL.wheelCollider;
		_antiRollRear.WheelR = _wheelRR.wheelCollider;
		_antiRollRear.AntiRoll = _data.AntiRollRear;
		_antiRollRear.AntiRollBias = _data.AntiRollBiasRear;
		_antiRollRear.StrictMode = _data.AntiRollStrictModeRear;
	}

	public float CornerDeadDistance {
		get { return _cornerDeadDistance; }
	}

	private void UpdateCorner() {
		// State machine driven by the distance from the car's local z to _cornerZ, the corner
		// pattern z recorded by OnTrackPatternChange.
		switch (_corneringState) {
		case CarCorneringState.Normal:
			// Only while the body is live and collidable, the CoG is re-applied if the rigidbody's
			// center of mass is found above 0.5 in y.
			if (!rigidbody.isKinematic && _collider.enabled) {
				if (rigidbody.centerOfMass.y > 0.5f) {
					SetupCenterOfMass();
				}
			}

			// A _cornerZ of 0 means no corner is pending.
			if (_cornerZ > 0f) {
				// Example: corner at z 500 and car at 440 gives 60 < 65, so the live zone opens,
				// the tip is shown and the perfect flag is cleared.
				if (_cornerZ - _trans.localPosition.z < k_corner_alert_distance) {
					// enter corner zone, it will be deactived at section _corneringState.Cornering
					_corneringState = CarCorneringState.InLiveCornerZone;
					HUDCornerTips.Instance.ShowTips(_cornerType);
					SelfCarState.PerfectDriftTrun = false;

					// if not in corner track
					if (!SelfCarState.IsInCorner) {
						// at start, we store the first corner center position.
						// _cornerAxis will be updated only the player made a choice at the coner: left or right.
						SelfCarState.IsInCorner = true;
						_cornerAxis = _trans.parent.TransformPoint(_level.CurrentTrackPattern.transform.localPosition + Vector3.right *1* k_corner_radius - Vector3.forward * k_corner_radius);
					}

					_cornerChoiceMade = CornerChoice.None;
				}
			}
			break;
		case CarCorneringState.InLiveCornerZone:
			// Example with a corner at 500: a car at 485 gives 500 − 485 − 10 = 5, which lies in
			// [0, 10), so a car on nitrogen picks the corner's own direction automatically. A car
			// at 492 gives −2 and drops into the dead zone. Since this check runs before the turn
			// can start, a choice has to be held before the distance falls under 10.
			_cornerDeadDistance = _cornerZ - _trans.localPosition.z - k_corner_dead_distance;
			if(_cornerDeadDistance < k_corner_dead_distance && _cornerDeadDistance >= 0f) {
					if(_cornerChoiceMade == CornerChoice.None) {
					if(SelfCarState.State == CarState.EState.UsingNitrogen || SelfCarState.State == CarState.EState.UsingSuperNitrogen) {
						switch(_cornerType) {
							case TurnTypes.Left:
								_cornerChoiceMade = CornerChoice.Left;
								break;
							case TurnTypes.Right:
								_cornerChoiceMade = CornerChoice.Right;
								break;
							case TurnTypes.TShape:
								// Random.Range(0, 100) yields 0–99, so Left results for 49 of the
								// 100 values.
								_cornerChoiceMade = ((UnityEngine.Random.Range(0, 100) > 50) ? CornerChoice.Left : CornerChoice.Right);
								break;
						}
					}
				}
			} else if(_cornerDeadDistance < 0f) {
				HUDCornerTips.Instance.DeathTips();

				// stay at centre of track, distance wait for calculating
				_corneringState = CarCorneringState.InDeadCornerZone;
				// Zeroing _cornerZ keeps Normal from reopening the zone for this pattern; Revive
				// can restore it from _backupCornerZ.
				_cornerZ = 0;
				break;
			}


			// cornering lively, wait input: swipe or keep steer control until end of cornering
			if (_cornerChoiceMade == CornerChoice.None) {
				// A swipe counts past distance 20 and speed 100, and a tilt counts past ±0.5. Only
				// a direction the corner allows is accepted, and on a T shape left wins when both
				// fire.
				bool turnLeft = ((_userGesture.direction == CarSteerGesture.Direction.Left && _userGesture.distance > 20 && _userGesture.speed > 100) || _currentRawSteer < -0.5f);
				bool turnRight = ((_userGesture.direction == CarSteerGesture.Direction.Right && _userGesture.distance > 20 && _userGesture.speed > 100) || _currentRawSteer > 0.5f);
				if ((turnLeft && (_cornerType == TurnTypes.Left || _cornerType == TurnTypes.TShape))
						|| (turnRight && (_cornerType == TurnTypes.Right || _cornerType == TurnTypes.TShape))) {
					_cornerChoiceMade =  (turnLeft && (_cornerType == TurnTypes.Left || _cornerType == TurnTypes.TShape)) ? CornerChoice.Left : CornerChoice.Right;
				}

				// Update Prefect Drift State
				if(_cornerChoiceMade != CornerChoice.None && !_isCloseSide && _cornerDeadDistance <= Data._prefectRangeMax && _cornerDeadDistance >= Data._prefectRangeMin) {
					SelfCarState.PerfectDriftTrun = true;
				}
			} else if (_cornerZ - _trans.localPosition.z < k_corner_start_distance) {
				// cornering begin when distance to corner-pattern is enough
				_corneringState = CarCorneringState.AutoCornering;
				// cornering relocate
				_cornerZ = 0;
				// The backup is cleared as well, so Revive after a later death does not bring back
				// a corner already being turned.
				_backupCornerZ = 0f;
				// Speed at turn entry stays constant through the orbit and is given back along the
				// new forward when the turn ends.
				_corneringSpeed = rigidbody.velocity.magnitude; 
				_carCamera.Mode = CarCamera.CarCameraMode.CorneringFollow;
				
				// Initialize Cornering,Turn dirction clockwise or anticlockwise
				_cornerDirection = _cornerChoiceMade == CornerChoice.Left ? -1 : 1;
				// Left is −1 and right is +1. The base yaw starts 90° against the turn, each orbit
				// step adds its angle, and the drift curve adds 90 × direction scaled by the curve
				// value.
				_cornerExpectedRotY = _trans.localEulerAngles.y - 90 * _cornerDirection;
				_cornerTimeElipsed = 0;
				// Distance from the far lane edge, k_max_offset_x − direction × x, plus the
				// radius, over entry speed. Example: a right turn at x 0 and speed 60 gives
				// 1.0995574 × (12 + 30) / 60 ≈ 0.77 s.
				_cornerPassTime = 1.0995574f * (k_max_offset_x - _cornerDirection * _trans.localPosition.x + k_corner_radius) / _corneringSpeed;
				if(_cornerDirection != 0) {
					SelfCarState.CornerDirection = _cornerDirection;
				}
				
				//get  Circle Center to move around
				float x0 = k_corner_radius;
				Vector3 p1 = _trans.localPosition;
				Vector3 p2 =_level.CurrentTrackPattern.transform.localPosition + Vector3.right * _cornerDirection * x0 + Vector3.forward * p1.x*0.7f;
				float x2 = p2.x;
				float y2;
				GetCircleCenter(p1.x, p1.z, p2.x, p2.z, x2, out y2);
				_cornerAxis = _trans.parent.TransformPoint(new Vector3(x2, 0, y2));
				// Measured in world space between the axis and the car; it sets the angular speed
				// in AutoCornering.
				_carCornerRaidus = Vector3.Distance(_cornerAxis, _trans.position);
				
				// 可能爆炸的怪物飞走
				if (SelfCarState.PerfectDriftTrun) {
					// On a perfect turn, mounted mutants on the side opposite the turn are thrown
					// off: left-mounted ones in a right turn, right-mounted ones in a left turn.
					foreach (var mutantInfo in MutantManager.Instance.MutantInfos) {
						Mutant mutant = mutantInfo.Mutant;
						if (mutant != null && mutant.IsMountOnCar) {
							if ((_cornerDirection > 0 && mutant.IsOnCarLeft()) || (_cornerDirection < 0 && !mutant.IsOnCarLeft())) {
								mutant.ThrowOut(this.rigidbody.velocity, _cornerDirection);
							}
						}
					}
				}
				
				// The body stays kinematic for the whole turn; AutoCornering moves the transform
				// directly.
				EnablePhysics(false);
				
				// Move the word for car at the corner pattern stage
				Vector3 tmpForward = _defaultForward;
				// Rotates both axes 90° toward the turn. For a right turn, forward becomes the old
				// right and right becomes the old backward.
				_defaultForward = _defaultRight * _cornerDirection;
				_defaultRight = -tmpForward * _cornerDirection;
				
				// The level is rebuilt around a point 100 sideways from the corner pattern, facing
				// the new forward. RelocateWorld stays true until the turn ends.
				Vector3 posDest = _level.CurrentTrackPattern.transform.localPosition + Vector3.right * _cornerDirection * k_corner_width;
				_level.RelocateWorld(_trans.parent.TransformPoint(posDest), _defaultForward, _cornerDirection);
				SelfCarState.RelocateWorld = true;

				// effects
				ShowTyreSmokeAtCorner(_cornerDirection > 0, true);

				if (TutorialManager.Instance) { 
					TutorialManager.Instance.IsInCorner = false; 
				}
			} else {
				// while _corneringState == InLiveCornerZone and in range between 0 and 50m, do nothing to wait turning behavior
			}
			break;
		case CarCorneringState.InDeadCornerZone:
			// stay, do nothing until out of corner pattern
			break;
		case CarCorneringState.AutoCornering:
			// Uses Time.deltaTime, which in FixedUpdate equals the fixed step.
			_cornerTimeElipsed += Time.deltaTime;
			// Example: in a left turn (direction −1) an x of 11.5 fails. The car is placed at x
			// 8.8 and z −99, marked dead by corner, given physics again and stopped.
			if ((_cornerDirection < 0 && _trans.localPosition.x > k_death_block_x)
					|| (_cornerDirection > 0 && _trans.localPosition.x < -k_death_block_x)) {
				// hitted by death block at cornering pattern
				Vector3 posLocal = _trans.localPosition;
				posLocal.x = -_cornerDirection * 8.8f;	// to avoid damage
				posLocal.z = -99f;	// Player die should TeleportToBack
				_trans.localPosition = posLocal;
				
				_selfCarState.DeathType = CarState.DeathTypes.ByCorner;
				_selfCarState.DeathInfoMsg = "Missed input in active input corner area.";
				
				_selfCarState.ChangeState(CarState.EState.Death);
				EnablePhysics(true);
				rigidbody.velocity = Vector3.zero;

				_sfxCollisionHeavy.Play();
			}
			else if (_trans.localPosition.z - _level.CurrentTrackPattern.transform.localPosition.z > k_corner_max_offset_x) {
				// finish cornering by distance
				_corneringState = CarCorneringState.Normal;

				// Reached once the car's z is more than 25 past the corner pattern's z. State
				// returns to Normal, the corner flags clear and physics resumes.
				HUDCornerTips.Instance.HideTips();
				if (SelfCarState.IsInCorner) {
					SelfCarState.IsInCorner = false;
				}
				if (SelfCarState.CornerDirection != 0) {
					SelfCarState.CornerDirection = 0;
				}
				SelfCarState.RelocateWorld = false;

				// effects
				ShowTyreSmokeAtCorner(false, false);

				EnablePhysics(true);
				
				if(FlurryManager.Instance.FirstTimeMeetTTurn && CornerType == TurnTypes.TShape) {
					FlurryManager.Instance.AddEvent(
						new FlurryEvent1stTTurn("WH_1st_T_turn", true));
					FlurryManager.Instance.FirstTimeMeetTTurn = false;
					FlurryManager.Instance.SaveImmediately(); 
				}

				if(TaskManager.Instance != null) {
					TaskManager.Instance.TurnsMade++;
				}

				// restore default position and velocity
				rigidbody.velocity = _corneringSpeed * _defaultForward;

				// The camera leaves corner-follow mode only here or through code outside this
				// method.
				_carCamera.Mode = CarCamera.CarCameraMode.Normal; 
			}
			else {
				// reset angular velocity related to ground
				if (_trans.localPosition.y > 0.1f) {
					// While the car is above 0.1 it is pulled toward y 0 by a fraction 0.4 × dt
					// each step.
					_trans.localPosition = Vector3.Slerp(_trans.localPosition, _trans.localPosition + Vector3.down * _trans.localPosition.y, 0.4f * Time.deltaTime);
				}
				
				// rotate around corner axis
				float delta = _corneringSpeed * _cornerDirection / _carCornerRaidus * Mathf.Rad2Deg * Time.deltaTime;
				_cornerExpectedRotY += delta;
				_trans.RotateAround(_cornerAxis, Vector3.up, delta);

				// update _trans to make drift effect
				float rotX = _trans.localEulerAngles.x;
				// Both curves are sampled at elapsed time over pass time, so the argument is 0 at
				// entry and 1 at the expected end. The tilt value is scaled to a roll of ±90°.
				float rotZ = EffectManager.instance.CornerTiltingCurveNormal.Evaluate(_cornerTimeElipsed / _cornerPassTime);
				rotZ = rotZ * _cornerDirection * 90;
				float rotY = 90 * _cornerDirection * EffectManager.instance.CornerDriftingCurve.Evaluate(_cornerTimeElipsed / _cornerPassTime);
				
				transform.localRotation = Quaternion.Euler(rotX, _cornerExpectedRotY + rotY, rotZ);

				//减少潜地的带来的误差
				Vector3 pos = _trans.localPosition;
				Vector3 eulerAngles = _trans.localEulerAngles;
				// Half the collider width times sin(roll) is how far the lower side edge drops
				// when tilted, and y is raised to at least that. Example: width 2 at 30° roll
				// gives 1 × 0.5 = 0.5.
				float posYSide = _collider.size.x/2 * Mathf.Sin(eulerAngles.z * Mathf.Deg2Rad);
				if(pos.y < posYSide){
					pos.y = posYSide;
					_trans.localPosition = pos;
				}
			}
			break;
		default:
			break;
		}
		
        // clear userGesture at every frame
        _userGesture.direction = CarSteerGesture.Direction.None;
        _userGesture.speed = 0;
        _userGesture.distance = 0;
	}

	/// <summary>
	/// Corner state updates first, so a step that enters AutoCornering already skips control.
	/// Limits also run for a dead car, and the scratch timer and shake run on every step.
	/// </summary>
	private void FixedUpdate() {
		_dt = Time.deltaTime;
		if (_selfCarState.State != CarState.EState.Death) {
			UpdateCorner();
            if (_corneringState != CarCorneringState.AutoCornering)
            {
				UpdateControl();
                UpdateStablizer();
                ApplyMutantAttackPower();
                UpdateAntiDrifting();
                ApplyCompensationForce();
            }
		}
		if (_corneringState != CarCorneringState.AutoCornering) {
			ApplyLimits();
		}
		UpdateScratchEffect();
		UpdateShake();
	}

	/// <summary>
	/// Treats the stick as a target yaw, with a full stick at 60°, and maps yaw above 180 to
	/// negative. The yaw error is rescaled through atan(tan(error) × BaseSpeed / speed), so it
	/// shrinks above BaseSpeed. It is then mapped through AngleDiffToSteerCurve with the error's
	/// sign. Example: stick 0.5 gives a 30° target; a car at 10° has a 20° error. At twice
	/// BaseSpeed, atan(tan 20° × 0.5) ≈ 10.3°, and the curve is sampled at 10.3 / 60 ≈ 0.17.
	/// </summary>
	private void GetInput() {
		float stickValue = UpdateControlInput();
		
		// simple approach
		float angleCurrent = transform.localEulerAngles.y;
		if (angleCurrent > 180) {
			angleCurrent -= 360;
		}
		float angleDest = stickValue * k_max_rotation_y;
		float angleDiff = angleDest - angleCurrent;
		float angleDiffActual = Mathf.Atan(Mathf.Tan(angleDiff * Mathf.Deg2Rad) * Data.BaseSpeed / Velocity.magnitude) * Mathf.Rad2Deg;
		stickValue = _data.AngleDiffToSteerCurve.Evaluate(Mathf.Abs(angleDiffActual / k_max_rotation_y)) * Mathf.Sign(angleDiff);

		_throttleInput = 1f;
		_steerInput = stickValue;
	}
	
	/// <summary>
	/// Copies the shared friction and force settings, including the _motorForceFactor chosen by
	/// ApplyCarSettings, then recalculates the wheel.
	/// </summary>
	private void ApplyCommonParameters(CarWheel Wheel) {
		Wheel.ForwardWheelFriction = _data.ForwardWheelFriction;
		Wheel.SidewaysWheelFriction = _data.SidewaysWheelFriction;

		Wheel.BrakeForceFactor = _data.BrakeForceFactor;
		Wheel.MotorForceFactor = _motorForceFactor;
		Wheel.PerformancePeak = _data.MotorPerformancePeak;
		
		Wheel.SidewaysDriftFriction = _data.SidewaysDriftFriction;
		Wheel.StaticFrictionMax = _data.StaticFrictionMax;

		Wheel.RecalculateStuff();
	}
	
	private void ApplyFrontParameters(CarWheel Wheel) {
		Wheel.SidewaysForceFactor = _data.FrontSidewaysGrip;
	}
	
	private void ApplyRearParameters(CarWheel Wheel) {
		Wheel.SidewaysForceFactor = _data.RearSidewaysGrip;
	}
	
	/// <summary>
	/// Turns a requested motor slip into a slip relative to the wheel's ground speed. If speed plus
	/// peak fits under MotorMax, the remainder after subtracting forward speed is used, floored at
	/// 0 and capped at peak with auto motor. Otherwise slip is scaled by peak / MotorMax, and
	/// TractionV3 fades the peak to 0 between MotorMax − peak and _maxSpeed. Example: MotorMax 100,
	/// peak 10, request 100 and speed 40 give 60, capped to 10.
	/// </summary>
	private void ApplyTraction(CarWheel Wheel, float motorSlip, float brakeSlip, float handBrakeInput) {
		float peakSlip = Wheel.ForwardPeakSlip;
		float maxSlip = Wheel.ForwardMaxSlip;
		float slipActual = Mathf.Abs(motorSlip);
		WheelHit hit;
		if (Wheel.wheelCollider.GetGroundHit(out hit)) {
			Quaternion localRotationY = Quaternion.AngleAxis(Wheel.wheelCollider.steerAngle, Wheel.transform.up);
			Vector3 WHEEL_DIR = localRotationY * Wheel.transform.forward;
			// Ground-relative velocity: when a moving rigidbody is under the wheel, its point
			// velocity is subtracted.
			Vector3 velocity = rigidbody.GetPointVelocity(hit.point);
			if (hit.collider.attachedRigidbody) {
				velocity -= hit.collider.attachedRigidbody.GetPointVelocity(hit.point);
			}
			
			float forwardSpeed = Mathf.Abs(Vector3.Dot(velocity, WHEEL_DIR));
			if (forwardSpeed + peakSlip <= _data.MotorMax) {
				slipActual -= forwardSpeed;
				if (slipActual < 0) {
					slipActual = 0;
				}
				else {
					if (_autoMotorMax && slipActual > peakSlip) {
						slipActual = peakSlip;
					}
				}
			} else {
				float slipLerped;
				if(_data.TractionV3) {
					slipLerped = Mathf.Lerp(peakSlip, 0f, Mathf.InverseLerp(_data.MotorMax - peakSlip, _maxSpeed, forwardSpeed));
				}
				else {
					slipLerped = peakSlip;
				}
				slipActual = slipLerped * slipActual / _data.MotorMax;
			}

			if (motorSlip < 0) {
				slipActual = -slipActual;
			}
		} else {
			// An airborne wheel gets the requested slip unchanged.
			slipActual = motorSlip;
		}
		if (_autoBrakeMax && brakeSlip > peakSlip) {
			brakeSlip = peakSlip;
		}

		// Handbrake raises the brake slip toward the wheel's max slip. With zero throttle, rolling
		// friction adds RollingFrictionSlip / BrakeForceFactor.
		brakeSlip = Mathf.Max(brakeSlip, handBrakeInput * maxSlip);
		if(_throttleInput == 0) {
			brakeSlip += _data.RollingFrictionSlip / _data.BrakeForceFactor;
		}
		
		Wheel.MotorInput = slipActual;
		Wheel.BrakeInput = brakeSlip;
	}

	/// <summary>
	/// Counters body roll in a turn by applying a downward force at x = dir × _trackWidth in the
	/// car's frame. The ground hit is taken from the front-left wheel for positive roll and the
	/// front-right wheel otherwise. Nothing is applied while either front wheel is straight (under
	/// 0.01°), when that wheel is not grounded, when the moment sum is negative, or when the force
	/// is NaN.
	/// </summary>
	private void ApplyCompensationForce() {
		float roll = _trans.localEulerAngles.z;
		if(roll > 180) {
			roll -= 360;
		} 
		
		// Roll above 180 is mapped to negative before its sign sets dir.
		float dir = roll > 0 ? 1 : -1;
		roll = Mathf.Clamp(Mathf.Abs(roll), 0, 88);
		
		WheelCollider colliderFL = _wheelFL.wheelCollider;
		WheelCollider colliderFR = _wheelFR.wheelCollider;
		if(Mathf.Abs(colliderFL.steerAngle) < 0.01f || Mathf.Abs(colliderFR.steerAngle) < 0.01f) {
			return;
		}
		
		WheelHit hit;
		Vector3 pointLocal = Vector3.zero;
		Vector3 pointVelocity = pointLocal;
		if (dir > 0f && colliderFL.GetGroundHit(out hit)) {
			pointLocal = transform.InverseTransformPoint(hit.point);
			pointVelocity = rigidbody.GetPointVelocity(hit.point);
		}
		else if (dir < 0f && colliderFR.GetGroundHit(out hit)) {
			pointLocal = transform.InverseTransformPoint(hit.point);
			pointVelocity = rigidbody.GetPointVelocity(hit.point);
		}
		else {
			return;
		}
		
		Vector3 com = rigidbody.centerOfMass;
		Vector3 r = pointLocal - com;
		r.z = 0;
		float r1 = r.magnitude;
		float comHeight = rigidbody.worldCenterOfMass.y;
		float rad = Mathf.Asin(comHeight / r1);
		float l0 = r1 * Mathf.Cos(rad);
		// Turn radius from axle distance and steer angle. Example: 2.5 / sin 10° ≈ 14.4.
		float r0 = Mathf.Abs(_axleDistance / Mathf.Sin(_wheelFL.wheelCollider.steerAngle * Mathf.Deg2Rad));
		float centripetalAcceleration = rigidbody.mass * pointVelocity.sqrMagnitude / r0;
		float centripetalForce = centripetalAcceleration * comHeight;
		// Physics.gravity.y is negative, so this term works against the centripetal moment; a
		// negative sum means gravity already holds the car and nothing is applied.
		float gravityForce = rigidbody.mass * Physics.gravity.y * l0;
		float forceSum = centripetalForce + gravityForce;
		if (forceSum < 0f) {
			return;
		}
		
		// The moment is divided by the half-track lever and by 2, then points along the car's down
		// axis.
		Vector3 force = forceSum / _trackWidth / 2f * -transform.up * k_compensation_force_factor;
		Vector3 pointWorld = _trans.TransformPoint(Vector3.right * dir * _trackWidth );
		if (float.IsNaN(force.x) || float.IsNaN(force.y) || float.IsNaN(force.z)) {
			return;
		}

		rigidbody.AddForceAtPosition(force, pointWorld);
	}

	private bool _isCloseSide;
	private float _collisionTimer;
	/// <summary>
	/// Clamps x to ±12 and records _isCloseSide for the perfect-drift check, and clamps pitch and
	/// yaw to ±15 and ±60 through Utils.ClampAngle. Rotation is rewritten only when a clamp changed
	/// something, and is skipped with a log if any angle is NaN.
	/// </summary>
	private void ApplyLimits() {
		ApplySpeedLimit();

		// The default of 0 for _collisionTimer means the slowdown window also runs at start unless
		// Reset has set it to 3.
		float posX = _trans.localPosition.x;
		_isCloseSide = posX < -k_max_offset_x || posX > k_max_offset_x;
		if (_isCloseSide) {
			posX = Mathf.Clamp(posX, -k_max_offset_x, k_max_offset_x);
			_trans.localPosition = new Vector3(posX, _trans.localPosition.y, _trans.localPosition.z);
		}

		Vector3 euler = _trans.localEulerAngles;
		float x = Utils.ClampAngle(euler.x, -k_max_rotation_x, k_max_rotation_x);
		float y = Utils.ClampAngle(euler.y, -k_max_rotation_y, k_max_rotation_y);
		float z = euler.z;
		if (euler.x != x || euler.y != y) {
			if(!float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z)) {
				transform.localRotation = Quaternion.Euler(x, y, z);
			} else {
				Debug.LogError("Distance:ApplyLimits:x=" + x + "..y=" + y + "..z="+ z);
			}
		}
	}

	private void ApplySpeedLimit() {
		if (!rigidbody.isKinematic) {
			// Skipped while kinematic. Drag is zeroed once, when the timer first passes the
			// slowdown time.
			if (_collisionTimer < k_slowdown_time) {
				_collisionTimer += _dt;
				if (_collisionTimer > k_slowdown_time) {
					rigidbody.drag = 0;
				}
			}
			if (_selfCarState.State == CarState.EState.Death) {
				// A dead car loses 15 units/s each second and is zeroed below 0.1 units/s.
				rigidbody.velocity -= rigidbody.velocity.normalized * 15f * _dt;
				if (rigidbody.velocity.sqrMagnitude < 0.01f) {
					rigidbody.velocity = Vector3.zero;
				}
			} else {
				if (_speedUpdateTimer < k_speed_update_timer && !_usingNitrogen) {
					_speedUpdateTimer += _dt;
					if (_speedUpdateTimer >= k_speed_update_timer) {
						// update speed each 0.5 seconds
						GetGradedSpeed(_data, _selfCarState.Distance, out _minSpeed, out _maxSpeed);

						// update minSpeed from collision
						if (_collisionTimer < k_slowdown_time) {
							// Example: after a hit both timers are 0, so 0.5 s later the refresh
							// runs with _collisionTimer 0.5, giving lerp(0.8m, m, 0.5 / 3) ≈
							// 0.83m.
							_minSpeed = Mathf.Lerp(_minSpeed * 0.8f, _minSpeed, _collisionTimer / k_slowdown_time);
						}
						_speedUpdateTimer = 0;
					}
				}
				// Only the magnitude is clamped and the direction is kept; a zero velocity
				// normalizes to zero and so stays zero.
				float speed = Mathf.Clamp(rigidbody.velocity.magnitude, _minSpeed, _maxSpeed);
				rigidbody.velocity = rigidbody.velocity.normalized * speed;
			}
		}
	}

	private void ApplyMutantAttackPower() {
		if (_selfCarState.State == CarState.EState.MutantAttack) {
			// Only in the MutantAttack state, a push along the car's right scaled by
			// MutantAttackPower, applied above and to the side on the sign of that power.
			Vector3 localForce = _trans.right * _selfCarState.MutantAttackPower; 
			Vector3 localPoint = _trans.right * Mathf.Sign(_selfCarState.MutantAttackPower) * 1.1f + _trans.up * 1.6f;
			Vector3 worldPoint = _trans.TransformPoint(localPoint); 
			rigidbody.AddForceAtPosition(localForce, worldPoint, ForceMode.Force);
		}
	}

	private void UpdateControl() {
		GetInput();

		// Example split: rear drive (balance 1) with motor slip 100 gives front 100 × 0 × 2 = 0
		// and rear 100, while all-wheel drive (0.5) gives 100 to both. Brakes follow the same rule
		// with BrakeBalance.
		_motorSlip = _throttleInput * _data.MotorMax;
		_brakeSlip = _brakeInput * _data.BrakeMax;
		if (_gearInput == 0) {
			_motorSlip = 0f;
		} else if (_gearInput < 0) {
			_motorSlip = -_motorSlip;
		}
		
		if (_motorBalance >= 0.5f) {
			_frontMotorSlip = _motorSlip * (1f - _motorBalance) * 2f;
			_rearMotorSlip = _motorSlip;
		} else {
			_frontMotorSlip = _motorSlip;
			_rearMotorSlip = _motorSlip * _motorBalance * 2f;
		}

		if (_data.BrakeBalance >= 0.5f) {
			_frontBrakeSlip = _brakeSlip * (1f - _data.BrakeBalance) * 2f;
			_rearBrakeSlip = _brakeSlip;
		} else {
			_frontBrakeSlip = _brakeSlip;
			_rearBrakeSlip = _brakeSlip * _data.BrakeBalance * 2f;
		}

		// Add handbrake support
		ApplyTraction(_wheelFL, _frontMotorSlip, _frontBrakeSlip, 0);
		ApplyTraction(_wheelFR, _frontMotorSlip, _frontBrakeSlip, 0);
		ApplyTraction(_wheelRL, _rearMotorSlip, _rearBrakeSlip, _handbrakeInput);
		ApplyTraction(_wheelRR, _rearMotorSlip, _rearBrakeSlip, _handbrakeInput);

		float maxSteer;
		// With ESP on, the steer is capped so forward speed × level stays within the sideways
		// peak: cap = 90 − acos(peak / actual). Example: peak 5, speed 20 and level 0.5 give
		// actual 10, acos(0.5) = 60°, so the cap is 30°.
		if (_autoSteerLevel > 0) {
			float peakSlip = _wheelFL.SidewaysPeakSlip;
			float actualSlip = Mathf.Abs(transform.InverseTransformDirection(rigidbody.velocity).z * _autoSteerLevel);
			if (actualSlip > peakSlip) {
				maxSteer = 90 - Mathf.Acos(peakSlip / actualSlip) * Mathf.Rad2Deg;
			} else {
				maxSteer = _data.SteerMax;
			}
		} else {
			maxSteer = _data.SteerMax;
		}

		// wheelBaseFront is the FL–FR distance and wheelBaseRear the FR–RR distance.
		float wheelBaseFront = (_wheelFL.transform.position - _wheelFR.transform.position).magnitude;
		float wheelBaseRear = (_wheelFR.transform.position - _wheelRR.transform.position).magnitude;
		if (_steerInput > 0) {
			_steerR = _data.SteerMax * _steerInput;
			if (_steerR > maxSteer) {
				_steerR = maxSteer;
			}
			// The wheel on the turn side takes the input angle and the other gets a smaller one,
			// from cot(other) = cot(inner) + wheelBaseFront / wheelBaseRear. Example: 30° with 1.6
			// and 2.5 gives atan(1 / (1.732 + 0.64)) ≈ 22.9°.
			_steerL = Mathf.Rad2Deg * Mathf.Atan(1 / (Mathf.Tan((90 - _steerR) * Mathf.Deg2Rad) + wheelBaseFront / wheelBaseRear));
		} else if (_steerInput < 0) {
			_steerL = _data.SteerMax * _steerInput;
			if (_steerL < -maxSteer) {
				_steerL = -maxSteer;
			}
			_steerR = -Mathf.Rad2Deg * Mathf.Atan(1 / (Mathf.Tan((90 + _steerL) * Mathf.Deg2Rad) + wheelBaseFront / wheelBaseRear));
		} else {
			_steerL = 0;
			_steerR = 0;
		}
        _wheelFL.wheelCollider.steerAngle = _steerL;
        _wheelFR.wheelCollider.steerAngle = _steerR;
		
		// Quadratic air drag of 0.5 × AirDrag × 1.29 × v|v| plus a linear term of FrictionDrag
		// times that coefficient times v.
		float k = 0.5f * _data.AirDrag * 1.29f; 	// 空气密度1.29kg/m3
		float k2 = _data.FrictionDrag * k;
		Vector3 force = -k * rigidbody.velocity * rigidbody.velocity.magnitude;
		Vector3 forceFriction = -k2 * rigidbody.velocity;
		rigidbody.AddForce(force + forceFriction);
		if(_antiRollFront) {
			_antiRollFront.AntiRollFactor = _antiRollLevel;
		}
		if(_antiRollRear) {
			_antiRollRear.AntiRollFactor = _antiRollLevel;
		}
	}

	/// <summary>
	/// Hides the scratch renderer and emitter once 0.2 s have passed since ShowScratchEffect.
	/// </summary>
	private void UpdateScratchEffect() {
		if(_scratchTimer < 0.2f) {
			_scratchTimer += _dt;
		} else if(_scratchEffect.renderer.enabled) {
			_scratchEffect.renderer.enabled = false;
			_scratchEffect.particleEmitter.enabled = false;
		}
	}
	
	/// <summary>
	/// Restarts a 0.5 s shake. Each step adds random yaw and roll of up to amp degrees (pitch
	/// zeroed) on top of the current angles.
	/// </summary>
	public void Shake(float amp) {
		_shakeAmp = amp;
		_shakeTimer = 0;
	}

	public void Shake() {
		Shake(5f);
	}
	
	public void UpdateShake()
	{
		if (_shakeTimer < k_shake_time) {
			Vector3 euler = UnityEngine.Random.insideUnitSphere * _shakeAmp;
			euler.x = 0;
			_trans.localEulerAngles += euler;
			_shakeTimer += _dt;
		}
	}

	/// <summary>
	/// Ends any running shake by moving its timer to the limit.
	/// </summary>
	private void StopShake() {
		_shakeTimer = k_shake_time;
	}

	public void Reset() {
		Reset(true);
	}

	/// <summary>
	/// With clearBackupCorner false, the backed-up corner survives so Revive can restore it.
	/// </summary>
	public void Reset(bool clearBackupCorner) {
		// Restart velocity follows _defaultForward, so after turns the car restarts along the
		// current track direction. The slowdown window is marked as finished and nitrogen is
		// exited; skid marks are cleared if present.
		_minSpeed = 20f;
		if(clearBackupCorner) {
			_backupCornerZ = 0;
		}
		_cornerZ = 0;
		_corneringState = CarCorneringState.Normal;
		_collisionTimer = k_slowdown_time;

		rigidbody.isKinematic = false;
		rigidbody.velocity = _defaultForward * _minSpeed;
		
		StopShake();
		ShowTyreSmokeAtCorner(false, false);
		rigidbody.mass = _data.Mass;
		EnablePhysics(true);
		ExitNitrogenMode();

		Skidmarks skidmarks = UnityEngine.Object.FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
		if(skidmarks) {
			skidmarks.Clear();
		}
	}
	
	/// <summary>
	/// Unregisters the track callback and detaches the scratch effect so it is not destroyed along
	/// with the car.
	/// </summary>
	private void OnDestroy() {
		if(_level != null) {
			_level.SetOnTrackChange(OnTrackPatternChange, false);
		}
		if(_scratchEffect != null) {
			_scratchEffect.parent = null;
			_scratchEffect = null;
		}
	}

	/// <summary>
	/// Acts only on objects with an ObstacleController whose AcceptCarHit is set. ratio1 becomes 1,
	/// a full hit, for all-blocked obstacles or when the car is on the blocked side of a half-empty
	/// one.
	/// </summary>
	public void ManualOnTriggerEnter(Collider other) {
		ObstacleController oc = other.gameObject.GetComponent<ObstacleController>();
		if (oc != null && oc.AcceptCarHit) {
			SelfCarState.LastCollisionTime = Time.time;
			CollisionResult result = GetCollisionResult(_startTrans, _collider, other.collider as BoxCollider);
			if (oc.PosMode == ObstacleController.ObstaclePositionMode.allBlocked ||
				(oc.PosMode == ObstacleController.ObstaclePositionMode.leftEmpty && oc.RelativePos.x > _trans.localPosition.x) ||
				(oc.PosMode == ObstacleController.ObstaclePositionMode.rightEmpty && oc.RelativePos.x < _trans.localPosition.x) ){
				result.ratio1 = 1f;
			} 
				
			Vector3 pos = result.contactPoint;
			Vector3 dir = _trans.InverseTransformPoint(pos);

			// Without nitrogen, obstacle mass and contact angle give a backward part m·v/dt·cos
			// and a sideways part m·v/dt·sin away from the contact side, weighted 0.1 and 0.19. A
			// scratch under 0.6 also shifts the car 0.3 and yaws it 8° away.
			if (!_usingNitrogen) {
				float v = rigidbody.velocity.magnitude;
				float m = oc.Mass;
				float oneOverDt = 1f / _dt;
				Vector3 dir_angle = pos - _trans.position;
				dir_angle.y = rigidbody.velocity.y;
				//计算车某一时刻到障碍物的位置与速度方向的夹角
				float angle = Vector3.Angle(rigidbody.velocity,dir_angle) * Mathf.Deg2Rad;
				
				Vector3 forceMoto = m * -rigidbody.velocity * oneOverDt * Mathf.Cos(angle);
				forceMoto.y = 0;
				Vector3 forceCar = -_trans.right * m * v * Mathf.Sign(dir.x) * oneOverDt * Mathf.Sin(angle);//根据当前移动的距离计算力的大小
				forceCar.y = 0;

				Vector3 forceBump = forceCar * 0.19f + forceMoto * 0.1f;//计算力的大小
				rigidbody.AddForceAtPosition(forceBump, pos, ForceMode.Force);

				if (Mathf.Abs(result.ratio1) < k_damage_ratio_scratch) {
					_trans.localPosition += -Vector3.right * Mathf.Sign(result.ratio1) * 0.3f;
					_trans.localRotation *= Quaternion.Euler(0, Mathf.Sign(result.ratio1) * -8, 0);
				}
			}

			oc.OnCollisionWithPlayer(result.ratio2, result.ratio1, _usingNitrogen);

			if (_carCamera == null)
				_carCamera = Game.Instance.MainCamera.GetComponent<CarCamera>();

			// Damage needs a ratio over 0.6 without nitrogen. It restarts the slowdown window and
			// the 0.5 s speed refresh countdown.
			if (!_usingNitrogen && Mathf.Abs(result.ratio1) > k_damage_ratio_scratch)
			{
				_collisionTimer = 0;
				_speedUpdateTimer = 0;
				_selfCarState.OnReceiveDamage(1, CarState.DeathTypes.ByObstacle, other.gameObject);
				_carCamera.OnColliding();
			}

			// The same hit under nitrogen counts as a kill instead of damage.
			if (_usingNitrogen && Mathf.Abs(result.ratio1) > k_damage_ratio_scratch)
			{
				ComBoManager.Instance.KillNumber++;
			}
			
			// An explosion is spawned at the car once health is at or below 0.
			if(_selfCarState.HealthPoint <= 0f && Data.CarExplosionPrefab != null) {
				GameObject boomEffect = GameObject.Instantiate(Data.CarExplosionPrefab) as GameObject;
				boomEffect.transform.position = gameObject.transform.position;
			}

			ShowScratchEffect(result.ratio1 < 0);
			PlayCollisionSound(result.ratio1, pos);
		}
	}

	private void OnCollisionEnter(Collision c) {
        // Any collider whose lowercased name contains death block kills a living car.
        if (_selfCarState.State != CarState.EState.Death && c.gameObject.name.ToLower().Contains("death block"))
        {
			_selfCarState.DeathType = CarState.DeathTypes.ByCorner;
			_selfCarState.DeathInfoMsg = "Collided death block";
            _selfCarState.ChangeState(CarState.EState.Death);
            _sfxCollisionHeavy.Play();

			if(FlurryManager.Instance.FirstTimeMeetTTurn && CornerType == TurnTypes.TShape) {
				FlurryManager.Instance.AddEvent(
					new FlurryEvent1stTTurn("WH_1st_T_turn", false));
				FlurryManager.Instance.FirstTimeMeetTTurn = false;
				FlurryManager.Instance.SaveImmediately(); 
			}
        }
	}
	
	/// <summary>
	/// Compares only the root's x axis. box1's half-width is widened by its yaw: ext = ex·cos +
	/// |ez·sin|. deltaX is positive when box1 overlaps from the left and negative from the right,
	/// and ±box1's full width when its span lies inside box2. Example: box1 spanning −1..1 (width
	/// 2) and box2 0.5..3 give deltaX = 0.5 and ratio1 0.25, a scratch.
	/// </summary>
	public static CollisionResult GetCollisionResult(Transform root, BoxCollider box1, BoxCollider box2) {
		Vector3 center = root.InverseTransformPoint(box1.transform.TransformPoint(box1.center));
		float scale1 = box1.transform.localScale.x;
		float yaw = box1.transform.localEulerAngles.y;
		float ext = box1.extents.x * Mathf.Cos(yaw * Mathf.Deg2Rad) + Mathf.Abs(box1.extents.z * Mathf.Sin(yaw * Mathf.Deg2Rad));
		float min1 = center.x - ext * scale1;
		float max1 = center.x + ext * scale1;

		Vector3 center2 = root.InverseTransformPoint(box2.transform.TransformPoint(box2.center));
		float scale2 = box2.transform.localScale.x;
		float min2 = center2.x - box2.extents.x * scale2;
		float max2 = center2.x + box2.extents.x * scale2;
		
		float deltaX;
		CollisionResult result;
		Vector3 position = Vector3.zero;
		if (min1 < min2) {
			deltaX = max1 - min2;
			position.x = max1 - deltaX / 2;
		}
		else if (max1 > max2) {
			deltaX = min1 - max2;
			position.x = min1 + deltaX / 2;
		}
		else {
			deltaX = center.x < center2.x ? box1.size.x : - box1.size.x;
		}
		// Ratios are the overlap over each box's width and x scale.
		result.ratio1 = deltaX / box1.size.x / scale1;
		result.ratio2 = deltaX / box2.size.x / scale2;
		// The contact point sits at half the lower box's height, at the middle of the overlap in
		// x, and at box1's front face in z.
		float heightMax = box1.size.y > box2.size.y ? box2.size.y / 2 :  box1.size.y / 2;
		
		position.y = heightMax;
		position.z = box1.extents.z * scale1 + center.z;
		
		result.contactPoint = root.TransformPoint(position);

		return result;
	}

	private void OnTrackPatternChange(GameObject trackPattern, TurnTypes turnType) {
		// Only patterns whose tag contains Corner set the pending corner, and the z is backed up
		// for Revive.
		if (trackPattern.tag.Contains("Corner")) {
			_cornerZ = trackPattern.transform.localPosition.z;
			_backupCornerZ = _cornerZ;
			_cornerType = turnType;
		}
	}
	
	private void PlayCollisionSound(float ratio, Vector3 pos)
	{
		// Tier by |ratio|: below 0.6 a scratch sound, below 1 medium, otherwise heavy. The chosen
		// player is moved to the contact point before playing.
		ratio = Mathf.Abs(ratio);
		SfxPlayer sfx = null;
		if (ratio < k_damage_ratio_scratch) {
			int choice = UnityEngine.Random.Range(0, 2);	// 0 <= index <= 1
			if (choice == 0) {
				sfx = _sfxCollisionScratch1;	// 金属类
			} else if (choice == 1) {
				sfx = _sfxCollisionScratch2;	// 肉类
			} else {
				sfx = _sfxCollisionScratch3;	// 玻璃类
			}
			sfx = _sfxCollisionScratch3;
		} else if (ratio < k_damage_ratio_full) {
			sfx = _sfxCollisionMedium;
		} else {
			sfx = _sfxCollisionHeavy;
		}

		sfx.transform.position = pos;
		sfx.Play();
	}

	public void OnWin() {
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	public void SlowDown(float accZ) {
		// Pushes back along forward with a force of 100 × speed / dt.
		rigidbody.AddForce(-100f * _trans.forward * rigidbody.velocity.magnitude / _dt);
	}

	public void PrepareNOSEffect(bool enable) {
		_prepareNitrogen = enable;

        // Animations are named start_lvN or stop_lvN, with N the player's nitrogen level, and play
        // on the first child of each slot.
        string nitrogenLevel = Game.Instance.PlayerProfile.NitrogenLevel.ToString();

		string eEnable = "start_lv" + nitrogenLevel;
		string eDisable = "stop_lv" + nitrogenLevel;
		string ePlayAnimation = enable ? eEnable : eDisable;

		if (_NOSEffectSlotLeft) {
			if (enable) {
				_NOSEffectSlotLeft.gameObject.SetActiveRecursively(true);
			}
			_NOSEffectSlotLeft.GetChild(0).animation.Play(ePlayAnimation, PlayMode.StopAll);
		}

		if (_NOSEffectSlotRight) {
			if (enable) {
				_NOSEffectSlotRight.gameObject.SetActiveRecursively(true);
			}
			_NOSEffectSlotRight.GetChild(0).animation.Play(ePlayAnimation, PlayMode.StopAll);
		}

		// After a stop, DisableNOSEffect runs 3.6 s later; it hides the slots only if nitrogen has
		// not been prepared or entered again by then.
		if(!enable) {
			float delay = 3.6f;
			Invoke("DisableNOSEffect", delay);
		}
	}

	private void ShowNOSEffect(bool enabled) {
		if (enabled) {

		} else {
			DisableNOSEffect();
		}
	}

	private void DisableNOSEffect() {
		// Slots stay visible while nitrogen is in use or being prepared.
		if(_usingNitrogen || _prepareNitrogen) {
			return;
		}
		if (_NOSEffectSlotLeft) {
			_NOSEffectSlotLeft.gameObject.SetActiveRecursively(false);
		}
		
		if (_NOSEffectSlotRight) {
			_NOSEffectSlotRight.gameObject.SetActiveRecursively(false);
		}
	}

	private bool _isSuperNOSMode;

	/// <summary>
	/// True only while nitrogen is active and it was entered with a positive dash distance.
	/// </summary>
	public bool IsInSuperNOSMode {
		get { return _usingNitrogen && _isSuperNOSMode; }
	}
	
	public void EnterNitrogenMode(float dashDistance) {
		_usingNitrogen = true;
		// A positive dash distance selects super mode: speed 300–301, road cleared ahead for that
		// distance, angular drag 15 and steer assist 2. Otherwise the band is the data's nitrogen
		// speeds times the boost rate. _usingNitrogen freezes the band refresh in ApplySpeedLimit.
		_isSuperNOSMode = dashDistance > 0;

		_carCamera.SetLookAtDistance(_data._nitrogenCameraDistance);
		ShowNOSEffect(true);

		// The airflow object is spawned once above the lowest quality level and reused afterwards.
		if(QualitySettings.GetQualityLevel() > 0) {
			if (_airflowGO == null)  _airflowGO = Spawner.Spawn(Game.Instance.airflow, Vector3.zero, Quaternion.identity);
	    	_airflowGO.animation["airflows"].speed = 1;
		}

		if (_isSuperNOSMode) {
			_maxSpeed = k_NOS_rush_speed + 1f;
			_minSpeed = k_NOS_rush_speed;
			_level.ClearRoadForRush(dashDistance);
			rigidbody.angularDrag = 15;
			_autoSteerLevel = 2;
		} else {
			_maxSpeed = _data.NitrogenMaxSpeed * SelfCarState.InUseNitrogenData._boostRate;
			_minSpeed = _data.NitrogenMinSpeed * SelfCarState.InUseNitrogenData._boostRate;
		}
	}

	public void ExitNitrogenMode() {
		// Restores the normal aids and recomputes the band from distance at once instead of
		// waiting for the refresh timer.
		_usingNitrogen = false;
		_isSuperNOSMode = false;
		Game.Instance._mainCamera.GetComponent<CarCamera>().ResetLookAtDistance();
		
		ShowNOSEffect(false);
		
		rigidbody.angularDrag = 0;
		_autoSteerLevel = _data.Esp ? _data.EspLevel : 0.0f;
		GetGradedSpeed(_data, _selfCarState.Distance, out _minSpeed, out _maxSpeed);
	}

	public void PrepareExitNigrogenMode() {
		float minSpeed;
		float maxSpeed;
		GetGradedSpeed(_data, _selfCarState.Distance, out minSpeed, out maxSpeed);
		// Only the minimum speed drops to the graded value; the nitrogen maximum and
		// _usingNitrogen stay in place until ExitNitrogenMode.
		_minSpeed = minSpeed;

		Game.Instance._mainCamera.GetComponent<CarCamera>().ResetLookAtDistance();

		PrepareNOSEffect(false);
	}

	private void ShowSpray(bool enabled) {
		Transform spray = transform.Find("root/SpraySlot");
		spray.gameObject.SetActiveRecursively(enabled);
	}

	private void ShowSnowTrail(bool enabled) {
		Transform snowTrail = transform.Find("root/SnowTrailSlot");
		snowTrail.gameObject.SetActiveRecursively(enabled);
	}

	public DeviceOrientation CurrentDeviceOrientation {
		get { return _currentDeviceOrientation; }
	}

	private float UpdateControlInput() {
		// Returns 0 outside the play state.
		if (Game.Instance.gameState != Game.GameState.GS_Play) {
			return 0;
		}

		float stickValue = 0;
		// Tilt mode uses minus the accelerometer y clamped to ±1 and records it for the corner
		// choice.
		if (SettingsManager.Instance.UseAccControl) {
			stickValue = -Mathf.Clamp(Input.acceleration.y, -1, 1);

			_previousRawSteer = _currentRawSteer;
			_currentRawSteer = stickValue;
			_accSteer = (stickValue - _previousRawSteer) / _dt;
			
			UpdateDeviceOrientation();
		} else if(HUDManager.Instance.CarStick != null) {
			bool isFingerDown = HUDManager.Instance.CarStick.IsFingerDown();
			if (isFingerDown) {
				stickValue = HUDManager.Instance.CarStick.Value;
			} else {
				// With no finger down the stick reads 0 and both offsets reset to 0.
				_diffAccY = 0.0f;
				_centerAccY = 0.0f;
			}
			bool isLeft = (stickValue - _centerAccY) < 0;
			
			
			// handle turning in the middle
			float baseValue = Mathf.Abs(Mathf.Clamp(stickValue - _centerAccY, -1, 1));
			// Example: stick 0.5 becomes 0.35 / 0.85 ≈ 0.41 and is then shaped by DriveFeeling.
			// Anything within 0.15 of center gives 0.
			baseValue -= 0.15f;		// dead zone

			if (_diffAccY != 0f) {
				Debug.Log("accY: " + stickValue + " _centerAccY: " + _centerAccY + " _diffAccY: " + _diffAccY);
			}
			
			if(baseValue > 0) {
				baseValue = Mathf.Clamp01(baseValue / (1 - 0.15f));
				baseValue = Data.DriveFeeling.Evaluate(Mathf.Abs(baseValue));
				baseValue += Mathf.Clamp01(Mathf.Abs(_diffAccY) * 2);
				stickValue = isLeft ? -baseValue : baseValue;
			} else {
				stickValue = 0;
			}
		}

		// clamp steer input
		return Mathf.Clamp(stickValue, -1, 1);
	}

	private float _diffAccY;
	private float _centerAccY;

	private DeviceOrientation _currentDeviceOrientation;
	private float _deviceOrientationTimer;
	private void UpdateDeviceOrientation() {
		// Polls at most every 0.1 s. A portrait reading is adopted and sets the camera view range
		// to 8. Any other reading is mapped to portrait or upside-down by the sign of
		// accelerometer y.
		_deviceOrientationTimer += Time.deltaTime;
		if(_deviceOrientationTimer < 0.1f) {
			return;
		}
		
		DeviceOrientation orientation = Input.deviceOrientation;
		if (orientation != _currentDeviceOrientation) {
			if(orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown) {
				_carCamera.SetViewRangeX(8f);
				_currentDeviceOrientation = orientation;
			} else {
				_currentDeviceOrientation = Input.acceleration.y < 0 ? DeviceOrientation.Portrait : DeviceOrientation.PortraitUpsideDown;
			}
		}
		_deviceOrientationTimer = 0;
	}

	private void ShowScratchEffect(bool isLeft) {
		// Moves the single scratch effect to the hit side's slot, shows it, and restarts its 0.2 s
		// timer.
		_scratchTimer = 0;
		_scratchEffect.parent = isLeft ? _scratchSlotLeft : _scratchSlotRight;
		_scratchEffect.localPosition = Vector3.zero;
		_scratchEffect.localRotation = Quaternion.identity;
		_scratchEffect.renderer.enabled = true;
		_scratchEffect.particleEmitter.enabled = true;
	}

	private void ShowTyreSmokeAtCorner(bool onLeft, bool active) {
		// onLeft lights the left pair and otherwise the right pair; active false hides all four.
		// UpdateCorner passes direction > 0, so a right turn smokes the left tyres.
		_tyreSmokeSlotFL.gameObject.SetActiveRecursively(onLeft && active);
		_tyreSmokeSlotRL.gameObject.SetActiveRecursively(onLeft && active);
		_tyreSmokeSlotFR.gameObject.SetActiveRecursively(!onLeft && active);
		_tyreSmokeSlotRR.gameObject.SetActiveRecursively(!onLeft && active);
	}

	public void setGestureData(CarSteerGesture.GestureData data) {
		// Read by the next UpdateCorner, which then clears it.
		_userGesture = data;
	}

	private float _shakeTimer;

	private float _shakeAmp;

	// This function gets the grade by distance
	public CarControllerData.SpeedGradeDef GetGradedSpeed(CarControllerData data, float distance, out float minSpeed, out float maxSpeed) {
		// Walks down from the last grade to the first whose distance is at or below the given
		// distance, so grades are expected in ascending distance. Below the first grade, grade 0
		// is used. Example: grades at 0, 500 and 1500 with distance 800 give the 500 grade. In the
		// Ready state both outputs are forced to 40, though the found grade is still returned.
		var grades = data.SpeedGrades;
		int i = grades.Length - 1;
		while(i >= 0 && distance < grades[i].distance) {
			--i;
		}
		if(i < 0) {
			i = 0;
		}
		minSpeed = grades[i].minSpeed;
		maxSpeed = grades[i].maxSpeed;

		if(Game.Instance.gameState == Game.GameState.GS_Ready) {
			minSpeed = 40f;
			maxSpeed = 40f;
		}
		return grades[i];
	}


	// x0 y0 = 曲线上的坐标             x1 y1 = 依次确定的顺时针方向的两点坐标  下次用的时候要注意顺逆时针
	// x2 y2 = 这3个点确定的圆心
	public void GetCircleCenter(float x0, float y0, float x1, float y1, float x2, out float y2) {
		// With the helpers giving the line slope and its negative reciprocal, this builds the
		// perpendicular bisector through the midpoint and returns its y at x2. Example: (0,0) and
		// (2,2) give slope 1, perpendicular −1, midpoint (1,1) and dm 2, so x2 = 2 yields y2 = 0,
		// and (2,0) is 2 from both points.
		float k1 = Utils.GetSlopeByTwoPoints(x0, y0, x1, y1);
		float b = y0 - k1 * x0;
		float k2 = Utils.GetPerpendicularSlope(k1);
		float ym = (y0 + y1) / 2;
		float xm = (x0 + x1) / 2;
		float dm = ym - k2 * xm;
		y2 = k2 * x2 + dm;
	}

	/// <summary>
	/// Normal drives freely; InLiveCornerZone waits for a choice; InDeadCornerZone holds until
	/// Reset; AutoCornering runs the scripted orbit.
	/// </summary>
	public enum CarCorneringState{
		Normal,
		InLiveCornerZone,
		InDeadCornerZone,
		AutoCornering,
	}

	/// <summary>
	/// ratio1 and ratio2 are the signed overlap measured in widths of the car box and of the other
	/// box; contactPoint is in world space.
	/// </summary>
	public struct CollisionResult{
		public float ratio1;
		public float ratio2;
		public Vector3 contactPoint;
	}

	public void Revive() {
		// Restores the corner z backed up at pattern entry so the pending corner can trigger
		// again. Reset(false) keeps that backup available for this call.
		_cornerZ = _backupCornerZ;
		rigidbody.angularVelocity = Vector3.zero;
	}
}
