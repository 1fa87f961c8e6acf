/*
 * Spawns, places and coordinates enemy mutants around the player's car on a running track. Each
 * frame Update fills free MutantInfo slots, either from weighted level dispose data at a rolling
 * spawn distance or from queued ambush positions. It also wakes spawned mutants as the car nears
 * them, gives dashing mutants free anchor slots on the car, and now and then picks a side of the
 * car and an attack type for a joint attack. Spawn points are pushed out of forbidden areas and
 * obstacle boxes in the active obstacle patterns. Init, InitSlot and Reset set up the slot array,
 * the car slot transforms and the current dispose data that Update and its helpers read.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MutantInfo
{
    /// <summary>
    /// Public so MutantManager can fill the slot directly; _mutant is the Mutant component taken
    /// from this object.
    /// </summary>
    public GameObject _mutantGO;
    public Mutant _mutant;
    
    public GameObject MutantGO { get { return _mutantGO; } }
    public Mutant Mutant { get { return _mutant; } }

    /// <summary>
    /// Destroys the held object through Spawner and clears both references, leaving the slot empty;
    /// it does nothing when no object is held, so calling it on an empty slot is harmless.
    /// </summary>
    public void Release()
    {
        if (_mutantGO)
        {
            Spawner.Destroy(_mutantGO);
            _mutantGO = null;
            _mutant = null;
        }
    }
}

public class MutantManager : MonoBehaviour {
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached; OnDestory clears the cache so
    /// a later access searches again.
    /// </summary>
    private static MutantManager _instance = null;
    public static MutantManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MutantManager)) as MutantManager;
            }
            return _instance;
        }
    }

    private MutantLevelData _data;
    public MutantLevelData Data { get { return _data; } set { _data = value; } }

    private float _centerHorizontal = 0f;
    /// <summary>
    /// Furthest track distance reached by any living spawned mutant or by the player; the next
    /// regular spawn is placed this far plus _mutantDistanceInterval, and no regular spawn happens
    /// while it lies beyond the spawn horizon.
    /// </summary>
    private float _furthestDistance = 0f;

    /// <summary>
    /// Car slot transforms indexed by Mutant.EAnchorPos; the None entry stays null. Filled by
    /// InitSlot.
    /// </summary>
    private Transform[] _mosterSlotList;

    private float _attackTime = 0; // 记录攻击间隔时间
    /// <summary>
    /// Side chosen for the current or next attack; it flips each time both sides are ready, so
    /// attacks alternate.
    /// </summary>
    private bool _attackFromLeft;
    /// <summary>
    /// Sum of attack forces of attacking Drag mutants, and sum of masses of mounted mutants on the
    /// other side; StartAttack rebuilds both and StartAttackCar hands them to the car.
    /// </summary>
    private float _attackForce;
    private float _reactiveMass;
    /// <summary>
    /// Chosen attack type per side: element 0 for the left, element 1 for the right. Each keeps its
    /// value between attacks, which CheckAttackType uses to alternate or to fall back.
    /// </summary>
    Mutant.AttackTypes[] _nextAttackType = new Mutant.AttackTypes[2];

    /// <summary>
    /// Gap ahead of _furthestDistance at which the next regular mutant spawns; set to the dispose's
    /// maximum whenever dispose data loads and shrunk toward its minimum each frame.
    /// </summary>
    private float _mutantDistanceInterval;
    /// <summary>
    /// Index into Data.MutantLevelDisposes of the dispose held in _curMLD; it only grows until
    /// Reset sets it back to zero.
    /// </summary>
    int _mutantDataIndex = 0;

    private MutantInfo[] _mutantInfos;
    public MutantInfo[] MutantInfos { get { return _mutantInfos; } }

    private GameObject _rootObj;
    public GameObject RootObj { get { return _rootObj; } }

    public CarState PlayerState { get; set; }

    public enum EState
    {
        Idle,
        Attack,
    };
    EState m_state;
    public EState State { get { return m_state; } }

    /// <summary>
    /// Does nothing when already in the requested state, so asking for Attack twice never restarts
    /// the attack; otherwise the exit hook for the old state runs before the enter hook for the new
    /// one.
    /// </summary>
    public void ChangeState(EState state)
    {
        if (m_state == state)
            return;

        OnExitState(m_state);
        m_state = state;
        OnEnterState(m_state);
    }
    
    void Awake()
    {
    }
    void OnDestory()
    {
        _instance = null;
    }

    /// <summary>
    /// Allocates one empty MutantInfo per Data.MutantsSize and creates the root object only once,
    /// re-parenting it under the level root on each call. With no level disposes the component is
    /// disabled, so Update never runs without dispose data.
    /// </summary>
    public void Init(MutantLevelData data)
    {
        Data = data;

        // initialize mutant objects
        if (_rootObj == null)
        {
            _rootObj = new GameObject("Mutants");
        }
        Utils.SetParent(_rootObj, Game.Instance.LevelRootTransform);

        _mutantInfos = new MutantInfo[Data.MutantsSize];
        for (int i = 0; i < Data.MutantsSize; ++i)
        {
            _mutantInfos[i] = new MutantInfo();
        }

        if (Data.MutantLevelDisposes.Length == 0)
        {
            enabled = false;
        }
        else
        {
            enabled = true;
            _centerHorizontal = 0f;
        }
    }

    /// <summary>
    /// Allocates the slot array once and refreshes its entries from the player's car on every call;
    /// CheckForSelectMutant hands these transforms to mutants as targets, so this must run after
    /// the player exists.
    /// </summary>
    public void InitSlot()
    {
        if (_mosterSlotList == null)
        {
            _mosterSlotList = new Transform[(int)Mutant.EAnchorPos.Count];
        }

        CarState state = Game.Instance.Player.SelfCarState;
        _mosterSlotList[(int)Mutant.EAnchorPos.None] = null;
        _mosterSlotList[(int)Mutant.EAnchorPos.LeftFront] = state.MonsterSlotLF;
        _mosterSlotList[(int)Mutant.EAnchorPos.LeftBack] = state.MonsterSlotLB;
        _mosterSlotList[(int)Mutant.EAnchorPos.RightFront] = state.MonsterSlotRF;
        _mosterSlotList[(int)Mutant.EAnchorPos.RightBack] = state.MonsterSlotRB;
    }

    void Update()
    {
        // Does nothing while paused, outside play, or before data, slots, player and player state
        // exist.
        if (Game.Instance.IsPause())
            return;

        if (Game.Instance.gameState != Game.GameState.GS_Play ||
            Data == null || _mutantInfos == null ||
            Game.Instance.Player == null || PlayerState == null)
            return;

        // Spawning and activation run every frame; a new attack is only scheduled while none is
        // running, and the running one ends once no mutant is still in its attack action.
        CheckForGenerateMutant();
        CheckMutantActive();

        if (State != EState.Attack)
            UpdateMutantAttack();

        switch (State)
        {
            case EState.Idle:
                break;

            case EState.Attack:
                if (CheckAttackFinished())
                    ChangeState(EState.Idle);
                break;
        }

        // 减小距离间隔
        if (_mutantDistanceInterval > _curMLD.DistanceIntervalMin)
        {
            // Shrinks the spawn gap by DistanceIntervalDecrease per second, so mutants spawn
            // closer together over time; e.g. with a maximum of 30, a decrease of 2 and a minimum
            // of 20, the gap reaches 20 after five seconds. The last step may take it slightly
            // below the minimum.
            _mutantDistanceInterval -= _curMLD.DistanceIntervalDecrease * Time.deltaTime;
        }
    }

    /// <summary>
    /// Called after m_state has been set, so switching on State reads the new state; entering
    /// Attack starts the attack.
    /// </summary>
    void OnEnterState(EState state)
    {
        switch (State)
        {
            case EState.Idle:
                break;
            case EState.Attack:
                StartAttack();
                break;
        }
    }

    void OnExitState(EState state)
    {
        switch (state)
        {
            case EState.Idle:
                break;
            case EState.Attack:
                break;
        }
    }

    /// <summary>
    /// Calls Reset on each existing mutant through the singleton's slot array; empty slots are
    /// skipped.
    /// </summary>
    public void ResetMutants()
    {
        MutantInfo[] mutants = Instance.MutantInfos;
        foreach (MutantInfo info in mutants)
        {
            if (info.Mutant)
                info.Mutant.Reset();
        }
    }

    /// <summary>
    /// Returns to the first level dispose, which also restores the spawn gap to its maximum, then
    /// clears mutant state, the furthest distance and all ambush data. After ResetSpecialLevelData
    /// both ambush distances are zero, so ExitSpceialMode leaves the ambush window closed.
    /// </summary>
    public void Reset()
    {
        _mutantDataIndex = 0;
        ChangeMutantDisposeData(0);

        ResetMutants();

        _furthestDistance = 0f;

        ResetSpecialLevelData();
        ExitSpceialMode();
    }

    /// <summary>
    /// Scans all slots once per frame: an empty or idle slot allows one spawn at the end, every
    /// other non-dead mutant pushes _furthestDistance forward, and dashing or jumping mutants have
    /// their anchor rechecked and, if left without one, trigger a slot search.
    /// </summary>
    private void CheckForGenerateMutant()
    {
        bool canGenerate = false;
        
        MutantInfo[] mutants = Instance.MutantInfos;

        foreach (MutantInfo info in mutants)
        {
            if (info.Mutant == null || info.Mutant.State == Mutant.EState.Idle)
                canGenerate = true;
            else
            {
                // 更新最远距离
                if (info.Mutant.State != Mutant.EState.Die && _furthestDistance < info.Mutant.Distance)
                    _furthestDistance = info.Mutant.Distance;

                if (info.Mutant.State == Mutant.EState.Dash ||
                    info.Mutant.State == Mutant.EState.Jump)
                {
                    // 失去目标的怪物定位
                    if (info.Mutant.AnchorPos != Mutant.EAnchorPos.None)
                    {
                        // The anchor is cleared before the side test and restored only if the
                        // mutant still stands on that anchor's side, so a mutant that crossed to
                        // the other side loses its slot and can be reassigned below.
                        Mutant.EAnchorPos anchorPos = info.Mutant.AnchorPos;
                        info.Mutant.SetAnchorPos(Mutant.EAnchorPos.None);
                        bool isMutantLeft = info.Mutant.IsOnCarLeft();
                        if (IsFaceToTargetSide(isMutantLeft, anchorPos)) // 可以回复原来的定位
                            info.Mutant.SetAnchorPos(anchorPos);
                    }
                    // CheckForSelectMutant runs once per unanchored dashing or jumping mutant and
                    // builds fresh free-slot data each time, so several slots can be handed out in
                    // one frame.
                    if (info.Mutant.AnchorPos == Mutant.EAnchorPos.None)
                        CheckForSelectMutant();
                }
            }
        }

        if (canGenerate)
            GenerateMutant();
    }

    /// <summary>
    /// Marks every anchor from index 1 up as free, then clears the mark for the anchor of each
    /// non-idle mutant, and returns the first free anchor in enum order, or None when all are
    /// taken. Entry 0 is left as the caller supplied it. The caller reuses the filled array for its
    /// side checks.
    /// </summary>
    private Mutant.EAnchorPos GetEmptyMutantSlot(ref bool[] emptyAnchorList)
    {
        int capacity = (int)Mutant.EAnchorPos.Count;
        for (int i = 1; i < capacity; ++i)
        {
            emptyAnchorList[i] = true;
        }

        MutantInfo[] mutants = Instance.MutantInfos;

        foreach (MutantInfo info in mutants)
        {
            if (info.Mutant && info.Mutant.State != Mutant.EState.Idle)
                emptyAnchorList[(int)info.Mutant.AnchorPos] = false;
        }

        Mutant.EAnchorPos returnAnchorPos = Mutant.EAnchorPos.None;
        for (int i = 1; i < capacity; ++i)
        {
            if (emptyAnchorList[i])
            {
                returnAnchorPos = (Mutant.EAnchorPos)i;
                break;
            }
        }

        return returnAnchorPos;
    }

    /// <summary>
    /// 判断是否和目标同侧
    /// </summary>
    /// <param name="isFaceToLeft"></param>
    /// <param name="anchorPos"></param>
    /// <returns></returns>
    private bool IsFaceToTargetSide(bool isFaceToLeft, Mutant.EAnchorPos anchorPos)
    {
        // && binds tighter than ||, so this is true for a left mutant with a left anchor or a
        // right mutant with a right anchor, and false for None on either side.
        return isFaceToLeft &&
            (anchorPos == Mutant.EAnchorPos.LeftFront || anchorPos == Mutant.EAnchorPos.LeftBack) ||
            !isFaceToLeft &&
            (anchorPos == Mutant.EAnchorPos.RightFront || anchorPos == Mutant.EAnchorPos.RightBack);
    }

    /// <summary>
    /// Prefers the front slot, then the back slot, on the given side. Writes anchorPos only when
    /// one is free; otherwise it leaves it unchanged and returns false.
    /// </summary>
    private bool CheckFaceToTargetSide(bool isFaceToLeft, ref bool[] emptyAnchorList, ref Mutant.EAnchorPos anchorPos)
    {
        Mutant.EAnchorPos resultAnchorPos = Mutant.EAnchorPos.None;
        if (isFaceToLeft)
        {
            if (emptyAnchorList[(int)Mutant.EAnchorPos.LeftFront])
                resultAnchorPos = Mutant.EAnchorPos.LeftFront;
            else if (emptyAnchorList[(int)Mutant.EAnchorPos.LeftBack])
                resultAnchorPos = Mutant.EAnchorPos.LeftBack;
        }
        else
        {
            if (emptyAnchorList[(int)Mutant.EAnchorPos.RightFront])
                resultAnchorPos = Mutant.EAnchorPos.RightFront;
            else if (emptyAnchorList[(int)Mutant.EAnchorPos.RightBack])
                resultAnchorPos = Mutant.EAnchorPos.RightBack;
        }

        if (resultAnchorPos != Mutant.EAnchorPos.None)
        {
            anchorPos = resultAnchorPos;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Assigns at most one free anchor. Among dashing, unanchored mutants it picks the one furthest
    /// ahead of the player whose side still has a free slot; jumping mutants are not candidates.
    /// The side check runs only for a candidate that beats the best distance so far, and it
    /// overwrites emptyAnchor only on success, so after the loop emptyAnchor is the slot for the
    /// selected mutant. Returns false when no anchor is free or no candidate qualifies.
    /// </summary>
    private bool CheckForSelectMutant()
    {
        float maxDistance = float.MinValue;
        int selectIndex = -1;
        float currentDistance;

        int capacity = _mutantInfos.Length;

        bool[] isEmptyAnchor = new bool[(int)Mutant.EAnchorPos.Count];
        Mutant.EAnchorPos emptyAnchor = GetEmptyMutantSlot(ref isEmptyAnchor);

        if (emptyAnchor == Mutant.EAnchorPos.None)
            return false;

        for (int i = 0; i < capacity; ++i)
        {
            if (_mutantInfos[i].Mutant &&
                _mutantInfos[i].Mutant.State == Mutant.EState.Dash &&
                _mutantInfos[i].Mutant.AnchorPos == Mutant.EAnchorPos.None)
            {
                // Distance ahead of the player; e.g. mutants at 120 and 135 with the player at 100
                // give 20 and 35, so the second wins if its side has a free slot, and otherwise
                // the first stays selected.
                currentDistance = _mutantInfos[i].Mutant.Distance - PlayerState.Distance;
                if (maxDistance < currentDistance &&
                    CheckFaceToTargetSide(_mutantInfos[i].Mutant.IsOnCarLeft(), ref isEmptyAnchor, ref emptyAnchor))
                {
                    maxDistance = currentDistance;
                    selectIndex = i;
                }
            }
        }

        if (selectIndex >= 0 && emptyAnchor != Mutant.EAnchorPos.None)
        {
            _mutantInfos[selectIndex].Mutant.SetAnchorPos(emptyAnchor);
            // The anchored mutant now targets the car slot transform instead of the car's centre
            // of mass it was given at spawn.
            _mutantInfos[selectIndex].Mutant.TargetTransform = _mosterSlotList[(int)emptyAnchor];
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills the first empty or idle slot with one mutant per call. Regular spawns use the rolling
    /// born position and a weighted pick from the current dispose. While the ambush window is open
    /// and its nearest queued position lies inside it, that position and the ambush mutant data are
    /// used instead. New mutants start disabled in Patrol with no anchor, aimed at the car's centre
    /// of mass, until CheckMutantActive enables them.
    /// </summary>
    private void GenerateMutant()
    {
        // Spawn horizon: the player's distance plus the sky's z offset.
        float currentDistance = SimpleSky.Instance.Offset.z + PlayerState.Distance;

        if (PlayerState == null || PlayerState.IsInCorner)
        {
            return;
        }

        Mutant.EAnchorPos anchorPos = Mutant.EAnchorPos.None;
        Vector3 pos;
        int mutantDisposeLength = 0;
        float baseDistance = PlayerState.BaseDistance;
        MutantData mutantData = null;

        if (!CanGererateSpecialMutant())
        {
            // Skips when a mutant already stands beyond the horizon. The born position is then
            // rejected if it lies before the dispose's BornDistance, past the next straight
            // stretch of track counted from the base distance, or beyond the horizon.
            if (_furthestDistance > currentDistance)
                return;
            pos = GetBornPosition();
            if (pos.z < _curMLD.BornDistance ||
                (pos.z - baseDistance) > Game.Instance.CurLevel.GetNextStraightTrackLength() ||
                pos.z > (PlayerState.Distance + SimpleSky.Instance.Offset.z))
                return;
            // Advances dispose data using the absolute z, before z is made relative to the base
            // distance.
            CheckMutantData(pos.z);

            pos.z = pos.z - baseDistance;

            mutantDisposeLength = _curMLD.MutantDisposes.Length;

            // Weighted pick by subtracting percents: with percents 0.5, 0.3, 0.2 and v = 0.65, the
            // first step leaves 0.15, which is below 0.3, so index 1 is chosen. If v outlasts
            // every percent, index stays 0.
            float v = Random.Range(0f, 1f);
            int index = 0;
            for (int i = 0; i < mutantDisposeLength; ++i)
            {
                if (v >= _curMLD.MutantDisposes[i].Percent)
                    v = v - _curMLD.MutantDisposes[i].Percent;
                else
                {
                    index = i;
                    break;
                }
            }

            // Moves the position past any forbidden area or obstacle box that matches this
            // mutant's type.
            CheckAndAdjustPosition(ref pos, _curMLD.MutantDisposes[index].Mutant.Type, true);

            // While the ambush window is open, a regular spawn whose adjusted absolute distance
            // falls inside it is dropped, leaving that stretch to ambush mutants.
            if (IsGenerateSpecialMutant())
            {
                if (ValidSpecialDistance(pos.z + baseDistance))
                    return;
            }

            mutantData = _curMLD.MutantDisposes[index].Mutant;
        }
        else
        {
            // Consumes the nearest queued ambush position; recording its absolute distance
            // advances ambush progress, and the window closes once progress reaches
            // _specialActiveDistance.
            pos = _specialbBornPositions.Values[0];
            _specialbBornPositions.RemoveAt(0);
            _curSpecialActiveDistance = baseDistance + pos.z;
            mutantData = _specialMutantData;
        }

        MutantInfo[] mutants = _mutantInfos;
        mutantDisposeLength = mutants.Length;

        for (int i = 0; i < mutantDisposeLength; ++i)
        {
            if (mutants[i].Mutant == null ||
                (mutants[i].Mutant && mutants[i].Mutant.State == Mutant.EState.Idle))
            {
                // Destroys the idle mutant's old object before fetching a new one; if none is
                // returned, the slot stays empty and the spawn is abandoned.
                mutants[i].Release();

                mutants[i]._mutantGO = Utils.GetMutantGameObject(mutantData);
                if (mutants[i]._mutantGO == null)
                {
                    Debug.LogWarning("cache size overfall!");
                    return;
                }

                Utils.SetParent(mutants[i].MutantGO, RootObj.transform);

                mutants[i]._mutant = mutants[i]._mutantGO.GetComponent<Mutant>();

                mutants[i]._mutant.SetPosition(baseDistance, pos, anchorPos);
                mutants[i]._mutant.TargetTransform = PlayerState.SelfCarController.CenterOfMass;

                mutants[i]._mutant.enabled = false;
                mutants[i]._mutant.ChangeState(Mutant.EState.Patrol);

                // and break
                break;
            }
        }
    }

    /// <summary>
    /// Builds a spawn point on the track: x is a random lateral offset and z lies
    /// _mutantDistanceInterval beyond the further of the furthest mutant and the player. Raising
    /// _furthestDistance to the player's distance here is a lasting side effect.
    /// </summary>
    private Vector3 GetBornPosition()
    {
        Vector3 bombPosition = Vector3.zero;

        BombController bomb = Game.Instance.FindBomb();
        if (bomb != null && bomb.InVisualField && bomb.MutantCloseCount == 0)
        {
            bombPosition = bomb.gameObject.transform.localPosition;
        }

        Vector3 position = PlayerState.transform.localPosition;
        position.x = _centerHorizontal;
        position.y = 0.001f; // 必须稍稍抬高，否则面对地面时画面一闪一闪

        bool bombClose = false;

        // Random.Range with int arguments excludes the maximum, so both draws give 1 to 99; isLeft
        // is true for 49 of the 99 values and onSide for 29.
        bool isLeft = (Random.Range(1, 100) > 50);
        bool onSide = (Random.Range(1, 100) > 70);

        // A quarter of the road width, floored; e.g. a road width of 10 gives 2, so v is 0 to 2
        // when onSide is true and 2 to 4 otherwise, then negated for the left half when isLeft.
        int halfWidth = Mathf.FloorToInt(Data._roadWidth/4f);
        int v = Random.Range(0, (halfWidth+1));
        if (!onSide)
            v += halfWidth;
        position.x = (isLeft ? (-v) : (v));

        if (bombClose)
        {
            position.x = bombPosition.x + Random.Range(-1, 1);
            position.z = bombPosition.z + Random.Range(1.5f, 2);
            bomb.MutantCloseCount++;
        }
        else
        {
            if (_furthestDistance < PlayerState.Distance)
                _furthestDistance = PlayerState.Distance;

            // 距离决定哪个怪物
            position.z = _furthestDistance + _mutantDistanceInterval;
        }

        return position;
    }

    /// <summary>
    /// Adds frame time on every call but acts only once the total exceeds the dispose's
    /// AttackIntervalTime while the car is not in a corner; the timer then restarts. Time spent in
    /// a corner keeps adding, so the check fires as soon as the corner ends.
    /// </summary>
    private void UpdateMutantAttack()
    {
        _attackTime += Time.deltaTime;

        if (m_state != EState.Attack &&
            !Game.Instance.Player.SelfCarState.IsInCorner &&
            _attackTime > _curMLD.AttackIntervalTime)
        {
            _attackTime = 0f;

            CheckStartAttack();
        }
    }

    /// <summary>
    /// Each of the four car slots starts ready with type Explosive, so an empty slot counts as
    /// ready. A mounted mutant not yet in AttackReady blocks its slot, and a ready one contributes
    /// its attack type. Slots are indexed by anchor minus one; 0 and 1 are read as the left pair, 2
    /// and 3 as the right.
    /// </summary>
    private void CheckStartAttack()
    {
        Mutant.AttackTypes[] attackTypes = new Mutant.AttackTypes[4];
        bool[] isAtAttackReady = new bool[4];

        for (int i = 0; i < 4; ++i)
        {
            isAtAttackReady[i] = true;
            attackTypes[i] = Mutant.AttackTypes.Explosive;
        }

        foreach (MutantInfo info in _mutantInfos)
        {
            if (info.Mutant != null && info.Mutant.IsMountOnCar)
            {
                if (info.Mutant.State != Mutant.EState.AttackReady)
                    isAtAttackReady[(int)info.Mutant.AnchorPos - 1] = false;
                else
                    attackTypes[(int)info.Mutant.AnchorPos - 1] = info.Mutant.Data._attackType;
            }
        }

        bool isLeftReady = isAtAttackReady[0] && isAtAttackReady[1];
        bool isRightReady = isAtAttackReady[2] && isAtAttackReady[3];

        // When both sides are ready the side alternates; otherwise the single ready side is taken,
        // and with neither ready the previous side is kept.
        if (isLeftReady && isRightReady)
        {
            _attackFromLeft = !_attackFromLeft;
        }
        else if (isLeftReady)
        {
            _attackFromLeft = true;
        }
        else if (isRightReady)
        {
            _attackFromLeft = false;
        }

        // Runs even when no side was ready, updating the attack type for the side last chosen;
        // the attack starts only after it, with the type just picked.
        if (_attackFromLeft)
            CheckAttackType(attackTypes[0], attackTypes[1], ref _nextAttackType[0]);
        else
            CheckAttackType(attackTypes[2], attackTypes[3], ref _nextAttackType[1]);

        if (isLeftReady || isRightReady)
            ChangeState(EState.Attack);
    }

    // 检查一侧两只怪物 Mutant 攻击类型
    private void CheckAttackType(Mutant.AttackTypes frontAttackType, Mutant.AttackTypes backAttackType, ref Mutant.AttackTypes nextAttackType)
    {
        // When one slot wants Drag and the other Pound, the side alternates between the two across
        // attacks: a previous Drag becomes Pound, and anything else becomes Drag. Otherwise the
        // first Drag or Pound, front before back, is used.
        if (IsAttackTypeConflict(frontAttackType, backAttackType))
        {
            if (nextAttackType == Mutant.AttackTypes.Drag)
                nextAttackType = Mutant.AttackTypes.Pound;
            else
                nextAttackType = Mutant.AttackTypes.Drag;
        }
        else
        {
            CheckValidAttackType(frontAttackType, backAttackType, ref nextAttackType);
        }
    }

    /// <summary>
    /// When both are Explosive, nextAttackType keeps its value, so the side repeats its previous
    /// choice.
    /// </summary>
    private void CheckValidAttackType(Mutant.AttackTypes frontAttackType, Mutant.AttackTypes backAttackType, ref Mutant.AttackTypes nextAttackType)
    {
        if (frontAttackType == Mutant.AttackTypes.Drag || frontAttackType == Mutant.AttackTypes.Pound)
            nextAttackType = frontAttackType;
        else if (backAttackType == Mutant.AttackTypes.Drag || backAttackType == Mutant.AttackTypes.Pound)
            nextAttackType = backAttackType;
        else // 两个都是 Explosive
        {
            // 啥都凑不出来
        }
    }

    /// <summary>
    /// True only when both types are Drag or Pound and they differ.
    /// </summary>
    private bool IsAttackTypeConflict(Mutant.AttackTypes frontAttackType, Mutant.AttackTypes backAttackType)
    {
        return  (frontAttackType == Mutant.AttackTypes.Drag || frontAttackType == Mutant.AttackTypes.Pound) &&
                (backAttackType == Mutant.AttackTypes.Drag || backAttackType == Mutant.AttackTypes.Pound) &&
                frontAttackType != backAttackType;
    }
    /// <summary>
    /// Runs on entering Attack. Each AttackReady mutant on the chosen side whose type matches that
    /// side's chosen type moves into its attack action, and only Drag attackers add to
    /// _attackForce. Every mounted mutant on the opposite side, ready or not, adds its mass to
    /// _reactiveMass. Both totals start from zero for each attack.
    /// </summary>
    private void StartAttack()
    {
        _attackForce = 0;
        _reactiveMass = 0;

        foreach (MutantInfo info in _mutantInfos)
        {
            if (info.Mutant)
            {
                if (info.Mutant.State == Mutant.EState.AttackReady)
                {
                    if (_attackFromLeft &&
                        info.Mutant.IsOnCarLeft() &&
                        _nextAttackType[0] == info.Mutant.Data._attackType)
                    {
                        info.Mutant.ChangeState(Mutant.EState.AttackAtcion);

                        if (_nextAttackType[0] == Mutant.AttackTypes.Drag)
                            _attackForce += info.Mutant.GetAttackForce();
                    }

                    // 右侧怪物攻击
                    if (!_attackFromLeft &&
                        !info.Mutant.IsOnCarLeft() &&
                        _nextAttackType[1] == info.Mutant.Data._attackType)
                    {
                        info.Mutant.ChangeState(Mutant.EState.AttackAtcion);

                        if (_nextAttackType[1] == Mutant.AttackTypes.Drag)
                            _attackForce += info.Mutant.GetAttackForce();
                    }
                }

                if (info.Mutant.IsMountOnCar)
                {
                    if (_attackFromLeft && !info.Mutant.IsOnCarLeft()) // 左侧攻击，因此右侧的怪物的反作用力
                        _reactiveMass += info.Mutant.Data._mass;
                    if (!_attackFromLeft && info.Mutant.IsOnCarLeft()) // 右侧攻击，左侧怪物的反作用力
                        _reactiveMass += info.Mutant.Data._mass;
                }
            }
        }
    }

    /// <summary>
    /// Hands the side, the Drag force and the opposing mass computed by StartAttack to the car,
    /// unless the car is already in its MutantAttack state.
    /// </summary>
    public void StartAttackCar()
    {
        if (PlayerState.GetComponent<CarState>().State != CarState.EState.MutantAttack)
            PlayerState.GetComponent<CarState>().OnMutantAttackCar(_attackFromLeft, _attackForce, _reactiveMass);
    }

    /// <summary>
    /// True when no mutant is in its attack action, including when no mutants exist.
    /// </summary>
    private bool CheckAttackFinished()
    {
        bool isAllReady = true;
        foreach (MutantInfo info in _mutantInfos)
        {
            if (info.Mutant && info.Mutant.State == Mutant.EState.AttackAtcion)
            {
                isAllReady = false;
            }
        }

        return isAllReady;
    }

    /// <summary>
    /// Applies Shoot damage to the first mounted, living mutant at the given anchor; at most one
    /// mutant is hit, and nothing happens if none is there.
    /// </summary>
    public void OnReceiveDamage(Mutant.EAnchorPos anchorPos, float damage)
    {
        foreach (MutantInfo info in _mutantInfos)
        {
            if (info.Mutant &&
                info.Mutant.IsMountOnCar &&
                info.Mutant.State != Mutant.EState.Die && 
                info.Mutant.AnchorPos == anchorPos)
            {
                info.Mutant.OnReceiveDamage(damage, Mutant.HurtTypes.Shoot);
                break;
            }
        }
    }

    /// <summary>
    /// Before the last dispose, moves one dispose ahead when the distance reaches the next one's
    /// BornDistance; e.g. with BornDistance 0, 500 and 1200, a distance of 1300 at index 0 moves
    /// only to index 1, one step per call. On the last dispose, once the spawn gap has shrunk to
    /// its minimum, the same dispose is reloaded, which resets the gap to its maximum.
    /// </summary>
    public void CheckMutantData(float distance)
    {
        int mutantDisposeLength = Data.MutantLevelDisposes.Length;
        if (_mutantDataIndex + 1 < mutantDisposeLength)
        {
            if (distance >= Data.MutantLevelDisposes[_mutantDataIndex + 1].BornDistance &&
                _mutantDataIndex + 1 < mutantDisposeLength)
            {
                _mutantDataIndex++;
                ChangeMutantDisposeData(_mutantDataIndex);
            }
        }
        else if(Data.MutantLevelDisposes.Length > 0)
        {
            if (_mutantDistanceInterval <= _curMLD.DistanceIntervalMin)
            {
                ChangeMutantDisposeData(_mutantDataIndex);
            }
        }
    }

    /// <summary>
    /// Dispose that drives the spawn gap, spawn weights, born distance and attack interval; it is
    /// null until the first ChangeMutantDisposeData call, which Reset makes.
    /// </summary>
    MutantLevelDispose _curMLD;

    /// <summary>
    /// When the index argument is in range, loads the dispose at _mutantDataIndex and restarts the
    /// spawn gap at its maximum.
    /// </summary>
    private void ChangeMutantDisposeData(int index)
    {
        if (Data.MutantLevelDisposes.Length > index)
        {
            _curMLD = Data.MutantLevelDisposes[_mutantDataIndex];
            _mutantDistanceInterval = _curMLD.DistanceIntervalMax;
        }
    }

    /// <summary>
    /// Enables disabled mutants in Patrol or Die once they are less than 280 units ahead of the
    /// player, a test that mutants behind the player also pass.
    /// </summary>
    private void CheckMutantActive()
    {
        float currentDistance = PlayerState.Distance;
        int capacity = _mutantInfos.Length;
        float disatnce = 0;
        for (int index = 0; index < capacity; ++index)
        {
            Mutant mutant = _mutantInfos[index].Mutant;
            if (mutant != null)
            {
                disatnce = mutant.Distance - currentDistance;
                if (mutant.State == Mutant.EState.Patrol ||
                    mutant.State == Mutant.EState.Die)
                {
                    if (disatnce < 280 && !mutant.enabled)
                    {
                        mutant.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the active children of the obstacle loop root in order and stops at the first pattern
    /// that contains pos. When adjuest is true, pos is pushed past that one area, and later
    /// patterns are not checked against the moved point. Returns whether any pattern contained pos.
    /// </summary>
    public bool CheckAndAdjustPosition(ref Vector3 pos, MutantTypes mutantType, bool adjuest)
    {
        Transform parent = Game.Instance.CurLevel.ObstacleLoopManagerInstance.Root;
        
		int maxNum = parent.GetChildCount();
        GameObject go = null;
        for (int i = 0; i < maxNum;++i )
        {
            go = parent.GetChild(i).gameObject;
			if(go.active)
			{
	            if (CheckAndAdjustPositionWithPattern(ref pos, mutantType, go, adjuest))
	                return true;
			}
        }

        return false;
    }

    private bool CheckAndAdjustPositionWithPattern(ref Vector3 pos, MutantTypes mutantType, GameObject pattern, bool adjuest)
    {
        // Bit mask for the Mutant layer; a forbidden area counts only if its layer mask includes
        // it and its mutant type matches.
        int maskLayer = 1 << LayerMask.NameToLayer("Mutant");

        bool ret = false;
        if (pattern != null)
        {
            // check area type 0
            ForbiddenAreas forbiddenAreas = pattern.GetComponent<ForbiddenAreas>();
            if (forbiddenAreas != null)
            {
                Vector3 areaPosition = Vector3.zero;
                Vector3 areaHalfSize = Vector3.zero;
                foreach (ForbiddenAreaData data in forbiddenAreas._areaList)
                {
                    if ((data.Layer.value & maskLayer) == 0)
                        continue;

                    if (data.MutantType != mutantType)
                        continue;
                    
                    // Both conversions bring the area into the level root's local space, the same
                    // space as pos.
                    areaPosition = pattern.transform.TransformPoint(data.Position); // 得到全局坐标
                    areaPosition = Game.Instance.LevelRootTransform.InverseTransformPoint(areaPosition); // 附加到 RunWay 的世界坐标
                    areaHalfSize = Utils.Abs(data.Size) / 2.0f;

                    // 检查点是否在指定区域
                    Vector3 v = Utils.Abs(pos - areaPosition);
                    // Containment is tested on x and z only; height is ignored.
                    if (v.x < areaHalfSize.x &&
                        v.z < areaHalfSize.z)
                    {
                        // 在 禁区 中 ，调整怪物位置
                        if (adjuest)
                        {
                            // Places pos one unit beyond the far z edge: an area centred at z 100
                            // with half size 5 and pos at 98 gives 5 + 2 + 1 = 8, moving pos to
                            // 106.
                            float offset = areaHalfSize.z - (pos - areaPosition).z + 1;
                            pos.z +=  offset;
                        }

                        ret = true;
                        break;
                    }
                }
            }

            // check area type 1
            ObstacleCreater obstacle = pattern.GetComponent<ObstacleCreater>();
            // Obstacle boxes are checked only when no forbidden area matched, and they are not
            // filtered by mutant type or layer.
            if (obstacle && !ret)
            {
                Vector3 areaPosition = Vector3.zero;
                Vector3 areaHalfSize = Vector3.zero;

                foreach (ObstacleDispose data in obstacle.Obstacles)
                {
                    if (data.Position == null)
                        continue;

                    if (data.ObstaclePrefab == null)
                        continue;

                    BoxCollider[] superColliders = data.Position.GetComponentsInChildren<BoxCollider>();
                    foreach (BoxCollider collider in superColliders)
                    {
                        // Rotates the box size by the collider's world rotation, scales it by the
                        // local scale, takes absolute values and pads it by one unit; e.g. an
                        // unrotated size of 2, 1, 4 at scale 1 becomes 3, 2, 5, giving half sizes
                        // 1.5, 1, 2.5.
                        Vector3 size = collider.transform.rotation * (collider.size);
                        size = Utils.Abs(Vector3.Scale(size, collider.transform.localScale));
                        size += Vector3.one;

                        areaHalfSize = size / 2;
                        areaPosition = collider.transform.TransformPoint(collider.center); // 得到全局坐标
                        areaPosition = Game.Instance.LevelRootTransform.InverseTransformPoint(areaPosition); // 附加到 RunWay 的世界坐标

                        // 检查点是否在指定区域
                        Vector3 v = Utils.Abs(pos - areaPosition);
                        if (v.x < areaHalfSize.x &&
                            v.z < areaHalfSize.z)
                        {
                            // 在 禁区 中 ，调整怪物位置
                            if (adjuest)
                            {
                                float offset = areaHalfSize.z - (pos - areaPosition).z + 1;
                                pos.z += offset;
                            }

                            ret = true;
                            break;
                        }
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 检查两点直线是否穿越障碍物
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <returns></returns>
    public bool CheckAndAdjustPosition(Vector3 startPos, Vector3 endPos, MutantTypes mutantType)
    {
        // Returns true, as if blocked, when no level is loaded. Otherwise it tests only active
        // patterns within 100 units of either end's z and stops at the first crossing; neither
        // point is changed.
        var levelData = Game.Instance.CurLevel;

        if (levelData == null)
            return true;

        Transform parent = levelData.ObstacleLoopManagerInstance.Root;
		int maxNum = parent.GetChildCount ();
        GameObject go = null;
        for (int i = 0; i < maxNum; i++)
        {
            go = parent.GetChild(i).gameObject;
			if(go.active)
			{
                float z = go.transform.localPosition.z;

                // 距离起点和终点 100 米内检查
                if (Mathf.Abs(z - startPos.z) < 100 ||
                    Mathf.Abs(z - endPos.z) < 100)
                {
                    if (CheckAndAdjustPositionWithPattern(startPos, endPos, mutantType, go))
                        return true;
				}
			}
		}

        return false;
    }

    // 检查两点之间矩形
    private bool CheckAndAdjustPositionWithPattern(Vector3 startPos, Vector3 endPos, MutantTypes mutantType, GameObject pattern)
    {
        // Same filtering as the point version, but tests the segment between the two points,
        // projected onto x and z, against each rectangle with Utils.CheckLineRectIntersection.
        int maskLayer = 1 << LayerMask.NameToLayer("Mutant");

        bool ret = false;
        if (pattern != null)
        {
            // check area type 0
            ForbiddenAreas forbiddenAreas = pattern.GetComponent<ForbiddenAreas>();
            if (forbiddenAreas != null)
            {
                Vector3 areaPosition = Vector3.zero;
                Vector3 areaHalfSize = Vector3.zero;
                foreach (ForbiddenAreaData data in forbiddenAreas._areaList)
                {
                    if ((data.Layer.value & maskLayer) == 0)
                        continue;

					if(data.MutantType != mutantType)
						continue;

                    areaPosition = pattern.transform.TransformPoint(data.Position); // 得到全局坐标
                    areaPosition = Game.Instance.LevelRootTransform.InverseTransformPoint(areaPosition); // 附加到 RunWay 的世界坐标
                    // Here the full absolute size is passed as the rectangle extent.
                    areaHalfSize = Utils.Abs(data.Size);

                    // 检查线段是否有交点
                    if (Utils.CheckLineRectIntersection(new Vector2(startPos.x, startPos.z), new Vector2(endPos.x, endPos.z),
                        new Vector2(areaPosition.x, areaPosition.z), new Vector2(areaHalfSize.x, areaHalfSize.z)))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            // check area type 1
            ObstacleCreater obstacle = pattern.GetComponent<ObstacleCreater>();
            if (obstacle && !ret)
            {
                Vector3 areaPosition = Vector3.zero;
                Vector3 areaHalfSize = Vector3.zero;

                foreach (ObstacleDispose data in obstacle.Obstacles)
                {
                    if (data.Position == null)
                        continue;

                    if (data.ObstaclePrefab == null)
                        continue;

                    BoxCollider[] superColliders = data.Position.GetComponentsInChildren<BoxCollider>();
                    foreach (BoxCollider collider in superColliders)
                    {
                        Vector3 size = collider.transform.rotation * (collider.size);
                        size = Utils.Abs(Vector3.Scale(size, collider.transform.localScale));
                        size += Vector3.one;

                        // The padded full box size is passed as the rectangle extent.
                        areaHalfSize = size;
                        areaPosition = collider.transform.TransformPoint(collider.center); // 得到全局坐标
                        areaPosition = Game.Instance.LevelRootTransform.InverseTransformPoint(areaPosition); // 附加到 RunWay 的世界坐标


                        // 检查线段是否有交点
                        if (Utils.CheckLineRectIntersection(new Vector2(startPos.x, startPos.z), new Vector2(endPos.x, endPos.z),
                            new Vector2(areaPosition.x, areaPosition.z), new Vector2(areaHalfSize.x, areaHalfSize.z)))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 以下是刷抢怪物相关函数
    /// </summary>
    ///
    private float _specialStartDistance = 0f;
    /// <summary>
    /// Ambush state, all in absolute track distance: the window runs from _specialStartDistance to
    /// _specialActiveDistance, _curSpecialActiveDistance tracks how far ambush spawning has
    /// progressed, and the window is open while progress is below the end.
    /// </summary>
    private MutantData _specialMutantData = null;
    private float _specialActiveDistance = 0f;
    private float _curSpecialActiveDistance = 0f;

    /// <summary>
    /// Queued ambush positions in level-root space, keyed and sorted by absolute distance, so index
    /// 0 is always the nearest.
    /// </summary>
    private SortedList<float, Vector3> _specialbBornPositions = new SortedList<float, Vector3>();

    public void ResetSpecialLevelData()
    {
        // Emptying the queue and zeroing every distance leaves the window closed.
        _specialbBornPositions.Clear();
        _specialMutantData = null;
        _specialStartDistance = 0f;
        _specialActiveDistance = 0f;
        _curSpecialActiveDistance = 0f;
    }

    public bool IsGenerateSpecialMutant()
    {
        return _curSpecialActiveDistance < _specialActiveDistance;
    }

    public bool CanGererateSpecialMutant()
    {
        // True only when the window is open and the nearest queued position lies inside it;
        // positions before the window start are removed by TrimSpecialBronPositions, so a nearest
        // position past the end blocks ambush spawns.
        if (IsGenerateSpecialMutant() && _specialbBornPositions.Count > 0)
        {
            float distance = _specialbBornPositions.Keys[0];
            if (ValidSpecialDistance(distance))
                return true;
        }
        return false;
    }

    public bool ValidSpecialDistance(float distance)
    {
        // True when the absolute distance lies inside the ambush window, from its start to its end.
        return distance >= _specialStartDistance && distance <= _specialActiveDistance;
    }

    // 退出抢车模式
    public void ExitSpceialMode()
    {
        // Setting the end to current progress makes IsGenerateSpecialMutant false, closing the
        // window at once.
        _specialActiveDistance = _curSpecialActiveDistance;
    }

    public void GenerateSpecialMutants(float distance, MutantData mutantData, float activeDistance)
    {
        // Opens a window of activeDistance units starting at distance; e.g. 1000 and 200 give a
        // window from 1000 to 1200. _furthestDistance jumps to the window end so regular spawns
        // resume only beyond it, and queued positions before the start are dropped.
        _specialStartDistance = distance;
        _specialMutantData = mutantData;
        _specialActiveDistance = distance + activeDistance;
        _curSpecialActiveDistance = distance;
        _furthestDistance = _specialActiveDistance;
        TrimSpecialBronPositions();
    }

    // 障碍物生成的时候触发出怪物位置
    public void OnObstaclePatternActivate(GameObject go)
    {
        // Queues each born position of a newly activated pattern in level-root space, keyed by
        // base distance plus its z; a position whose distance is already queued is ignored.
        float baseDistance = PlayerState.BaseDistance;
        BornPosition bp = go.GetComponent<BornPosition>();

        if (bp != null)
        {
            foreach (BornPositionData data in bp._bornPositions)
            {
                Vector3 position = Game.Instance.LevelRootTransform.InverseTransformPoint(go.transform.TransformPoint(data.Position));

                if (!_specialbBornPositions.ContainsKey(baseDistance + position.z))
                    _specialbBornPositions.Add(baseDistance + position.z, position);
            }
        }

        TrimSpecialBronPositions();
    }

    // 清除过期或者非法的索敌点
    private void TrimSpecialBronPositions()
    {
        // Drops queued positions that lie before the window start; later ones stay queued even
        // when past the window end.
        while (_specialbBornPositions.Count > 0 && _specialbBornPositions.Keys[0] < _specialStartDistance)
        {
            _specialbBornPositions.RemoveAt(0);
        }
    }


    // 初始怪物位置
    public void GenerateTrailerMutants()
    {
        // Fills empty or idle slots with the level's start ground mutants, one per slot in list
        // order, until the list or the slots run out. Each is placed with random x in plus or
        // minus 1.5, height 3 and z -51.6 against the base distance, enabled at once, and started
        // in Ready rather than Patrol.
        int capacity = _mutantInfos.Length;
        int mutantStartGroundMutantsIndex = 0;

        for (int i = 0; i < capacity; ++i)
        {
            if (_mutantInfos[i].Mutant == null ||
                (_mutantInfos[i].Mutant && _mutantInfos[i].Mutant.State == Mutant.EState.Idle))
            {
                _mutantInfos[i].Release();

                _mutantInfos[i]._mutantGO = Utils.GetMutantGameObject(Game.Instance.CurLevel.Data._startGroundMutants[mutantStartGroundMutantsIndex]);
                if (_mutantInfos[i]._mutantGO == null)
                {
                    Debug.LogWarning("cache size overfall!");
                    return;
                }

                Utils.SetParent(_mutantInfos[i].MutantGO, RootObj.transform);

                _mutantInfos[i]._mutant = _mutantInfos[i]._mutantGO.GetComponent<Mutant>();

                _mutantInfos[i]._mutant.SetPosition(PlayerState.BaseDistance,
                    new Vector3(Random.Range(-1.5f, 1.5f), 3, -51.6f), Mutant.EAnchorPos.None);
                _mutantInfos[i]._mutant.TargetTransform = PlayerState.SelfCarController.CenterOfMass;

                _mutantInfos[i]._mutant.enabled = true;
                _mutantInfos[i]._mutant.ChangeState(Mutant.EState.Ready);

                ++mutantStartGroundMutantsIndex;
                if (mutantStartGroundMutantsIndex >= Game.Instance.CurLevel.Data._startGroundMutants.Length)
                    break;
            }
        }
    }
}
