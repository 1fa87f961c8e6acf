/*
 * Runs one roadside obstacle through four states: sleep, idle, alert and flying. Reset puts an
 * obstacle into idle. Update then moves it to alert as the player comes near, and to sleep once
 * the player has gone past it. A head-on call to OnCollisionWithPlayer works out a launch speed
 * and spin. FixedUpdate moves the obstacle by these in the game root's space, and Update puts it
 * to sleep when the flying time runs out. PlayerTrans is static and shared by every obstacle, so
 * it must be set before any obstacle reaches idle.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour 
{
	//碰撞后获得的速度
	public const float CollisionGainedSpeedCoefX = 0.07f;
	public const float CollisionGainedSpeedCoefZ = 1.1f;
	public const float CollisionGainedRotationCoef = 0.1f;
	//碰撞飞行持续时间
	public const float CollisionLastingTime = 0.1f;
	//碰撞减速度
	public const float CollisionAcceleration = 0.03f;


	//失效区占车身宽度比
    private const float CollisionDeadZoneRatio = 0.25f;

	/// <summary>
	/// In this class, any mode other than bothSideEmpty adds a broken effect when the obstacle is
	/// hit head-on.
	/// </summary>
	public enum ObstaclePositionMode
	{
		bothSideEmpty = 0,
		leftEmpty,
		rightEmpty,
		allBlocked
	}
	
	public enum ObstacleState
	{
		sleep = 0,
		idle,
		alert,
		flying
	}
	
	//障碍物数据
	private ObstacleData _data;
	
	public ObstacleController.ObstaclePositionMode _posMode;
	
	//原位置
	private Vector3 _originalPos;
	//原转向
	private Quaternion _originalRotation;

	/// <summary>
	/// Only sleep and alert change the collider. Sleep turns it off and alert turns it on, so idle
	/// and flying keep whatever state the collider already had.
	/// </summary>
	private ObstacleState _state = ObstacleState.sleep;
	
	//bokens;
	public GameObject brokenPrefab;
	private GameObject goBroken;
	
	//游戏场景根节点transform
	private Transform _gameRoot;
	//模式根节点transform
	private Transform _patternRoot;
	
	private Vector3 _speed;
	private Quaternion _rotationSpeed;
	private float _acc;
	private float _flyTimer;
	private Transform _trans;
	private Transform _shadowTrans;
	//相机远裁面
	private float _cameraFarPlane;
	//音效
	protected SfxPlayer collisionSound;
	

	public int damage = 500;
	public int Mass = 500;
	//	金属桶—500N，油桶—350N，锥形桶—200N，障碍盒子—350N，水泥块—550N，轮胎—300N，铁丝网—200N
	
	public float k_collision_flying_time = 3f;
	
	//------------------------properties---------------------
	public ObstacleData Data {
		get {
			return _data;
		}
		set {
			_data = value;
		}
	}
	
	//障碍布局
	public ObstacleController.ObstaclePositionMode PosMode {
		get {
			return _posMode;
		}
	}

	//Vector3 RelativePos will be use this to calc the relative distance.
	static public Transform PlayerTrans { get; set; }
	
	//------------------functions-------------------
	
	void Awake() {
		_trans = transform;
		ChangeState(ObstacleState.sleep);
		// Reset restores this local position and rotation.
		_originalPos = _trans.localPosition;
		_originalRotation = _trans.localRotation;
		_cameraFarPlane = Camera.main.farClipPlane;

		collisionSound = GetComponentInChildren<SfxPlayer>();

		// The search includes the object itself and ignores case, and it keeps the first transform
		// whose name contains "shadow".
		Transform[] trans = _trans.GetComponentsInChildren<Transform>();
		foreach(Transform t in trans)
		{
			if (t.name.ToLower().Contains("shadow"))
			{
				_shadowTrans = t;
				break;
			}
		}
	}
	
	void Start() {
		//get config data from out
		if(Data) {
			damage = Data.Damage;
			Mass = Data.Mass;
			k_collision_flying_time = Data.CollisionDisapperTime;
			brokenPrefab = Data.BrokenPrefab;
		}

		gameObject.layer = LayerMask.NameToLayer("Obstacle");
		// With isTrigger set, a contact with the car or a mutant arrives as OnTriggerEnter rather
		// than as a physical collision.
		collider.isTrigger = true;
		
		_gameRoot = Game.Instance.LevelRootTransform;
		
		ObstacleCreater obstacleCreater = null;
		// The walk starts at the parent and stops at the nearest ancestor that has an
		// ObstacleCreater. If no ancestor has one, the walk runs past the top and leaves
		// _patternRoot null, and the obstacle then never leaves idle.
		_patternRoot = _trans;
		while (obstacleCreater == null && _patternRoot != null) {
			_patternRoot = _patternRoot.parent;
			if (_patternRoot != null) {
				obstacleCreater = _patternRoot.GetComponent<ObstacleCreater>();
			}
		}
		
		Utils.CheckAndDisplayBoxCollder(gameObject);
	}
	
	void Update() {
		switch (_state) {
		case ObstacleState.sleep:
			break;
		case ObstacleState.idle:
			if(_patternRoot != null) {
				if(_patternRoot.localPosition.y == 0) {
					// An example: the obstacle is at z 300 and the player is at z 150. The gap of
					// 150 is under 180, so the obstacle becomes alert.
					if(RelativePos.z - PlayerTrans.localPosition.z < 180) {
						ChangeState(ObstacleState.alert);
					}
				}
			}
			break;
		case ObstacleState.alert:
			var relativeZ = RelativePos.z;
			// The shadow shows while the obstacle is less than 50 ahead of the player and no more
			// than 10 behind. For example, the obstacle at 100 and the player at 60 gives a gap of
			// 40, which is under 50, and 110 is at least 60, so the shadow shows.
			if(relativeZ - PlayerTrans.localPosition.z < 50 && relativeZ + 10 >= PlayerTrans.localPosition.z) {
				if(_shadowTrans != null && !_shadowTrans.renderer.enabled)
				{
					_shadowTrans.renderer.enabled = true;
				}
			}else if(relativeZ + 10 < PlayerTrans.localPosition.z){
				ChangeState(ObstacleState.sleep);
			}
			break;
		case ObstacleState.flying:
			_flyTimer += Time.deltaTime;
			if (_flyTimer > k_collision_flying_time) {
				ChangeState(ObstacleState.sleep);
			}
			break;
		default:
			break;
		}
	}
	
	void FixedUpdate() {
		if (_state == ObstacleState.flying) {
			// Each physics step keeps 97% of the speed. The new position is taken in the game
			// root's space and then turned into world space, so the flight follows the root as it
			// moves.
			_speed *= (1 - _acc);
			
			var pos = RelativePos;
			pos += _speed * Time.deltaTime;
			_trans.position = _gameRoot.TransformPoint(pos);
			_trans.rotation *= _rotationSpeed;
		}
	}
	
	
	//障碍相对位置（相对游戏场景根节点）
	public Vector3 RelativePos {
		get {
			return _gameRoot.InverseTransformPoint(_trans.position);
		}
	}
	
	public void OnCollisionWithPlayer(float obstacleRatio, float carRatio, bool isNitrogenMode) {
		//如果与车头相撞
		if (Mathf.Abs(carRatio) >= 0.6f) {
			if(_patternRoot)
			{
				_patternRoot.GetComponent<CombineChildren>().SwitchToOriginalRenderer();
			}
			
			ChangeState(ObstacleState.flying);
			_flyTimer = 0.0f;
		
			
		
			//用各自的质量来表示碰撞衰减
			float carMass = PlayerTrans.rigidbody.mass;
			float momentum = carMass * Mathf.Abs(PlayerTrans.rigidbody.velocity.magnitude);
			// For example, a car of mass 1000 moving at 20 has momentum 20000. Against Mass 500
			// this gives 40, and times 1.5 the launch strength is 60.
			float launchStrength = (momentum / Mass) * 1.5f;
			
		
			Vector3 relativePos = RelativePos;
			//左右
			float x_left_right = PlayerTrans.localPosition.x - relativePos.x;
			
			//为了以xz平面为基础
			Vector3 forward = Vector3.forward;
			// Dropping y and folding z forward keeps the angle in 0 to 90 degrees. The sign is
			// then flipped for a player on the right, which gives a range of -90 to 90.
			Vector3 center = relativePos - PlayerTrans.localPosition;
			center.y = 0;
			center.z = Mathf.Abs(center.z);
			
			float angle = Vector3.Angle(forward,center);
			if(x_left_right > 0 ) {
				angle = -angle;
			}
			
			// This spin about y is applied once per physics step. With an angle of 30 and a
			// strength of 60 it is 0.1*0.5*60, or 3 degrees per step.
			_rotationSpeed = Quaternion.Euler(0, CollisionGainedRotationCoef * Mathf.Sin(angle * Mathf.Deg2Rad) * launchStrength, 0);

			// The sideways speed pushes the obstacle away from the player's side. With a strength
			// of 60, an x_left_right of 1 and an angle of -30, x is -4.2 and z is 1.1*0.866*60,
			// about 57.2.
			_speed = new Vector3(x_left_right * -CollisionGainedSpeedCoefX * launchStrength, 0, CollisionGainedSpeedCoefZ * Mathf.Cos(angle * Mathf.Deg2Rad) * launchStrength);

			//在喷火状态下，弹飞速度*1.8
			if(isNitrogenMode) {
				_speed *= 1.8f;
			}

			if (collisionSound != null) {
				collisionSound.Play();
			}
			
			_acc = CollisionAcceleration;


			//添加划痕特效
			EffectManager.instance.AddScratchEffectWithGround(_trans,_trans.localPosition,_speed.z);
			if(PosMode != ObstaclePositionMode.bothSideEmpty )
			{
				EffectManager.instance.AddObstacleBrokenEffect(_trans,relativePos,PosMode,carRatio);
			}
		}
	}
	
	public void ChangeState(ObstacleState newState) {
		switch (newState) {
		case ObstacleState.sleep:
			collider.enabled = false;
			break;
		case ObstacleState.idle:
			break;
		case ObstacleState.alert:
			collider.enabled = true;
			break;
		case ObstacleState.flying:
			break;
		}
		
		_state = newState;
	}
	
	public void BlownUp() {
	}

	/// <summary>
	/// The leftover flight speed stays set, but idle stops FixedUpdate from moving the obstacle.
	/// </summary>
	public void Reset() {
		_trans.localRotation = _originalRotation;
		_trans.localPosition = _originalPos;

		if(_shadowTrans != null)
		{
			_shadowTrans.renderer.enabled = false;
		}

		ResetState();
	}
	
	public void ResetState() {
		ChangeState(ObstacleController.ObstacleState.idle);
	}
	
	/// <summary>
	/// The mutant check and the car check are independent, so an object with both components gets
	/// both. A mounted mutant takes the obstacle's damage unless it is self-exploding. An unmounted
	/// self-exploder switches to its attack state, and any other unmounted mutant takes damage
	/// equal to its full max HP.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		
		Mutant mutant  = other.gameObject.GetComponent<Mutant>();
		if(mutant != null) {
			
			if(mutant.IsMountOnCar)
			{
			    if (mutant.IsSelfExplosion==false)
				    mutant.OnReceiveDamage(damage,Mutant.HurtTypes.Obstacle);
			}
			else
			{
				if(mutant.IsSelfExplosion)
				{
					mutant.ChangeState(Mutant.EState.AttackAtcion);
				}
				else
				{
				    mutant.OnReceiveDamage(mutant.Data._maxHP, Mutant.HurtTypes.Obstacle);
				}
			}
		}
		
		CarController cc = other.gameObject.GetComponent<CarController>();
		if(cc != null)
		{
			Collider col = this.gameObject.GetComponent<Collider>();
			if(col != null)
			{
				cc.ManualOnTriggerEnter(col);
			}
		}
	}
	
	//if this is alert when the trigger enters , then it sends effect ,sound and do something
	public bool AcceptCarHit { 
		// True only while the obstacle is alert.
		get {
			return _state == ObstacleState.alert;
		}
	}
}
