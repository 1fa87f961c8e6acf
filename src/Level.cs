/*
 * Streams a road of prefab pieces along local +z ahead of the player. Level applies fog and sky
 * settings from LevelData and owns one track manager plus a main and a backup obstacle manager,
 * passing per-frame updates, resets and world relocation on to them. PatternLoopManager keeps one
 * instance list and one length list per loop, steps through loop, pass and piece indices, and
 * places pieces end to end. TrackLoopManager picks which straight-piece count is replaced by a
 * left, right or T turn, swaps pieces as the player passes each piece's far end, and raises events
 * for upcoming turns and scenery changes. RelocateWorld moves the world root to a new position and
 * heading, then refills straights from the origin.
 */
using UnityEngine;
using System.Collections.Generic;


public class Level
{
    public const float k_view_distance = 350f;				// 游戏可视距离（大于相机远裁面距离）
    public const int k_turn_pattern_length = 200;			// 转弯边块长度200米
    public const int k_turn_pattern_arc_length = 300;		// 转弯弧长度300米
    public const float k_track_loading_distance = 20;		// 基础赛道边块

    /// <summary>
    /// Source of loops, turn prefabs, fog, sky and road surface for this level.
    /// </summary>
    private LevelData _levelData;

    //分段控制器
    private TrackLoopManager _trackLoopManager;
    /// <summary>
    /// Obstacle manager that is updated while IsHelicopterActive is false.
    /// </summary>
    private ObstacleLoopManager _obstacleLoopManager;
    /// <summary>
    /// Obstacle manager that is updated instead of the main one while IsHelicopterActive is true;
    /// the constructor does not run VirtualUpdate on it.
    /// </summary>
    private ObstacleLoopManager _backupLoopManager;
	

    //直升机出现后关闭障碍物
    private bool _isHelicopterActive;

    /// <summary>
    /// Far end z of the straight piece most recently moved by TrackLoopManager.MovePattern, read
    /// back through GetNextStraightTrackLength.
    /// </summary>
    private float _furthestStraightZ;

    /// <summary>
    /// 所有障碍物统一用的材质
    /// </summary>
    private Material _matForAllObstacles;

	//根据关卡数据创建
    public Level(LevelData levelData)
    {
        _levelData = levelData;

        // Fog and sky are applied before any manager is built, so the settings are in place before
        // pieces are instantiated.
        InitSkyboxAndFog();

        _trackLoopManager = new TrackLoopManager(this);
        _obstacleLoopManager = new ObstacleLoopManager(this, false);
        _backupLoopManager = new ObstacleLoopManager(this, true);
        // Both simulations run before the events below are subscribed, so the loop-change events
        // raised by their internal Reset calls do not reach SetSceneryTexture or the mutant
        // manager.
        _trackLoopManager.VirtualUpdate();
        _obstacleLoopManager.VirtualUpdate();
        _trackLoopManager.OnTrackLoopChange += OnTrackLoopChange;
        _obstacleLoopManager.OnObstaclePatternActivated += MutantManager.Instance.OnObstaclePatternActivate;
    }

    public LevelData Data
    {
        get { return _levelData; }
    }

    public ObstacleLoopManager ObstacleLoopManagerInstance
    {
        get { return _obstacleLoopManager; }
    }

    public List<List<GameObject>> ObstaclePatternLists
    {
        get { return _obstacleLoopManager.PatternLists; }
    }

    /// <summary>
    /// 设置上层代理的函数到列表里
    /// </summary>
    /// <param name="onTrackChange"></param>
    /// <param name="isAdd">true：加上去；false：去掉</param>
    public void SetOnTrackChange(System.Action<GameObject, TurnTypes> onTrackChange, bool isAdd)
    {
        if (isAdd)
            _trackLoopManager.OnTrackPatternChange += onTrackChange;
        else
            _trackLoopManager.OnTrackPatternChange -= onTrackChange;
    }

    public float FurthestStraightZ
    {
        set { _furthestStraightZ = value; }
    }

    public bool IsHelicopterActive
    {
        get { return _isHelicopterActive; }
        set { _isHelicopterActive = value; }
    }

    public string CurrentObstaclePatternName
    {
        get
        {
            // Names the pattern by its LootMark's PatternName when it has that component,
            // otherwise by the object name.
            if (_obstacleLoopManager.CurrentPattern.GetComponent<LootMark>()!=null)
            {
                return _obstacleLoopManager.CurrentPattern.GetComponent<LootMark>().PatternName;
            }
            else
            return _obstacleLoopManager.CurrentPattern.name;
        }
    }

   //当前赛段
    public GameObject CurrentTrackPattern
    {
        get { return _trackLoopManager.CurrentPattern; }
    }
    //用户水平字串
    public string UserProficiencyLevel
    {
        get { return _obstacleLoopManager.UserProficiencyString; }
    }

    public Material CommonObstacleMaterial
    {
        get { return _matForAllObstacles; }
        set { _matForAllObstacles = value; }
    }

