/*
 * Defines the task records and the lookup built from them. TaskDataList assets hold arrays of
 * serialized TaskData, and TaskDataBase merges every list into one dictionary keyed by task id,
 * logging and skipping an entry whose id is already present. TaskData carries the goal set in the
 * asset (type, target, the cycle and restriction flags in TaskProperty, the kill condition, reward
 * chest, thumbnails, title and description key). It also holds progress fields that are private
 * and so are not serialized by Unity.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskDataBase : IEnumerable<TaskData>
{
    Dictionary<string, TaskData> _database;

    public TaskDataBase(TaskDataList[] taskDataLists)
    {        
        _database = new Dictionary<string, TaskData>();

        foreach(TaskDataList taskDatalist in taskDataLists)
        {
            foreach(TaskData newTask in taskDatalist.Items)
            {
                try
                {                     
                    // Dictionary.Add throws on a key that is already present, so the first entry
                    // with a given id wins; the bare catch also catches a null id, which is then
                    // logged as a duplicate.
                    _database.Add(newTask.Id, newTask);
                }
                catch
                {
                    Debug.LogError("Duplicated item found in database: " + newTask._id);
                }
            }
        }
    }

    /// <summary>
    /// The non-generic enumerator hands off to the generic one, so both yield the same TaskData
    /// values.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    
    public TaskData this[string id]
    {
        get
        {
            // A null id is logged and gives null; an unknown id also gives null, but without a
            // log.
            if (id == null)
            {
                Debug.LogError("task name == null");
                return null;
            }

            TaskData value;

            if (_database.TryGetValue(id, out value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }        
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it also change indexer lookups and
    /// enumeration.
    /// </summary>
    public Dictionary<string, TaskData> Database
    {
        get { return _database; }
    }

    public IEnumerator<TaskData> GetEnumerator()
    {
        // Values come in the dictionary's own order, not grouped by the list they came from.
        return _database.Values.GetEnumerator();
    }
}

[System.Serializable]    
public class TaskProperty
{
	public TaskLifeCycle	_cycle;
	public bool 			_isFeatured;
	public bool				_noPickup;
	public bool				_noCombo;
	public bool				_noKill;
	public bool				_noCrash;
	public bool				_noScrape;
	/// <summary>
	/// GetToGoText shows a count only when this is 0 or less, so the default of -1 means no revive
	/// limit.
	/// </summary>
	public int				_reviveLimit = -1;
}

[System.Serializable]
public class KillTypeCondition
{
	/// <summary>
	/// A value of Count makes GetKillGoToText add the counts for every mutant type.
	/// </summary>
	public TaskMutantType	_type;
	/// <summary>
	/// Each flag set here adds one hurt-type column to the kill count.
	/// </summary>
	public bool				_dieOfScrape;
	public bool				_dieOfCrash;
	public bool				_dieOfShock;
}

[System.Serializable]
public class TaskData
{

	public	string			_id;
	
	public TaskProperty		_taskProperty	= new TaskProperty();

	public bool _enabled = true;
	public KillTypeCondition _killCondition = new KillTypeCondition();

	public string[] 		_tagRequired;
	public TaskDifficulty 	_difficulty;
	
	public TaskType			_type;	
	/// <summary>
	/// The target is a float; most counter helpers cast their remainder to int, while the distance
	/// helper keeps two decimals.
	/// </summary>
	public float			_targetNumber;
	
	public UpgradePowerupType	_upgradePowerupType;
    public PlayerDeathType _playerDeathType;
    public UsedConsumableType _consumableType;
		
	
	public string			_ownCarId;//Own this car, Pimp car id
    public string Id
    {
        get { return _id; }
    }

    public bool Enabled
    {
        get { return _enabled; }
        set { _enabled = value; }
    }

    public string[] TagRequired
    {
        get { return _tagRequired; }
    }

    public TaskDifficulty Difficulty
    {
        get { return _difficulty; }
    }

    public TaskType Type
    {
        get { return _type; }
    }

    public TaskProperty TaskProperty
    {
        get { return _taskProperty; }
    }

    public float TargetNumber
    {
        get { return _targetNumber; }
    }

    public KillTypeCondition KillCondition
    {
        get { return _killCondition; }
    }

    public UpgradePowerupType UpgradePowerupType
    {
        get { return _upgradePowerupType; }
    }

    public PlayerDeathType PlayerDeathType
    {
        get { return _playerDeathType; }
    }

    public string OwnCarId
    {
        get { return _ownCarId; }
    }

    public UsedConsumableType ConsumableType
    {
        get { return _consumableType; }
    }
	
	/// <summary>
	/// The card indexes InGameTaskUIController.RewardTypeIcon with this value to pick the chest
	/// icon.
	/// </summary>
	public ChestTypes _rewardType;	

    public ChestTypes RewardType
    {
        set { _rewardType = value; }
        get { return _rewardType; }
    }
	
	/// <summary>
	/// The card uses the first prefab for finished tasks and the second otherwise, but only when
	/// the first one is set.
	/// </summary>
	public GameObject _thumbPrefabOne;		
	public GameObject _thumbPrefabTwo;
    public GameObject ThumbPrefabOne
    {
        set { _thumbPrefabOne = value; }
        get { return _thumbPrefabOne; }
    }
    public GameObject ThumbPrefabTwo
    {
        set { _thumbPrefabTwo = value; }
        get { return _thumbPrefabTwo; }
    }
	
	public string _title;
	/// <summary>
	/// Holds a locale key, not display text; the card localizes it and formats it with the target
	/// number.
	/// </summary>
	public string _description;
    public string Title
    {
        set { _title = value; }
        get { return _title; }
    }
    public string Description
    {
        set { _description = value; }
        get { return _description; }
    }

	/// <summary>
	/// These progress fields are private and lack SerializeField, so Unity does not save them with
	/// the asset, and each loaded task starts unfinished at 0.
	/// </summary>
	bool 	_isFinished = false;
	float 	_currentNumber = 0.0f;
	bool	_needPopup = false;
    public bool IsFinished
    {
        set { _isFinished = value; }
        get { return _isFinished; }
    }
    public float CurrentNumber
    {
        set { _currentNumber = value; }
        get { return _currentNumber; }
    }
    public bool NeedPopup
    {
        set { _needPopup = value; }
        get { return _needPopup; }
    }
}


/// <summary>
/// An asset holding an array of tasks; the TaskDataBase constructor reads Items from every list it
/// is given.
/// </summary>
public class TaskDataList : ScriptableObject
{
	public TaskData[] _items;
    public TaskData[] Items
    {
        get { return _items; }
    }
}
