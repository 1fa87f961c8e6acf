/*
 * Car-mounted launcher that fires homing missiles at the helicopter. In Idle it takes the
 * AircraftManager helicopter as its target once that helicopter leaves Idle. It starts locking
 * when the car is within 3 units of it on x. While Locking, the fire button is shown, a lock timer
 * runs, the target is projected to screen space and the internal and external noise are updated.
 * CalcLockingRect turns the timer and noise into a shrinking, jittering screen rectangle. Fire
 * launches the loaded projectile's MissileAI at the target and starts the reload cycle.
 */
using System;
using UnityEngine;

public class MissileLauncher : OnCarWeapon
{
    const float k_input_rect_width = 155f;
    const float k_locking_rect_y = 0.28f;
    const int k_input_rect_height =50;
    const float k_detect_range = 6f;
    /// <summary>
    /// UpdateInternalNoise uses this as the lock time in seconds.
    /// </summary>
    const float k_locking_time = 3f;
    
    /// <summary>
    /// Screen point from WorldToScreenPoint, with y measured from the bottom of the screen.
    /// </summary>
    Vector3 _targetPos;

    float _timerLockingTarget;
    float _timerMoving;

    float _noiseInternal;
    /// <summary>
    /// Set by car collisions, then reduced each Locking frame; CalcLockingRect uses it to enlarge
    /// and shake the rectangle.
    /// </summary>
    float _noiseExternal;

    GameObject _target;

    Transform _transPlayer;
    SfxPlayer _sfxPlayer;

    public MissileLauncher(WeaponData data, Transform mountSlot)
        : base(data, mountSlot)
    {
        _transPlayer = Game.Instance.Player.transform;
       
        // _gameObject already exists here because the Weapon constructor's virtual Init call
        // instantiates it before this body runs. The model needs a "SfxPlayer" child with an
        // SfxPlayer component.
        _sfxPlayer = _gameObject.transform.FindChild("SfxPlayer").GetComponent<SfxPlayer>();
    }

    public override void Update()
    {
        // The fire button is visible only while locking and hidden in every other state.
        if (State == WeaponStates.Locking)
        {
            if (HUDManager.Instance._weaponFireButton.IsHidden())
                HUDManager.Instance._weaponFireButton.Hide(false);
        }
        else if (!HUDManager.Instance._weaponFireButton.IsHidden())
            HUDManager.Instance._weaponFireButton.Hide(true);

        switch (State)
        {
            case WeaponStates.Idle:

                if (_target == null)
                {
                    // A helicopter is taken as target only once it has left its Idle state.
                    if (AircraftManager.Instance.Helicopter &&
                        AircraftManager.Instance.Helicopter.State != HelicopterAI.EState.Idle)
                    {
                        _target = AircraftManager.Instance.Helicopter.gameObject;
                    }
                }
                else
                {
                    // The target must carry a HelicopterAI component.
                    HelicopterAI.EState helicopterState = _target.GetComponent<HelicopterAI>().State;

                    if (helicopterState == HelicopterAI.EState.Death || helicopterState == HelicopterAI.EState.GotoTarget)
                    {
                        break;
                    }
                    else if (helicopterState == HelicopterAI.EState.Idle)
                    {
                        // Clearing the target lets a later helicopter be picked up afresh.
                        _target = null;
                        break;
                    }

                    // A lock begins once the car is within 3 units of the helicopter on x. Locking
                    // drops back to Idle past 3 units, or once the helicopter is destroyed.
                    if (Mathf.Abs(_transPlayer.position.x - _target.transform.position.x) < 3.0f)
                    {
                        // Each new lock starts its timer from zero.
                        _timerLockingTarget = 0.0f;
                        State = WeaponStates.Locking;
                    }
                }

                break;

            case WeaponStates.Locking:

                // A lock is lost when the target is gone or the x gap exceeds 3 units.
                if (_target == null || Mathf.Abs(_transPlayer.position.x - _target.transform.position.x) > 3.0f)
                {
                    State = WeaponStates.Idle;
                    break;
                }

                _timerLockingTarget += Time.deltaTime;
                _targetPos = Camera.main.WorldToScreenPoint(_target.transform.position);

                UpdateInternalNoise();
                UpdateExternalNoise();

                break;

            case WeaponStates.Reloading:
                // must check every frame
                TryReload(false);
                break;

            case WeaponStates.OutOfAmmo:
                break;
        }
    }


    /// <summary>
    /// Example: a collision ratio of -0.3 sets the external noise to 3.
    /// </summary>
    private void OnCarCollision(float collisionRatio)
    {
        _noiseExternal = Mathf.Abs(collisionRatio * 10);
    }

    private void UpdateInternalNoise()
    {
        // Example: at lock time 0 the noise is 12.6, at 1 s it is 8.4, and from about 2.81 s on it
        // stays at the 0.8 floor.
        _noiseInternal = Mathf.Clamp(
            (k_locking_time - _timerLockingTarget) * 4.2f,
            0.8f, 100);
    }

    private void UpdateExternalNoise()
    {
        // Falls by 20% per Locking frame until it reaches 0.05 or less, so 3 becomes 2.4 and then
        // 1.92.
        if (_noiseExternal > 0.05f)
            _noiseExternal *= 0.8f;
    }

    /// <summary>
    /// With no external noise, lock time 0 gives a scale of 10 and a 640 px square, 1 s gives 7.5
    /// and 480 px, and from about 1.9 s the scale clamps to 1 and 64 px. The jitter radius is the
    /// internal noise plus a fifth of the external noise. Subtracting y from Screen.height converts
    /// to a top-left screen origin.
    /// </summary>
    Rect CalcLockingRect()
    {
        float size = 64;
        float ds = Mathf.Clamp(
            (4 - _timerLockingTarget * _timerLockingTarget) * 2.5f * (1 + _noiseExternal),
            1.0f, 100.0f);

        size *= ds;

        float noise = _noiseInternal + _noiseExternal / 5f;
        Vector2 noiseVector = UnityEngine.Random.insideUnitCircle * noise;

        return new Rect(
            _targetPos.x + noiseVector.x - size / 2,
            Screen.height - _targetPos.y + noiseVector.y - size / 2, size, size);
    }

    public override void Fire()
    {
        // Without a target, Fire does nothing and no ammo is spent.
        if (_target != null)
        {
            // The projectile starts at the ammo slot, facing the target.
            _projectile.transform.position = _transAmmoSlot.position;
            _projectile.transform.LookAt(_target.transform);

            _projectile.GetComponent<MissileAI>().Attack(_target);
            _projectile.GetComponent<MissileAI>().Data.DamageAmount = _weaponData.DamagePerHit;
            // Cleared so the next Reload creates a fresh projectile, since InstantiateProjectile
            // only fills an empty slot.
            _projectile = null;

            if (_gameObject.animation != null)
                _gameObject.animation.Play("Fire");

            _sfxPlayer.Play();

            AmmoLeft--;

            // Restarting the reload clock makes TryReload enter Reloading until ReloadTime passes,
            // or OutOfAmmo once the reserve is empty.
            _timeReload = Time.time;
            TryReload(false);

            StatisticsManager.Instance.WeaponShootCounters[(int)_weaponData.WeaponType, (int)WeaponShootCounterTypes.All]++;
        }
    }
}