    private void InitSkyboxAndFog()
    {
        // Fog is enabled only when the level asks for it and the quality level is above the lowest
        // (0), so the lowest quality always renders without fog.
        if (_levelData._fog && QualitySettings.GetQualityLevel() > 0)
        {
            RenderSettings.fogStartDistance = _levelData.FogStartDistance;
            RenderSettings.fogEndDistance = _levelData.FogEndDistance;
            RenderSettings.fogMode = _levelData.FogMode;
            RenderSettings.fogColor = _levelData.FogColor;
            RenderSettings.fogDensity = _levelData.FogDensity;
            RenderSettings.fog = true;
        }
        else
        {
            RenderSettings.fog = false;            
        }

        if(SimpleSky.Instance)
        {
            SimpleSky.Instance.ChangeSky(_levelData.SimpleSky);                       
        }

    }

    public void Update()
    {
        _trackLoopManager.Update();

        {
            // The helicopter flag decides which obstacle manager advances this frame, while the
            // track manager always advances first.
            if (!IsHelicopterActive)
                _obstacleLoopManager.Update();
            else
                _backupLoopManager.Update();
        }
    }

    public void Destroy()
    {
        // Unsubscribes before destroying so the track manager no longer holds a reference back to
        // this Level.
        _trackLoopManager.OnTrackLoopChange -= OnTrackLoopChange;
        _trackLoopManager.Destroy();
        _obstacleLoopManager.Destroy();
        _backupLoopManager.Destroy();
    }

    public RoadSurfaceData RoadSurface
    {
        get { return _levelData.RoadSurface; }
    }

    public void Reset()
    {
        // Track reset also schedules the first turn, fires the initial scenery change and refills
        // the first straight.
        _trackLoopManager.Reset();   
        _obstacleLoopManager.Reset();
        _backupLoopManager.Reset();
        // Clearing the flag makes the next Update drive the main obstacle manager again.
        _isHelicopterActive = false;
        SimpleSky.Instance.Reset();
    }

    public float CurrentTrackLength
    {
        get { return _trackLoopManager.CurrentPatternLength; }
    }
	
	
    public void RelocateWorld(Vector3 startPos, Vector3 forward, int direction)
    {		
		// Every child's world position and rotation are saved before the root moves and restored
		// afterwards, so only the root's frame changes and nothing visibly jumps.
		Transform worldRootTransform = Game.Instance.LevelRootTransform;	//地面根物体
        Vector3[] positions = new Vector3[worldRootTransform.childCount];
        Quaternion[] rotations = new Quaternion[worldRootTransform.childCount];        
        int i;
        i = 0;
        foreach (Transform child in worldRootTransform)
        {
            positions[i] = child.position;
            rotations[i] = child.rotation;
            ++i;
        }
        // Moves the root to startPos and turns its forward axis to the given direction; the
        // children are put back to their saved world poses below.
        worldRootTransform.position = startPos;
        worldRootTransform.forward = forward;
        i = 0;
        for (i = 0; i < worldRootTransform.childCount; ++i)
        {
            Transform child = worldRootTransform.GetChild(i);
            child.position = positions[i];
            child.rotation = rotations[i];
        }
		
		//重设顶层父节点的偏移
        SimpleSky.Instance.transform.localRotation = Quaternion.identity;       
        // Each manager root, plus the mutant and aircraft roots, gets a zero local offset and
        // rotation under the moved world root, while its children keep their world poses.
        ResetRootLocalsOnly(_trackLoopManager.Root);
        ResetRootLocalsOnly(_obstacleLoopManager.Root);
        ResetRootLocalsOnly(MutantManager.Instance.RootObj.transform);
        ResetRootLocalsOnly(AircraftManager.Instance.RootObj.transform);
		

        // A new turn is scheduled counting from local piece 0, since straights are refilled from
        // the origin below.
        GenerateNextTurnIndex();
        
        if (Debug.isDebugBuild)
        {
            // Only in debug builds: a cheat distance skips whole pieces in the track and obstacle
            // managers before refilling.
            if (CheatManager.Instance.NeedSkipDistance)
            {
                int skippedDistance = _trackLoopManager.JumpDistance();
                _obstacleLoopManager.JumpDistance();
            }
        }
        // Refills from the origin of the re-anchored root; obstacles are filled only when
        // obstacles are not globally disabled.
        _trackLoopManager.FillStraightWithPatterns(Vector3.zero);
        if (!Define.IsObstacleDisabled)
        {
            _obstacleLoopManager.FillStraightWithPatterns(Vector3.zero);
        }
    }

    public void GenerateNextTurnIndex()
    {
        _trackLoopManager.GenerateNextTurnIndex(0);
    }

    /// <summary>
    /// Zeroes a root's local position and rotation while keeping each child's world position and
    /// rotation, using the same save-and-restore steps as RelocateWorld.
    /// </summary>
    private void ResetRootLocalsOnly(Transform root)
    {
        Vector3[] positions = new Vector3[root.childCount];
        Quaternion[] rotations = new Quaternion[root.childCount];
        int i;
        i = 0;
        foreach (Transform child in root)
        {
            positions[i] = child.position;
            rotations[i] = child.rotation;
            ++i;
        }

        root.localPosition = Vector3.zero;
        root.localRotation = Quaternion.identity;

        i = 0;
        for (i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            child.position = positions[i];
            child.rotation = rotations[i];
        }
    }

