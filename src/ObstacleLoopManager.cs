using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 障碍物循环管理器: lays obstacle patterns end to end on the straight road ahead of the player,
/// never past the next turn, and puts them back in the sky once the player has passed them.
/// </summary>
public class ObstacleLoopManager : PatternLoopManager
{
    /// <summary>
    /// How skilled the player is, by the best run in miles.
    /// </summary>
    public enum UserProficiency
    {
        Beginner,
        Experienced,
        Expert,
    }

    /// <summary>
    /// Raised with each pattern laid on the road.
    /// </summary>
    public System.Action<GameObject> OnObstaclePatternActivated;

    private ProficiencySetting _proficiency = new ProficiencySetting();
    private List<GameObject> _laidPatterns = new List<GameObject>();
    private bool _enabled = true;

    /// <summary>
    /// The backup manager streams the level's backup loops, which run while a helicopter is
    /// active.
    /// </summary>
    public ObstacleLoopManager(Level level, bool isBackup)
        : base(level)
    {
        _loops = isBackup ? _level.Data.BackupPatternLoops : _level.Data.ObstaclePatternLoops;
        _root.name = isBackup ? "Backup Obstacle Root" : "Obstacle Root";
        InitPatterns();
    }

    public UserProficiency getUserProficiency()
    {
        float bestMile = Game.Instance.PlayerProfile.PlayerAchievement.BestMile;
        if (bestMile < _proficiency.Beginner)
            return UserProficiency.Beginner;
        if (bestMile < _proficiency.Experienced)
            return UserProficiency.Experienced;
        return UserProficiency.Expert;
    }

    public string UserProficiencyString
    {
        get { return getUserProficiency().ToString(); }
    }

    public override void Update()
    {
        if (!_enabled)
            return;

        float z = PlayerTrans.localPosition.z;
        // The plane is 10 units across per unit of Z scale, as in InitPatterns.
        for (int i = _laidPatterns.Count - 1; i >= 0; --i)
        {
            Transform trans = _laidPatterns[i].transform;
            if (trans.localPosition.z + trans.Find("Plane").localScale.z * 5f + Level.k_track_loading_distance < z)
            {
                PutObjectInSky(_laidPatterns[i]);
                _laidPatterns.RemoveAt(i);
            }
        }

        GameObject current = _patternLists[_loopIndex][_patternIndex];
        if (!current.active)
        {
            // Nothing laid for the current pattern (a new run, or a helicopter phase starting):
            // lay from just ahead of the player.
            if (!Define.IsObstacleDisabled)
            {
                FillStraightWithPatterns(Vector3.forward * (z + Level.k_track_loading_distance));
            }
        }
        else
        {
            float end = current.transform.localPosition.z + _lengthLists[_loopIndex][_patternIndex] / 2f;
            if (z > end)
            {
                ForceGoToNextPattern();
                FillStraightWithPatterns(Vector3.forward * end);
            }
        }
    }

    protected override bool MovePattern(int loopIndex, int patternIndex,
        ref int localTrackIndex, ref Vector3 previousPatternEnd)
    {
        int patternLength = _lengthLists[loopIndex][patternIndex];
        // A pattern that would reach past the straight waits until the road beyond the turn is
        // laid.
        if (previousPatternEnd.z + patternLength > _level.GetNextStraightTrackLength())
            return true;

        Vector3 thisPatternPos = previousPatternEnd + Vector3.forward * patternLength / 2;
        previousPatternEnd += Vector3.forward * patternLength;

        GameObject go = _patternLists[loopIndex][patternIndex];
        if (!go.active || go.transform.localPosition != thisPatternPos)
        {
            if (CheckAndGeneratePatten(loopIndex, patternIndex))
            {
                go = _patternLists[loopIndex][patternIndex];
            }

            go.transform.localPosition = thisPatternPos;
            go.transform.localRotation = Quaternion.identity;
            go.SetActiveRecursively(true);
            foreach (ObstacleController obstacle in go.GetComponentsInChildren<ObstacleController>())
            {
                obstacle.Reset();
            }
            _laidPatterns.Add(go);

            if (OnObstaclePatternActivated != null)
                OnObstaclePatternActivated(go);
        }
        return false;
    }

    public override void Reset()
    {
        base.Reset();
        // Copies made by CheckAndGeneratePatten may no longer be in the pattern lists.
        ClearLaidPatterns();
    }

    /// <summary>
    /// Moves on to the next pattern; at a turn the road after it starts with that one.
    /// </summary>
    public void ForceGoToNextPattern()
    {
        GotoNextPattern(_loops, _patternLists, ref _loopCount, ref _loopIndex, ref _patternIndex);
        _currentPattern = _patternLists[_loopIndex][_patternIndex];
    }

    public void EnableObstacle(bool enabled)
    {
        _enabled = enabled;
        if (!enabled)
        {
            ClearLaidPatterns();
        }
    }

    private void ClearLaidPatterns()
    {
        foreach (GameObject go in _laidPatterns)
        {
            PutObjectInSky(go);
        }
        _laidPatterns.Clear();
    }
}
