/*
 * Automatically fires the in-car gun each frame through a four-state machine. Idle collects the
 * anchor positions of mutants mounted on the car and locks one at random. Attack fires at that
 * position until no mounted mutant is left there. Prepare waits for the gun's reload check, and
 * Stop halts fire and clears the target. Update first applies its gates: no gun or no ammo does
 * nothing, a dead car forces Stop, and with UseAccControl on, AutoFire being off also forces Stop.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class InCarPlayerAI : MonoBehaviour {

    public enum EState
    {
        Idle,
        Prepare,
        Attack,
        Stop
    }

    /// <summary>
    /// Anchor-position index of the locked mutant, passed straight to gun.Fire; -1 means no target.
    /// </summary>
    int _lockTargetId;

    EState _state;
    EState _previousState;

    /// <summary>
    /// Anchor indexes gathered by the latest scan, rebuilt from scratch each time.
    /// </summary>
    List<int> _targetIndex = new List<int>();

    void Start()
    {

    }

    /// <summary>
    /// A request for the current state is ignored, so entry actions such as Stop's Reset do not
    /// repeat every frame. Exit runs after _state already holds the new value.
    /// </summary>
    public void ChangeState(EState state)
    {
        if (_state == state)
        {
            return;
        }
        _previousState = _state;
        _state = state;
        OnExitState(_previousState);
        OnEnterState(_state);
    }

    void OnEnterState(EState state)
    {
        // The switch reads the field, which ChangeState has already set to the entered state.
        switch (_state)
        {
            case EState.Idle:
                _lockTargetId = -1;
                break;
            case EState.Attack:
                break;
            case EState.Prepare:
                break;
            case EState.Stop:
                // Entering Stop clears the target and scan list, then tells the gun to stop
                // firing.
                Reset();
                Stop();
                break;
            default:
                break;
        }
    }

    void OnExitState(EState state)
    {
        switch (_state)
        {
            case EState.Idle:
                break;
            case EState.Attack:
                break;
            default:
                break;
        }
    }

    void Update()
    {
        Gun gun = Game.Instance.Fcs.GetInCarUseWeapon() as Gun;
        // Does nothing without a gun, or while both the reserve and the magazine are empty.
        if(gun == null || (0==gun.AllAmmoLeft&&0==gun.AmmoLeft))
        {
            return;
        }
        // The death check comes before the control-mode checks, so a dead car stays in Stop
        // whatever the settings are.
        if (Game.Instance.Player.SelfCarState.State == CarState.EState.Death)
        {
            if (_state != EState.Stop)
            {
                ChangeState(EState.Stop);
            }
            return;
        }
        if (SettingsManager.Instance.UseAccControl == true)
        {
			bool autoFire = Game.Instance.Fcs.AutoFire;
            // With AutoFire off, only Idle or Attack are pushed to Stop, but the frame returns in
            // every state, so Prepare stays suspended.
            if (autoFire == false)
            {
                if (_state == EState.Idle || _state == EState.Attack)
                {
                    ChangeState(EState.Stop);
                }
                return;
            }
            else
            {
                if (_state == EState.Stop)
                {
                    ChangeState(EState.Idle);
                }
            }
        }
        else
        {
            // Without UseAccControl, Stop is left on the next frame unless the car is dead.
            if (_state == EState.Stop)
            {
                ChangeState(EState.Idle);
            }
        }

        switch (_state)
        {
            case EState.Idle:
                ScanningTarget();
                LockTarget();
                break;
            case EState.Attack:
                AttackTarget();
                break;
            case EState.Prepare:
                CheckPrepare();
                break;
            default:
                break;
        }
    }

    void ScanningTarget()
    {
        _targetIndex.Clear();
        foreach (MutantInfo info in MutantManager.Instance.MutantInfos)
        {
            if (info.Mutant != null)
            {
                int index = (int)info.Mutant.AnchorPos;
                // Only mutants with an anchor above None that are also mounted on the car count as
                // targets.
                if (index > (int)Mutant.EAnchorPos.None)
                {
                    if (info.Mutant.IsMountOnCar == true)
                    {
                        _targetIndex.Add(index);
                    }
                }
            }
        }
    }

    void LockTarget()
    {
        int count = _targetIndex.Count;
        if (count > 0)
        {
            // The int overload excludes the upper bound, so a count of 3 picks an index from 0 to
            // 2.
            int rand = UnityEngine.Random.Range(0, count);
            _lockTargetId = _targetIndex[rand];
            ChangeState(EState.Attack);
        }
        else
        {
            // With no target the gun is stopped and the state stays Idle, so the next frame scans
            // again.
            Stop();
        }
    }

    void AttackTarget()
    {
        if (IsTargetDie(_lockTargetId) == true)
        {
            // Passing through Idle sets _lockTargetId to -1 before Prepare waits for the reload.
            ChangeState(EState.Idle);
            ChangeState(EState.Prepare);
        }
        else
        {
            Fire();
        }
    }

    void Fire()
    {
        Gun gun = Game.Instance.Fcs.GetInCarUseWeapon() as Gun;
        if (gun != null)
        {
            gun.Fire(_lockTargetId);
        }
    }

    void Stop()
    {
        Gun gun = Game.Instance.Fcs.GetInCarUseWeapon() as Gun;
        if (gun != null)
        {
            gun.StopFire();
        }
    }

    /// <summary>
    /// Returns true unless some mounted mutant still sits at anchor pos.
    /// </summary>
    bool IsTargetDie(int pos)
    {
        bool die = true;
        foreach (MutantInfo info in MutantManager.Instance.MutantInfos)
        {
            if (info.Mutant != null)
            {
                int index = (int)info.Mutant.AnchorPos;
                if (info.Mutant.IsMountOnCar == true)
                {
                    if (pos == index)
                    {
                        die = false;
                    }
                }
            }
        }
        return die;
    }

    void CheckPrepare()
    {
        Gun gun = Game.Instance.Fcs.GetInCarUseWeapon() as Gun;
        if (gun != null)
        {
            // Scanning resumes only once CheckReload reports true.
            if (gun.CheckReload() == true)
            {
                ChangeState(EState.Idle);
            }
        }
    }

    /// <summary>
    /// Clears targeting data only; it changes neither the state nor the gun.
    /// </summary>
    public void Reset()
    {
        _lockTargetId = -1;
        _targetIndex.Clear();
    }
}