    public float GetNextStraightTrackLength()
    {
        // Returns the stored far-end z of the last placed straight piece, not a length summed
        // here.
        return _furthestStraightZ;
    }

    private bool HelicopterIsActive()
    {
        // Asks the aircraft manager directly; this does not read or change _isHelicopterActive.
        return AircraftManager.Instance.IsHaveAircraftInScene();
    }

    public void ForceGotoNextObstaclePattern()
    {
        // Advances whichever obstacle manager Update is currently driving.
        if (!IsHelicopterActive)
            _obstacleLoopManager.ForceGoToNextPattern();
        else
            _backupLoopManager.ForceGoToNextPattern();
    }

    public void EnableObstacle(bool enabled)
    {
        _obstacleLoopManager.EnableObstacle(enabled);
    }

    public GameObject NextTurn
    {
        get { return _trackLoopManager.NextTurn; }
    }

    private void OnTrackLoopChange(EnumSceneryTypes oldScene, EnumSceneryTypes newScene)
    {
        // The shared obstacle texture is swapped only when the scenery type actually changes
        // between loops.
        if (newScene != oldScene)
            SetSceneryTexture(newScene);
    }

    private void SetSceneryTexture(EnumSceneryTypes sceneryType)
    {
        // The scenery enum's integer value indexes Game's obstacle texture array, so that array
        // must have an entry for every scenery value used by the loops.
        Game.Instance.CommonObstacleMaterial.SetTexture("_MainTex", Game.Instance.ObstacleTextures[(int)sceneryType]);
    }

    public bool IsInCorner()
    {
        return _trackLoopManager.IsInCorner;
    }

    public void ClearRoadForRush(float distance)
    {
        // Pushes the scheduled turn further back; see TrackLoopManager.PostponeTurn for how the
        // distance becomes a piece count.
        _trackLoopManager.PostponeTurn(distance);
    }
}

/// <summary>
/// 赛段循环管理器
/// </summary>
public class PatternLoopManager
{
    protected Level _level;
    /// <summary>
    /// 该循环的设定文件数组
    /// </summary>
    protected PatternLoop[] _loops;
    /// <summary>
    /// 所有Track对象。每一个列表对应一个循环，列表中的物体是按顺序实例化出来的Track对象。
    /// </summary>
    protected List<List<GameObject>> _patternLists;
    /// <summary>
    /// 所有Track对象的长度列表
    /// </summary>
    protected List<List<int>> _lengthLists;

    /// <summary>
    /// _loopIndex selects the entry in _loops, _loopCount counts completed passes through that
    /// loop, and _patternIndex is the piece within it.
    /// </summary>
    protected int _loopIndex;
    protected int _loopCount;
    protected int _patternIndex;
    /// <summary>
    /// Counts straight pieces placed or passed since the current turn was scheduled;
    /// TrackLoopManager compares it with its turn index.
    /// </summary>
    protected int _localTrackIndex;

    /// <summary>
    /// 当前赛段模式（物体）
    /// </summary>
    protected GameObject _currentPattern;
    /// <summary>
    /// 下一段赛段模式（物体）
    /// </summary>
    protected GameObject _nextPattern;
    /// <summary>
    /// 上一段赛段模式（物体）
    /// </summary>
    protected GameObject _previousPattern;
    /// <summary>
    /// 上一段赛段模式是否已经被扔到天空
    /// </summary>
    protected bool _isPreviousPatternInSky;

    protected Transform _root;
    /// <summary>
    /// Not read by the code shown.
    /// </summary>
    protected string _rootName;

    public PatternLoopManager(Level level)
    {
        _level = level;
        // PlayerTrans is static and shared by every manager, so the temporary swap in
        // VirtualUpdate affects all of them until it is restored.
        PlayerTrans = Game.Instance.Player.transform;        
        GameObject rootObj = new GameObject("Pattern Root");
        _root = rootObj.transform;
        // Each manager gets its own root under the level root; RelocateWorld later resets this
        // root's local offset.
        _root.parent = Game.Instance.LevelRootTransform;
    }

    public List<List<GameObject>> PatternLists
    {
        get { return _patternLists; }
    }

    public List<List<int>> LengthLists
    {
        get { return _lengthLists; }
    }

    public GameObject CurrentPattern
    {
        get { return _currentPattern; }
    }

    public int CurrentPatternLength
    {
        // Reads the length of the piece at the current loop and piece indices, taken from the same
        // list InitPatterns fills.
        get { return _lengthLists[_loopIndex][_patternIndex]; }
    }

    /// <summary>
    /// 获得游戏主人公的位置Transform
    /// </summary>
    public static Transform PlayerTrans { get; set; }

    public Transform Root
    {
        get { return _root; }
    }

