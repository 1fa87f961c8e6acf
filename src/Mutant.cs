/*
 * Runs one roadside enemy through its life: patrolling, alerting, dashing, jumping onto the
 * player's car, hanging and attacking, being hurt or weakened, then dying or being thrown off, and
 * finally returning to a hidden Idle state so it can be used again. Assigning Data runs Init,
 * which sets up materials, sound players, animation clips and events, and then calls Reset;
 * SetPosition then places the instance and ChangeState starts it. Two layered state machines share
 * the fields below: EState picks the per-frame behaviour (Ready, Jump and Dash run in FixedUpdate,
 * the rest in Update), while BodyStates does the low-level standing, turning and walking toward
 * _moveTargetPoint. Damage arrives through OnReceiveDamage, OnReceiveBombDamage and trigger
 * contacts, and entering Die pays out loot, statistics and task counters and can hand the body to
 * InertiaMove. Animation events call PrepareAttackFroce, StartAttackFroce and OnFallToTheGround to
 * time attacks and falls.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Mutant
/// </summary>
public class Mutant : MonoBehaviour, IHPBar
{
		//受击方式
		public enum HurtTypes
		{
				/// <summary>
				/// Values are used as array indices ((int)_deathWay) into the statistics and task
				/// death-counter tables, so reordering them changes which counter each death lands
				/// in.
				/// </summary>
				Shoot, //射击,弹射
				Obstacle, //障碍物
                Fall, // 掉落
                Collide, // 碰撞
                Bomb, // 炸弹
                BombMyself, // 炸弹自爆
                Shock, // 电击
                Strike,
                ThrownOut,
                Count,
		}

		//状态
		public enum EState
		{
                /// <summary>
                /// Entering Idle runs the miss-explosion reward check, calls Reset and deactivates
                /// the GameObject, so Idle means hidden and ready for reuse.
                /// </summary>
                Idle, //不存在
				Ready, //跳跃准备状态
				Jump, //跳跃状态:飞出去後
				Hang, //挂住状态
				AttackReady, //准备攻击DE状态
				AttackAtcion, //攻击DE状态
				Hurt, //受击状态
				Die, //死亡状态
                Weak,
                Alert,
                Patrol,
                Dash,
                ThrownOut,
		}
        
		//状态
		public enum BodyStates
		{
				/// <summary>
				/// Sub-state run by UpdateBodyState during Ready, Patrol, Alert and Dash;
				/// ChangeBodyState ignores a request for the state already current.
				/// </summary>
				Idle, //等待
				Stay, ///停顿
				Move, //巡逻
				Run, //奔跑
				LookTarget, //转身面对目标
                Hurt,
                Jump,
		}

		//挂载的位置枚举
		public enum EAnchorPos
		{
				/// <summary>
				/// IsOnCarLeft treats LeftFront and LeftBack as the left side and the two Right
				/// values as the right; None makes it compare positions instead.
				/// </summary>
				None, //未定义
				LeftFront, //左前
				LeftBack, //左后
				RightFront, //右前
				RightBack, //右后
				Count,
		}

		public enum AttackTypes
		{
				/// <summary>
				/// Values index the static _SInitAnimationEvents array, which is sized by Count;
				/// Explosive is what IsSelfExplosion tests for.
				/// </summary>
				Drag, //拖拽
				Pound, //重击
				Explosive,
				Count
		}
		
		/// <summary>
		/// Names under which clips are stored on the renderers' Animation components;
		/// UsingCartoonShader and Reset look the clips up by these names.
		/// </summary>
		private const string _selfBlinkAnamtionName = "Blink";
        private const string _fadeInAnamtionName = "FadeIn";

		//数值
		public MutantData Data {
				get { return _data;}
				// Every assignment re-runs Init, so setting Data is how an instance is configured
				// for an enemy type; Init needs _myTR, which Awake caches.
				set {
						_data = value;
						Init ();
				}
		}

		private MutantData _data;

		public AttackInfo AttackInformation {
				get { return _attackInformation;}
				set { _attackInformation = value;}
		}

	
		public AttackTypes AttackType {
				get {return Data._attackType;}
		}

		//是否是自爆怪
		public bool IsSelfExplosion {
				get {return Data._attackType == AttackTypes.Explosive;}
		}

		//警戒状态
		public bool Alarm {
				get {return _alarm;}
				set {
					_alarm = value;
					// Only a patrolling enemy reacts: it aims 10 units toward local -z, turns to
					// face that point and enters Alert. Setting the flag in any other state just
					// stores it.
					if (_alarm && State == EState.Patrol) {
						_moveTargetPoint = _myTR.localPosition + Vector3.forward * -10f;
						ChangeBodyState(BodyStates.LookTarget);
						ChangeState(EState.Alert);
					}		
				}
		}

		/// <summary>
		/// Filled once by Init with every child SkinnedMeshRenderer; UsingCartoonShader indexes it,
		/// so Data must be set before that property is used.
		/// </summary>
		UnityEngine.Renderer[] _meshRenderers;
		
		private AttackInfo _attackInformation;
		
		private const int MIN_HP = 1000;
		/// <summary>
		/// Starting value only: Reset, which Init calls, replaces it with Data._maxHP.
		/// </summary>
		private float _healthPoint = MIN_HP;
		
		public int HP {
				// Rounds down, so 12.7 remaining health reads as 12.
				get { return Mathf.FloorToInt(_healthPoint); }
		}
	
		//恢复生命
		private float _autoRecoverTimeTick;
		
		public Transform TargetTransform {
				get { return _targetTransform; }
				set { _targetTransform = value; }
		}
		
		public Vector3 TargetLocalPosition {
				get {
						// Converts the target's world position into level-root space, so the jump
						// and dash math can compare it with the enemy's local position; a null
						// TargetTransform makes this throw.
						return Game.Instance.LevelRootTransform.InverseTransformPoint(TargetTransform.position);
				}
		}

		public EAnchorPos AnchorPos {
				get { return _anchorPos; }
		}

		public bool IsMountOnCar {
			get { 
					return _isMountOnCar;
			}
		}

		public bool IsFaceToLeft {
			get { 
					return _isFaceToLeft;
			}
		}

		public Vector3 Forward {
			get { 
					// Local facing direction; the Fall death slide in Update moves along it.
					return _myTR.localRotation * Vector3.forward;
			}
		}

		public HurtTypes DeathWay{
			get { 
					return _deathWay; 
			}	
		}

		public BodyStates BodyState {
			get { 
					return _bodyState;
			}
		}

		public EState State {
				get { 
						return _state;
				}
		}

		public float Distance {
				get { 
						return _distance;
				}
		}

		/// <summary>
		/// 用来判断是否第一次出现在触发Update动画下，目前仅用于几种被碰撞死的类型
		/// </summary>
		public bool HasMeetIt {
			get { 
					return _hasMeetIt;
			}
			set { 
					_hasMeetIt = value;
			}
		}

		/// <summary>
		/// 用来判断是否此mutant已被处理了，mutant已死，其内存可以被释放了。
		/// 无论是mutantmanager或mutant自身
		/// </summary>
		public bool HasHandleMountOnCar {
			get { 
					return _hasHandleMountOnCar;
			}
			set { 
					_hasHandleMountOnCar = value;
			}
		}
		
		/// <summary>
		/// 持续停留的教程
		/// </summary>
		public bool HasTriggerStayTutorial {
			get { 
					return _hasTriggerStayTutorial;
			}
			set { 
					_hasTriggerStayTutorial = value;
			}
		}
		
		/// <summary>
		/// 遇见时的教程
		/// </summary>
		public bool HasTriggerMeetTutorial {
			get { 
					return _hasTriggerMeetTutorial;
			}
			set { 
					_hasTriggerMeetTutorial = value;
			}
		}

		public bool UsingCartoonShader {
				get {
						return _usingCartoonShader;
				}
				set {
						_usingCartoonShader = value;

						// Turning it on swaps every renderer's shared material to the outline
						// shader, makes sure each renderer has an Animation component, adds a
						// FadeIn clip where missing, then plays FadeIn and queues Blink after it
						// where that clip exists. Because sharedMaterial is changed, every other
						// renderer using the same material changes as well.
						if (_usingCartoonShader) {
								for (int i = 0; i < _meshRenderers.Length; i++) {
										_meshRenderers [i].sharedMaterial.shader = Shader.Find ("Outlined/Diffuse");
								}
								
								if (_blinkAnimation == null) {
										// Renderer 0's Animation is kept in _blinkAnimation; for a
										// self-exploding enemy Init has already created it and
										// given it the Blink clip.
										_blinkAnimation = _meshRenderers [0].gameObject.AddComponent<Animation> ();
								}
										
								// Starts at 1 because renderer 0 was handled just above.
								for (int i = 1; i < _meshRenderers.Length; i++) {
										if (_meshRenderers [i].animation == null) {
												_meshRenderers [i].gameObject.AddComponent<Animation> ();
										}
								}
								
								for (int i = 0; i < _meshRenderers.Length; i++) {
										if (_meshRenderers [i].animation.GetClip (_fadeInAnamtionName) == null) {
												AnimationClip ac = new AnimationClip ();
												// An empty path targets the renderer's own material;
												// EaseInOut(0, 0, 2, 1) raises outline alpha from 0
												// at 0 s to 1 at 2 s.
												ac.SetCurve (string.Empty, typeof(Material), "_OutlineColor.a", AnimationCurve.EaseInOut (0f, 0f, 2f, 1f));
												ac.wrapMode = WrapMode.Once;
												_meshRenderers [i].animation.AddClip (ac, _fadeInAnamtionName);
										}
								}
								
								for (int i = 0; i < _meshRenderers.Length; i++) {
										if (_meshRenderers [i].animation.GetClip (_fadeInAnamtionName) != null) {
												_meshRenderers [i].animation.Play (_fadeInAnamtionName);
												
												if (_meshRenderers [i].animation.GetClip (_selfBlinkAnamtionName) != null) {
														// CompleteOthers makes Blink wait until FadeIn has
														// finished.
														_meshRenderers [i].animation.PlayQueued (_selfBlinkAnamtionName, QueueMode.CompleteOthers, PlayMode.StopAll);
												}
										}
								}
						} else {
								// Turning it off only swaps the shader; added Animation components
								// and clips stay.
								for (int i = 0; i < _meshRenderers.Length; i++) {
										_meshRenderers [i].sharedMaterial.shader = Shader.Find ("Mobile/Diffuse");
								}
						}
				}
		}

		//目标车辆
		private Transform _targetTransform;
		
		//挂
		private EAnchorPos _anchorPos;
		
		/// <summary>
		/// Seconds spent hanging since the last Hang entry; UpdateForAttack compares it with
		/// Data._attackInterval.
		/// </summary>
		private float _attackTime;

		/// <summary>
		/// Set just before entering Die; it picks the death animation, sound, loot and inertia in
		/// OnEnterState and indexes the death counters.
		/// </summary>
		private HurtTypes _deathWay;

		private bool _isMountOnCar;

		/// <summary>
		/// Path length covered in the current jump; reaching Data._jumpDistanceMax turns the jump
		/// into a Fall death.
		/// </summary>
		private float _curJumpDistance;
	
		/// <summary>
		/// Shared by walk, run and jump movement, and by the slide after a Fall death, where Update
		/// decelerates it.
		/// </summary>
		private float _moveSpeed;
		
		/// <summary>
		/// World-space velocity used while ThrownOut; its y part is fixed to 5 when the throw
		/// starts.
		/// </summary>
		Vector3 _flyVelocity;

		/// <summary>
		/// Lookups index this array with (int)MutantAnimList values, so entry i must be the name of
		/// the enum member whose value is i.
		/// </summary>
		public static string[] MutantAnimNames = {
				MutantAnimList.Alert.ToString(),
				MutantAnimList.Attack.ToString(),
				MutantAnimList.Attack_02.ToString(),
				MutantAnimList.Catch.ToString(),
				MutantAnimList.Die.ToString(),
				MutantAnimList.DieCollideLeft.ToString(),
				MutantAnimList.DieCollideRight.ToString(),
				MutantAnimList.DieFall.ToString(),
				MutantAnimList.DieObstacleLeft.ToString(),
				MutantAnimList.DieObstacleRight.ToString(),
				MutantAnimList.Eat.ToString(),
				MutantAnimList.Fly.ToString(),
				MutantAnimList.HangingEnd.ToString(),
				MutantAnimList.HangingLoop.ToString(),
				MutantAnimList.HangingStart.ToString(),
				MutantAnimList.Hit.ToString(),
				MutantAnimList.Hold.ToString(),
				MutantAnimList.HurtLeft.ToString(),
				MutantAnimList.HurtRight.ToString(),
				MutantAnimList.Jump.ToString(),
				MutantAnimList.KnockBack.ToString(),
				MutantAnimList.Run.ToString(),
				MutantAnimList.ShockOver.ToString(),
				MutantAnimList.ShockStart.ToString(),
				MutantAnimList.Stand.ToString(),
				MutantAnimList.Walk.ToString(),
				MutantAnimList.ThrowOut.ToString(),
		};

		/// <summary>
		/// Static, so shared by every instance: once events have been added for an attack type,
		/// later instances of that type skip adding them.
		/// </summary>
		public static bool[] _SInitAnimationEvents = new bool[(int)AttackTypes.Count];
		private int _damageTextureIndex;
		
		private bool _alarm;
		
		/// <summary>
		/// Added to the position once per frame in UpdateBomb, so it is a per-frame displacement
		/// rather than a per-second velocity.
		/// </summary>
		private Vector3 _bombVelocity = Vector3.zero;

		/// <summary>
		/// Chooses which side UpdateJump clamps the jump yaw to: 30 degrees when true, 330 when
		/// false.
		/// </summary>
		private bool _isFaceToLeft;
		/// <summary>
		/// Slerp speed factor per second: 3 while patrolling, 6 while dashing, 16 for jumping and
		/// for a self-exploding dash.
		/// </summary>
		private float _rotationSpeed = 10;
		
		/// <summary>
		/// Car position in level-root space, refreshed each jump step by UpdateTargetPosForJump.
		/// </summary>
		Vector3 _targetPos = Vector3.zero;
		
		//怪和车和地面的夹角
		private float _preV;

		//怪和车之间的距离
		float _targetDistance;
		/// <summary>
		/// Animation on renderer 0; holds the Blink clip for self-exploding enemies, and Reset
		/// restores that clip's speed.
		/// </summary>
		private Animation _blinkAnimation;

		private Transform _myTR;
		
		/// <summary>
		/// Centre of the patrol area, recorded on entering Patrol; SelectPatrolPoint picks points
		/// around it.
		/// </summary>
		private Vector3 _potralOriginalPosition;
		
		/// <summary>
		/// Stays null when the quality level is 0, in which case UpdateShadow does nothing.
		/// </summary>
		private Transform _shadowTR;
		
		//腰部信息,射击会用到,包括位置信息和伤害反馈效果
		private Transform _pelvisTR;
		
		/// <summary>
		/// Looked up by Data._exclamationMarkSlotName; it anchors the exclamation mark, explosion
		/// fire and HP bar position, and is the alarm raycast's origin.
		/// </summary>
		private Transform _headTopTR;

		private float _meetTime = float.MaxValue;
		
		//车辆踏脚的位置
		private Vector3 _pedalPos = Vector3.zero;
		
		
		/// <summary>
		/// Copy of Data._scale; mirroring and SetVisualSize are derived from it so the normal size
		/// can always be restored.
		/// </summary>
		private Vector3 _originalLocalScale = Vector3.zero;

		private bool _usingCartoonShader = true;
		
		//怪在地面时有两种攻击方式分别是敲击和击打
		private MutantAnimList _attackAnimIndex = MutantAnimList.Attack;
		
		/// <summary>
		/// Predicted meeting point with the car from the last jump step.
		/// </summary>
		Vector3 _meetPos = Vector3.zero;
		
		/// <summary>
		/// Created once per instance and parented under the head-top slot.
		/// </summary>
		GameObject _explosionFire;
		
		//上一次接近的目标点坐标,用来计算目的地的速度和方向,从而判断怎样可以最好命时机跳出
		Vector3 _prvTargetPos = Vector3.zero;

		/// <summary>
		/// Track distance: _baseDistance plus local z, compared with the player's distance for
		/// alarm, alert and give-up checks.
		/// </summary>
		private float _distance;
		private float _baseDistance; 

		/// <summary>
		/// Spawned when entering Alert, destroyed when entering Hang or Die.
		/// </summary>
		GameObject _exclamationMarkGO;

		/// <summary>
		/// Set when a self-exploding enemy gets close during its dash, cleared when it actually
		/// explodes; entering Idle pays a reward if it is still set.
		/// </summary>
		bool _isPerfectDeath;
		
		/// <summary>
		/// Set by the Pound prepare event and cleared by the strike event; hurting the enemy in
		/// between pays the break-attack reward once.
		/// </summary>
		bool _isPerfectBreakAttack;
		
		bool _hasMeetIt;
		
		bool _hasHandleMountOnCar;
		
		bool _hasTriggerStayTutorial;
		
		bool _hasTriggerMeetTutorial;
		
		// 上一个身体状态
		private BodyStates _prvBodyState;
		// 身体状态, 决定巡逻时状态
		private BodyStates _bodyState;
		/// <summary>
		/// The state.
		/// </summary>
		private EState _state;
		/// <summary>
		/// 先前的状态
		/// </summary>
		private EState _prvState;

		protected SfxPlayer _jumpSound;
		protected SfxPlayer _hurtSound;
		protected SfxPlayer _readyJumpSound;
		protected SfxPlayer _runOverSound;
		protected SfxPlayer _scrapeSound;
		protected SfxPlayer _armoredAttackSound;
		protected SfxPlayer _armoredPrepareAttackSound;  
		protected SfxPlayer _explodeSound;

		CarController _player;

		Vector3 _moveTargetPoint;

		/// <summary>
		/// Time.time when Stay began; together with _stayTime it decides when Stay ends.
		/// </summary>
		float _bodyStateEntryTime;
		
		/// <summary>
		/// Centre and radius of the sphere probe that stops movement in front of colliders; both
		/// come from the BoxCollider in Init.
		/// </summary>
		Vector3 _sphereCenter;
		
		float _sphereRadius;

		/// <summary>
		/// Rotation that UpdateBodyRotation turns toward; only its yaw is compared.
		/// </summary>
		Quaternion _targeRotation;
		
		/// <summary>
		/// Random 0.5 to 2 seconds chosen on entering Stay.
		/// </summary>
		float _stayTime;
		
		//与正常车头方向夹角,偏差大的话会降速,直至停下后调整方向后再移动
		float _bodyToTargetAngel;
		
		//车辆抛出去的方向,-1为向左
		float _throwDirection;

		private void Awake ()
		{
				// Cached transform used by every other method; Init and Data assignment depend on
				// it being set first.
				_myTR = transform;
				
				if (QualitySettings.GetQualityLevel () > 0) {
						_shadowTR = _myTR.FindChild ("shadow");
				}
		}

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
				// Stops any playing clip whenever the component or object is disabled, including
				// the SetActive(false) done on entering Idle.
				animation.Stop ();
		}

		void OnDestroy ()
		{
		}

		public void ChangeState (EState state)
		{
				// Re-entering the current state is a no-op, so enter handlers never run twice in a
				// row for the same state.
				if (_state == state) {
						return;
				}
				
				// _state already holds the new value while the handlers run, and enter handlers
				// may call ChangeState again (Idle runs Reset; a jump step can end in Die), so
				// nested transitions complete inside this call.
				_prvState = _state;
				_state = state;
				
				OnExitState (_prvState);
				OnEnterState (_state);
		}

		public void SetAnchorPos (EAnchorPos anchorPos)
		{
				_anchorPos = anchorPos;
		}
		
		public void SetPosition (float baseDistance, Vector3 pos, EAnchorPos anchorPos)
		{
				// Random.Range with ints excludes the upper bound, so the starting yaw is a whole
				// degree from 0 to 359; facing side is taken from the anchor set just before.
				_baseDistance = baseDistance; 
				_myTR.localPosition = pos;
				_anchorPos = anchorPos;
				_isFaceToLeft = IsOnCarLeft();
				_myTR.localRotation = Quaternion.Euler (0f, Random.Range (0, 360), 0f);
				
				UpdateDistance ();
		}
		
		void Init ()
		{
				// Re-looked up on every Init because the slot name comes from Data, while the
				// pelvis and renderers below are found only once.
				_headTopTR = _myTR.FindChild (Data._exclamationMarkSlotName);
				
				if (_pelvisTR == null) {
						_pelvisTR = _myTR.FindChild ("Bip001/Bip001 Pelvis");
				}
				
				if (_meshRenderers == null) {
						_meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> ();
				}

				// Below quality level 2 the last two renderers get the far material; with 5
				// renderers, indices 0 to 2 get _material and 3 and 4 get _farMaterial.
				for (int i = 0; i < _meshRenderers.Length; i++) {
                        if (QualitySettings.GetQualityLevel() < 2) {
								if (i < _meshRenderers.Length - 2) {
										_meshRenderers [i].sharedMaterial = Data._material;
								} else {
										_meshRenderers [i].sharedMaterial = Data._farMaterial;
								}
						} else {
								_meshRenderers [i].sharedMaterial = Data._material;
						}
				}
				
				_originalLocalScale = Data._scale;
				_myTR.localScale = _originalLocalScale;
				
				BoxCollider box = GetComponent<BoxCollider> ();
				
				// Probe sphere sits at the top centre of the box, with radius equal to the box
				// depth times the x scale, e.g. depth 2 and scale 1.5 give radius 3.
				_sphereCenter = box.center + Vector3.up * box.size.y / 2;
				_sphereRadius = box.size.z * _originalLocalScale.x;

				GameObject soundObject = null;
				
				// Each sound player is instantiated only when still missing and the prefab exists,
				// so repeated Init calls on a reused instance do not duplicate them.
				if (_jumpSound == null && Data._soundData.JumpPrefab != null) {
						soundObject = Instantiate (Data._soundData.JumpPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_jumpSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_hurtSound == null && Data._soundData.HurtPrefab != null) {
						soundObject = Instantiate (Data._soundData.HurtPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_hurtSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_readyJumpSound == null && Data._soundData.ReadyJumpPrefab != null) {
						soundObject = Instantiate (Data._soundData.ReadyJumpPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_readyJumpSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_runOverSound == null && Data._soundData.RunOverPrefab != null) {
						soundObject = Instantiate (Data._soundData.RunOverPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_runOverSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_scrapeSound == null && Data._soundData.ScrapePrefab != null) {
						soundObject = Instantiate (Data._soundData.ScrapePrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_scrapeSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_armoredAttackSound == null && Data._soundData.ArmoredAttackPrefab != null) {
						soundObject = Instantiate (Data._soundData.ArmoredAttackPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_armoredAttackSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_armoredPrepareAttackSound == null && Data._soundData.ArmoredPrepareAttackPrefab != null) {
						soundObject = Instantiate (Data._soundData.ArmoredPrepareAttackPrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_armoredPrepareAttackSound = soundObject.GetComponent<SfxPlayer> ();
				}

				if (_explodeSound == null && Data._soundData.ExplodePrefab != null) {
						soundObject = Instantiate (Data._soundData.ExplodePrefab) as GameObject;
						Utils.SetParent (soundObject, _myTR);
						_explodeSound = soundObject.GetComponent<SfxPlayer> ();
				}

				// Self-exploding enemies get the Blink clip and a fire effect, each created only
				// once per instance.
				if (IsSelfExplosion) {
						if (_blinkAnimation == null) {
								_blinkAnimation = _meshRenderers [0].gameObject.AddComponent<Animation> ();
								_blinkAnimation.AddClip (Data._blinkAnimClip, _selfBlinkAnamtionName);	
						}
						
						if (_explosionFire == null) {
								_explosionFire = Instantiate (Data.ExplosionFirePrefab) as GameObject;
								Utils.SetParent (_explosionFire, _headTopTR);
						}
				} 
				
				// Clips are added only when the Animation component is empty, so a reused instance
				// keeps its first set even if Data changes to another type.
				if (animation.GetClipCount () == 0) {
						foreach (AnimationClip clip in Data._animationData._animationClips) {
								animation.AddClip (clip, clip.name);
						}

						// Drag gets one attack event at frame 24; Pound gets prepare events at
						// frame 23 on both attack clips and strike events at 54 and 49. Both
						// register OnFallToTheGround on the Die clip.
						if (!_SInitAnimationEvents [(int)Data._attackType]) {
								if (Data._attackType == AttackTypes.Drag) {
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Attack], "StartAttackFroce", 24);
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Die], "OnFallToTheGround");
								} else if (Data._attackType == AttackTypes.Pound) {
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Attack], "PrepareAttackFroce", 23);
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Attack_02], "PrepareAttackFroce", 23);
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Attack], "StartAttackFroce", 54);
										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Attack_02], "StartAttackFroce", 49);

										Utils.AddAnimationEvent (animation, MutantAnimNames [(int)MutantAnimList.Die], "OnFallToTheGround");
								}
						}
						
						// Drag and Pound enemies play Run at double speed.
						if (Data._attackType == AttackTypes.Drag || Data._attackType == AttackTypes.Pound) {
								animation [MutantAnimNames [(int)MutantAnimList.Run]].speed = 2;
						}

						// Marked for every attack type, Explosive included, even though Explosive
						// adds no events.
						_SInitAnimationEvents [(int)Data._attackType] = true;
				}
				
				if (_attackInformation == null) {
						_attackInformation = new AttackInfo ();
				}
				
				_attackInformation.Data = Data._dragAttackInfoData;
				// Reset needs _attackInformation, so it must come after the lines above.
				Reset ();

				_player = Game.Instance.Player;

				// 检查boxcollider
				Utils.CheckAndDisplayBoxCollder (gameObject);
		}
		
		void OnDrawGizmos ()
		{
		}

		public void Reset ()
		{	
				// Cancels a pending CheckPerfectScratchReward scheduled on an Obstacle death.
				CancelInvoke ();
				
				HPBarManager.Instance.Remove (this);
				
				_alarm = false;
				ChangeDamageTexture (0);
				
				_attackInformation.AttackTimes = 0;
				_isMountOnCar = false;
				_healthPoint = Data._maxHP;
				// Set directly instead of through ChangeState, so no enter or exit handlers run
				// during a reset.
				_state = EState.Idle;
				_prvState = EState.Idle;
				_anchorPos = EAnchorPos.None;
				_attackTime = 0f;

				// Reparents before zeroing position, so the zero is relative to the spawner root
				// rather than the car.
				ResetParent ();

				_myTR.localPosition = Vector3.zero;
				_myTR.localScale = _originalLocalScale;

				ResetJumpData ();
				
				// Restores the Blink clip's normal speed for self-exploding enemies.
				if (IsSelfExplosion) {
						_blinkAnimation [_selfBlinkAnamtionName].speed = 1;
				}
				animation.Stop ();

				_distance = 0;
				_baseDistance = 0;

				if (_shadowTR) {
						_shadowTR.localPosition = Vector3.zero;
				}
				_hasMeetIt = false;
				_hasHandleMountOnCar = false;
				_hasTriggerStayTutorial = false;
				_hasTriggerMeetTutorial = false;
				_isPerfectDeath = false;
				_isPerfectBreakAttack = false;
				
                // Stops any death slide left over from the previous life.
                InertiaMove move = gameObject.GetComponent<InertiaMove>();
                if (move != null)
                {
                    move.enabled = false;
                }
        }
		
		void AutoRecoverHealth ()
		{
				// Healing starts only after _autoRecoverTimeTick reaches Data._autoRecoverTime;
				// the tick is then held at that value, so from then on health rises every frame
				// until damage or a new Hang or AttackReady entry sets it back to 0.
				if (Data._isAutoRecoverHealth) {
						_autoRecoverTimeTick += Time.deltaTime;
						
						if (_autoRecoverTimeTick >= Data._autoRecoverTime) {
								_autoRecoverTimeTick = Data._autoRecoverTime;
								
								// Rate is per second: with a factor of 50 and a 0.02 s frame,
								// health rises by 1 per frame, and it is clamped to Data._maxHP.
								_healthPoint += Data._autoRecoverHPFactor * Time.deltaTime;
								if (_healthPoint > Data._maxHP) {
										_healthPoint = Data._maxHP;
										
										if (_damageTextureIndex != 0) {
												ChangeDamageTexture (0);
										}
								} else if (_healthPoint / Data._maxHP < 0.5f && _damageTextureIndex != 2) {
										ChangeDamageTexture (2);
								} else if (_damageTextureIndex != 1) {
										ChangeDamageTexture (1);
								}
						}
				}
		}

		// 基于物理运动，我们在FixedUpdate中进行运动过程相关的处理
		void FixedUpdate ()
		{
				// Ready, Jump and Dash run here; inside FixedUpdate Time.deltaTime is the fixed
				// step, which the jump speed estimate divides by.
				if (Game.Instance.IsPause ()) {
						return;
				}
				
				if (!CheatManager.Instance.EnemyEnabled) {
						return;
				}
				
				switch (State) {
				case EState.Ready:
						UpdateReady ();
						break;
				case EState.Jump:
						UpdateJump ();
						break;
                case EState.Dash:
                        UpdateDash();
                        break;
				}
		}
		
		void Update ()
		{
				if (Game.Instance.IsPause ()) {
						return;
				}
				
				if (!CheatManager.Instance.EnemyEnabled) {
						return;
				}
				

				
				// Per-frame logic for the other states; pausing or disabling enemies freezes both
				// loops.
				switch (State) {
				case EState.Idle:
						break;
				case EState.Hang:
						UpdateForAttack ();
						
						AutoRecoverHealth();
						
						break;
				case EState.AttackReady:
						AutoRecoverHealth();
						break;
				case EState.AttackAtcion:
						// A self-exploding attack goes to Idle first, which resets and hides the
						// enemy, and only then deals its damage.
						if (IsSelfExplosion) {
								ChangeState(EState.Idle);

								// No damage while the car is using nitrogen;
								// Data._useExplosionForce chooses bomb damage over a normal hit
								// with screen shake.
								if (_player.SelfCarState.State != CarState.EState.UsingNitrogen) {
										//后面车道怪爆炸,此时没有受到伤害,但由于使用了Nitrogen,则会死亡.所以这里做了修改
										if (Data._useExplosionForce) {
												MutantManager.Instance.PlayerState.OnReceiveBombDamage (Data._damage, CarState.DeathTypes.ByMutant, gameObject);
										} else {
												_player.Shake();
												MutantManager.Instance.PlayerState.OnReceiveDamage (Data._damage, CarState.DeathTypes.ByMutant, gameObject);
										}
								}
								
						} else if (!animation.IsPlaying (MutantAnimNames [(int)_attackAnimIndex])) {
								// Non-exploding attackers go back to Hang once the chosen attack
								// clip stops.
								ChangeState (EState.Hang);
						} 
						break;
				case EState.Die:
						// Bomb deaths do not end with the animation; UpdateBomb drives them until
						// CheckFarawayPlayer sends them to Idle.
						if (!animation.isPlaying && _deathWay != HurtTypes.Bomb) {
								ChangeState (EState.Idle);
						}

						if (_deathWay == HurtTypes.Fall) {
								// Slides on with the jump speed it had, losing 20 per second: from
								// 20 it stops after 1 s, about 10 units further.
								if (_moveSpeed > 0f) {
										_moveSpeed -= 20f * Time.deltaTime;
										
										Vector3 moveForward = Forward * _moveSpeed * Time.deltaTime;
										_myTR.localPosition += moveForward; 
								}
						} else if (_deathWay == HurtTypes.Bomb) {
								UpdateBomb ();
						}
						
						break;
				case EState.Hurt:
						// After a Weak episode the mirrored scale is restored once the Hurt clip
						// (HangingEnd) finishes, and the enemy goes back to hanging.
						if (!animation.isPlaying) {
								if (_prvState == EState.Weak) {
										_myTR.localScale = _originalLocalScale;
								}
								
							ChangeState(EState.Hang);
						}
						break;
				case EState.Weak:
						break;

                case EState.Alert:
					// Alert ends when its clip stops; UpdateAlert still runs this frame and can
					// also switch to Dash.
					if (!animation.isPlaying) {
                        ChangeState(EState.Dash);
					} 
                        UpdateAlert();
                        break;
                case EState.Patrol:
                        UpdatePatrol();
                        break;
                case EState.ThrownOut:
                        UpdateThrownOut();
                        break;
				}
				
				// Shadow follows the pelvis in every visible state.
				if (State != EState.Idle) {
						UpdateShadow ();
				}
		}

		/// <summary>
		/// 状态进入
		/// </summary>
		/// <param name="state">State.</param>
		void OnEnterState (EState state)
		{
				switch (state) {
				case EState.Idle:
					// Reward check must come before Reset, which clears _isPerfectDeath.
					CheckPerfectMissExplosionReward();
					Reset ();
					
					gameObject.SetActive(false);
					break;
				case EState.Ready:
						// Faces the car and plays Stand; UpdateReady then only runs the body state
						// turning toward the car.
						_isFaceToLeft = IsOnCarLeft ();
						_moveTargetPoint = TargetLocalPosition;
						ChangeBodyState(BodyStates.LookTarget);
						
						animation.Play (MutantAnimNames [(int)MutantAnimList.Stand]);

						break;
				case EState.Jump:
						// Both the previous and current target start at the car, so the first step
						// measures zero car motion and uses the slow-car fallback.
						_prvTargetPos = TargetLocalPosition;
						_moveTargetPoint = TargetLocalPosition;
						_rotationSpeed = 16f;
						ChangeBodyState(BodyStates.LookTarget);
						
						_moveSpeed = Data._jumpSpeed;
						// Runs one jump step immediately to fill _targetDistance before the
						// animation choice below; the 0.2 lift is added after that step.
						UpdateJump ();
						
						_myTR.localPosition += Vector3.up * 0.2f;
						
						// Very close jumps skip the take-off: 3 units at jump speed 20 gives 0.15,
						// so Catch plays instead of Jump then Fly.
						if (_targetDistance / _moveSpeed <= 0.2f) {
								animation.Play (MutantAnimNames [(int)MutantAnimList.Catch]);//抓取动作
						} else {
								animation.Play (MutantAnimNames [(int)MutantAnimList.Jump]);
								animation.PlayQueued (MutantAnimNames [(int)MutantAnimList.Fly]);
						}
	
						if (_readyJumpSound) {
								_readyJumpSound.Play ();
						}
						break;
				case EState.Hang:
						// Only a landing from Jump mounts the enemy and shows the HP bar;
						// returning from Hurt or an attack just restarts the timers.
						if (_prvState == EState.Jump) {
								HangPlayrCar ();
								_jumpSound.Play ();
								MutantManager.Instance.PlayerState.OnMutantHangCar (this);

								if (_healthPoint > 0) {
										HPBarManager.Instance.Add (this, Data._HPBarType);
								}
						}

						_autoRecoverTimeTick = 0f;
						_attackTime = 0f;

						if (_exclamationMarkGO) {
								Destroy (_exclamationMarkGO);
						}
						break;
				case EState.AttackReady:
						_autoRecoverTimeTick = 0f;
						
						// Keeps Hold running without restarting it when it is already playing.
						if (!animation.IsPlaying (MutantAnimNames [(int)MutantAnimList.Hold])) {
								animation.Play (MutantAnimNames [(int)MutantAnimList.Hold]);
						}
						
						break;
				case EState.AttackAtcion:
						// Counts attacks since Reset; the first attack raises it to 1, which
						// GetAttackForce uses as an index into the combo list.
						_attackInformation.AttackTimes++;
						
						if (IsSelfExplosion) {
								SelfExplosion ();
								// An enemy that explodes on the car has not been dodged, so no
								// miss reward is paid.
								_isPerfectDeath = false;
						} else {
								if (Data._attackType == AttackTypes.Pound) {
										// Random.Range(1, 100) gives 1–99, so values above 50 (49
										// of 99) pick Attack, and the rest pick Attack_02, the two
										// attack animations.
										_attackAnimIndex = Random.Range (1, 100) > 50 ? MutantAnimList.Attack : MutantAnimList.Attack_02;
								} else {
										_attackAnimIndex = MutantAnimList.Attack;
								}

								animation.Play (MutantAnimNames [(int)_attackAnimIndex]);
						}

						break;
				case EState.Die:
					if (_exclamationMarkGO) {
							Destroy (_exclamationMarkGO);
					}
					
					// Detaches from the car bookkeeping and HP bar before the death effects.
					if (_isMountOnCar) {
						MutantManager.Instance.PlayerState.OnMutantGetOffCar (this);
						_isMountOnCar = false;
					}
					_anchorPos = EAnchorPos.None;
					HPBarManager.Instance.Remove (this);
					
					// A Bomb death keeps its parent so UpdateBomb moves it in the same space;
					// self-exploding enemies are always detached.
					if (_deathWay != HurtTypes.Bomb || IsSelfExplosion) {
							ResetParent ();
					}

					bool useInertionMove = true;

					//统计怪的死亡数据
					StatisticsManager.Instance.MutantDeathCounters[(int)Data.Type, (int)_deathWay]++;

					//特殊表现的不出loot
					if (_deathWay != HurtTypes.Fall 
						&& _deathWay != HurtTypes.BombMyself 
						&& _deathWay != HurtTypes.Strike
						&& Game.Instance.gameState != Game.GameState.GS_Ready) {	
						
						// Loot is paid unless the death way is Fall, BombMyself or Strike, and
						// never while the game is in GS_Ready.
						LootManager.Instance.OnDeathMessage (_myTR.position, Distance);
						// The int overload excludes the upper bound, hence the +1: min 5 and max 8
						// give 5 to 8 inclusive.
						int sc = UnityEngine.Random.Range (Data._loot._minSC, Data._loot._maxSC + 1);

						if (Game.Instance.InUseChestRewardBuffs.ContainsKey(ChestRewardTypes.SCForKillMutantsBuff))
						{
                            SFValueType buffValue;
                            Game.Instance.InUseChestRewardBuffs.TryGetValue(ChestRewardTypes.SCForKillMutantsBuff, out buffValue);
                            // The buff multiplies and rounds down: 7 soft currency with a 1.5 buff
                            // gives 10.
                            sc = Mathf.FloorToInt(sc* buffValue.Number);
                        }
						
						LootManager.Instance.CreateOneLootUI (_myTR.position, sc);

						// The energy star is skipped while the car is in Super NOS mode.
						if (!Game.Instance.Player.IsInSuperNOSMode) {
								LootManager.Instance.CreateOneStarUI(_myTR.position, HUDManager.Instance._energyBarWave.gameObject);
						}
                        
                        StatisticDebugInfo.Instance.AddCurrent(StatisticDebugInfo.OptionTypes.EnemyKill, 1);
						HUDManager.Instance.Energy += Data._energy;

						ComBoManager.Instance.KillNumber++;

						if (TaskManager.Instance != null) {
								// The name check picks out one Jumper variant, which gets its own
								// task counter.
								if (Data.Type == MutantTypes.Jumper && Data._name == "MutantBlood") {
										// 抽血怪吸血机
										TaskManager.Instance.MutantDeathCounters [(int)TaskMutantType.Blood, (int)_deathWay]++;
								} else if (Data.Type == MutantTypes.Jumper) {
										// 一般的怪
										TaskManager.Instance.MutantDeathCounters [(int)TaskMutantType.Jumper, (int)_deathWay]++;
								} else if (Data.Type == MutantTypes.ThickArmor) {
										// 慢怪
										TaskManager.Instance.MutantDeathCounters [(int)TaskMutantType.ThickArmor, (int)_deathWay]++;
								} else if (Data.Type == MutantTypes.Explosion) {
										// 爆炸怪
										TaskManager.Instance.MutantDeathCounters [(int)TaskMutantType.Explosion, (int)_deathWay]++;
								}
								// ACH 杀怪任务
								TaskManager.Instance.HasKill = true;

								// A kill counts as a powerup kill if either weapon has ammo left
								// or nitrogen or shock is burning or cooling down.
								Weapon currentWeapon = Game.Instance.Fcs.GetInCarUseWeapon();
								if (currentWeapon != null && currentWeapon.AmmoLeft > 0) {
										// ACH 在使用机枪时杀怪
										TaskManager.Instance.PowerupHasKill = true;
								}

								currentWeapon = Game.Instance.Fcs.GetUsingOnCarWeapon();
								if (currentWeapon.AmmoLeft > 0) {
										// ACH 在使用导弹时杀怪
										TaskManager.Instance.PowerupHasKill = true;
								}

								CarState playerCarState = Game.Instance.Player.GetComponent<CarState>();
								if (playerCarState.NitrogenState == PowerUpStates.Burning || playerCarState.NitrogenState == PowerUpStates.CoolDown) {
										// ACH 在使用电磁/氮气时杀怪
										TaskManager.Instance.PowerupHasKill = true;
								}
								if (playerCarState.ShockState ==PowerUpStates.Burning || playerCarState.ShockState == PowerUpStates.CoolDown) {
										// ACH 在使用电磁/氮气时杀怪
										TaskManager.Instance.PowerupHasKill = true;
								}
						}
				}

				// Defaults for the death slide: the car's speed and direction, no gravity and a
				// slow-down base of 35.
				Vector3 playerVelocity = Game.Instance.Player.Velocity;
				float carSpeed = playerVelocity.magnitude;
				Vector3 inertiaDir = Game.Instance.Player.Forward;
				bool useGravity = false;
				float rate = 35;
					
				switch (_deathWay) {
				// Shot deaths reset the Die clip speed, which a bomb hit may have lowered.
				case HurtTypes.Shoot:		
						animation [MutantAnimNames [(int)MutantAnimList.Die]].speed = 1;
						animation.Play (MutantAnimNames [(int)MutantAnimList.Die]);
						break;
				case HurtTypes.Fall:		
						animation.Play (MutantAnimNames [(int)MutantAnimList.DieFall]);
						useInertionMove = false;
						break;
				case HurtTypes.Obstacle:
						// Scratch reward is checked after half the perfect window, e.g. after 1 s
						// for a 2 s window.
						animation.Play (IsOnCarLeft () ? MutantAnimNames [(int)MutantAnimList.DieObstacleLeft] : MutantAnimNames [(int)MutantAnimList.DieObstacleRight]);
						Invoke("CheckPerfectScratchReward", MutantManager.Instance.Data._perfectLengthTime / 2);
						
						CheckPerfectBreakAttackReward();
						break;
				case HurtTypes.Collide:		
						
						// Squared speeds avoid a square root; a car at or above the fragment speed
						// shatters the body instead of knocking it away.
						if (Game.Instance.Player.Velocity.sqrMagnitude >= MutantManager.Instance.Data._fragmentDeathSpeed * MutantManager.Instance.Data._fragmentDeathSpeed) {   
								useInertionMove = false;
								animation.Stop ();
								
								GameObject frag = Spawner.Spawn (Data.FragmentDiePrefab, _myTR.position, _myTR.rotation);
								frag.GetComponent<FragmentDie> ().SwitchOn (MutantManager.Instance.PlayerState.SelfCarController.Forward, MutantManager.Instance.PlayerState.SelfCarController.Velocity.magnitude * MutantManager.Instance.PlayerState.rigidbody.mass);
						} else {
								useGravity = true;
								// Slower hits launch the body along the car's heading pitched by
								// -30 degrees, with gravity on.
								Quaternion rotation = Game.Instance.Player.transform.localRotation * Quaternion.Euler (-30, 0, 0);

								inertiaDir = Game.Instance.LevelRootTransform.TransformDirection (rotation * Vector3.forward);

								string animName;
								if (IsOnCarLeft ()) {
										animName = MutantAnimNames [(int)MutantAnimList.DieCollideLeft];
								} else {
										animName = MutantAnimNames [(int)MutantAnimList.DieCollideRight];
								}

								animation.Play (animName);
								// Int range 2 to 9 divided by 10 plays the collide clip at 0.2 to
								// 0.9 speed.
								animation [animName].speed = UnityEngine.Random.Range (2, 10) / 10f;
						}

						GameObject collideBlood = Spawner.Spawn (Data.CollideBloodPrefab, Vector3.zero, Quaternion.identity);
						Utils.SetParent (collideBlood, _pelvisTR);
						
						// A negative base for collisions; with mass 30 the slow-down rate becomes
						// -20 + 10 = -10.
						rate = -20;
						if (Game.Instance.gameState == Game.GameState.GS_Ready) {
							rate = -30;
						}

						break;
				// Bomb deaths are moved by UpdateBomb instead of InertiaMove.
				case HurtTypes.Bomb:		
						CheckPerfectBreakAttackReward();
						useInertionMove = false;
						break;
				case HurtTypes.Shock:		
						CheckPerfectBreakAttackReward();
						animation.Play (MutantAnimNames [(int)MutantAnimList.ShockOver]);
						break;
				// Strike restores normal size, undoing the 1.3 patrol scale.
				case HurtTypes.Strike:		
						SetVisualSize (1f);
						animation.Play (MutantAnimNames [(int)MutantAnimList.ShockOver]);
						break;
				case HurtTypes.ThrownOut:
						useInertionMove = false;
						break;
				}

				// Run-over sound for collisions, hurt sound for everything except Fall.
				if (_deathWay == HurtTypes.Collide) {
						_runOverSound.Play ();
				} else if (_deathWay != HurtTypes.Fall) {
						_hurtSound.Play ();
				}
				
				if (useInertionMove) {
						InertiaMove inertiaMove = gameObject.GetComponent<InertiaMove> ();
						
						if (inertiaMove == null) {
								inertiaMove = gameObject.AddComponent<InertiaMove> ();
						}
	
						if (inertiaMove) {
								inertiaMove.UseGravity = useGravity;
								// Heavier bodies get a higher slow-down rate: mass 60 adds 20 to
								// the base.
								inertiaMove.SlowDownRate = rate + Data._mass / 3;
								inertiaMove.Init (inertiaDir, carSpeed);
						}
				}

				break;
				case EState.Hurt:
					CheckPerfectBreakAttackReward();
						// Coming from Weak, the HangingEnd clip started by ExitWeakState keeps
						// playing instead of a hurt clip.
						if (_prvState != EState.Weak) {
							animation.Stop ();
							animation.Play (IsOnCarLeft () ? MutantAnimNames [(int)MutantAnimList.HurtLeft] : MutantAnimNames [(int)MutantAnimList.HurtRight]);
						}
						break;
				case EState.Weak:
						CheckPerfectBreakAttackReward();
						animation.Stop ();
						animation.Play (MutantAnimNames [(int)MutantAnimList.HangingStart]);
						animation.PlayQueued (MutantAnimNames [(int)MutantAnimList.HangingLoop], QueueMode.CompleteOthers);
						
						//注意如果播放HangingEnd动画,它的本地scale是负值,这种情况下,实际是左侧的刮擦伤害方式,会让碰撞器到达右侧,
						//导致不能够受到伤害,为此需要改变它的localScale.
						if (IsOnCarLeft ()) {
								Vector3 mirroredScale = _originalLocalScale;
								mirroredScale.x *= -1;
								_myTR.localScale = mirroredScale;
						}
						
						break;
				case EState.Alert:
						animation.Play (MutantAnimNames [(int)MutantAnimList.Alert]);
						// The mark follows the head-top slot through ParentTransform and is
						// destroyed on Hang or Die.
						_exclamationMarkGO = Spawner.Spawn (Data.ExclamationMarkPrefab, Vector3.zero, Quaternion.identity);
						_exclamationMarkGO.GetComponent<ExclamationMark> ().ParentTransform = _headTopTR;
						
						break;
				case EState.Patrol:
						// Patrol enlarges the body to 1.3 times its original scale and remembers
						// the patrol centre.
						SetVisualSize (1.3f);
						_potralOriginalPosition = _myTR.localPosition;
						ChangeBodyState(BodyStates.Stay);
						
						break;
				case EState.Dash:
						StartDash();
						
						break;
                case EState.ThrownOut:
                        // Being thrown off first detaches from the car and HP bar, like a death.
                        if (_isMountOnCar)
                        {
                            MutantManager.Instance.PlayerState.OnMutantGetOffCar(this);
                            _isMountOnCar = false;
                        }
                        HPBarManager.Instance.Remove(this);

                        animation.Play(MutantAnimNames[(int)MutantAnimList.ThrowOut]);

                        // Mirrored when on the right side, the opposite of the Weak case.
                        if (!IsOnCarLeft())
                        {
                            Vector3 mirroredScale = _originalLocalScale;
                            mirroredScale.x *= -1;
                            _myTR.localScale = mirroredScale;
                        }
                        _anchorPos = EAnchorPos.None;
                        ResetParent();

                        // Turns a quarter turn toward the throw direction after reparenting to the
                        // spawner root.
                        if (_throwDirection > 0)
                        {
                            _myTR.Rotate(Vector3.up * 90f);
                        }
                        else
                        {
                            _myTR.Rotate(Vector3.up * -90f);   
                        }
                        break;
				}
		}

		/// <summary>
		/// 状态退出
		/// </summary>
		/// <param name="state">State.</param>
		void OnExitState (EState state)
		{
				switch (state) {
				case EState.Idle:
						break;
				case EState.Ready:
						break;
				case EState.Jump:
						break;
						
				case EState.Alert:
						return;
				}
		}

		void ResetJumpData ()
		{

				// Clears jump bookkeeping so the next jump starts from zero distance.
				_preV = 0;
				_targetPos = Vector3.zero;
				_meetTime = float.MaxValue;
				_pedalPos = Vector3.zero;
				
				_targetDistance = 0f;
				_curJumpDistance = 0f;
		}
		
		/// <summary>
		/// 更新目标的对象
		/// </summary>
		void UpdateTargetPosForReady ()
		{
				Vector3 moveDirection = Game.Instance.Player.LocalVelocity;
				moveDirection.y = 0;
				
				if (moveDirection.magnitude < 0.01) {
						moveDirection = Vector3.forward;
				}
				
				Vector3 moveForward = moveDirection.normalized;

				Vector3 curEnemyPos = _myTR.localPosition;
				_targetPos = TargetLocalPosition;

				_pedalPos = new Vector3 (_targetPos.x, _targetPos.y, curEnemyPos.z);
				float angle = Vector3.Angle (_pedalPos - _targetPos, moveDirection);
				float angleAsRadHuang = angle * Mathf.Deg2Rad;
				_targetDistance = Mathf.Abs ((_pedalPos.z - _targetPos.z) / Mathf.Cos (angleAsRadHuang));
				_targetPos = moveForward * _targetDistance + _targetPos;
				
				float roadWidth = MutantManager.Instance.Data.RoadWidth / 2f;
				if (_targetPos.x > roadWidth) {
						_targetPos.x = roadWidth;
				} else if (_targetPos.x < -roadWidth) {
						_targetPos.x = -roadWidth;
				}
		}
		
		void UpdateTargetPosForJump ()
		{		
				// Straight-line distance to the car, used as the base length of the meeting-point
				// equation.
				Vector3 curEnemyPos = _myTR.localPosition;
				_targetPos = TargetLocalPosition;
				
				_targetDistance = Vector3.Distance (curEnemyPos, _targetPos);
		}

		void UpdateReady ()
		{
				// Ready only turns toward the car through the body state machine.
				UpdateBodyState();

		}
		
		/// <summary>
		/// Updates the jump.
		/// </summary>
		void UpdateJump ()
		{
	
				
				// Also ends the jump as Idle when the car is more than 10 units of distance ahead.
				UpdateTargetPosForJump ();
				UpdateDistance ();
				CheckFarawayPlayer ();
				UpdateVisualSize();
		
		
				Vector3 moveOffset;
				float time = float.NaN;
				float luffTime = float.NaN;
				float originalDis = _targetDistance;
				// Car speed estimated from how far the target moved since the last step, per fixed
				// step.
				float carSpeed = (_prvTargetPos - _targetPos).magnitude / Time.deltaTime;
				float jumpSpeed = _moveSpeed;
				float deflectAngle = 0.0f;
				
				
				Vector3 move = _myTR.localPosition - _targetPos;
				Vector3 directionSpeed = _targetPos - _prvTargetPos;
						
				// A nearly still car is treated as moving forward at 0.1, which keeps the
				// divisions below finite.
				if (directionSpeed.sqrMagnitude < 0.01f) {
						directionSpeed = Vector3.forward;
						carSpeed = 0.1f;
				} else {
						directionSpeed.Normalize();
				}
				
				
	
				// Angle between the car-to-enemy direction and the car's direction of travel.
				deflectAngle = Vector3.Angle (move.normalized, directionSpeed);
				// S = (h^2/v1^2 - 1) ÷ (2÷v1÷v1)
				float quadraticA = (jumpSpeed * jumpSpeed / (carSpeed * carSpeed) - 1) / (2 * originalDis);
				float quadraticB = Mathf.Cos (deflectAngle * Mathf.Deg2Rad);
				float quadraticC = -originalDis / 2;
				
				float x1 = float.NaN;
				float x2 = float.NaN;
				if (Utils.QuadraticFunction (out x1, out x2, quadraticA, quadraticB, quadraticC) && x1 > 0) {
						time = x1;
						
						// The root is scaled by jumpSpeed / carSpeed; the catch check below reads
						// this value.
						luffTime = time * jumpSpeed / carSpeed;//刹带的时间
						_meetPos = _targetPos + directionSpeed * time;
						moveOffset = _meetPos - _myTR.localPosition;
				} else {
						// Without a positive root the enemy aims straight at the car and luffTime
						// takes the current distance.
						_meetPos = _targetPos;
						moveOffset = _meetPos - _myTR.localPosition;
						
						luffTime = _targetDistance;
				}
				
				Vector3 moveDir = moveOffset;
				moveDir.Normalize ();
	
				if (moveDir.sqrMagnitude > 0.01f) {
						if (Mathf.Abs (moveDir.z) > Mathf.Abs (moveDir.x)) {
								moveDir.z = Mathf.Sign (moveDir.z) * moveDir.x;
						}
	
						moveDir.Normalize ();
				}
				
				// Steps by Data._jumpSpeed, the same value _moveSpeed was given on entering Jump.
				float moveDis = Data._jumpSpeed * Time.deltaTime;
				_curJumpDistance += moveDis;
				
				_myTR.localPosition += moveDir * moveDis;
				
				//车子低速移动如果怪继续跳则显示怪瞬移一段距离,表现不好,因此怪跳跃到一定距离时销毁,放在到时候pool里好了.
				//如果用时间的话,在底层的话视觉差距不大,但shoot明显看出来挂载时间变长点.
				if (_curJumpDistance >= Data._jumpDistanceMax) {
						// Kills the enemy directly without OnReceiveDamage, so no HP bar,
						// damage-texture or blood handling happens here.
						_deathWay = HurtTypes.Fall;
						_healthPoint = 0;
						ChangeState (EState.Die);
				} else {
						if (move.sqrMagnitude > 0.1f) {
								// Yaws within 30 degrees of straight ahead are pushed to 30 or 330
								// by facing side, e.g. 10 becomes 30 when facing left.
								_targeRotation = Quaternion.LookRotation (moveDir);
								
								if (_targeRotation.eulerAngles.y < 30f || _targeRotation.eulerAngles.y > 330f) {
										_targeRotation.eulerAngles = new Vector3 (_targeRotation.eulerAngles.x, _isFaceToLeft ? 30f : 330f, _targeRotation.eulerAngles.z);
								}
						}
						
						UpdateBodyRotation ();
				
						if (!float.IsNaN (luffTime)) {
								// This is luffTime divided by jumpSpeed, a
								// time-like ratio. Catch plays once it is 0.2 or less and Catch is
								// not already playing.
								float catchTimeRatio = luffTime / jumpSpeed;
								
								//抓取动作
								if (!animation.IsPlaying (MutantAnimNames [(int)MutantAnimList.Catch]) && catchTimeRatio <= 0.2f) {
										animation.Stop ();
										animation.Play (MutantAnimNames [(int)MutantAnimList.Catch]);
								}
						}

						// Stored only while the jump goes on, for next step's car speed estimate.
						_prvTargetPos = _targetPos;
				}
		}
		
		void OnHangPlayerCar ()
		{
				// Called from the trigger when the jump reaches the car with an anchor set;
				// entering Hang from Jump mounts it.
				ChangeState (EState.Hang);
				
		}

		//车子与偏移的距离
		void HangPlayrCar ()
		{
				// Restores normal scale, parents to the car and takes the left mount offset,
				// mirrored in x with yaw 270 instead of 90 for the right side.
				_myTR.localScale = _originalLocalScale;
				
				_isMountOnCar = true;
				Utils.SetParent (_myTR, TargetTransform);
				
				if (IsOnCarLeft ()) {
						_myTR.localPosition = Data._leftMountOffset;
						_myTR.localRotation = Quaternion.Euler (0, 90, 0);
				} else {
						Vector3 offset = Data._leftMountOffset;
						offset.x = -offset.x;
						_myTR.localPosition = offset;
						_myTR.localRotation = Quaternion.Euler (0, 270, 0);
				}
		}
		
		void UpdateForAttack ()
		{
				// Once hanging longer than the attack interval the enemy moves to AttackReady;
				// Hold is restarted whenever nothing plays.
				_attackTime += Time.deltaTime;
				
				//到了攻击时间
				if (_attackTime > Data._attackInterval) {
						
						ChangeState (EState.AttackReady);
				}
				
				if (!animation.isPlaying) {
						animation.Play (MutantAnimNames [(int)MutantAnimList.Hold]);
				}
		}
		
		/// <summary>
		/// 判断车的位置在车的左右关系
		/// </summary>
		/// <returns><c>true</c>, if on car left was ised, <c>false</c> otherwise.</returns>
		public bool IsOnCarLeft ()
		{
				// With no anchor, the y part of Cross(forward, toward) equals toward.x, so it is
				// left when the player's x is greater: player x 3, enemy x -2 gives 5, true.
				if (AnchorPos == EAnchorPos.None) {
						Vector3 toward = MutantManager.Instance.PlayerState.transform.localPosition - _myTR.localPosition;

						float sign = Vector3.Cross (Vector3.forward, toward).y;
						
						return sign > 0;
				}
		
				if (AnchorPos == EAnchorPos.LeftBack || AnchorPos == EAnchorPos.LeftFront) {
						return true;
				} 
				
				return false;
		
		}

		public void OnReceiveBombDamage (Vector3 bombPos, float power)
		{
				// Maximum-HP damage kills any living enemy, except that in Hurt or Weak the
				// doubled value still kills; the Die state is entered before the knock-back below
				// is set.
				OnReceiveDamage (Data._maxHP, HurtTypes.Bomb);
				
				if (IsSelfExplosion) {
						ChangeBodyState(BodyStates.Idle);
						SelfExplosion ();
				} else {
						//炸弹的力量，向0力矩向下
						float damagedPointHeight = 4f; 
			
						Vector3 targetPos = _myTR.localPosition;
						targetPos.y += damagedPointHeight * 2 / 3;

						Vector3 bombDir = targetPos - bombPos;
						// Distance is clamped to 1..200 and scaled to 0.035..7: a bomb 100 units
						// away gives 3.5.
						float dis = Mathf.Clamp (bombDir.magnitude, 1, 200f);
						dis = dis * 7f / 200f;
				
						// Push falls with distance and mass: power 70, scaled distance 3.5 and
						// mass 10 give 2 per frame.
						float f = power / dis / Data._mass;
				
						_bombVelocity = bombDir.normalized * f;
				
						// Die plays slower near the bomb's far limit: scaled distance 3.5 gives
						// speed 0.65.
						animation [MutantAnimNames [(int)MutantAnimList.Die]].speed = 1 - dis / 10;
						animation.Play (MutantAnimNames [(int)MutantAnimList.Die]);
				}
		}
		
		/// <summary>
		/// Receives the damage.
		/// </summary>
		public void OnReceiveDamage (float damage, HurtTypes hurtType)
		{
				// Damage doubles while Hurt or Weak: 30 becomes 60.
				int realDamage = Mathf.FloorToInt (IsWeak () ? damage * 2 : damage);
				
				if (hurtType == HurtTypes.Collide) {
						// Collisions always deal full maximum HP, so any collision kills an enemy
						// that is still alive.
						realDamage = (int)Data._maxHP;

						if (TaskManager.Instance != null && Game.Instance.gameState != Game.GameState.GS_Ready) {
								TaskManager.Instance.HasCrash = true;
							}
				}

				// Any hit restarts the wait before health regrows.
				_autoRecoverTimeTick = 0f;
				
				// Damage must be strictly less than current health to survive: 100 health and 100
				// damage is a kill.
				if (_healthPoint > realDamage) {
						HPBarManager.Instance.Add (this, Data._HPBarType);
						
						// The damage texture band is chosen from health before this hit is
						// subtracted.
						if (_healthPoint / Data._maxHP < 0.5f && _damageTextureIndex != 2) {
								ChangeDamageTexture (2);
						} else if (_damageTextureIndex != 1) {
								ChangeDamageTexture (1);
						}

						_healthPoint -= realDamage;

						// Surviving a scrape puts the enemy into Hurt; other surviving hits keep
						// the current state.
						if (hurtType == HurtTypes.Obstacle) {
								_scrapeSound.Play ();
									if (TaskManager.Instance != null && Game.Instance.gameState != Game.GameState.GS_Ready) {
										TaskManager.Instance.HasScrape = true;
									}
								ChangeState(EState.Hurt);
						}
				} else if (_healthPoint > 0){			
						_deathWay = hurtType;
						_healthPoint = 0;
					
						ChangeState (EState.Die);
				}
			
				// A shot that kills a self-exploding enemy detonates it; otherwise it shows blood,
				// and the body reacts through the Hurt body state.
				if (hurtType == HurtTypes.Shoot) {		
						if (IsSelfExplosion && _healthPoint <= 0) {
								ChangeBodyState(BodyStates.Idle);
								SelfExplosion ();
						} else {
								//非常大个的体重的就不会被射击打退.
								if (Data.Type != MutantTypes.ThickArmor || IsMountOnCar) {
								ChangeBodyState(BodyStates.Hurt);
										}

								// Blood faces left or right by side and is mirrored in x with a
								// scale of -2 or 2.
								Quaternion rotation = Game.Instance.LevelRootTransform.localRotation * Quaternion.Euler (270, IsOnCarLeft () ? 90 : 270, 0);
								GameObject shootBlood = Spawner.Spawn (Data.ShootBlood, Vector3.zero, rotation);
							
								if (shootBlood) {
										shootBlood.GetComponent<Blood> ().BloodParentTransform = _myTR.FindChild (Data._shootBloodSlotName);
										shootBlood.transform.localScale = new Vector3 (IsOnCarLeft () ? -2f : 2f, 2f, 2f);
								}		
					}
				} else if (hurtType == HurtTypes.Obstacle) {
						// Scrape blood spawns at the blood slot and plays at half speed.
						Transform obstacleBloodTR = _myTR.FindChild (Data._shootBloodSlotName);
			
						Quaternion rotation = Game.Instance.LevelRootTransform.localRotation * Quaternion.Euler (0, 270, 90);
			
						GameObject obstacleBlood = Spawner.Spawn (Data.ObstacleBloodPrefab, obstacleBloodTR.position, rotation);
			
				if (obstacleBlood) {
						obstacleBlood.GetComponent<Blood> ().BloodParentTransform = obstacleBloodTR;
	
						obstacleBlood.transform.localScale = new Vector3 (IsOnCarLeft () ? -2f : 2f, 2f, 2f);

						foreach (Animation bloodAnimation in obstacleBlood.transform.GetComponentsInChildren<Animation> ()) {
								bloodAnimation [bloodAnimation.clip.name].speed = 0.5f;
						}
						 }
						
						// ACH 刮痕加深
						if (TaskManager.Instance != null && Game.Instance.gameState != Game.GameState.GS_Ready) {
								TaskManager.Instance.HasScrape = true;
						}
				}
		}

		public bool IsWeak ()
		{
        		// These two states are what double incoming damage in OnReceiveDamage.
        		return _state == EState.Hurt || _state == EState.Weak;
		}

        public float GetAttackForce()
        {
            float resutForce = 0f;
            // Attack count is clamped to the last combo entry: with 3 entries and 5 attacks, entry
            // 2 is used.
            int atackTImese = _attackInformation.AttackTimes;

            if (atackTImese >= _attackInformation.Data._attackComboList.Length)
            {
                atackTImese = _attackInformation.Data._attackComboList.Length - 1;
            }
            
            resutForce = _attackInformation.Data._attackForce * _attackInformation.Data._attackComboList[atackTImese];
            
            return resutForce;
        }

        private void PrepareAttackFroce()
        {
            // Pound animation event just before the strike: opens the break-attack window and
            // spawns the wind-up effect on the right hand.
            if (Data._attackType == AttackTypes.Pound)
            {
                _isPerfectBreakAttack = true;
                _armoredPrepareAttackSound.Play();
                
                GameObject effect = Spawner.Spawn(Data.AttackThunderPrefab, Vector3.zero, Quaternion.identity);
                Transform rTR = _myTR.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
                Utils.SetParent(effect, rTR);
            }
        }
        
		private void StartAttackFroce ()
		{
				// Drag's attack event starts the car attack unless the player is in god mode;
				// Pound's strike closes the break-attack window, damages and shakes the car.
				if (Data._attackType == AttackTypes.Drag) {
					if (!Game.Instance.Player.SelfCarState.InGodMode) {
						MutantManager.Instance.StartAttackCar ();
					}
				} else if (Data._attackType == AttackTypes.Pound) {
						_isPerfectBreakAttack = false;
					
                        _armoredAttackSound.Play();
                        MutantManager.Instance.PlayerState.OnReceiveDamage(Data._damage, CarState.DeathTypes.ByMutant, gameObject);
                        
                        _player.Shake();
                        
						GameObject effect = Spawner.Spawn (Data.AttackSparkPrefab, Vector3.zero, Quaternion.identity);
				
						Transform rTR = _myTR.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger1");
						
						Utils.SetParent (effect, rTR);

				}
		}
		
		private void OnFallToTheGround ()
		{
				// Die-clip event; Update reads _moveSpeed in Die only for Fall deaths.
				_moveSpeed = 9f;
		}
		
		//挂载在车上的mutant若并没有挂载上车体则下落几米受重力影响则此效果。
		void UpdateBomb ()
		{
				// Self-exploding enemies go straight to Idle; other bodies fly until they drop to
				// a height of 0.5, then wait until the car is far enough ahead to give up.
				if (IsSelfExplosion)
				{
						ChangeState(EState.Idle);
				} else if (_myTR.localPosition.y > 0.5f) {
						// A third of the frame time is used as the time step for drag and gravity.
						float dt = Time.deltaTime / 3;
						
						//这样子削减速度不用计算V0。TimeInter = (vt - v0)/ -g ，求v0和t0的正负值？，再求将一秒乘以一个系数，从而就可以比较接近，但这种方法显然天生就不严密。应当使用这里的方法削减。
						float horizontalSpeed = new Vector2 (_bombVelocity.x, _bombVelocity.z).magnitude - dt * 1.3f;
						Vector2 horizontalVelocity = new Vector2(_bombVelocity.x, _bombVelocity.z).normalized * horizontalSpeed;
						
						_bombVelocity.x = horizontalVelocity.x;
						_bombVelocity.z = horizontalVelocity.y;

						// Gravity is scaled down by 7, giving about -1.4 per unit of that time
						// step.
						_bombVelocity.y += -9.81f / 7 * dt;
						
						_myTR.localPosition += _bombVelocity;
				} else {
						// Once landed the enemy stops, refreshes its distance and waits for
						// CheckFarawayPlayer, which sends it to Idle.
						_bombVelocity = Vector3.zero;
						
						//统计正确的距离
						UpdateDistance ();
						
						if (CheckFarawayPlayer ()) {
								ResetParent ();
						}
				}
		}
		
		void SetVisualSize (float scale)
		{
				// Scale is always relative to the original, so sizes never compound.
				_myTR.localScale = _originalLocalScale * scale;
		}
		
		void ChangeDamageTexture (int damgeIndex)
		{
		}
		
		public void EnterWeakState ()
		{
				// Only a mounted enemy can become weak, and a self-exploding enemy mid-attack
				// ignores it.
				if (IsSelfExplosion && State == EState.AttackAtcion) {
						return;
				}
				
				if (IsMountOnCar) {
						ChangeState (EState.Weak);
				}
		}
		
		public void ExitWeakState ()
		{
				if (IsSelfExplosion && State == EState.AttackAtcion) {
						return;
				}
				
				if (IsMountOnCar) {
						// Plays HangingEnd and enters Hurt, which keeps that clip instead of
						// playing a hurt clip.
						animation.Play (MutantAnimNames [(int)MutantAnimList.HangingEnd]);
						ChangeState (EState.Hurt);
				}
		}

		public float GetHP ()
		{
				return _healthPoint;
		}
		
		public float GetHP01 ()
		{
				// Health as a 0..1 fraction of maximum, 0 before any Data is set.
				return Data != null ? _healthPoint / Data._maxHP : 0f;
		}

		public Vector3 GetHPBarPosition ()
		{
				return _headTopTR.position;
		}

		void UpdatePatrol ()
		{
				UpdateVisualSize();
				
				if (BodyState == BodyStates.Idle) {
						// Random.Range(-9, 1) is above 0 one time in ten, so an idle patroller
						// usually picks a new point.
						if (Random.Range(-9f, 1) > 0)
						{
							ChangeBodyState(BodyStates.Stay);
						}
						else
						{
							Vector3 originalTargetPos = _moveTargetPoint;

							StartPatrol();
							
							// When the manager's check returns true the old target is kept and the
							// body stays Idle, so a new point is tried next frame.
							if (MutantManager.Instance.CheckAndAdjustPosition(_myTR.localPosition, _moveTargetPoint, Data.Type))
							{
									_moveTargetPoint = originalTargetPos;
							}
							else
							{
									ChangeBodyState(BodyStates.Move);
							}
						}
				} else {
						UpdateBodyState ();
				}
				
				// Checked every patrol frame, so the enemy can spot the car while standing or
				// walking.
				CheckAlarm ();
		}

		void UpdateAlert ()
		{
				UpdateBodyState();
				
				// Switches to Dash within half the alarm range of the car (20 for a range of 40)
				// or once the body has stopped.
				float relativeDistance = Distance - Game.Instance.Player.SelfCarState.Distance;

				//目标点追到一定程度或者已经停下
				if (relativeDistance < Data._alarmRange / 2 || BodyState == BodyStates.Idle) {
						ChangeState (EState.Dash);
				}
		}

		void UpdateDash ()
		{
				UpdateVisualSize();

				if (BodyState == BodyStates.Idle) {
						
						// After a flinch, and always for self-exploding enemies, the dash simply
						// restarts.
						if (_prvBodyState == BodyStates.Hurt) {

								StartDash();
						
						} else if (IsSelfExplosion) {
								
								StartDash();	
						
						} else {

								_moveTargetPoint = SelectDashPoint();

								// 检查是否需要跳帧
								float moveDistance = _moveSpeed * Time.deltaTime;
								// If the dash point is closer than one frame's run step, the enemy
								// jumps at once.
								if ((_moveTargetPoint - _myTR.localPosition).sqrMagnitude < moveDistance * moveDistance) {
										ChangeState(EState.Jump);
								} else {
										ChangeBodyState(BodyStates.Run);
								}
						}
				} else {
						// 检查目标点是否被毁損, 是的话要重新寻找
						_moveTargetPoint = SelectDashPoint ();
				}
				
				UpdateBodyState ();
		}
		
		Vector3 SelectPatrolPoint ()
		{
				Vector3 point = Vector3.zero;
				
				float roadWidth = MutantManager.Instance.Data.RoadWidth / 2;
				float potralRange = Data._potralRange / 2;
				
				// x stays inside both the patrol range and the road: road half-width 6, patrol
				// half-range 4 and centre x 4 give 0 to 6; z is not limited by the road.
				point.x = Random.Range (Mathf.Max (_potralOriginalPosition.x - potralRange, -roadWidth), Mathf.Min (_potralOriginalPosition.x + potralRange, roadWidth));
				point.y = _myTR.localPosition.y;
				point.z = Random.Range (_potralOriginalPosition.z - potralRange, _potralOriginalPosition.z + potralRange);
			
				return point;
		}
		
		void StartPatrol ()
		{
				_moveTargetPoint = SelectPatrolPoint ();
				// Walking speed with slow turning.
				_moveSpeed = Data._walkSpeed;
				_rotationSpeed = 3f;
		}

		Vector3 SelectDashPoint ()
		{
				// Self-exploding enemies aim at the car shifted back by a fifth of the z gap: car
				// at z 50, enemy at z 30 gives z 46.
				if (IsSelfExplosion) {
						Vector3 enemyPos =_myTR.localPosition;
						Vector3 playerLocalPosition = Game.Instance.Player.transform.localPosition;
						float z = playerLocalPosition.z - enemyPos.z;
						
						return Game.Instance.Player.transform.localPosition + (-Vector3.forward * z * 0.2f);
				} else {
						Vector3 holdPosition = _myTR.localPosition;
						
						float carSpeed = Game.Instance.Player.Velocity.magnitude;

						//怪跳的时间
						Vector3 enemyPos = holdPosition;
						Vector3 carPos = Game.Instance.Player.transform.localPosition;
						
						float offsetZ = enemyPos.z - carPos.z;
						
						// Time to cover the sideways gap at jump speed and the car's travel in
						// that time: 6 units at 12 per second is 0.5 s, or 10 units at car speed
						// 20. An enemy 25 ahead moves back 15 so it waits 10 ahead.
						float carRunDtZDirTime = Mathf.Abs(TargetLocalPosition.x - enemyPos.x) / Data._jumpSpeed;
						//怪跳的时间内，车跑的距离
						float carRunDtZ = carRunDtZDirTime * carSpeed;
             
						if (offsetZ > carRunDtZ) {
								holdPosition.z -= offsetZ - carRunDtZ;
						}

						return holdPosition;
				}
		}

		void StartDash ()
		{
				// Dash uses running speed, with sharper turning for self-exploding enemies.
				_moveSpeed = Data._runSpeed;

				if (IsSelfExplosion) {
						_rotationSpeed = 16f;
				} else {
						_rotationSpeed = 6f;
				}
				
				animation.Stop ();

				_moveTargetPoint = SelectDashPoint ();
				
				ChangeBodyState (BodyStates.Run);
		}

		void UpdateBodyState ()
		{
				// Distance is refreshed even without a target, but the rest needs the car.
				UpdateDistance ();
				
				if (TargetTransform == null) {
						return;
				}
				
				// May send the enemy to Idle when the car is more than 10 units ahead.
				CheckFarawayPlayer ();
				
				switch (BodyState) {
				case BodyStates.Stay:
						// Stay lasts its random 0.5 to 2 seconds, then the body goes Idle so the
						// state logic picks the next step.
						if (Time.time > _bodyStateEntryTime + _stayTime) {
								ChangeBodyState (BodyStates.Idle);
						}
						break;
				case BodyStates.Move:
				case BodyStates.Run:
						// An alarmed self-exploding enemy keeps re-aiming at the car and stops to
						// re-plan when close (within 3 units, 9 squared) or nearly straight.
						if (IsSelfExplosion && Alarm) {
								_moveTargetPoint = SelectDashPoint ();
								
								Vector3 toTarget = _moveTargetPoint - _myTR.localPosition;
								_targeRotation = Quaternion.LookRotation (toTarget.normalized);
								
								float bodyAngle = _myTR.localRotation.eulerAngles.y;
								float sqrDistance = toTarget.sqrMagnitude;
								
								if ((bodyAngle < 30f && bodyAngle > -30f) || sqrDistance < 9f) {
										ChangeBodyState (BodyStates.Idle);
								}
								
								// Close enough to count as dodged if it later vanishes without
								// exploding: scale 1 by 1 gives 13 squared, about 3.6 units.
								if (sqrDistance < _myTR.localScale.x * _myTR.localScale.z + 12f && !_isPerfectDeath) {
										_isPerfectDeath = true;
								}
						}
						
						_bodyToTargetAngel = UpdateBodyRotation ();
						
						// Walks only when facing within 20 degrees of the target; the exact
						// position match ends the move.
						if (_bodyToTargetAngel < 20f) {
								if (object.Equals (_moveTargetPoint, _myTR.localPosition)) {
										ChangeBodyState (BodyStates.Idle);
								} else {
										float moveDistance = _moveSpeed * Time.deltaTime;
										Vector3 offset = _moveTargetPoint - _myTR.localPosition;
										Vector3 worldDir = Game.Instance.LevelRootTransform.TransformDirection (offset.normalized);
										
										// Probes a small sphere two radii ahead in world space on
										// the move-collider layers; anything there stops the body.
										if (Physics.CheckSphere (_myTR.position + _sphereCenter + worldDir * _sphereRadius * 2f, _sphereRadius / 3f, MutantManager.Instance.Data.MoveColliderLayers)) {
												ChangeBodyState (BodyStates.Idle);
										} else if (offset.sqrMagnitude < moveDistance * moveDistance) {
												// Snaps onto the target when it is within one step,
												// so it never overshoots.
												_myTR.localPosition = _moveTargetPoint;
												ChangeBodyState (BodyStates.Idle);
										} else {
												_myTR.localPosition += offset.normalized * moveDistance;
										}
								}
						}
						break;
				case BodyStates.LookTarget:
						_bodyToTargetAngel = UpdateBodyRotation ();
						
						// Turning counts as done under 2 degrees.
						if (_bodyToTargetAngel < 2f) {
								ChangeBodyState (BodyStates.Idle);
						}
						break;
				case BodyStates.Hurt:
						if (!animation.isPlaying) {
								ChangeBodyState (BodyStates.Idle);
						}
						break;
				}
		}

		public void ChangeBodyState (BodyStates state)
		{
				// Same-state requests are ignored, so Stay's timer and the Run clip are not
				// restarted.
				if (_bodyState == state) {
						return;
				}
	
				_prvBodyState = _bodyState;
				_bodyState = state;
		
				OnExitBodyState (_prvBodyState);
				OnEnterBodyState (state);
		}

		/// <summary>
		/// 当进入状态
		/// </summary>
		/// <param name="state">State.</param>
		void OnEnterBodyState (BodyStates state)
		{
				switch (state) {
				case BodyStates.Stay:
					// Stay, Hurt and other states return early, so only Run, Move and LookTarget
					// set a new rotation target.
					_bodyStateEntryTime = Time.time;
						_stayTime = Random.Range (0.5f, 2);
						animation.Play(MutantAnimNames[(int)MutantAnimList.Stand]);
						return;
				case BodyStates.Run:
                    animation.Play(MutantAnimNames[(int)MutantAnimList.Run]);
						break;
				case BodyStates.Move:
				case BodyStates.LookTarget:
            // Update(走)移动的话动画自行切换了。
						animation.Play(MutantAnimNames[(int)MutantAnimList.Walk]);
						break;
				case BodyStates.Hurt:
						// A hit wakes a disabled component, raises the alarm (starting Alert if
						// patrolling), and during a dash makes Jumpers and Explosion enemies play
						// Hit.
						if (!enabled) {
								enabled = true;
						}
						
						if (!Alarm) {
								// 激活模式
								Alarm = true;
						} else if ( _state == EState.Dash) {
								if (Data.Type == MutantTypes.Jumper || Data.Type == MutantTypes.Explosion) {
										// 不是慢的话，有被射击的反应
										animation.Play(MutantAnimNames[(int)MutantAnimList.Hit]);
								}
						}
						
						return;
				default:
						return;
				}
		
				// Exact equality: when already on the target point the rotation target becomes
				// identity.
				if (object.Equals (_moveTargetPoint, _myTR.localPosition)) {
						_targeRotation = Quaternion.identity;
				} else {
						Vector3 dir = _moveTargetPoint - _myTR.localPosition;
						_targeRotation = Quaternion.LookRotation (dir.normalized);
				}
		
		}
		
		/// <summary>
		/// 状态退出
		/// </summary>
		/// <param name="state">State.</param>
		void OnExitBodyState (BodyStates state)
		{
				switch (state) {
				case BodyStates.Stay:
						break;
				case BodyStates.Move:
						break;
				}
		}
		
		float UpdateBodyRotation ()
		{
				// Compares yaw only; under 2 degrees no rotation happens, otherwise the body turns
				// by rotation speed times frame time (Slerp stops at the target) and the remaining
				// yaw difference is returned.
				float angleDiff = Mathf.Abs (_targeRotation.eulerAngles.y - _myTR.localRotation.eulerAngles.y);
				
				if (angleDiff < 2) {
						return angleDiff;
				} 
			
				_myTR.localRotation = Quaternion.Slerp (_myTR.localRotation, _targeRotation, _rotationSpeed * Time.deltaTime);
				
				angleDiff = Mathf.Abs (_targeRotation.eulerAngles.y - _myTR.localRotation.eulerAngles.y);
				
				return angleDiff;
		}

		/// <summary>
		/// 其他碰撞
		/// </summary>
		/// <param name="other">Other.</param>
		void OnTriggerEnter (Collider other)
		{
				// Contacts with other enemies are ignored.
				if (other.transform.GetComponent<Mutant> ()) {
						return;
				}
				
				ObstacleController dynamicObstacle = other.gameObject.GetComponent<ObstacleController> ();
				
				// Mounted enemies only take scrape damage from obstacles, and self-exploding ones
				// ignore even that.
				if (IsMountOnCar) {
						if (dynamicObstacle != null && !IsSelfExplosion) {
								OnReceiveDamage (dynamicObstacle.damage, HurtTypes.Obstacle);
						}
				} else {
						if (dynamicObstacle != null) {
								// On the ground, an obstacle detonates a self-exploding enemy or
								// kills any other.
								if (IsSelfExplosion) {
										ChangeState(EState.AttackAtcion);
								} else {
										OnReceiveDamage (Data._maxHP, HurtTypes.Obstacle);
								}
						} else if (other.gameObject.layer == LayerMask.NameToLayer ("Player")) {
								if (IsSelfExplosion) {
										ChangeState(EState.AttackAtcion);
								} else if (_state == EState.Ready || _state == EState.Alert || _state == EState.Patrol || _state == EState.Dash) {
										// Hitting the car on the ground is a Collide death (full
										// damage regardless of the value passed) and slows the car
										// by Data._dragForce.
										OnReceiveDamage (_healthPoint, HurtTypes.Collide);
										CarController playerController = MutantManager.Instance.PlayerState.GetComponent<CarController> ();
										playerController.SlowDown(Data._dragForce);
								} else if (_state == EState.Jump) {
										//车头撞上去
										if (AnchorPos == EAnchorPos.None || string.Equals ("Bumper", other.gameObject.name)) {
												MutantManager.Instance.PlayerState.AddStrikeFroce (this);
												OnReceiveDamage (Data._maxHP, HurtTypes.Strike);
										} else if (AnchorPos != EAnchorPos.None) {
												OnHangPlayerCar ();
										}
								}
						}
				}
		}

		void UpdateShadow ()
		{
				if (!_shadowTR) {
						return;
				}
				
				// Pins the shadow under the pelvis at world height 0.02, laid flat.
				Vector3 position = _pelvisTR.position;
				
				_shadowTR.position = new Vector3 (position.x, 0.02f, position.z);
				_shadowTR.rotation = Quaternion.Euler (270, 0, 0);
		}

		void ResetParent ()
		{
				// Moves the enemy under the spawner's transform, only while the manager and its
				// root exist.
				if (MutantManager.Instance != null && MutantManager.Instance.RootObj != null) {
						_myTR.parent = Spawner.spawner.transform;
				}
		}
		
		void UpdateDistance ()
		{
				// Base 100 and local z 12 give distance 112.
				_distance = _baseDistance + _myTR.localPosition.z;
		}
		
		void SelfExplosion ()
		{
				Vector3 pos = _myTR.position;
				
				// The blast spawns one unit above the enemy, facing its side; at quality below 2
				// two child effects are removed.
				GameObject explosion = Spawner.Spawn (Data.SelfExplosionPrefab, new Vector3 (pos.x, pos.y + 1, pos.z), Quaternion.Euler (270, IsOnCarLeft () ? 90 : 270, 0));

				if (explosion) {
						if (QualitySettings.GetQualityLevel() < 2) {
								Destroy (explosion.transform.FindChild ("SelfExplosion/sparkles").gameObject);
								Destroy (explosion.transform.FindChild ("SelfExplosion/dark").gameObject);
						}
						
						// An InertiaMove on the blast carries it along with the car's speed and
						// direction.
						InertiaMove inertiaMove = explosion.GetComponent<InertiaMove> ();
					
						if (inertiaMove) {
								float carSpeed = _player.Velocity.magnitude;
								Vector3 inertiaDir = _player.Forward;

								inertiaMove.Init (inertiaDir, carSpeed);
						}
				}

				_explodeSound.Play ();
		}
		
		private bool CheckFarawayPlayer ()
		{
				// Gives up once the car is more than 10 units of distance ahead, going to Idle and
				// returning true.
				if (MutantManager.Instance.PlayerState.Distance - Distance > 10f) {
						ChangeState (EState.Idle);
						return true;
				}
				return false;
		}

		void UpdateVisualSize ()
		{
		}

		void CheckAlarm ()
		{
				// Only unalarmed enemies with a positive range check, and only when the car is
				// within that range ahead of them.
				float relativeDistance = Distance - Game.Instance.Player.SelfCarState.Distance;
				
				//没被激活，且与被激活的距离在范围内
				if (!Alarm  && Data._alarmRange > 0 && relativeDistance < Data._alarmRange) {
						Vector3 dir = Game.Instance.Player.SelfCarState.BrokenTR.position - _headTopTR.position;
						RaycastHit hit = new RaycastHit ();
						Physics.Raycast (_headTopTR.position, dir.normalized, out hit, Data._alarmRange, 1 << LayerMask.NameToLayer ("Obstacle") | 1 << LayerMask.NameToLayer ("Player"));
						
						// The ray hits Obstacle and Player layers, so an obstacle in between
						// blocks the sighting; only a first hit carrying CarState raises the
						// alarm.
						if (hit.transform && hit.transform.GetComponent<CarState>() != null) {
								Alarm = true;
						}
				}
		}

		public void ThrowOut (Vector3 v, float throwDirection)
		{
				// Keeps the given velocity but forces an upward speed of 5.
				_flyVelocity = v;
				_flyVelocity.y = 5f;
                _throwDirection = throwDirection;

                ChangeState(EState.ThrownOut);
		}

		private void FinishThrowOut ()
		{
				// Ends as a ThrownOut death (no loot change of path, no inertia), then checks the
				// drift reward.
				_deathWay = HurtTypes.ThrownOut;
                ChangeState(EState.Die);

				CheckPerfectDriftReward();
		}

		private void UpdateThrownOut ()
		{
				Vector3 localPos = Game.Instance.LevelRootTransform.InverseTransformPoint(_myTR.position);

                // Finishes once the body passes 12 in level-root x on the side opposite the sign
                // of the throw direction.
                if ((_throwDirection < 0 && localPos.x > 12) || (_throwDirection > 0 && localPos.x < -12))
                {
						FinishThrowOut();
				} else {
						_myTR.position += _flyVelocity * Time.deltaTime;
						// Velocity eases toward zero by half of the frame time each frame.
						_flyVelocity = Vector3.Lerp(_flyVelocity, Vector3.zero, 0.5f * Time.deltaTime);
				}
		}
		
		private void CheckPerfectScratchReward ()
		{
				// Pays only when the player's last collision is older than the perfect window.
				if (Time.time - MutantManager.Instance.PlayerState.LastCollisionTime > MutantManager.Instance.Data._perfectLengthTime) {
						HUDManager.Instance.ShowPerfect (Game.Instance.CurLevel.Data._perfectScratchMutant, _myTR.position);
						
						FlurryManager.Instance.AddEvent (new FlurryEventPerfect ("WH_gameplay_perfect", new PerfectType ("PerfectScratch")));

						if (TaskManager.Instance != null) {
								// ACH 刮痕怪
								TaskManager.Instance.CleanScrape++;
						}
				}
		}
		
		private void CheckPerfectMissExplosionReward ()
		{
				// Paid when the enemy vanishes while still flagged as dodged.
				if (_isPerfectDeath) {
						HUDManager.Instance.ShowPerfect (Game.Instance.CurLevel.Data._perfectMissExplosion, Game.Instance.Player.Trans.position);
						
						FlurryManager.Instance.AddEvent (new FlurryEventPerfect ("WH_gameplay_perfect", new PerfectType ("PerfectMissExplosion")));

						if (TaskManager.Instance != null) {
								// ACH 躲过爆炸怪
								TaskManager.Instance.NearMisses++;
						}
				}
		}
		
		private void CheckPerfectBreakAttackReward ()
		{
				// The flag is cleared first so the reward is paid once per attack.
				if (_isPerfectBreakAttack) {
						_isPerfectBreakAttack = false;
						
						HUDManager.Instance.ShowPerfect (Game.Instance.CurLevel.Data._perfectBreakAttack, _myTR.position);
						
						FlurryManager.Instance.AddEvent (new FlurryEventPerfect ("WH_gameplay_perfect", new PerfectType ("PerfectBreakAttack")));

						if (TaskManager.Instance != null) {
								// ACH 中断抓车
								TaskManager.Instance.InterruptionsAttack++;
						}
				}
		}

		private void CheckPerfectDriftReward ()
		{
				// The counter grows on every perfect drift throw, but the perfect banner shows
				// only while it is at most 1.
				if (Game.Instance.Player.SelfCarState.PerfectDriftTrun) {
						HUDManager.Instance.ThrowOutCounter++;

						FlurryManager.Instance.AddEvent (new FlurryEventPerfect ("WH_gameplay_perfect", new PerfectType ("PerfectDrift")));

						if (HUDManager.Instance.ThrowOutCounter <= 1) {
								HUDManager.Instance.ShowPerfect (Game.Instance.CurLevel.Data._perfectDrift, Game.Instance.Player.Trans.position);
						} 
				}
		}
}
