/*
 * Keeps a catalogue of tasks built from the inspector-assigned TaskDataList assets and three
 * active tasks in _currentTaskList (slots 0 and 1 featured, slot 2 all-time), judged against
 * per-run counters that other code can raise through the public properties. During GS_Play, once
 * BeginCheckInCombat is set, Update re-checks the active tasks each frame, while CheckTaskInFail
 * and CheckTaskInStroe judge the kinds that are settled on the fail menu or in the store. A met
 * task is flagged IsFinished and NeedPopup, GetPopupTaskData gathers it and marks its slot, and
 * ChangeCompleteTask tags its id, refills the slot and saves. StatisticsTaskData folds a run's
 * counters into totals and AllTime progress, and InitTaskData then clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public partial class TaskManager : MonoBehaviour
{
    /// <summary>
    /// Public so Unity serialises it from the inspector; Awake hands it to the TaskDataBase
    /// constructor, and every later lookup goes through _database, not through this array.
    /// </summary>
    public TaskDataList[] _dataList;
    /// <summary>
    /// Public, but Awake always replaces whatever the inspector held with a database built from
    /// _dataList, so any inspector value is lost on start.
    /// </summary>
    public TaskDataBase _database;

    /// <summary>
    /// Cached singleton; Awake writes it, and the Instance getter falls back to a scene search
    /// while it is still null.
    /// </summary>
    private static TaskManager _instance = null;
    /// <summary>
    /// Becomes true only at the very end of Load; until then Update returns at once, so no
    /// per-frame checks can run against a half-built current list.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Ids of tasks whose completion has been acknowledged (ChangeCompleteTask and
    /// ChangeCompleteTaskInStore add data.Id), plus any tags added through AddTag. The list serves
    /// both the TagRequired gate and the already-done check in SelectFeaturedTask, and it is saved
    /// under "FinishedTagId". AddTag's Contains check keeps it free of duplicates.
    /// </summary>
    private List<string> _tags = new List<string>();
    /// <summary>
    /// Save-data versions this save has carried: Save adds the running version, and Load adds a
    /// loaded version when it differs from the running one. The whole list is written under
    /// "HistoryVersion".
    /// </summary>
    private List<int> _historyVersion = new List<int>();
    /// <summary>
    /// Active tasks by slot: Load and ChangeCurrentTask put featured picks in slots 0 and 1 and an
    /// all-time pick in slot 2. The code that indexes this list writes [0], [1] and [2], so it
    /// expects three entries once Load has run.
    /// </summary>
    private List<TaskData> _currentTaskList = new List<TaskData>();
    /// <summary>
    /// Run-scoped flags that block tasks carrying the matching _no* property in CheckTaskInCombat.
    /// They stay true until InitTaskData or Reset clears them, so a single pickup, kill, combo,
    /// crash or scrape keeps such a task from completing in the combat check for the rest of the
    /// run.
    /// </summary>
    private bool _hasPickup;
    private bool _hasCombo;
    private bool _hasKill;
    /// <summary>
    /// Stands in for _hasKill only when a PowerupUsed task has _noKill set; every other task type
    /// tests _hasKill.
    /// </summary>
    private bool _powerupHasKill;
    private bool _hasCrash;              // 死亡原因为碰撞
    private bool _hasScrape;             // 碰撞了汽车
    /// <summary>
    /// Each counter here comes in a per-run/total pair. The per-run value is zeroed by
    /// InitTaskData; StatisticsTaskData adds it to the total. For example, a total of 10 turns and
    /// a run of 3 turns gives a total of 13 after StatisticsTaskData, and the run counter returns
    /// to 0 at the next InitTaskData.
    /// </summary>
    private int _turnsMade;
    private int _totalTurnsMade;
    private int _combosMade;
    private int _totalCombosMade;
    private int _reviveMade;
    private int _totalReviveMade;
    private int _nearMisses;
    private int _totalNearMisses;
    private int _interruptionsAttack;
    private int _totalInterruptionsAttack;
    private int _cleanScrape;
    private int _totalCleanScrape;

    /// <summary>
    /// One flag per current-task slot. GetPopupTaskData sets a slot's flag when its task has
    /// NeedPopup; ChangeCompleteTask replaces exactly the flagged slots and clears the flags;
    /// ResetNeedShowChange clears them without replacing anything.
    /// </summary>
    private bool[] _needChange = new bool[3];
    /// <summary>
    /// Indexed [mutant type, hurt type]. Kill tasks whose KillCondition._type is
    /// TaskMutantType.Count sum a whole hurt-type column across all rows; otherwise they read the
    /// single cell for that type.
    /// </summary>
    private int[,] _mutantdeathCounters = new int[(int)TaskMutantType.Count, (int)Mutant.HurtTypes.Count]; // 丧尸杀死数目, 按丧尸类型和杀死方式统计
    /// <summary>
    /// Lifetime kill counts with the same layout; StatisticsTaskData adds the per-run array into it
    /// cell by cell, and Save writes each cell under its own key.
    /// </summary>
    private int[,] _totalMutantdeathCounters = new int[(int)TaskMutantType.Count, (int)Mutant.HurtTypes.Count];
    /// <summary>
    /// Indexed by UpgradePowerupType; a PowerupUsed task whose UpgradePowerupType is Count sums the
    /// whole array instead of reading one entry.
    /// </summary>
    private int[] _powerupUsedCounter = new int[(int)UpgradePowerupType.Count];       // 道具使用数目
    private int[] _totalPowerupUsedCounter = new int[(int)UpgradePowerupType.Count];  // 所有道具使用数目
    /// <summary>
    /// Indexed by each ConsumablesUse task's ConsumableType; the total array beside it is
    /// accumulated by StatisticsTaskData and saved.
    /// </summary>
    private int[] _usedConsumableCounters = new int[(int)UsedConsumableType.Count];
    private int[] _totalUsedConsumableCounters = new int[(int)UsedConsumableType.Count];
    /// <summary>
    /// Indexed by PlayerDeathType and read by CheckGameOverBy and StatisticsGameOverBy. It has no
    /// per-run twin, and InitTaskData zeroes it, so between two InitTaskData calls it holds only
    /// the deaths recorded since the last one.
    /// </summary>
    private int[] _totalCarDeathType = new int[(int)PlayerDeathType.Count];        //自车死亡type数目

    /// <summary>
    /// Filled on the first read of SaveFilePath and reused afterwards, so the Java calls run at
    /// most once per process.
    /// </summary>
    private static string dataPath = null;

    /// <summary>
    /// Returns the cached instance; if none is cached yet it searches loaded objects for the first
    /// TaskManager and caches that. With no TaskManager in the scene it returns null, and the next
    /// read searches again.
    /// </summary>
    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType( typeof( TaskManager ) ) as TaskManager;
            }

            return _instance;
        }
    }

    public TaskDataList[] DataList
    {
        get { return _dataList; }
    }

    public TaskDataBase Database
    {
        get { return _database; }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers that change it change the active tasks
    /// directly.
    /// </summary>
    public List<TaskData> CurrentTaskList
    {
        get { return _currentTaskList; }
    }

    public bool HasCombo
    {
        get { return _hasCombo; }
        set { _hasCombo = value; }
    }

    public bool HasKill
    {
        get { return _hasKill; }
        set { _hasKill = value; }
    }

    public bool HasPickup
    {
        get { return _hasPickup; }
        set { _hasPickup = value; }
    }

    public bool HasCrash
    {
        get { return _hasCrash; }
        set { _hasCrash = value; }
    }

    public bool HasScrape
    {
        get { return _hasScrape; }
        set { _hasScrape = value; }
    }

    public bool PowerupHasKill
    {
        get { return _powerupHasKill; }
        set { _powerupHasKill = value; }
    }

    /// <summary>
    /// Like the other array properties below, this hands out the array itself, so a caller writing
    /// an element updates the counter that the checks and Save read.
    /// </summary>
    public int[,] MutantDeathCounters
    {
        get { return _mutantdeathCounters; }
    }

    public int[,] TotalMutantdeathCounters
    {
        get { return _totalMutantdeathCounters; }
    }

    public int[] PowerupUsedCounter
    {
        get { return _powerupUsedCounter; }
    }

    public int[] TotalPowerupUsedCounter
    {
        get { return _totalPowerupUsedCounter; }
    }

    public int[] UsedConsumableCounters
    {
        get { return _usedConsumableCounters; }
    }

    public int[] TotalUsedConsumableCounters
    {
        get { return _totalUsedConsumableCounters; }
    }

    public int[] TotalCarDeathType
    {
        get { return _totalCarDeathType; }
    }

    public int TurnsMade
    {
        get { return _turnsMade; }
        set { _turnsMade = value; }
    }

    public int TotalTurnsMade
    {
        get { return _totalTurnsMade; }
        set { _totalTurnsMade = value; }
    }

    public int CombosMade
    {
        get { return _combosMade; }
        set { _combosMade = value; }
    }

    public int TotalCombosMade
    {
        get { return _totalCombosMade; }
        set { _totalCombosMade = value; }
    }

    public int ReviveMade
    {
        get { return _reviveMade; }
        set { _reviveMade = value; }
    }

    public int TotalReviveMade
    {
        get { return _totalReviveMade; }
        set { _totalReviveMade = value; }
    }

    public int NearMisses
    {
        get { return _nearMisses; }
        set { _nearMisses = value; }
    }

    public int TotalNearMisses
    {
        get { return _totalNearMisses; }
        set { _totalNearMisses = value; }
    }

    public int InterruptionsAttack
    {
        get { return _interruptionsAttack; }
        set { _interruptionsAttack = value; }
    }

    public int TotalInterruptionsAttack
    {
        get { return _totalInterruptionsAttack; }
        set { _totalInterruptionsAttack = value; }
    }

    public int CleanScrape
    {
        get { return _cleanScrape; }
        set { _cleanScrape = value; }
    }

    public int TotalCleanScrape
    {
        get { return _totalCleanScrape; }
        set { _totalCleanScrape = value; }
    }

    /// <summary>
    /// File name only; SaveFilePath joins it to the app's files directory.
    /// </summary>
    public static string SaveFileName
    {
        get { return @"savetask"; }
    }

    /// <summary>
    /// Asks the Android activity for its internal files directory through Unity's JNI bridge
    /// (UnityPlayer.currentActivity, then getFilesDir().getPath()). Each Java reference sits in a
    /// using block so it is released as soon as the path string has been read.
    /// </summary>
    public static string SaveFilePath
    {
        get
        {
            if( dataPath == null )
            {
                using( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
                {
                    using( AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>( "currentActivity" ) )
                    {
                        using( AndroidJavaObject c = jo.Call<AndroidJavaObject>( "getFilesDir" ) )
                        {
                            dataPath = c.Call<string>( "getPath" );
                        }
                    }
                }
            }

            // With a files directory of "/data/files" this gives "/data/files/savetask".
            return Path.Combine( dataPath, SaveFileName );
        }
    }

    private bool _beginCheckInCombat;
    /// <summary>
    /// Second gate for the per-frame combat check alongside the game state; nothing in this class
    /// sets it, so per-frame checking starts only once other code turns it on.
    /// </summary>
    public bool BeginCheckInCombat
    {
        get { return _beginCheckInCombat; }
        set { _beginCheckInCombat = value; }
    }
    /// <summary>
    /// Runs the combat check every frame while the game is in GS_Play, the flag is on and Load has
    /// completed; outside play it does nothing, so menu-time checks rely on the explicit
    /// CheckTaskInFail and CheckTaskInStroe calls.
    /// </summary>
    void Update()
    {
        if (!_initialized)
        {
            return;
        }

        if (Game.Instance.gameState == Game.GameState.GS_Play && _beginCheckInCombat)
        {
            CheckTaskInCombat();
        }
    }

    /// <summary>
    /// Order matters: _instance is set first so that Instance.TagSet inside the selection methods
    /// resolves to this object, and _database is built before Load because Load's selection and
    /// reset helpers iterate it.
    /// </summary>
    void Awake()
    {
        _instance = this;
        _database = new TaskDataBase( _dataList );

        for( int i = 0; i < _needChange.Length ; ++i )
        {
            _needChange[i] = false;
        }

        // Load runs last and finishes by setting _initialized, which is what lets Update start
        // working.
        Load();
    }

    /// <summary>
    /// Builds a fresh HashSet from _tags on every read, so each call costs a copy of the list; the
    /// selection loops read it once or twice per candidate.
    /// </summary>
    public HashSet<string> TagSet
    {
        get { return new HashSet<string>(_tags); }
    }

    public List<string> Tags
    {
        get { return _tags; }
    }

    // 添加多个标签
    public bool AddTags(string[] tags)
    {
        // The result is whatever the last AddTag returned, not whether any tag was new: for
        // ["a","b"] with "a" new and "b" already present, it returns false. An empty array returns
        // false.
        bool bRet = false;

        foreach (var tag in tags)
        {
            bRet = AddTag(tag);
        }

        return bRet;
    }

    // 添加一个标签
    public bool AddTag(string tag)
    {
        // Returns true only when the tag was absent and is now added; a duplicate leaves the list
        // unchanged and returns false.
        bool bRet = false;

        if (!_tags.Contains(tag))
        {
            _tags.Add(tag);
            bRet = true;
        }

        return bRet;
    }

    // 移除多个标签
    public bool RemoveTags(string[] tags)
    {
        // As with AddTags, the result reflects only the final tag in the array; an empty array
        // returns false.
        bool bRet = false;

        foreach (string tag in tags)
        {
            bRet = RemoveTag(tag);
        }

        return bRet;
    }

    // 移除一个标签
    public bool RemoveTag(string tag)
    {
        bool bRet = true;

        // List.Remove drops the first matching entry and returns false when the tag is not
        // present.
        bRet = _tags.Remove(tag);

        return bRet;
    }

    // 每日任务刷新
    public void InitTaskData()
    {
        // Prepares a new run. Only unfinished InARun tasks have their progress zeroed, and only
        // when they have no tag requirement (null) or the current tags overlap it. A task with a
        // non-null but empty TagRequired array matches neither branch and keeps its CurrentNumber.
        // AllTime progress and finished tasks are left alone.
        foreach (var taskData in _database.Database.Values)
        {
            if (taskData.TaskProperty._cycle == TaskLifeCycle.InARun && !taskData.IsFinished)
            {
                if (taskData.TagRequired != null && taskData.TagRequired.Length > 0)
                {
                    if (TagSet.Overlaps(taskData.TagRequired))
                    {
                        taskData.CurrentNumber = 0;
                    }
                }
                else if (taskData.TagRequired == null)
                {
                    taskData.CurrentNumber = 0;
                }
            }
        }

        // Only per-run counters are cleared here; the Total* arrays keep their lifetime values for
        // Save and for the checks that read them.
        for( int i = 0; i < (int)TaskMutantType.Count; ++i )
        {
            for( int j = 0; j < (int)Mutant.HurtTypes.Count; ++j )
            {
                MutantDeathCounters[i, j] = 0;
            }
        }

        for( int i = 0; i < (int)UpgradePowerupType.Count; ++i )
        {
            PowerupUsedCounter[i] = 0;
        }

        for( int i = 0; i < (int)UsedConsumableType.Count; ++i )
        {
            UsedConsumableCounters[i] = 0;
        }

        // This clears the lifetime-named death array as well, which is why CheckGameOverBy adds
        // data.CurrentNumber to it rather than trusting it alone.
        for( int i = 0; i < (int)PlayerDeathType.Count; ++i )
        {
            _totalCarDeathType[i] = 0;
        }

        // Per-run scalars and flags return to their start-of-run values; the Total* scalars are
        // untouched.
        _reviveMade = 0;
        _combosMade = 0;
        _turnsMade = 0;
        _nearMisses = 0;
        _interruptionsAttack = 0;
        _cleanScrape = 0;
        _hasScrape = false;
        _hasPickup = false;
        _hasCombo = false;
        _hasKill = false;
        _hasCrash = false;
        _powerupHasKill = false;
    }

    /// <summary>
    /// Clearing every slot flag means the next ChangeCompleteTask replaces nothing, even for tasks
    /// that still have NeedPopup set.
    /// </summary>
    public void ResetNeedShowChange()
    {
        for (int i = 0; i < _needChange.Length; ++i )
        {
            _needChange[i] = false;
        }
    }

    // 完整重置任务数据
    public void Reset()
    {
        // Unlike InitTaskData, this re-enables every task, clears its finished and popup state and
        // zeroes its progress regardless of cycle or tags. It also zeroes the mutant, powerup and
        // consumable totals. It leaves the scalar totals, the death-type array, _tags,
        // _currentTaskList and _needChange as they were, and it does not call Save.
        foreach (var taskData in _database.Database.Values)
        {
            taskData.Enabled = true;
            taskData.NeedPopup = false;
            taskData.CurrentNumber = 0;
            taskData.IsFinished = false;
        }

        for (int i = 0; i < (int)TaskMutantType.Count; ++i)
        {
            for (int j = 0; j < (int)Mutant.HurtTypes.Count; ++j)
            {
                MutantDeathCounters[i, j] = 0;
                TotalMutantdeathCounters[i, j] = 0;
            }
        }

        for (int i = 0; i < (int)UpgradePowerupType.Count; ++i)
        {
            PowerupUsedCounter[i] = 0;
            TotalPowerupUsedCounter[i] = 0;
        }

        for (int i = 0; i < (int)UsedConsumableType.Count; ++i)
        {
            UsedConsumableCounters[i] = 0;
            TotalUsedConsumableCounters[i] = 0;
        }

        _reviveMade = 0;
        _combosMade = 0;
        _turnsMade = 0;
        _nearMisses = 0;
        _interruptionsAttack = 0;
        _cleanScrape = 0;
        _hasScrape = false;
        _hasPickup = false;
        _hasCombo = false;
        _hasKill = false;
        _hasCrash = false;
        _powerupHasKill = false;
    }

    /// <summary>
    /// Same per-task reset as the first loop of Reset without touching any counter; Load uses it
    /// when it wipes a version-3 save.
    /// </summary>
    void SetAllTaskUnFinished()
    {
        foreach (var taskData in _database.Database.Values)
        {
            taskData.Enabled = true;
            taskData.NeedPopup = false;
            taskData.CurrentNumber = 0;
            taskData.IsFinished = false;
        }
    }

    /// <summary>
    /// Reopens only the active tasks; their CurrentNumber is kept, so an AllTime task resumes from
    /// its stored progress.
    /// </summary>
    public void SetCurrentTaskUnFinish()
    {
        for( int i = 0; i < _currentTaskList.Count ; ++i )
        {
            _currentTaskList[i].IsFinished = false;
            _currentTaskList[i].NeedPopup = false;
        }
    }

    /// <summary>
    /// Counts finished tasks across the whole database, not just the active ones.
    /// </summary>
    private int GetFinishedTaskCount()
    {
        int finishedTask = 0;

        foreach (var i in _database.Database.Values)
        {
            if (i.IsFinished)
            {
                finishedTask++;
            }
        }

        return finishedTask;
    }

    // 刷选出主菜单可以出现的任务
    public TaskData SelectFeaturedTask()
    {
        // Picks a task for a featured slot. Both queries are deferred LINQ over the database and
        // are evaluated when the foreach loops below walk them.
        IEnumerable<TaskData> unfinishedTasks = null;
        IEnumerable<TaskData> finishedTasks = null;
        unfinishedTasks = from i in Database
                         where i.TaskProperty._isFeatured && !i.IsFinished
                         select i;
        finishedTasks = from i in Database
                         where i.TaskProperty._isFeatured && i.IsFinished
                         select i;
        List<TaskData> candidates = new List<TaskData>();
        foreach (var i in unfinishedTasks)
        {
            // 升级类任务不参与筛选
            if (i.Type == TaskType.UpgradeAllPowerUpTo || i.Type == TaskType.UpgradePowerUpTo || i.Type == TaskType.OwnCars)
            {
                continue;
            }

            // 判断Tag限制
            if (i.TagRequired != null && i.TagRequired.Length > 0 && !Instance.TagSet.Overlaps(i.TagRequired))
            {
                continue;
            }

            // 若已经完成该任务则跳过
            if (Instance.TagSet.Contains(i.Id))
            {
                continue;
            }

            // 若已经在列表中，则跳过
            bool hasInList = false;
            // Prevents the same task from filling two slots. During ChangeCurrentTask the slot
            // being replaced still holds its old task here, so that task cannot be picked straight
            // back.
            if (_currentTaskList != null && _currentTaskList.Count() > 0)
            {
                foreach (var ii in _currentTaskList)
                {
                    if (ii.Id == i.Id)
                    {
                        hasInList = true;
                        break;
                    }
                }

                if (hasInList) continue;
            }

            candidates.Add(i);
        }
        // The finished pool only applies the duplicate check: store-type tasks, tag-gated tasks
        // and tagged ids may all be picked from it.
        List<TaskData> finishedCandidates = new List<TaskData>();
        foreach (var i in finishedTasks)
        {
            // 已经在列表中，则跳过
            bool hasInList = false;
            if (_currentTaskList != null && _currentTaskList.Count() > 0)
            {
                foreach (var ii in _currentTaskList)
                {
                    if (ii.Id == i.Id)
                    {
                        hasInList = true;
                        break;
                    }
                }

                if (hasInList) continue;
            }

            finishedCandidates.Add(i);
        }


        // 随机任务
        int candidateCount = candidates.Count();
        int finishedCandidateCount = finishedCandidates.Count();
        int randomIndex = 0;
        TaskData retData = null;

        // Unfinished candidates win; finished ones are used only when no unfinished candidate is
        // left. Random.Range with ints excludes the upper bound, so with 3 candidates the index is
        // 0, 1 or 2. The chosen task is reopened with zero progress, and the method returns null
        // when both pools are empty.
        if (candidateCount > 0)
        {
            randomIndex = UnityEngine.Random.Range(0, candidateCount);
            retData = candidates[randomIndex];
            retData.IsFinished = false;
            retData.NeedPopup = false;
            retData.CurrentNumber = 0;
        }
        else if (finishedCandidateCount > 0)
        {
            randomIndex = UnityEngine.Random.Range(0, finishedCandidateCount);
            retData = finishedCandidates[randomIndex];
            retData.IsFinished = false;
            retData.NeedPopup = false;
            retData.CurrentNumber = 0;
        }

        return retData;
    }

    // 刷选出永久类型的任务
    public TaskData SelectAllTimeTask()
    {
        // Picks the slot-2 task from unfinished AllTime tasks, using the same type and tag filters
        // as the featured pick but without the _tags check. Exists tolerates null slots.
        IEnumerable<TaskData> unfinishedTasks = null;

        unfinishedTasks = from i in Database
                         where i.TaskProperty._cycle == TaskLifeCycle.AllTime && !i.IsFinished
                         select i;

        List<TaskData> candidates = new List<TaskData>();
        foreach (var i in unfinishedTasks)
        {
            // 升级类任务不参与筛选
            if (i.Type == TaskType.UpgradeAllPowerUpTo || i.Type == TaskType.UpgradePowerUpTo || i.Type == TaskType.OwnCars)
            {
                continue;
            }

            // 判断Tag限制
            if (i.TagRequired != null && i.TagRequired.Length > 0 && !Instance.TagSet.Overlaps(i.TagRequired))
            {
                continue;
            }

            // 若已经在列表中，则跳过
            if (_currentTaskList.Exists(ii => ii != null && ii.Id == i.Id))
            {
                continue;
            }

            candidates.Add(i);
        }

        // 随机任务
        int candidateCount = candidates.Count();
        int randomIndex = 0;
        TaskData retData = null;

        // A hit is reopened with zero progress, the same way as in SelectFeaturedTask.
        if (candidateCount > 0)
        {
            // 若有符合条件的任务则返回
            randomIndex = UnityEngine.Random.Range(0, candidateCount);
            retData = candidates[randomIndex];
            retData.IsFinished = false;
            retData.NeedPopup = false;
            retData.CurrentNumber = 0;
        }
        else
        {
            // 没有符合条件的任务则返回主菜单任务
            retData = SelectFeaturedTask();
        }

        return retData;
    }

    /// <summary>
    /// End-of-run tally. It must run while the per-run counters still hold this run's values, so it
    /// has to come before InitTaskData; calling it twice without InitTaskData in between counts the
    /// run twice. Totals are updated first, then each active task.
    /// </summary>
    public void StatisticsTaskData()
    {
        for (int i = 0; i < (int)TaskMutantType.Count; ++i)
        {
            for (int j = 0; j < (int)Mutant.HurtTypes.Count; ++j)
            {
                TotalMutantdeathCounters[i, j] += MutantDeathCounters[i, j];
            }
        }

        for (int i = 0; i < (int)UpgradePowerupType.Count; ++i)
        {
            _totalPowerupUsedCounter[i] += _powerupUsedCounter[i];
        }

        for (int i = 0; i < (int)UsedConsumableType.Count; ++i)
        {
            _totalUsedConsumableCounters[i] += UsedConsumableCounters[i];
        }

        _totalTurnsMade += _turnsMade;
        _totalCombosMade += _combosMade;
        _totalReviveMade += _reviveMade;
        _totalNearMisses += _nearMisses;
        _totalInterruptionsAttack += _interruptionsAttack;
        _totalCleanScrape += _cleanScrape;

        // Each Statistics* helper except StatisticsGameOverBy adds only to AllTime tasks, so
        // InARun progress is never stored. None of them checks IsFinished, so a finished task's
        // CurrentNumber keeps growing. StarsEarned has no case and is never accumulated.
        foreach (var i in _currentTaskList)
        {
            switch (i.Type)
            {
                case TaskType.DistanceSurvived:
                    StatisticsDistanceSurvived(i);          
                    break;
                case TaskType.Kills:
                    StatisticsMutantKill(i);
                    break;
                case TaskType.PowerupUsed:
                    StatisticsPowerupUsed( i );
                    break;
                case TaskType.CombosMade:
                    StatisticsCombosMade( i );
                    break;
                case TaskType.TurnsMade:
                    StatisticsTurnsMade( i );
                    break;
                case TaskType.ReviveMade:
                    StatisticsReviveMade( i );
                    break;
                case TaskType.NearMisses:
                    StatisticsNearMisses( i );
                    break;
                case TaskType.InterruptionsAttack:
                    StatisticsInterruptionsAttack( i );
                    break;
                case TaskType.ConsumablesUse:
                    StatisticsUsedConsumable( i );
                    break;
                case TaskType.CleanScrape:
                    StatisticsCleanScrape( i );
                    break;
                case TaskType.GoldEarned:
                    StatisticsGoldEarned( i );
                    break;
                case TaskType.GameOverBy:
                    StatisticsGameOverBy( i );
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Rerolls all three slots, and only on the main menu. Slot 0 is assigned before slot 1 is
    /// chosen, so the duplicate check in SelectFeaturedTask already sees the new slot-0 task and
    /// cannot pick it again.
    /// </summary>
    public void ChangeCurrentTask()
    {
        if (Game.Instance.gameState == Game.GameState.GS_MainMenu)
        {
            _currentTaskList[0] = SelectFeaturedTask();
            _currentTaskList[1] = SelectFeaturedTask();
            _currentTaskList[2] = SelectAllTimeTask();
            InGameTaskUIController.Instance.ShowUnlockTaskPanel();
        }
    }

    /// <summary>
    /// Forces a slot to complete during play; an index outside 0..2 or any other game state does
    /// nothing.
    /// </summary>
    public void FinishCurrentTask(int index)
    {
        if (Game.Instance.gameState == Game.GameState.GS_Play)
        {
            if(index >= 0 && index < 3)
            {
                SetTaskDataFinished(_currentTaskList[index]);
            }
        }
    }


    // 设置当前显示的某项任务
    public void SetCurrentTask(string id, int index)
    {
        // The database is indexed by id twice, once for the null check and once for the
        // assignment. The chosen task is reopened with zero progress, and this only takes effect
        // on the main menu with a slot index from 0 to 2.
        if( Game.Instance.gameState == Game.GameState.GS_MainMenu )
        {
            if( Database[id] != null )
            {
                if( index >= 0 && index < 3 )
                {
                    _currentTaskList[index] = Database[id];
                    _currentTaskList[index].IsFinished = false;
                    _currentTaskList[index].NeedPopup = false;
                    _currentTaskList[index].CurrentNumber = 0;
                }
            }
        }
    }

    /// <summary>
    /// Acts on the slots GetPopupTaskData flagged, so that call has to come first. Each flagged
    /// task's id goes into _tags, which keeps SelectFeaturedTask from choosing it again out of the
    /// unfinished pool. An analytics event is then sent, and the slot is refilled with a pick of
    /// the same kind.
    /// </summary>
    public void ChangeCompleteTask()
    {
        for (var i = 0; i < _currentTaskList.Count; ++i)
        {
            if( i < 3 && _needChange[i] )
            {
                AddTag(_currentTaskList[i].Id);
                _needChange[i] = false;
                _currentTaskList[i].NeedPopup = false;
                FlurryManager.Instance.AddEvent(new FlurryEventMission("WH_mission", _currentTaskList[i].Id));

                // Slots 0 and 1 take featured tasks and slot 2 an all-time task; if the pick
                // returns null, the completed task stays in its slot.
                if (i < 2)
                {
                    TaskData data = SelectFeaturedTask();

                    if (data != null)
                    {
                        _currentTaskList[i] = data;
                    }
                }
                else
                {
                    TaskData data = SelectAllTimeTask();

                    if (data != null)
                    {
                        _currentTaskList[i] = data;
                    }
                }
            }
        }

        // Saves once after all slots are handled, so tags, refilled slots and progress persist
        // together.
        Save();
    }

    /// <summary>
    /// Clears NeedPopup on the active tasks without touching _needChange or _tags, so no slot is
    /// replaced and no id is recorded.
    /// </summary>
    public void CountHasPopup()
    {
        for (var i = 0; i < _currentTaskList.Count; ++i)
        {
            if (_currentTaskList[i].NeedPopup)
            {
                _currentTaskList[i].NeedPopup = false;
            }
        }
    }

    public void ChangeCompleteTaskInStore()
    {
        // Store-type tasks are acknowledged across the whole database rather than per slot. They
        // are tagged and reported, but no slot in _currentTaskList is replaced.
        foreach( var data in Database )
        {
            if (data.Type == TaskType.UpgradeAllPowerUpTo || data.Type == TaskType.UpgradePowerUpTo || data.Type == TaskType.OwnCars || data.Type == TaskType.GoldEarned)
            {
                if( data.NeedPopup )
                {
                    AddTag(data.Id);
                    data.NeedPopup = false;
                    FlurryManager.Instance.AddEvent(new FlurryEventMission("WH_mission", data.Id));
                }
            }
        }

        Save();
    }

    public TaskData[] GetPopupTaskData()
    {
        // Collects tasks waiting for a popup: the active ones first, each marking its slot in
        // _needChange, then store-type tasks from the whole database.
        List<TaskData> popupTasks = new List<TaskData>();

        for (var i = 0; i < _currentTaskList.Count; ++i)
        {
            if (_currentTaskList[i].NeedPopup)
            {
                popupTasks.Add(_currentTaskList[i]);

                if( i < 3 )
                {
                    _needChange[i] = true;
                }
            }
        }

        foreach( var data in Database )
        {
            if (data.Type == TaskType.UpgradeAllPowerUpTo || data.Type == TaskType.UpgradePowerUpTo || data.Type == TaskType.OwnCars || data.Type == TaskType.GoldEarned)
            {
                if (data.NeedPopup)
                {
                    //防止和上面的任务重复
                    if (!popupTasks.Contains(data))
                    {
                        popupTasks.Add(data);
                    }
                }
            }
        }

        // The method returns null, not an empty array, when nothing is waiting.
        if (popupTasks.Count > 0)
        {
            return popupTasks.ToArray();
        }

        return null;
    }

    // 商店中，检测可能完成的任务
    public void CheckTaskInStroe()
    {
        // Scans the whole database, not just the active tasks, skipping disabled, finished and
        // tag-blocked entries. Only upgrade, own-car and AllTime GoldEarned tasks are judged here;
        // every other type falls through.
        foreach (var taskData in _database.Database.Values)
        {
            // 若任务没开启，则跳过
            if (!taskData.Enabled)
            {
                continue;
            }

            // 任务已经完成了，则跳过
            if (taskData.IsFinished)
            {
                continue;
            }

            // 判断Tag限制
            if (taskData.TagRequired != null && taskData.TagRequired.Length > 0 && !TagSet.Overlaps(taskData.TagRequired))
            {
                continue;
            }

            switch (taskData.Type)
            {
                case TaskType.UpgradeAllPowerUpTo:
                    CheckUpgradePowerUpAllTo(taskData);
                    break;
                case TaskType.UpgradePowerUpTo:
                    CheckUpgradePowerUpTo(taskData);
                    break;
                case TaskType.OwnCars:
                    CheckOwnCar(taskData);
                    break;
                case TaskType.GoldEarned:
                    // In the store, an AllTime gold task is judged against the profile's
                    // ResultGold alone, not against its CurrentNumber.
                    if (taskData.TaskProperty._cycle == TaskLifeCycle.AllTime)
                    {
                        if (Game.Instance != null && Game.Instance.PlayerProfile.PlayerAchievement.ResultGold >= taskData.TargetNumber)
                        {
                            SetTaskDataFinished(taskData);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    // 在FailMenu时调用的任务
    public void CheckTaskInFail()
    {
        // Judges the active tasks whose conditions are settled when a run ends: stars, gold and
        // death type. A task that is disabled or already finished is skipped.
        foreach (var taskData in _currentTaskList)
        {
            // 任务没开启，则跳过
            if (!taskData.Enabled)
            {
                continue;
            }

            // 任务已经完成了，则跳过
            if (taskData.IsFinished)
            {
                continue;
            }

            switch (taskData.Type)
            {
                case TaskType.StarsEarned:
                    CheckStarsEarned(taskData);
                    break;
                case TaskType.GoldEarned:
                    CheckGoldEarned(taskData);
                    break;
                case TaskType.GameOverBy:
                    CheckGameOverBy(taskData);
                    break;
                default:
                    break;
            }
        }
    }

    // 游戏进行中，检测能可能完成的任务，游戏中不更新完成的任务，等死亡或者回主菜单时更新
    private void CheckTaskInCombat()
    {
        // Runs every frame during play, so each helper below must be cheap and must tolerate being
        // called repeatedly; once SetTaskDataFinished sets IsFinished, later frames skip the task.
        foreach (var taskData in _currentTaskList)
        {
            // 任务没开启，则跳过
            if( ! taskData.Enabled )
            {
                continue;
            }

            // 任务已经完成了，则跳过
            if( taskData.IsFinished )
            {
                continue;
            }

            // 任务已显示，等待角色确认信息，则跳过
            if( taskData.NeedPopup )
            {
                continue;
            }

            // Every case repeats the same five guards: when a task forbids pickups, kills, combos,
            // crashes or scrapes and that event has happened this run, the case breaks before its
            // check runs. StarsEarned, GameOverBy and the store-only types have no case here.
            switch( taskData.Type )
            {
                case TaskType.DistanceSurvived:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckDistanceSurvived( taskData );
                    break;
                case TaskType.Kills:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;
                    CheckMutantKill( taskData );
                    break;
                case TaskType.PowerupUsed:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _powerupHasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckPowerupUsed( taskData );
                    break;
                case TaskType.CombosMade:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckCombosMade( taskData );
                    break;
                case TaskType.TurnsMade:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckTurnsMade( taskData );
                    break;
                case TaskType.ReviveMade:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckReviveMade( taskData );
                    break;
                case TaskType.NearMisses:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckNearMisses( taskData );
                    break;
                case TaskType.InterruptionsAttack:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckInterruptionsAttack( taskData );
                    break;
                case TaskType.ConsumablesUse:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckUsedConsumable( taskData );
                    break;
                case TaskType.CleanScrape:
                    if( taskData.TaskProperty._noPickup && _hasPickup ) break; // 任务禁拾取
                    if( taskData.TaskProperty._noKill && _hasKill ) break;
                    if( taskData.TaskProperty._noCombo && _hasCombo ) break;
                    if( taskData.TaskProperty._noCrash && _hasCrash ) break;
                    if( taskData.TaskProperty._noScrape && _hasScrape ) break;

                    CheckCleanScrape( taskData );
                    break;
                case TaskType.GoldEarned:
                    if (taskData.TaskProperty._noPickup && _hasPickup) break; // 任务禁拾取
                    if (taskData.TaskProperty._noKill && _hasKill) break;
                    if (taskData.TaskProperty._noCombo && _hasCombo) break;
                    if (taskData.TaskProperty._noCrash && _hasCrash) break;
                    if (taskData.TaskProperty._noScrape && _hasScrape) break;

                    CheckGoldEarned(taskData);
                    break;
                default:
                    break;
            }
        }
    }

    // 通过了轮回的检测，需要设置任务状态为完成
    private void SetTaskDataFinished(TaskData data)
    {
        // IsFinished stops further checks; NeedPopup queues the task for GetPopupTaskData.
        data.IsFinished = true;
        data.NeedPopup = true;

        //游戏中需要在底部有出现任务标签
        if (data.Type != TaskType.UpgradeAllPowerUpTo && data.Type != TaskType.UpgradePowerUpTo && data.Type != TaskType.OwnCars)
        {
            // The in-game tip appears only during play and only for types that are not store
            // types.
            if (Game.Instance.gameState == Game.GameState.GS_Play)
            {
                InGameTaskUIController.Instance.ShowTaskCompleteTipAndClose(data);
            }
        }
    }

    // 增加跑的每米统计数据
    private void CheckDistanceSurvived(TaskData data)
    {
        // An AllTime task adds the stored CurrentNumber to this run's miles, so with 800 stored,
        // 250 run and a target of 1000 the total of 1050 finishes it; an InARun task needs the
        // 1000 within one run.
        if (data.Type != TaskType.DistanceSurvived)
        {
            return;
        }

        float distanceSurvived = Game.Instance.Player.SelfCarState.GetMiles;    // 这部分统计的是跑的米数
        float target = data.TargetNumber;      // 待完成的条件

        // 定义完成的统计数量
        float count = 0;

        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            count += data.CurrentNumber + distanceSurvived;

            // 检测是否最终完成
            if (count >= target)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                count >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            count += distanceSurvived;

            // 检测是否最终完成
            if (count >= target)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                count >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 增加跑的每米的统计数据
    private void StatisticsDistanceSurvived(TaskData data)
    {
        // Only AllTime tasks keep distance; InARun distance is judged live and then discarded.
        if (data.Type != TaskType.DistanceSurvived)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            float distanceSurvived = Game.Instance.Player.SelfCarState.GetMiles;    // 这部分统计的是跑的米数

            data.CurrentNumber += distanceSurvived;
        }
    }

    // 增加杀死丧尸任务的每米的统计数据
    private void CheckMutantKill(TaskData data)
    {
        if (data.Type != TaskType.Kills)
        { 
            return; 
        }

        // Kill conditions are tested crash, then scrape, then shock, and killCount is not reset
        // between them, so a task with several flags sums kill methods cumulatively before each
        // test. The crash count is the Collide column, scrape Obstacle and shock Shock.
        float killCount = 0;    // OnRunOver
        if (data.KillCondition._dieOfCrash)
        {
            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                // With TaskMutantType.Count as the type, the Collide column is summed across every
                // mutant row: per-row values of 2, 0 and 5 give 7. AllTime tasks add CurrentNumber
                // to that before comparing.
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Collide];
                    }

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        // Each success returns straight away, so the later conditions are not
                        // tested and the task is not finished twice in the same frame.
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type , (int)Mutant.HurtTypes.Collide];

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
            }
            else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Collide];
                    }

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Collide];

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
            }
        }

        if (data.KillCondition._dieOfScrape)
        {
            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Obstacle];
                    }

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Obstacle];

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
            }
            else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Obstacle];
                    }

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Obstacle];

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                        return;
                    }
                }
            }
        }

        if (data.KillCondition._dieOfShock)
        {
            if (data.Type != TaskType.Kills)
            {
                return;
            }

            
            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Shock];
                    }

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                    }

                    return;
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Shock];

                    // 检测是否完成
                    if (killCount + data.CurrentNumber >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                    }

                    return;
                }
            }
            else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Shock];
                    }

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                    }

                    return;
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Shock];

                    // 检测是否完成
                    if (killCount >= data.TargetNumber)
                    {
                        SetTaskDataFinished(data);
                    }
                    else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                        killCount >= CheatManager.Instance.TaskDebugTarget)
                    {
                        SetTaskDataFinished(data);
                    }

                    return;
                }
            }
        }
    }

    // 增加杀死丧尸任务的每米的统计数据
    private void StatisticsMutantKill(TaskData data)
    {
        // Adds the same column sums as CheckMutantKill to AllTime tasks. For an InARun task every
        // branch is skipped and the method adds 0.
        if (data.Type != TaskType.Kills)
        {
            return;
        }

        float killCount = 0;    // OnRunOver
        if (data.KillCondition._dieOfCrash)
        {
            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Collide];
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Collide];
                }
            }
        }

        if (data.KillCondition._dieOfScrape)
        {
            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Obstacle];
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Obstacle];
                }
            }
        }

        if (data.KillCondition._dieOfShock)
        {
            if (data.Type != TaskType.Kills)
            {
                return;
            }


            if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
            {
                if (data.KillCondition._type == TaskMutantType.Count)
                {
                    for (int i = 0; i < (int)TaskMutantType.Count; ++i)
                    {
                        killCount += MutantDeathCounters[i, (int)Mutant.HurtTypes.Shock];
                    }
                }
                else
                {
                    killCount += MutantDeathCounters[(int)data.KillCondition._type, (int)Mutant.HurtTypes.Shock];
                }
            }          
        }

        data.CurrentNumber += killCount;
    }

    // 检测道具使用数
    private void CheckPowerupUsed(TaskData data)
    {
        if (data.Type != TaskType.PowerupUsed)
        {
            return;
        }

        // 定义完成的统计数量
        int count = 0;

        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // UpgradePowerupType.Count means any powerup: all per-run entries are summed before
            // the stored progress is added.
            if (data.UpgradePowerupType == UpgradePowerupType.Count)
            {
                // 统计存储的和游戏中获得的
                for (int i = 0; i < (int)UpgradePowerupType.Count; ++i)
                {
                    count += PowerupUsedCounter[i];
                }

                // 检测是否最终完成
                if (data.CurrentNumber + count >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                    count >= CheatManager.Instance.TaskDebugTarget)
                {
                    SetTaskDataFinished(data);
                }
            }
            else
            {
                // 统计存储的和游戏中获得的
                count += PowerupUsedCounter[(int)data.UpgradePowerupType];

                // 检测是否最终完成
                if (data.CurrentNumber + count >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                    (PowerupUsedCounter[(int)data.UpgradePowerupType] + TotalPowerupUsedCounter[(int)data.UpgradePowerupType]) >= CheatManager.Instance.TaskDebugTarget)
                {
                    SetTaskDataFinished(data);
                }
            }
        }
        // This is a separate if, not an else-if, but a task has only one cycle, so at most one of
        // the two blocks runs.
        if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            if (data.UpgradePowerupType == UpgradePowerupType.Count)
            {
                // 统计存储的和游戏中获得的
                for (int i = 0; i < (int)UpgradePowerupType.Count; ++i)
                {
                    count += PowerupUsedCounter[i];
                }

                // 检测是否最终完成
                if (count >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                    count >= CheatManager.Instance.TaskDebugTarget)
                {
                    SetTaskDataFinished(data);
                }
            }
            else
            {
                // 统计存储的和游戏中获得的
                count += PowerupUsedCounter[(int)data.UpgradePowerupType];

                // 检测是否最终完成
                if (count >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                    count >= CheatManager.Instance.TaskDebugTarget)
                {
                    SetTaskDataFinished(data);
                }
            }
        }
    }

    // 只有游戏中使用了道具，才能计算道具的使用数
    private void StatisticsPowerupUsed(TaskData data)
    {
        if (data.Type != TaskType.PowerupUsed)
        {
            return;
        }

        // 定义完成的统计数量
        int count = 0;

        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Mirrors CheckPowerupUsed's counting for AllTime tasks only; the run's count is added
            // to CurrentNumber permanently.
            if (data.UpgradePowerupType == UpgradePowerupType.Count)
            {
                // 统计存储的和游戏中获得的
                for (int i = 0; i < (int)UpgradePowerupType.Count; ++i)
                {
                    count += PowerupUsedCounter[i];
                }

                data.CurrentNumber += count;
            }
            else
            {
                data.CurrentNumber += PowerupUsedCounter[(int)data.UpgradePowerupType];
            }
        }
    }

    // 已经得到了N颗星星
    private void CheckStarsEarned(TaskData data)
    {
        if (data.Type != TaskType.StarsEarned)
        {
            return;
        }

        // AllTime adds the profile's CurrentStar to the HUD's run stars, whereas InARun uses the
        // HUD count alone. This check is reached only from CheckTaskInFail.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            if (Game.Instance != null && HUDManager.Instance != null &&
                (Game.Instance.PlayerProfile.CurrentStar + HUDManager.Instance.EnergyStarCounter) >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode && 
                (Game.Instance.PlayerProfile.CurrentStar + HUDManager.Instance.EnergyStarCounter) >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            if (HUDManager.Instance != null && HUDManager.Instance.EnergyStarCounter >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                HUDManager.Instance.EnergyStarCounter >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 已经得到N个金币
    private void CheckGoldEarned(TaskData data)
    {
        if (data.Type != TaskType.GoldEarned)
        {
            return;
        }
        // A _reviveLimit of -1 means any number of revives; any other value must match this run's
        // revives exactly. A limit of 0, for example, counts only runs with no revive.
        if (data.TaskProperty._reviveLimit != -1 && data.TaskProperty._reviveLimit != _reviveMade)
        {
            return;
        }

        // Run gold is the HUD reward bar plus distance gold rounded to an int: a rate of 0.3 per
        // metre over 1000 metres gives 300, and with a reward bar of 120 the total is 420.
        int star = HUDManager.Instance.EnergyStarCounter;
        int goldEarned = HUDManager.Instance.RewardBar;
		int areaId = Game.Instance.AreaId;
		int levelId = Game.Instance.LevelID;
		float rewardSCPerMetre = Game.Instance.AreaList[areaId].Levels[levelId].RewardSCPerMetre;
        int distanceGold = Mathf.RoundToInt(rewardSCPerMetre * Game.Instance.Player.SelfCarState.Distance);
        goldEarned += distanceGold;

        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // AllTime gold compares stored progress plus this run's gold; InARun gold needs the
            // whole target within one run.
            if (Game.Instance != null && (data.CurrentNumber + goldEarned) >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                (Game.Instance.PlayerProfile.PlayerAchievement.ResultGold + goldEarned) >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            if (goldEarned >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                goldEarned >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 已经得到N个金币
    private void StatisticsGoldEarned(TaskData data)
    {
        if (data.Type != TaskType.GoldEarned)
        {
            return;
        }

        // Uses the same run-gold formula as CheckGoldEarned, so it relies on the HUD and the
        // player's distance still holding this run's values when StatisticsTaskData runs.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            int star = HUDManager.Instance.EnergyStarCounter;
            int goldEarned = HUDManager.Instance.RewardBar;

            int areaId = Game.Instance.AreaId;
            int levelId = Game.Instance.LevelID;
            float rewardSCPerMetre = Game.Instance.AreaList[areaId].Levels[levelId].RewardSCPerMetre;
            int distanceGold = Mathf.RoundToInt(rewardSCPerMetre * Game.Instance.Player.SelfCarState.Distance);
            goldEarned += distanceGold;

            data.CurrentNumber += goldEarned;
        }
    }

    // 连击N个丧尸
    private void CheckCombosMade(TaskData data)
    {
        if (data.Type != TaskType.CombosMade)
        {
            return;
        }

        // AllTime adds this run's combos to the stored progress; InARun compares this run's combos
        // alone.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + CombosMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalCombosMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (CombosMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalCombosMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 连击N个丧尸
    private void StatisticsCombosMade(TaskData data)
    {
        // Only AllTime combos are kept; a run's combos are added once, at StatisticsTaskData time.
        if (data.Type != TaskType.CombosMade)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            data.CurrentNumber += CombosMade;
        }
    }

    // 在车辆轮转N次时
    private void CheckTurnsMade(TaskData data)
    {
        if (data.Type != TaskType.TurnsMade)
        {
            return;
        }

        // Same two-cycle rule as combos, applied to turns: stored progress plus this run for
        // AllTime, this run alone for InARun.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + TurnsMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalTurnsMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (TurnsMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalTurnsMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 在车辆轮转N次时
    private void StatisticsTurnsMade(TaskData data)
    {
        if (data.Type != TaskType.TurnsMade)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's turns for AllTime tasks; InARun tasks store nothing.
            data.CurrentNumber += TurnsMade;
        }
    }

    // 复活N次
    private void CheckReviveMade(TaskData data)
    {
        if (data.Type != TaskType.ReviveMade)
        {
            return;
        }

        // Revives follow the same rule; this count also feeds the _reviveLimit gate in
        // CheckGoldEarned.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + ReviveMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalReviveMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (ReviveMade >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalReviveMade >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 复活N次
    private void StatisticsReviveMade(TaskData data)
    {
        if (data.Type != TaskType.ReviveMade)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's revives to AllTime progress only.
            data.CurrentNumber += ReviveMade;
        }
    }

    // 查询某项道具的激活等级是否达标
    private void CheckUpgradePowerUpTo(TaskData data)
    {
        if (data.Type != TaskType.UpgradePowerUpTo)
        {
            return;
        }

        // Maps the task's powerup type to the matching profile level. A type with no case here,
        // including Count, never completes this way.
        switch (data.UpgradePowerupType)
        {
            case UpgradePowerupType.SCBagUpdate:
                if (Game.Instance.PlayerProfile.SCBagLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
            case UpgradePowerupType.InCarUpdata:
                if (Game.Instance.PlayerProfile.InCarWeaponLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
            case UpgradePowerupType.NitrogenUpdate:
                if (Game.Instance.PlayerProfile.NitrogenLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
            case UpgradePowerupType.OnCarUpdate:
                if (Game.Instance.PlayerProfile.OnCarWeaponLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
            case UpgradePowerupType.RepairKitUpdate:
                if (Game.Instance.PlayerProfile.RepairKitLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
            case UpgradePowerupType.ShockUpdate:
                if (Game.Instance.PlayerProfile.ShockLevel >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
                break;
        }
    }

    // 查询所有道具的激活等级是否达标
    private void CheckUpgradePowerUpAllTo(TaskData data)
    {
        if (data.Type != TaskType.UpgradeAllPowerUpTo)
        {
            return;
        }

        // Every one of the six levels must reach the target: with a target of 3 and levels 3, 3,
        // 4, 3, 3 and 2, the task stays open.
        if (Game.Instance.PlayerProfile.SCBagLevel >= data.TargetNumber &&
            Game.Instance.PlayerProfile.InCarWeaponLevel >= data.TargetNumber &&
            Game.Instance.PlayerProfile.NitrogenLevel >= data.TargetNumber &&
            Game.Instance.PlayerProfile.RepairKitLevel >= data.TargetNumber &&
            Game.Instance.PlayerProfile.OnCarWeaponLevel >= data.TargetNumber &&
            Game.Instance.PlayerProfile.ShockLevel >= data.TargetNumber)
        {
            SetTaskDataFinished(data);
        }
    }

    // 查询是否拥有某种车辆
    private void CheckOwnCar(TaskData data)
    {
        if (data.Type != TaskType.OwnCars)
        {
            return;
        }

        // A target above 1 counts owned vehicles. A target of 1 means any vehicle when OwnCarId is
        // empty, and otherwise that specific car, which must be found in the item database and
        // held at least once. A target of 0 or less does nothing.
        if (data.TargetNumber > 1)
        {
            if (Game.Instance.PlayerProfile.PlayerInventory.GetVehicleAmount() >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TargetNumber == 1)
        {
            if (data.OwnCarId == string.Empty)
            {
                if (Game.Instance.PlayerProfile.PlayerInventory.GetVehicleAmount() >= data.TargetNumber)
                {
                    SetTaskDataFinished(data);
                }
            }
            else
            {
                ItemData carItem = Game.Instance.ItemDatabase[data.OwnCarId];

                if (carItem != null)
                {
                    if (Game.Instance.PlayerProfile.PlayerInventory.GetItemAmount(carItem) > 0)
                    {
                        SetTaskDataFinished(data);
                    }
                }
            }
        }
    }

    // 附近出现
    private void CheckNearMisses(TaskData data)
    {
        if (data.Type != TaskType.NearMisses)
        {
            return;
        }

        // AllTime near misses add stored progress to this run; InARun uses this run alone.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + NearMisses >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalNearMisses >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (NearMisses >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                NearMisses >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 附近出现
    private void StatisticsNearMisses(TaskData data)
    {
        if (data.Type != TaskType.NearMisses)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's near misses to AllTime progress only.
            data.CurrentNumber += NearMisses;
        }
    }

    // 遭遇丧尸的拦截
    private void CheckInterruptionsAttack(TaskData data)
    {
        if (data.Type != TaskType.InterruptionsAttack)
        {
            return;
        }

        // Interruption attacks follow the same two-cycle rule as the other counters.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + InterruptionsAttack >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalInterruptionsAttack >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (InterruptionsAttack >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalInterruptionsAttack >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 遭遇丧尸的拦截
    private void StatisticsInterruptionsAttack(TaskData data)
    {
        if (data.Type != TaskType.InterruptionsAttack)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's interruption count to AllTime progress only.
            data.CurrentNumber += InterruptionsAttack;
        }
    }

    // 遭遇中的未被碰撞的数量
    private void CheckCleanScrape(TaskData data)
    {
        if (data.Type != TaskType.CleanScrape)
        {
            return;
        }

        // Clean scrapes follow the same rule: stored progress plus this run for AllTime, this run
        // alone for InARun.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            if (data.CurrentNumber + _cleanScrape >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalCleanScrape >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            if (_cleanScrape >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                TotalCleanScrape >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 遭遇中的未被碰撞的数量
    private void StatisticsCleanScrape(TaskData data)
    {
        if (data.Type != TaskType.CleanScrape)
        {
            return;
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's clean scrapes to AllTime progress only.
            data.CurrentNumber += _cleanScrape;
        }
    }


    // 因为某项条件（被碰撞、切割、撒肉死亡）而死亡
    private void CheckGameOverBy(TaskData data)
    {
        if (data.Type != TaskType.GameOverBy)
        {
            return;
        }

        // There is no cycle split here: the death count for the task's PlayerDeathType is added to
        // stored progress. With 2 deaths recorded, 1 stored and a target of 3, the task finishes.
        if ( _totalCarDeathType[ (int)data.PlayerDeathType ] + data.CurrentNumber >= data.TargetNumber )
        {
            SetTaskDataFinished(data);
        }
        else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
            _totalCarDeathType[(int)data.PlayerDeathType] >= CheatManager.Instance.TaskDebugTarget)
        {
            SetTaskDataFinished(data);
        }
    }


    // 因为某项条件（被碰撞、切割、撒肉死亡）而死亡
    private void StatisticsGameOverBy(TaskData data)
    {
        if (data.Type != TaskType.GameOverBy)
        {
            return;
        }

        // There is no AllTime check here, so InARun GameOverBy tasks also gain stored progress.
        data.CurrentNumber += _totalCarDeathType[ (int)data.PlayerDeathType ];

    }

    // 使用了代金券
    private void CheckUsedConsumable(TaskData data)
    {
        if (data.Type != TaskType.ConsumablesUse)
        {
            return;
        }

        // 定义完成的统计数量
        float count = 0;

        // Reads the one consumable type the task names; AllTime adds stored progress first, and
        // InARun compares this run alone.
        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // 统计存储的和游戏中获得的
            count += data.CurrentNumber + UsedConsumableCounters[(int)data.ConsumableType];

            // 检测是否最终完成
            if (count >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                count >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
        else if (data.TaskProperty._cycle == TaskLifeCycle.InARun)
        {
            // 统计存储的和游戏中获得的
            count += UsedConsumableCounters[(int)data.ConsumableType];

            // 检测是否最终完成
            if (count >= data.TargetNumber)
            {
                SetTaskDataFinished(data);
            }
            else if (Debug.isDebugBuild && CheatManager.Instance.IsTaskDebugMode &&
                count >= CheatManager.Instance.TaskDebugTarget)
            {
                SetTaskDataFinished(data);
            }
        }
    }

    // 使用了代金券
    private void StatisticsUsedConsumable(TaskData data)
    {
        if (data.Type != TaskType.ConsumablesUse)
        {
            return;
        }

        if (data.TaskProperty._cycle == TaskLifeCycle.AllTime)
        {
            // Adds this run's use of that consumable type to AllTime progress only.
            data.CurrentNumber += UsedConsumableCounters[(int)data.ConsumableType];
        }
    }

    public void Save()
    {
        // Stamps the document with the running save-data version, fills its root through the
        // overload below and writes it to SaveFilePath.
        var document = new SaveDocument();

        document.Version = Game.Instance.GetSaveDataVersion();

        this.Save( document.Root, document );

        document.Save( SaveFilePath );
    }

    public void Load()
    {
        // Reads the save file; a null document means there is no usable save and leads to a fresh
        // start in the else branch.
        SaveDocument document = SaveDocument.Load( SaveFilePath );

        if ( document != null )
        {
            // The stored state is applied before the version check, so the version-3 wipe below
            // overrides whatever was just read.
            this.Load( document.Root, document );

            if (document.Version != Game.Instance.GetSaveDataVersion())
            {
                if (!_historyVersion.Contains(document.Version))
                {
                    _historyVersion.Add(document.Version);
                }

                // A version-3 save is discarded: per-run state, tags and completion are cleared
                // and three new tasks are picked. Tags are cleared before picking so tag-gated
                // tasks are excluded, and the result is saved at once.
                if (document.Version == 3)
                {
                    InitTaskData();
                    _tags.Clear();
                    SetAllTaskUnFinished();
                    _currentTaskList.Clear();

                    TaskData taskData = SelectFeaturedTask();
                    _currentTaskList.Add(taskData);
                    taskData = SelectFeaturedTask();
                    _currentTaskList.Add(taskData);
                    taskData = SelectAllTimeTask();
                    _currentTaskList.Add(taskData);

                    Save();
                }
            }

            // A save holding fewer than three active tasks is rebuilt with three new picks; this
            // path does not save, so the new picks persist only at the next Save.
            if (_currentTaskList.Count < 3)
            {
                _currentTaskList.Clear();
                TaskData taskData = SelectFeaturedTask();
                _currentTaskList.Add(taskData);
                taskData = SelectFeaturedTask();
                _currentTaskList.Add(taskData);
                taskData = SelectAllTimeTask();
                _currentTaskList.Add(taskData);
            }
        }
        else
        {
            // No save file: per-run state is reset, three tasks are picked and the result is saved
            // straight away, so the next start finds a file.
            InitTaskData();
            _currentTaskList.Clear();
            TaskData taskData = SelectFeaturedTask();
            _currentTaskList.Add(taskData);
            taskData = SelectFeaturedTask();
            _currentTaskList.Add(taskData);
            taskData = SelectAllTimeTask();
            _currentTaskList.Add(taskData);
            Save();
        }

        // Set on every path, and it is what lets Update begin its checks.
        _initialized = true;
    }

    public void Save( SaveObject saveObject, SaveDocument document )
    {
        // Adds the running version before writing, so every save records the version that produced
        // it.
        if (!_historyVersion.Contains(Game.Instance.GetSaveDataVersion()))
        {
            _historyVersion.Add(Game.Instance.GetSaveDataVersion());
        }

        // 配置数据
        var historys = new SaveArray();
        foreach (int i in _historyVersion)
        {
            historys.Add(i);
        }
        saveObject["HistoryVersion"] = historys;

        // 当前任务数据
        var currentTasks = new SaveArray();

        // Only ids are written for the active tasks, in slot order; progress for every task goes
        // in the "TaskData" array below.
        foreach( var data in CurrentTaskList )
        {
            var curTaskData = new SaveObject();

            curTaskData["TaskId"] = data.Id;

            currentTasks.Add( curTaskData );
        }

        saveObject["CurrentTaskData"] = currentTasks;

        // 任务数据
        currentTasks = new SaveArray();

        // One entry per database task with its id, finished state and CurrentNumber, so AllTime
        // progress survives restarts.
        foreach( var data in _database.Database.Values )
        {
            var curTaskData = new SaveObject();

            curTaskData["TaskId"] = data.Id;
            curTaskData["Finished"] = data.IsFinished;
            curTaskData["CurrentNumber"] = data.CurrentNumber;

            currentTasks.Add( curTaskData );
        }

        saveObject["TaskData"] = currentTasks;

        // 不是每日任务部分
        var taskdatas = new SaveArray();

        for( int i = 0; i < (int)TaskMutantType.Count; ++i )
        {
            for( int j = 0; j < (int)Mutant.HurtTypes.Count; ++j )
            {
                var curTaskData = new SaveObject();

                {
                    // Each lifetime cell becomes its own object keyed by both indices: row 1,
                    // column 2 is stored as "MutantDeath1_2". Only totals are saved; per-run
                    // counters are never persisted.
                    curTaskData["MutantDeath" + i.ToString() + "_" + j.ToString()] = TotalMutantdeathCounters[i, j];
                }

                taskdatas.Add( curTaskData );
            }
        }

        saveObject["MutantDeath"] = taskdatas;

        // 已完成任务数据
        taskdatas = new SaveArray();

        foreach( var tag in _tags )
        {
            taskdatas.Add( tag );
        }

        saveObject["FinishedTagId"] = taskdatas;

        // 道具使用部分
        taskdatas = new SaveArray();

        for( int i = 0; i < (int)UpgradePowerupType.Count; ++i )
        {
            var curTaskData = new SaveObject();

            {
                // One object per powerup index, keyed "UpgradePowerup_0", "UpgradePowerup_1" and
                // so on, holding lifetime use.
                curTaskData["UpgradePowerup_" + i.ToString()] = _totalPowerupUsedCounter[i];
            }

            taskdatas.Add( curTaskData );
        }

        saveObject["TotalPowerupUsed"] = taskdatas;

        // 消费品使用部分
        taskdatas = new SaveArray();

        for( int i = 0; i < (int)UsedConsumableType.Count; ++i )
        {
            var curTaskData = new SaveObject();

            {
                // One object per consumable index, keyed "UsedConsumable_" plus the index.
                curTaskData["UsedConsumable_" + i.ToString()] = _totalUsedConsumableCounters[i];
            }

            taskdatas.Add( curTaskData );
        }

        saveObject["TotalUsedConsumable"] = taskdatas;

        // 自车死亡类型数据
        taskdatas = new SaveArray();

        for( int i = 0; i < (int)PlayerDeathType.Count; ++i )
        {
            var curTaskData = new SaveObject();

            {
                // One object per death type, keyed "CarDeathType_" plus the index.
                curTaskData["CarDeathType_" + i.ToString()] = _totalCarDeathType[i];
            }

            taskdatas.Add( curTaskData );
        }

        saveObject["TotalCarDeathType"] = taskdatas;

        saveObject["TotalTurnsMade"] = _totalTurnsMade;
        saveObject["TotalCombosMade"] = _totalCombosMade;
        saveObject["TotalReviveMade"] = _totalReviveMade;
        saveObject["TotalNearMisses"] = _totalNearMisses;
        // The key here is "TotalInterruptionAttack", with no trailing s, so code that reads it
        // back must use exactly this spelling.
        saveObject["TotalInterruptionAttack"] = _totalInterruptionsAttack;
        saveObject["TotalCleanScrape"] = _totalCleanScrape;
    }
}