    /// <summary>
    /// 初始化赛段模式
    /// </summary>
    protected virtual void InitPatterns()
    {
        // Each prefab is instantiated once even when several loops list it; a repeat entry reuses
        // the existing instance, found by name under _root.
        _patternLists = new List<List<GameObject>>();
        _lengthLists = new List<List<int>>();
        List<GameObject> allPatterns = new List<GameObject>();

		//遍历所有模式
        foreach (PatternLoop loop in _loops)
        {
            List<GameObject> goList = new List<GameObject>();
            List<int> lengthList = new List<int>();

            foreach (GameObject go in loop.Patterns)
            {
                GameObject instance = null;
                if (!allPatterns.Contains(go))
                {
                    allPatterns.Add(go);
                    instance = AddPattern(go);
                }
                else
                {
                    instance = _root.FindChild(go.name).gameObject;
                }

                goList.Add(instance);

                // Length in world units is the Plane child's z scale times 10, because Unity's
                // default plane mesh is 10 units long; a scale of 12.34 gives 123.4, which is
                // stored rounded as 123.
                float length = instance.transform.Find("Plane").localScale.z * 10f;
                lengthList.Add(Mathf.RoundToInt(length));
            }

            _patternLists.Add(goList);
            _lengthLists.Add(lengthList);
        }

        allPatterns.Clear();
        allPatterns = null;
    }

    /// <summary>
    /// 模拟更新所有块的位置，缓存结果，以便游戏中RelocateWorld()方法使用。
    /// </summary>
    public virtual void VirtualUpdate()
    {
        // Steps a temporary object from z 0 to 17000 in 20-unit steps, calling Update each step,
        // then restores the real player transform and resets. Any extra instances made by
        // CheckAndGeneratePatten during the walk stay under _root for later reuse.
        Reset();

        GameObject testPosObj = new GameObject("Test");
        PlayerTrans = testPosObj.transform;
        PlayerTrans.position = Vector3.zero;
        while (PlayerTrans.localPosition.z < 17000)
        {
            PlayerTrans.localPosition += Vector3.forward * Level.k_track_loading_distance;
            Update();
        }
        Object.Destroy(testPosObj);
        testPosObj = null;
        PlayerTrans = Game.Instance.Player.transform;
        Reset();
    }

    protected GameObject AddPattern(GameObject pattern)
    {
        GameObject go;
        go = Object.Instantiate(pattern) as GameObject;	
        go.name = pattern.name;
        go.transform.parent = _root;
        // New pieces start 1000 units above the root until MovePattern places them.
        go.transform.localPosition = Vector3.up * 1000;		//赛段块刚开始放到天空
        OnInstantiatePattern(go, pattern);
        return go;
    }
    /// <summary>
    /// 检测赛段是否需要被重新创建，如果需要则创建它。
    /// 该方法会修改_patternLists中指定的元素。
    /// </summary>
    /// <param name="loopIndex">循环索引。</param>
    /// <param name="patternIndex">赛段索引。</param>
    /// <returns>返回true代表当前赛段覆盖过。</returns>
    protected bool CheckAndGeneratePatten(int loopIndex, int patternIndex)
    {
        bool isPatternOverlapped = false;
        // An active slot object means this instance is already shown elsewhere on the road, so
        // another copy with the same name is needed.
        if (_patternLists[loopIndex][patternIndex].active)
        {
            string goName = _patternLists[loopIndex][patternIndex].name;
            GameObject go = null;
            GameObject validGO = null;
            for (int i = 0; i < _root.GetChildCount(); ++i)
            {
                go = _root.GetChild(i).gameObject;
                // Reuses an inactive sibling with the same name before instantiating a new copy;
                // the list slot is then pointed at that copy.
                if (!go.active
                    && string.Equals(goName, go.name))
                {
                    validGO = go;
                    break;
                }
            }

            if (validGO == null)
            {
                validGO = AddPattern(_patternLists[loopIndex][patternIndex]);
            }

            _patternLists[loopIndex][patternIndex] = validGO;
            isPatternOverlapped = true;
        }

        return isPatternOverlapped;
    }

    protected virtual void OnInstantiatePattern(GameObject go, GameObject refGO) { }

    public virtual void Update() { }

    public virtual void FillStraightWithPatterns(Vector3 previousPatternEnd)
    {
        // Works on copies of the indices, so filling looks ahead without moving this manager's own
        // position in the loops.
        float allTrackLength = 0;
        int i = 0;
        int originalLoopCount = _loopCount;
        int originalLoopIndex = _loopIndex;
        int originalTrackIndex = _patternIndex;
        int originalLocalTrackIndex = _localTrackIndex;
        while (true)
        {
            // Stops as soon as MovePattern reports it placed a turn.
            if (MovePattern(originalLoopIndex, originalTrackIndex, ref originalLocalTrackIndex, ref previousPatternEnd))
            {
                break;
            }

            // The first piece's length is not counted; with 100-unit pieces the sum after piece k
            // (k ≥ 1) is 100k, and 100k − 20 > 350 first holds at k = 4, so five pieces are
            // placed.
            if (i > 0)
            {
                allTrackLength += _lengthLists[originalLoopIndex][originalTrackIndex];
            }

            if (allTrackLength - Level.k_track_loading_distance > Level.k_view_distance)
                break;
            ++i;

            GotoNextPattern(_loops, _patternLists,
                ref originalLoopCount, ref originalLoopIndex, ref originalTrackIndex);
        }
    }

