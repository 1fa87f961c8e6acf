/*
 * Runs an enemy helicopter as a state machine driven from FixedUpdate: it climbs to hover height,
 * flies to a point ahead of its target along local z, turns back to face it, waits, gathers, locks
 * and fires through the FirepowerSystem, then either repeats, leaves sideways or falls after
 * lethal damage. Each unpaused physics step runs the current state's update, then UpdateBodyState
 * derives velocity from the position change since the last step to tilt the body and spin the
 * rotors, then refreshes the travelled distance. Data must be assigned after Awake and before
 * Init, because its setter and Reset both read it. Reset parks the object inactive at the idle
 * position so it can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

//直升飞机的AI
public class HelicopterAI : MonoBehaviour, IHPBar
{
    #region 状态定义
    /// <summary>
    /// Usual cycle: Prepare, GotoTarget, Stay, Consideration, PrepareAttack, Attack, then back to
    /// Stay via AttackFinished; PrepareAttack turns to Leave past the patrol range, a lethal
    /// OnDamage enters Death, and Leave and Death both end in Idle.
    /// </summary>
    public enum EState
    {
        //机械未激活, 拔掉插头了
        Idle = 0,
        //悬停，选择与目标的距离
        Prepare,
        //基准点对准目标, 飞往基准点
        GotoTarget,
        //锁定目标
        PrepareAttack,
        //开始攻击
        Attack,
        //攻击完成准备离开
        Leave,
        //死亡下坠
        Death,
        //收集攻击情报
        Consideration,
        //等待攻击
        Stay,
    }

    //有时候是以目标为参照飞行, 有时候单机独斗
    public enum EMovementState
    {
        /// <summary>
        /// GotoPredictTarget accelerates straight at the predicted point; HoldPosition matches the
        /// target car's forward speed instead.
        /// </summary>
        GotoPredictTarget = 0,
        HoldPosition,
    }
    #endregion

    HelicopterData _data;
    public HelicopterData Data
    {
        get { return _data; }
        // Looks up child transforms through _myTR, so it only works after Awake; a SpawnObject on
        // the damage child gets its data only when this setter has to add it.
        set
        {
            _data = value;
            rotor = _myTR.FindChild(_data._rotorName);
            tailRotor = _myTR.FindChild(_data._tailRotorName);
            _data._dieSignals.CheckReceiver(transform);
            {//损坏置换
                GameObject damagePosObject = _myTR.FindChild(_data._damagePosObject._name).gameObject;
                SpawnObject so = damagePosObject.GetComponent<SpawnObject>();
                if (so == null)
                {
                    so = damagePosObject.AddComponent<SpawnObject>();
                    so.Data = _data._damagePosObject._spawnObjectData;
                }
            }


        }
    }
    Transform rotor, tailRotor;
    Transform _myTR;
    FirepowerSystem firepowerSystem;
    EState m_state = EState.Idle;
    public EState State
    {
        get { return m_state; }
    }
    EState m_prvState = EState.Idle;
    /// <summary>
    /// Last step's local position and euler angles, differenced in UpdateBodyState to get
    /// per-second movement and turn rates; Stay also reuses prePosition.x as the x to hold.
    /// </summary>
    Vector3 prePosition;
    Vector3 preRotation;

    #region outside parameters
    Transform targetTranform;
    public float Distance
    {
        get { return _distance; }
    }
    AircraftTypes _aircraftType;
    public AircraftTypes AircraftType
    {
        get { return _aircraftType; }
        set { _aircraftType = value; }
    }
    float _healthPoint;
    public float HP
    {
        get { return _healthPoint; }
    }

    public Transform TargetTranform
    {
        get { return targetTranform; }
        set { targetTranform = value; }
    }
    #endregion

    Vector3 curMoveDir = Vector3.forward;
    float angleSpeed = 50;
    float curSpeed;
    bool needLookAtTarget;
    float curAcceleration;
    float startDistance;
    EMovementState movementState;

    Vector3 attackTargetPos;
    public Vector3 AttackTargetPos
    {
        // attackTargetPos.z is stored relative to the helicopter, so adding the current z makes
        // the aim point travel with it: target z 100 seen from z 60 stores 40, and once the
        // helicopter reaches z 70 this returns 110.
        get 
        { 
            Vector3 pos = attackTargetPos;
            pos.z += _myTR.localPosition.z;
            return pos;
        }
    }
    private Vector3 Forward
    {
        get
        {
            // Facing direction in the parent's space, as the other movement code works in local
            // coordinates.
            return _myTR.localRotation * Vector3.forward;
        }
    }

    void Awake()
    {
        _myTR = transform;
    }

    /// <summary>
    /// Reset reads Data._maxHP, so Data has to be set before this; the object ends up inactive in
    /// Idle.
    /// </summary>
    public void Init()
    {
        firepowerSystem = gameObject.GetComponent<FirepowerSystem>();
        firepowerSystem.Init();

        Reset();
    }

    void FixedUpdate()
    {
        if (Game.Instance.IsPause())
        {
            return;
        }


        // Idle and an unlisted state have no per-state update, but the body and distance updates
        // below still run.
        switch (State)
        {
            case EState.Prepare:
                UpdatePrepare();
                break;
            case EState.GotoTarget:
                {
                    UpdateGotoTarget();
                }
                break;
            case EState.PrepareAttack:
                UpdatePrepareAttack();
                break;
            case EState.Leave:
                UpdateLeave();
                break;
            case EState.Attack:
                {
                    UpdateAttack();
                }
                break;
            case EState.Consideration:
                UpdateConsideration();
                break;
            case EState.Death:
                //当目标回退到视线之后回收直升飞机
                if (TargetTranform.localPosition.z > _myTR.localPosition.z + 10)
                {
                    // Recycles the wreck once the target is more than 10 units further along z.
                    ChangeState(EState.Idle);
                }
                break;
            case EState.Stay:
                UpdateStay();
                break;
        }
        UpdateBodyState();

        //距离
        UpdateDistance();
    }

    /// <summary>
    /// Editor lines in world space: magenta to a point at hover height offset from the target along
    /// z, red straight to the target.
    /// </summary>
    void OnDrawGizmos()
    {
        if (targetTranform != null)
        {
            Vector3 pos = targetTranform.position;
            Vector3 target = pos;
            target.y = Data._hoverHeight;
            target.z -= Data._keepDistanceFromTarget;

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(target, _myTR.position);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(pos, _myTR.position);
        }
    }

    public void Reset()
    {
        // The object is active while its components are reset and is deactivated again at the end.
        gameObject.SetActiveRecursively(true);
        HPBarManager.Instance.Remove(this);

        if (_brokenSmoke)
        {
            Spawner.Destroy(_brokenSmoke);
        }

        targetTranform = null;
        _healthPoint = Data._maxHP;
        gameObject.collider.isTrigger = false;

        ObstacleController controller = gameObject.GetComponent<ObstacleController>();
        if (controller)
        {
            controller.ResetState();
            // Mass is floored to an int, e.g. 12.7 becomes 12.
            controller.Mass = Mathf.FloorToInt(Data._mass);
            collider.enabled = true;
        }

        firepowerSystem.Reset();
        Utils.SetParent(_myTR, AircraftManager.Instance.transform);
        _myTR.position = Game.Instance.IDLE_POSITION;
        gameObject.SetActiveRecursively(false);
        m_state = EState.Idle;

        _distance = 0.0f;
        _baseDistance = 0;
    }

    public void InitPosition(Vector3 pos)
    {
        _myTR.localPosition = pos;
    }

    public void ChangeState(EState state)
    {
        // A repeated request is ignored, so entry actions such as counters and timers never run
        // twice; the old state's exit runs before the new state's entry.
        if (m_state == state)
        {
            return;
        }

        m_prvState = m_state;
        m_state = state;

        OnExitState(m_prvState);
        OnEnterState(m_state);
    }

    void OnEnterState(EState state)
    {
        switch (State)
        {
            case EState.Idle:
                gameObject.SetActiveRecursively(false);
                break;
            case EState.Prepare:
                {
                    // Distance baseline comes from the player car, and startDistance is what
                    // PrepareAttack measures the patrol range from.
                    _baseDistance = Game.Instance.Player.SelfCarState.BaseDistance;
                    UpdateDistance();
                    startDistance = Distance;
                    gameObject.SetActiveRecursively(true);
                    m_state = EState.Prepare;

                    // Seeding the previous pose stops UpdateBodyState from computing a huge
                    // velocity from the idle position on the first step.
                    prePosition = _myTR.localPosition;
                    preRotation = _myTR.localRotation.eulerAngles;
                    StatisticsManager.Instance.AircraftBornCounters[(int)AircraftType]++;
            
                }


                break;
            case EState.GotoTarget:
                {
                    movementState = EMovementState.GotoPredictTarget;
                    needLookAtTarget = false;
                    if (targetTranform == null)
                    {
                        // Without an explicitly assigned target the player car is chased.
                        targetTranform = Game.Instance.Player.transform;
                    }
                    curAcceleration = Data._acceleration;

                }
                break;
            case EState.Leave:
                Game.Instance.CurLevel.IsHelicopterActive = false;
                HPBarManager.Instance.Remove(this);
                break;
            case EState.PrepareAttack:
                AddDrift();
                // Start of the lock timer compared against the weapon's locking time.
                stateCheckTime = Time.time;
                firepowerSystem.LockingTarget();
                break;
            case EState.Attack:
                // Freezes the aim point at the moment firing starts; UpdateAttack then only holds
                // its x.
                SelectAttackTargetPos();
                firepowerSystem.Attack();
                break;
            case EState.Death:
                HPBarManager.Instance.Remove(this);
                StatisticsManager.Instance.AircraftDeathCounters[(int)AircraftType]++;
                LootManager.Instance.OnDeathMessage(_myTR.position,Distance);
                Game.Instance.CurLevel.IsHelicopterActive = false;
                // Death reuses this timestamp to slow the rotors in UpdateBodyState.
                stateCheckTime = Time.time;
                gameObject.collider.isTrigger = true;
                Data._dieSignals.SendSignals(this);

                InertiaMove inertiaMove = gameObject.GetComponent<InertiaMove>();
                if (inertiaMove == null)
                {
                    inertiaMove = gameObject.AddComponent<InertiaMove>();
                }
                if (inertiaMove)
                {
                    // Heavier craft slow faster, e.g. mass 200 gives a rate of 3; the fall starts
                    // along the current direction at twice the current speed.
                    inertiaMove.SlowDownRate = 1 + Data._mass / 100;
                    inertiaMove.UseGravity = true;
                    inertiaMove.Init(curMoveDir, curSpeed * 2);
                }

                break;
            case EState.Consideration:
                stateCheckTime = Time.time;
                break;
            case EState.Stay:
                stateCheckTime = Time.time;
                break;
        }
    }

    void AddDrift()
    {
        if ((targetTranform.localPosition - _myTR.localPosition).x < 0)
        {
        }
        else
        {
        }
    }

    void OnExitState(EState state)
    {
        switch (state)
        {
            case EState.Idle:
                break;
            case EState.Prepare:
                // UpdatePrepare leaves within 0.9 of hover height, so the height is snapped
                // exactly here.
                _myTR.localPosition = new Vector3(_myTR.localPosition.x, Data._hoverHeight, _myTR.localPosition.z);
                break;
            case EState.Leave:
                HPBarManager.Instance.Remove(this);
                break;
        }
    }

    void UpdateBodyState()
    {
        float deltaTime = Time.deltaTime;

        Vector3 move = (_myTR.localPosition - prePosition) / deltaTime;
        Vector3 localEulerAngle = _myTR.localRotation.eulerAngles;
        Vector3 rotation = (localEulerAngle - preRotation) / deltaTime;

        bool needRotate = false;

        //向前俯
        Vector3 curEulerAngle = _myTR.localRotation.eulerAngles;
        // Speed is projected onto the facing direction, so the z part drives pitch and the x part
        // drives roll.
        Vector3 localMove = Forward * move.magnitude;
        float rotZ = 0;
        {
            float changeAngle = Mathf.Clamp(Mathf.Abs(localMove.z), 0, 80);
            //h:反向速度
            if (changeAngle > 0.1f)
            {
                // Pitch grows linearly with speed capped at 80, tilting against the motion: speed
                // 40 with a maximum of 20 degrees gives -10 when moving toward +z.
                rotZ = changeAngle * Data._bodyVertialAngleMax / 80;
                if (rotZ > 0.1f)
                {
                    rotZ *= -Mathf.Sign(localMove.z);
                    needRotate = true;
                }
            }
            else if (curEulerAngle.x != 0)
            {
                rotZ = 0;
                needRotate = true;
            }
        }
        //向左右翻
        float rotX = 0;
        {
            float changeAngle = Mathf.Clamp(Mathf.Abs(localMove.x), 0, 60);
            //h:反向速度
            if (changeAngle > 0.1f)
            {
                // Same scheme for roll with the speed capped at 60.
                rotX = changeAngle * Data._bodyHorizontalAngleMax / 60;
                if (rotX > 0.1f)
                {
                    rotX *= -Mathf.Sign(localMove.x);
                    needRotate = true;
                }							
            }
            else if (curEulerAngle.z != 0)
            {
                rotX = 0;
                needRotate = true;
            }
        }

        //摇摆的方式优化一下
        float slerpScale = 0.5f;
        float desiredAngle = curEulerAngle.y;
        if(State == EState.Death && prePosition.y > 0.0f)
        {
            // Random.Range on ints excludes 15, so the falling craft yaws toward a heading 100 to
            // 140 degrees ahead and slerps four times as fast.
            desiredAngle += UnityEngine.Random.Range(10, 15) * 10;
            needRotate = true;
            slerpScale = 2;
        }

        //add shake force
        bool needShake = false;
        if (_shaking)
        {
            // A hit swings the z angle quickly toward the shake angle, then, once within 0.1,
            // eases it back to 0 at a fifth of that rate.
            _curShakeAngle = Mathf.LerpAngle(_curShakeAngle, _shakeAngle, 5 * deltaTime);
            if (Mathf.Abs(_shakeAngle - _curShakeAngle) < 0.1f)
            {
                _shaking = false;
            }

            needShake = true;
        }else if(_curShakeAngle != 0)
        {
            _curShakeAngle = Mathf.LerpAngle(_curShakeAngle, 0, 1 * deltaTime);
            if (Mathf.Abs(0 - _curShakeAngle) < 0.1f)
            {
                _curShakeAngle = 0;
            }
            needShake = true;
        }
        if (needShake)
        {
            _myTR.localRotation = Quaternion.Euler(_myTR.localRotation.eulerAngles.x,
                                                 _myTR.localRotation.eulerAngles.y, _curShakeAngle);
        }

        if (needRotate)
        {
            // Moves only part of the way toward the tilt each step, so the body eases rather than
            // snapping.
            _myTR.localRotation = Quaternion.Slerp(_myTR.localRotation
                                            , Quaternion.Euler(rotZ, desiredAngle, rotX)
                                            , slerpScale * deltaTime);
        }

        float rotorScale = 1;
        float tailRotorScale = 1;
        // Rotor speed multiplier: 1.5 climbing, 0.5 descending, and forward speed above 10
        // overrides it, e.g. 55 gives 45/90+1 = 1.5 and anything above 100 gives 2.
        if (State != EState.Death)
        {
            if (move.y > 0.1f)
            {
                rotorScale = 1.5f;
            }else if (move.y < -0.1f)
            {
                rotorScale = 0.5f;
            }			

            float moveZ = Mathf.Abs(move.z);
            if (moveZ > 10)
            {
                rotorScale = ((Mathf.Clamp(moveZ, 10, 100) - 10) / 90) + 1;
            }

            if (rotation.y > 0.1f)
            {
                tailRotorScale = 1.5f;
            }else if (rotation.y < -0.1f)
            {
                tailRotorScale = 0.5f;
            }
        }
        else
        {
            // stateCheckTime is the death time, so the rotors turn at 100/t degrees per second in
            // the opposite sense, t being seconds since death: 50 at 2 s and 10 at 10 s.
            rotorScale = (1 / (stateCheckTime - Time.time)) * 100 / 677;
            tailRotorScale = rotorScale;
        }

        // Base spin is 677 degrees per second, scaled by the multipliers.
        rotor.localRotation *= Quaternion.Euler(0, 0, rotorScale * 677 * deltaTime);
        tailRotor.localRotation *= Quaternion.Euler(tailRotorScale * 677 * deltaTime, 0, 0);

        prePosition = _myTR.localPosition;
        preRotation = localEulerAngle;
    }

    void UpdatePrepare()
    {
        // Eases toward hover height each step, and hands over to GotoTarget once within 0.9.
        if (Mathf.Abs(_myTR.localPosition.y - Data._hoverHeight) > 0.9f)
        {
            _myTR.localPosition = Vector3.Slerp(_myTR.localPosition
                                        , new Vector3(_myTR.localPosition.x, Data._hoverHeight, _myTR.localPosition.z)
                                        , 2 * Time.deltaTime);
        }
        else
        {
            ChangeState(EState.GotoTarget);
        }

    }

    public Vector3 GetTargetPos()
    {
        return targetTranform.localPosition;
    }

    public Vector3 GetPredictTarget()
    {
        // Target position lifted to hover height and moved ahead by the keep distance: target z
        // 100 with keep distance 30 gives z 130.
        Vector3 pos = targetTranform.localPosition;
        pos.y = Data._hoverHeight;
        pos.z += Data._keepDistanceFromTarget;
        return pos;
    }

    public float GetTargetVelocity()
    {
        // Requires a CarController on the target; only its forward (z) speed is used.
        return targetTranform.GetComponent<CarController>().LocalVelocity.z;
    }

    void UpdateGotoTarget()
    {
        Vector3 predictPos = GetPredictTarget();
        float curDistanceFromTarget = predictPos.z - _myTR.localPosition.z;
        // Within 8 units of the predicted point, the helicopter switches to turning toward the
        // target itself, with acceleration dropped to 10 and ramped back up in UpdateMovment.
        if (curDistanceFromTarget < 8 && !needLookAtTarget)
        {
            needLookAtTarget = true;
            curAcceleration = 10;
        }

        if (needLookAtTarget && curDistanceFromTarget > this.Data._keepDistanceFromTarget)
        {
            needLookAtTarget = false;
        }

        if (!needLookAtTarget)
        {
            FollowPredictTarget();
        }
        else
        {
            LookAtTarget(targetTranform.localPosition);
            UpdateMovment();

            // An angle of 180 to +z means it faces back along -z toward the target; from there it
            // waits in Stay and its HP bar appears.
            if (Mathf.Abs(Vector3.Angle(this.Forward, Vector3.forward) - 180) < 1)
            {
                ChangeState(EState.Stay);
                HPBarManager.Instance.Add(this, Data._HPBarType);
            }
        }
    }

    void HoldPosition()
    {
        HoldPosition(GetPredictTarget().x);
    }

    //定点悬停
    void HoldPosition(float positionX)
    {
        float targetSpeed = GetTargetVelocity();
        curSpeed = Mathf.Lerp(curSpeed, targetSpeed, 10 * Time.deltaTime);
        if (curSpeed > Data._maxSpeed)
        {
            curSpeed = Data._maxSpeed;
        }

        Vector3 predictTarget = GetPredictTarget();
        predictTarget.x = positionX;

        curMoveDir = predictTarget - _myTR.localPosition;
        curMoveDir.x /= 20.0f;
        curMoveDir.Normalize();

        _myTR.localPosition += curMoveDir * curSpeed * Time.deltaTime;
    }

    //每次有运动触发
    void UpdateMovment()
    {
        Vector3 target = GetPredictTarget();
        Vector3 dir = target - _myTR.localPosition;

        // Positive once the helicopter is past the predicted point along z.
        float offsetZ = _myTR.localPosition.z - target.z;
        switch (movementState)
        {
            case EMovementState.HoldPosition:
                //决定悬停侧向是追上目标还是视线前方的Point
                {
                    if (State == EState.Stay)
                    {
                        // prePosition.x equals the current x here, so Stay keeps its sideways
                        // position.
                        HoldPosition(prePosition.x);
                    }
                    else
                    {
                        HoldPosition();
                    }
                    // Falls behind or overshoots by more than 20 units, so it switches to chasing
                    // again.
                    if (Mathf.Abs(offsetZ) > 20)
                    {
                        Debug.Log("goto predict target");
                        movementState = EMovementState.GotoPredictTarget;
                    }
                }

                break;
            case EMovementState.GotoPredictTarget:
                curMoveDir = dir.normalized;
                // Acceleration recovers by 3 per second after being cut to 10, up to
                // Data._acceleration.
                curSpeed += curAcceleration * Time.deltaTime;
                if (curAcceleration < Data._acceleration)
                {
                    curAcceleration += 3 * Time.deltaTime;
                    if (curAcceleration > Data._acceleration)
                    {
                        curAcceleration = Data._acceleration;
                    }
                }
                if (curSpeed > this.Data._maxSpeed)
                {
                    curSpeed = this.Data._maxSpeed;
                }

                // Within 2 units along z, it switches to holding and frames the camera for the
                // helicopter.
                if (Mathf.Abs(offsetZ) < 2)
                {
                    movementState = EMovementState.HoldPosition;
                    Game.Instance._mainCamera.GetComponent<CarCamera>().SetForHelicopter();
                }
  
                _myTR.localPosition += curMoveDir * curSpeed * Time.deltaTime;
                break;
        }
    }

    //持续跟踪固定的位置
    void FollowPredictTarget()
    {
        //先转向没超过90度不向后移动
        float angle = LookAtTarget(GetPredictTarget());
        if (!float.IsNaN(angle) && (Mathf.Abs(angle) < 90.0f))
        {
            UpdateMovment();
        }
    }

    /// <param name="pos">endpos</param>
    float LookAtTarget(Vector3 pos)
    {
        // Signed yaw to pos from the acos of the dot product with the sign of the cross product's
        // y; turns at most 50 degrees per second, e.g. a step of 1 degree at 0.02 s, snaps when
        // within one step, ignores errors under 0.9, and returns the angle measured before
        // turning.
        Vector3 dir = pos - _myTR.localPosition;

        Vector3 curEulerAngle = _myTR.localRotation.eulerAngles;

        Vector3 cross = Vector3.Cross(Forward, dir);
        float dot = Vector3.Dot(dir.normalized, Forward);
        float angle = Mathf.Acos(dot) * 180.0f / Mathf.PI * Mathf.Sign(cross.y);
        //担心极端角度下angle=NAN的问题
        if (!float.IsNaN(angle))
        {
            float speed = angleSpeed * Time.deltaTime;
            if (Mathf.Abs(angle) <= speed)
            {
                if (Mathf.Abs(angle) > 0.9f)
                {
                    curEulerAngle.y += angle;
                }
            }
            else
            {
                if (angle > 0)
                {
                    curEulerAngle.y += speed;
                }
                else if (angle < 0)
                {
                    curEulerAngle.y -= speed;
                }
            }
            _myTR.localRotation = Quaternion.Euler(curEulerAngle);
        }

        return angle;
    }

    void UpdatePrepareAttack()
    {
        // Once it has gone past the patrol range since Prepare, it leaves instead of attacking.
        if (Distance - startDistance > this.Data._patrolRange)
        {
            ChangeState(EState.Leave);
        }
        else
        {
            LookAtTarget(targetTranform.localPosition);
            HoldPosition();
            SelectAttackTargetPos();

            // Fires after the current weapon's locking time, keeping the aim updated until then.
            if (Time.time - stateCheckTime > firepowerSystem.GetCurWeaponLockingTime())
            {
                ChangeState(EState.Attack);
            }
        }

    }

    void UpdateLeave()
    {
        curSpeed += this.Data._acceleration * Time.deltaTime;
        if (curSpeed > this.Data._maxSpeed)
        {
            curSpeed = this.Data._maxSpeed;
        }

        // The heading is bent toward +x a little each step, so it peels off sideways while
        // accelerating.
        curMoveDir.x += 5 * Time.deltaTime;
        curMoveDir.Normalize();
        _myTR.localPosition += curMoveDir * curSpeed * Time.deltaTime;

        //飞出画面
        if (Mathf.Abs(_myTR.localPosition.x) > 50)
        {
            Game.Instance._mainCamera.GetComponent<CarCamera>().Reset();
            ChangeState(EState.Idle);
        }
    }

    //选择targetLockTime后的position
    void SelectAttackTargetPos()
    {
        attackTargetPos = GetTargetPos();
        // Stored relative to the helicopter's z; AttackTargetPos adds it back.
        attackTargetPos.z -= _myTR.localPosition.z;
    }

    void UpdateAttack()
    {
        HoldPosition(attackTargetPos.x);
    }

    //when all the bullet fired, attack over
    public void AttackFinished()
    {
        // Only Attack goes back to Stay, which restarts the wait-lock-attack cycle.
        if (State == EState.Attack)
        {
            ChangeState(EState.Stay);
        }
        else
        {
            Debug.Log(name + "::AttackFinished() receive message but in other state" + State);
        }
    }

    #region hp

    bool _shaking;
    float _shakeAngle;
    float _curShakeAngle;
    void AddShakeForce(float force)
    {
        // Restarts the swing from 0 toward the given angle, overriding a swing already in
        // progress.
        _shaking = true;
        _shakeAngle = force;
        _curShakeAngle = 0;
    }


    public void OnDamage(float damage, Vector3 pos)
    {
        OnDamage(damage);

        // The sign of the cross product's y with the hit position, treated as a vector, picks the
        // side: ≥0 swings to -40, otherwise +40.
        float cross = Vector3.Cross(Forward, pos).y;
        if (cross >= 0)
        {
            AddShakeForce(-40.0f);
        }
        else
        {
            AddShakeForce(40.0f);
        }
    }

    public void OnDamage(float damage)
    {
        // Damage below current HP subtracts; the first hit that reaches it zeroes HP and enters
        // Death, and later hits at zero change nothing.
        if (_healthPoint > damage)
        {
            _healthPoint -= damage;
        }
        else if (_healthPoint > 0)
        {
            _healthPoint = 0;
            ChangeState(EState.Death);
            Game.Instance._mainCamera.GetComponent<CarCamera>().Reset();
        }

        // Smoke is spawned only once, when HP drops below its share of the maximum, e.g. under 30
        // for a maximum of 100 and a rate of 0.3.
        if (_brokenSmoke == null && _healthPoint < Data._maxHP * Data._brokenEffectRate)
        {
            _brokenSmoke = Spawner.Spawn(Data.BrokenSmokePrefab, Vector3.zero, Quaternion.identity);
            if (_brokenSmoke)
            {
                // Attached under the DamagePos child so it follows the body.
                Utils.SetParent(_brokenSmoke, _myTR.FindChild("DamagePos"));
            }
        }
    }

    GameObject _brokenSmoke;
    #endregion

    #region state update

    public void UpdateConsideration()
    {
        //悬停
        UpdateMovment();

        //转变为攻击状态
        if (Time.time - stateCheckTime > Data._considerationTime)
        {
            ChangeState(EState.PrepareAttack);
        }
    }

    /// <summary>
    /// Starts at MaxValue so every elapsed-time check stays false until a state sets it.
    /// </summary>
    float stateCheckTime = float.MaxValue;
    public void GoQuickly()
    {
        curSpeed = Data._maxSpeed;
    }
    public void UpdateStay()
    {
        // Waits in place for stayTime, then starts gathering attack information.
        UpdateMovment();

        if (Time.time - stateCheckTime > Data._stayTime)
        {
            ChangeState(EState.Consideration);
        }
    }
    public void OnGround()
    {
        Game.Instance._mainCamera.GetComponent<CarCamera>().Shake();
        // Landing shakes the camera and sends the die signals again; they were also sent on
        // entering Death.
        Data._dieSignals.SendSignals(this);
    }

    #endregion

    #region HPBar
    public float GetHP()
    {
        return _healthPoint;
    }

    public float GetHP01()
    {
        // Health as 0..1, e.g. 25 of 100 gives 0.25, and 0 without Data.
        return Data != null ? _healthPoint / Data._maxHP : 0;
    }

    public Vector3 GetHPBarPosition()
    {
        // Bar sits 9 units above the body in world space.
        return _myTR.position + Vector3.up * 9;
    }
    #endregion

    float _baseDistance;
    float _distance;
    void UpdateDistance()
    {
        // The baseline from the player car, taken at Prepare, plus the local forward offset.
        _distance = _baseDistance + _myTR.localPosition.z;
    }
}
