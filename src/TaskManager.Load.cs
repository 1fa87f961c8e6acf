/*
 * Restores task progress and statistics from a save object. History versions and per-task progress
 * merge into the state already held, while the current task list and finished tags are cleared and
 * rebuilt; a section whose key yields null is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TaskManager
{
    // Reads back what Save( SaveObject, SaveDocument ) writes, key by key.
    public void Load( SaveObject saveObject, SaveDocument document )
    {
        SaveArray historys = (SaveArray)saveObject["HistoryVersion"];
        if (historys != null)
        {
            // Versions merge without clearing, so versions already held stay and none is added
            // twice.
            foreach (SaveValue version in historys)
            {
                if (!_historyVersion.Contains((int)version))
                {
                    _historyVersion.Add((int)version);
                }
            }
        }

        SaveArray taskdatas = (SaveArray)saveObject["TaskData"];
        if (taskdatas != null)
        {
            foreach (SaveObject curTaskData in taskdatas)
            {
                // A task is found by its id in _database; an id that gives null is skipped, and
                // tasks absent from the save keep their current state.
                TaskData data = _database[(string)curTaskData["TaskId"]];
                if (data != null)
                {
                    data.IsFinished = (bool)curTaskData["Finished"];
                    data.CurrentNumber = (int)curTaskData["CurrentNumber"];
                }
            }
        }

        // Cleared first so the list holds only the saved current tasks, in saved order.
        _currentTaskList.Clear();
        SaveArray currentTasks = (SaveArray)saveObject["CurrentTaskData"];
        if (currentTasks != null)
        {
            foreach (SaveObject curTaskData in currentTasks)
            {
                TaskData data = _database[(string)curTaskData["TaskId"]];
                if (data != null)
                {
                    _currentTaskList.Add(data);
                }
            }
        }

        taskdatas = (SaveArray)saveObject["MutantDeath"];
        if (taskdatas != null)
        {
            for( int i = 0; i < (int)TaskMutantType.Count; ++i )
            {
                for( int j = 0; j < (int)Mutant.HurtTypes.Count; ++j )
                {
                    // The grid is stored flat, row by row: with HurtTypes.Count of 3, i = 1 and j
                    // = 2 read element 5 under key "MutantDeath1_2".
                    SaveObject curTaskData = (SaveObject)taskdatas[i * (int)Mutant.HurtTypes.Count + j];
                    TotalMutantdeathCounters[i, j] = (int)curTaskData["MutantDeath" + i.ToString() + "_" + j.ToString()];
                }
            }
        }

        _tags.Clear();
        taskdatas = (SaveArray)saveObject["FinishedTagId"];
        if (taskdatas != null)
        {
            foreach (SaveValue tag in taskdatas)
            {
                _tags.Add((string)tag);
            }
        }

        LoadCounters((SaveArray)saveObject["TotalPowerupUsed"], "UpgradePowerup_", _totalPowerupUsedCounter);
        LoadCounters((SaveArray)saveObject["TotalUsedConsumable"], "UsedConsumable_", _totalUsedConsumableCounters);
        LoadCounters((SaveArray)saveObject["TotalCarDeathType"], "CarDeathType_", _totalCarDeathType);

        _totalTurnsMade = LoadNumber(saveObject["TotalTurnsMade"]);
        _totalCombosMade = LoadNumber(saveObject["TotalCombosMade"]);
        _totalReviveMade = LoadNumber(saveObject["TotalReviveMade"]);
        _totalNearMisses = LoadNumber(saveObject["TotalNearMisses"]);
        _totalInterruptionsAttack = LoadNumber(saveObject["TotalInterruptionAttack"]);
        _totalCleanScrape = LoadNumber(saveObject["TotalCleanScrape"]);
    }

    /// <summary>
    /// Reads element i under key plus i, such as "UpgradePowerup_0"; a null array leaves the
    /// counters unchanged, unlike LoadNumber.
    /// </summary>
    private static void LoadCounters( SaveArray taskdatas, string key, int[] counters )
    {
        if (taskdatas != null)
        {
            for( int i = 0; i < counters.Length; ++i )
            {
                counters[i] = (int)((SaveObject)taskdatas[i])[key + i.ToString()];
            }
        }
    }

    /// <summary>
    /// A null value gives 0, so a missing total resets rather than keeps its old value.
    /// </summary>
    private static int LoadNumber( SaveValue value )
    {
        return value != null ? (int)value : 0;
    }
}