    /// <summary>
    /// 用于隐藏上一段
    /// </summary>
    protected void PutObjectInSky(GameObject go)
    {
        if (go != null)
        {
            // Moves the object to its parent's origin and deactivates it and all its children.
            go.transform.localPosition = new Vector3(0f, 0f, 0f);
            go.SetActiveRecursively(false);
        }
    }

    protected virtual bool MovePattern(int loopIndex, int patternIndex,
        ref int localTrackIndex, ref Vector3 previousPatternEnd)
    {
        return false;
    }

    protected bool GotoNextPattern(
        PatternLoop[] patternLoops, List<List<GameObject>> patternLists,
        ref int loopCount, ref int loopIndex, ref int patternIndex)
    {
        // The piece index wraps to 0 at the end of the loop's list; each wrap counts one pass.
        patternIndex = (patternIndex + 1) % patternLists[loopIndex].Count;
        if (patternIndex == 0)
        {
            ++loopCount;
            // A LoopCount of 0 or less makes the loop repeat forever. With 3 pieces and LoopCount
            // 2, the first wrap gives pass count 1 and stays in the loop; the second wrap moves to
            // the next loop, clears the count and returns true.
            if (patternLoops[loopIndex].LoopCount > 0
                && loopCount >= patternLoops[loopIndex].LoopCount)
            {
                GotoNextLoopIndex(ref loopIndex);
                loopCount = 0;
                return true;
            }
        }
        return false;
    }

    protected PatternLoop GetNextLoop(PatternLoop[] loops, int loopIndex)
    {
        if (loopIndex + 1 < loops.Length)
            return loops[loopIndex + 1];

        // Throws when the current loop is the last one.
        throw new UnityException("No next loop!");
    }

    protected GameObject GetNextPattern(PatternLoop[] patternLoops, List<List<GameObject>> patternLists,
        int loopCount, int loopIndex, int patternIndex)
    {
        // The indices are value copies here, so only the returned object reflects the step; the
        // manager's state is unchanged.
        GotoNextPattern(patternLoops, patternLists,
            ref loopCount, ref loopIndex, ref patternIndex);
        return patternLists[loopIndex][patternIndex];
    }

    public virtual void Reset()
    {
        // Deactivates every listed instance before restarting at loop 0, piece 0; _localTrackIndex
        // is not touched here.
        foreach (List<GameObject> patternList in _patternLists)
        {
            foreach (GameObject go in patternList)
            {
                PutObjectInSky(go);
            }
        }

        _currentPattern = _patternLists[0][0];	//首个赛段
        _previousPattern = null;
        _loopIndex = _loopCount = _patternIndex = 0;
    }

    /// <summary>
    /// 跳过作弊设定距离内的赛段块
    /// </summary>
    /// <returns>跳过的距离</returns>
    public int JumpDistance()
    {
        // A skip distance of 0 returns at once without moving.
        if (CheatManager.Instance.SkipDistance == 0f)
        {
            return 0;
        }
        int skippedPatternCount = 0;
        int skippedDistance = 0;
        // Whole pieces are skipped until the sum reaches the cheat distance, so it can overshoot:
        // with distance 250 and 100-unit pieces, three pieces are skipped and 300 is returned.
        while (skippedDistance < CheatManager.Instance.SkipDistance)
        {
            skippedDistance += _lengthLists[_loopIndex][_patternIndex];
            ++skippedPatternCount;

            GotoNextPattern(_loops, _patternLists,
                ref _loopCount, ref _loopIndex, ref _patternIndex);
        }
        return skippedDistance;
    }

    public virtual void Destroy()
    {
        // Destroys the root and with it every instance placed under it.
        UnityEngine.Object.Destroy(_root.gameObject);
        _patternLists.Clear();
    }

    public virtual void GotoNextLoopIndex(ref int loopIndex)
    {
        ++loopIndex;
    }
}

public class TrackLoopManager : PatternLoopManager
{
    /// <summary>
    /// Raised with the turn object and its type when the next piece becomes a turn.
    /// </summary>
    public System.Action<GameObject, TurnTypes> OnTrackPatternChange;

    /// <summary>
    /// Raised with the previous and new loop's scenery type; Reset raises it with None as the
    /// previous type.
    /// </summary>
    public System.Action<EnumSceneryTypes, EnumSceneryTypes> OnTrackLoopChange;
    private GameObject _TTurn1;
    private GameObject _leftTurn1;
    private GameObject _rightTurn1;
    private GameObject _TTurn2;
    private GameObject _leftTurn2;
    private GameObject _rightTurn2;
    /// <summary>
    /// Turn the player is currently on, or null on straights.
    /// </summary>
    private GameObject _currentTurn;
    /// <summary>
    /// Turn already placed ahead, or null when none is placed yet.
    /// </summary>
    private GameObject _nextTurn; //转弯标记
    /// <summary>
    /// Value of _localTrackIndex at which a turn replaces the next straight; −1 means no turn is
    /// scheduled.
    /// </summary>
    private int _localTurnIndex;
    private TurnTypes _localTurnType;

    public TrackLoopManager(Level level)
        : base(level)
    {
        _loops = _level.Data.TrackPatternLoops;
        _root.name = "Track Root";
        // The base constructor runs first, so _root and PlayerTrans already exist when the pieces
        // are instantiated.
        InitPatterns();
    }

    public GameObject NextTurn
    {
        get { return _nextTurn; }
    }

    public EnumSceneryTypes SceneryType
    {
        get { return ((TrackPatternLoop)_loops[_loopIndex]).SceneryType; }
    }

    protected override void InitPatterns()
    {
        base.InitPatterns();

        GameObject rootObj = new GameObject("Tracks");
        Utils.BindToSlot(rootObj, PlayerTrans.parent);

        // Two instances of each turn type let GetTurn place the upcoming turn without taking the
        // instance the player is still on.
        _TTurn1 = Object.Instantiate(_level.Data.TTurn) as GameObject;
        Utils.BindToSlot(_TTurn1, _root);

        _TTurn2 = Object.Instantiate(_level.Data.TTurn) as GameObject;
        Utils.BindToSlot(_TTurn2, _root);

        _leftTurn1 = Object.Instantiate(_level.Data.LeftTurn) as GameObject;
        Utils.BindToSlot(_leftTurn1, _root);

        _leftTurn2 = Object.Instantiate(_level.Data.LeftTurn) as GameObject;
        Utils.BindToSlot(_leftTurn2, _root);

        _rightTurn1 = Object.Instantiate(_level.Data.RightTurn) as GameObject;
        Utils.BindToSlot(_rightTurn1, _root);

        _rightTurn2 = Object.Instantiate(_level.Data.RightTurn) as GameObject;
        Utils.BindToSlot(_rightTurn2, _root);
    }

    protected override void OnInstantiatePattern(GameObject go, GameObject refGO)
    {
        // At the lowest quality level the "Effects" child is removed, and unless the ShowEnv cheat
        // is set, every child except "Plane" is removed too.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            Utils.DestroyNodeByName(go, "Effects");

            if (!CheatManager.Instance.ShowEnv)
            {
                // Children are collected into a list first and destroyed in a second loop, rather
                // than while go.transform is being enumerated.
                List<Transform> toDel = new List<Transform>();
                foreach (Transform child in go.transform)
                {
                    if (child.name != "Plane")
                    {
                        toDel.Add(child);
                    }
                }

                foreach (Transform child in toDel)
                {
                    Object.Destroy(child.gameObject);
                }
            }
        }
    }

    public override void VirtualUpdate()
    {
        Reset();

        GameObject testPosObj = new GameObject("Test");
        PlayerTrans = testPosObj.transform;
        PlayerTrans.position = Vector3.zero;
        while (PlayerTrans.localPosition.z < 17000)
        {
            PlayerTrans.localPosition += Vector3.forward * Level.k_track_loading_distance;
            Update();
            // When the simulated walk reaches a turn, the next turn is scheduled, straights are
            // refilled from the walker's position and the pieces rotate right away, instead of
            // waiting for Update's exit condition of a turn at negative local z.
            if (_currentPattern == _currentTurn)
            {
                _level.GenerateNextTurnIndex();
                FillStraightWithPatterns(PlayerTrans.localPosition);
                PutObjectInSky(_previousPattern);
                _previousPattern = _currentPattern;
                _currentPattern = _nextPattern;
                _currentTurn = null;
                _isPreviousPatternInSky = false;
            }
        }
        Object.Destroy(testPosObj);
        testPosObj = null;
        PlayerTrans = Game.Instance.Player.transform;
        Reset();
    }

    public override void Update()
    {
        Vector3 pos = PlayerTrans.localPosition;
        // While on a turn, the player leaves it only once their z is positive and the turn's local
        // z is negative.
        if (_currentPattern == _currentTurn)
        {
            if (pos.z > 0)
            {
                Vector3 turnPos = _currentTurn.transform.localPosition;
                if (turnPos.z < 0)
                {
                    PutObjectInSky(_previousPattern);
                    _previousPattern = _currentPattern;
                    _currentPattern = _nextPattern;
                    _currentTurn = null;
                    _isPreviousPatternInSky = false;
                }
            }
        }
        else
        {
            Vector3 patternPos = _patternLists[_loopIndex][_patternIndex].transform.localPosition;
            int patternLength = _lengthLists[_loopIndex][_patternIndex];
            // Pieces are positioned by their centre, so centre plus half length is the far end: a
            // piece at z 150 with length 100 ends at 200.
            Vector3 checkPos = patternPos + Vector3.forward * patternLength / 2;
            if (pos.z > checkPos.z)
            {
                _previousPattern = _currentPattern;
                ++_localTrackIndex;
			// Kept to detect a loop change; on a change a new turn is scheduled only when the loop
			// index increased and no turn is pending.
			int preLoopIndex = _loopIndex;
				if(GotoNextPattern(_loops, _patternLists,
                ref _loopCount, ref _loopIndex, ref _patternIndex)){
					
				if(preLoopIndex < _loopIndex && _localTurnIndex < 0){
					GenerateNextTurnIndex(_localTrackIndex);
				}
				
                if (OnTrackLoopChange != null)
                {
                    // The previous loop is read as _loopIndex − 1, which matches the single
                    // increment in GotoNextLoopIndex.
                    OnTrackLoopChange(((TrackPatternLoop)_loops[_loopIndex - 1]).SceneryType,
                        ((TrackPatternLoop)_loops[_loopIndex]).SceneryType);
                }
				}
                _isPreviousPatternInSky = false;
                // When the count reaches the turn index, the placed turn becomes current, the list
                // piece at the current indices is kept as the piece after the turn, and the
                // obstacle manager is forced to its next pattern.
                if (_localTrackIndex == _localTurnIndex)
                {
                    _currentPattern = _currentTurn = _nextTurn;
					
                    _nextTurn = null;
                    _nextPattern = _patternLists[_loopIndex][_patternIndex];
					
                    _level.ForceGotoNextObstaclePattern();
                }
                else
                {
                    _currentPattern = _patternLists[_loopIndex][_patternIndex];
					
					//填充直道地块
                    FillStraightWithPatterns(checkPos);
					
					//获得下一个地块
                    _nextPattern = GetNextPattern(_loops, _patternLists,
                        _loopCount, _loopIndex, _patternIndex);
					
					//(_localTrackIndex == _localTurnIndex - 1)，即准备转弯时，下一块地面要变为转弯地面
                    if (_localTrackIndex == _localTurnIndex - 1)
                    {
                        _nextPattern = _nextTurn;
						
						if (OnTrackPatternChange != null) {
							OnTrackPatternChange(_nextTurn, _localTurnType);
						}
						
                    }
                }
            }
            else if (!_isPreviousPatternInSky
                && pos.z > patternPos.z - patternLength / 2 + Level.k_track_loading_distance)
            {
                PutObjectInSky(_previousPattern);
                _isPreviousPatternInSky = true;
            }
        }
    }

    /// <summary>
    /// 设置赛段位置
    /// </summary>
    /// <param name="loopIndex">循环条目索引</param>
    /// <param name="patternIndex">赛段索引</param>
    /// <param name="localTrackIndex"></param>
    /// <param name="previousPatternEnd"></param>
    /// <returns>true则表示转弯了</returns>
    protected override bool MovePattern(int loopIndex, int patternIndex,
        ref int localTrackIndex, ref Vector3 previousPatternEnd)
    {
        //遇到转弯
        if (localTrackIndex == _localTurnIndex)
        {
            if (_level.IsHelicopterActive)
            {
                _localTurnIndex = -1;
            }
            else
            {
                if (_nextTurn == null)
                {
                    _nextTurn = GetTurn(_localTurnType);	//左右转弯、T字路
                    // The turn's centre goes half a turn length, 100 units, past the previous end,
                    // so its near edge meets that end.
                    _nextTurn.transform.localPosition = previousPatternEnd + Vector3.forward * (Level.k_turn_pattern_length / 2 + 0);
                    _nextTurn.transform.localRotation = Quaternion.identity;
                    _nextTurn.SetActiveRecursively(true);
                }

                // Returning true stops FillStraightWithPatterns, so no straights are laid beyond a
                // turn.
                return true;
            }
        }

        int patternLength = _lengthLists[loopIndex][patternIndex];
        // With previous end at z 0 and length 100 the centre is 50 and the end moves to 100 for
        // the next piece.
        Vector3 thisPatternPos =
            (previousPatternEnd + Vector3.forward * patternLength / 2);
        previousPatternEnd += Vector3.forward * patternLength;

        Transform thisPatternTrans = _patternLists[loopIndex][patternIndex].transform;
        // Only a piece that has to move needs a free instance; one already in place keeps its
        // object.
        if (thisPatternTrans.localPosition != thisPatternPos)
        {
            if (CheckAndGeneratePatten(loopIndex, patternIndex))
            {
                thisPatternTrans = _patternLists[loopIndex][patternIndex].transform;
            }

            thisPatternTrans.localPosition = thisPatternPos;
			
            _level.FurthestStraightZ = previousPatternEnd.z;
        }

        if (thisPatternTrans.gameObject.active == false)
        {
            thisPatternTrans.gameObject.SetActiveRecursively(true);
        }

        // Each straight placed advances the caller's count so the turn check above fires on the
        // right piece.
        localTrackIndex = localTrackIndex + 1;
        _patternLists[loopIndex][patternIndex].transform.localRotation = Quaternion.identity;

        return false;
    }

    /// <summary>
    /// 判断当前是否处于转弯赛段
    /// </summary>
    public bool IsInCorner
    {
        get
        {
            return _currentPattern == _currentTurn;
        }
    }

    public void GenerateNextTurnIndex(int startIndex)
    {
        // The seed is reset to a value from 1 to 9, since Unity's integer Range excludes its
        // maximum.
        Random.seed = Random.Range(1, 10);
        TrackPatternLoop theLoop = _loops[_loopIndex] as TrackPatternLoop;
        int interval;
        // Pieces left before the current loop ends; see PatternCountToNextLoop for the case with
        // no limit.
        int dist2Loop = PatternCountToNextLoop(_loops, _loopCount, _loopIndex, _patternIndex);
        // When the loop ends sooner than its minimum gap, the gap is drawn from the next loop's
        // range and offset by the remaining pieces; there is no turn if the next loop's maximum is
        // negative, and GetNextLoop throws if there is no next loop.
        if (dist2Loop < theLoop.MinPatternIntervalForTurn)
        {
            TrackPatternLoop nextLoop = GetNextLoop(_loops, _loopIndex) as TrackPatternLoop;
            if (nextLoop.MaxPatternIntervalForTurn < 0)
            {
                interval = -1;
            }
            else
            {
                interval = Random.Range(nextLoop.MinPatternIntervalForTurn, nextLoop.MaxPatternIntervalForTurn) + dist2Loop;
            }
        }
        else if (dist2Loop <= theLoop.MaxPatternIntervalForTurn)
        {
            // When the loop end falls within the allowed gap, the turn is placed exactly at the
            // loop boundary.
            interval = dist2Loop;
        }
        else
        {
            interval = Random.Range(theLoop.MinPatternIntervalForTurn, theLoop.MaxPatternIntervalForTurn);
        }

        if (interval < 0)
        {
            _localTurnIndex = -1;
        }
        else
        {
            //如果MinPatternIntervalForTurn是10，MaxPatternIntervalForTurn是15，则转弯间距是10-14
            float turnRoll = Random.value;
            TurnTypes turnType;
            // The roll is split by the current loop's odds: with left 0.3 and right 0.3, a roll of
            // 0.5 gives Right and 0.7 gives TShape.
            if (turnRoll < theLoop.LeftTurnPossibility)
            {
                turnType = TurnTypes.Left;
            }
            else if (turnRoll < theLoop.LeftTurnPossibility + theLoop.RightTurnPossibility)
            {
                turnType = TurnTypes.Right;
            }
            else
            {
                turnType = TurnTypes.TShape;
            }

            // The turn index and the local count both restart from startIndex; when no turn is
            // scheduled the count is left as it was.
            _localTurnIndex = interval + startIndex;
            _localTurnType = turnType;
            _localTrackIndex = startIndex;
        }
    }

    private int PatternCountToNextLoop(PatternLoop[] loops, int loopCount, int loopIndex, int patternIndex)
    {
        PatternLoop currentLoop = loops[loopIndex];
        // A loop with no pass limit never ends, so the count is int.MaxValue.
        if (currentLoop.LoopCount <= 0)
            return int.MaxValue;

        // Pieces left in this pass plus the remaining full passes: with LoopCount 3, pass 1, 4
        // pieces and piece index 2 this gives (3 − 1) × 4 − 2 = 6.
        return (currentLoop.LoopCount - loopCount) * currentLoop.Patterns.Length - patternIndex;
    }

    public override void Reset()
    {
        base.Reset();

        PutObjectInSky(_TTurn1);
        PutObjectInSky(_TTurn2);
        PutObjectInSky(_leftTurn1);
        PutObjectInSky(_leftTurn2);
        PutObjectInSky(_rightTurn1);
        PutObjectInSky(_rightTurn2);

        // The turn is scheduled before filling, so FillStraightWithPatterns can already place a
        // turn that is within view.
        GenerateNextTurnIndex(0);	//产生转弯坐标

        if (OnTrackLoopChange != null)
        {
            OnTrackLoopChange(EnumSceneryTypes.None,
                ((TrackPatternLoop)_loops[0]).SceneryType);
        }

        FillStraightWithPatterns(Vector3.zero);

        // Indices and turn references are cleared after filling; the fill worked on copies and did
        // not move them.
        _loopIndex = _patternIndex = 0;
        _currentTurn = _nextTurn = null;
    }

    private GameObject GetTurn(TurnTypes turnType)
    {
        if (turnType == TurnTypes.Left)
        {
            // Returns the instance of the requested type that is not the current turn, alternating
            // between the two copies.
            if (_currentTurn == _leftTurn1)
                return _leftTurn2;
            else
                return _leftTurn1;
        }
        else if (turnType == TurnTypes.Right)
        {
            if (_currentTurn == _rightTurn1)
                return _rightTurn2;
            else
                return _rightTurn1;
        }
        else
        {
            if (_currentTurn == _TTurn1)
                return _TTurn2;
            else
                return _TTurn1;
        }
    }

    public void PostponeTurn(float distance)
    {
        // The distance is turned into pieces using the 200-unit turn length and truncated: 450
        // postpones the turn by 2 pieces, and under 200 postpones nothing.
        _localTurnIndex += (int)(distance / Level.k_turn_pattern_length);
    }
}
