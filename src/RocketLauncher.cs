/*
 * Car-mounted launcher for unguided rockets. An AimingLine draws toward a point 10 units ahead of
 * the ammo slot. In Idle, pressing or hovering the fire button with a rocket loaded moves the
 * launcher to Locking. Fire then sends the rocket along the model's facing with Attack(null), so
 * MissileAI never steers it, and starts the reload cycle. The aiming line is hidden while
 * reloading or out of ammo.
 */
using UnityEngine;

public class RocketLauncher : OnCarWeapon
{
    const float k_input_rect_width = 155f;
    const float k_locking_rect_y = 0.28f;
    const int k_input_rect_height = 50;
    private AimingLine _aimingLine;
    private Quaternion _defaultRotation = Quaternion.Euler(0, 0, 0);
    public RocketLauncher(
       WeaponData data, Transform mountSlot)
       : base(data, mountSlot)
    {
    }

    public override void Init()
    {
        base.Init();
        // The model needs an "aiming_line_slot" child carrying an AimingLine.
        this._aimingLine = _gameObject.transform.FindChild("aiming_line_slot").GetComponent<AimingLine>();
        this._aimingLine.setGetPos(getPos);
        // With no local rotation the ammo slot faces the same way as the model, which getPos and
        // Fire depend on.
        this._transAmmoSlot.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// End point for the aiming line, 10 units ahead of the ammo slot along the model's facing.
    /// </summary>
    public Vector3 getPos()
    {
        return this._transAmmoSlot.position + _gameObject.transform.rotation * Vector3.forward * 10;
    }
    public override void Update()
    {

        // The model's local rotation is reset every frame, so it always points along its mount.
        _gameObject.transform.localRotation = _defaultRotation;
        if (State == WeaponStates.Locking || State == WeaponStates.Idle)
        {
            if (HUDManager.Instance._weaponFireButton.IsHidden())
                HUDManager.Instance._weaponFireButton.Hide(false);
        }
        else if (!HUDManager.Instance._weaponFireButton.IsHidden())
            HUDManager.Instance._weaponFireButton.Hide(true);

        switch (State)
        {
            case WeaponStates.Idle:

                if (!this._aimingLine.enabled)
                    this._aimingLine.Show();
                
                // An ACTIVE or OVER fire button counts as pressed; Locking also needs a loaded
                // projectile.
                if (HUDManager.Instance._weaponFireButton.controlState == UIButton.CONTROL_STATE.ACTIVE 
                    || HUDManager.Instance._weaponFireButton.controlState == UIButton.CONTROL_STATE.OVER ) 
                {
                    this._aimingLine.Show();
                    if (this._projectile != null)
                    {
                        State = WeaponStates.Locking;

                    }
                }

                break;

            case WeaponStates.Locking:

                break;

            case WeaponStates.Reloading:
                // must check every frame
                TryReload(false);
                if (this._aimingLine.enabled)
                    this._aimingLine.Hide();
                break;

            case WeaponStates.OutOfAmmo:
                if (this._aimingLine.enabled)
                    this._aimingLine.Hide();
                break;
        }

    }

    public override void Fire()
    {
        if (State == WeaponStates.Locking)
        {
            // The rocket starts 3 units ahead of the ammo slot, facing the same way as the model.
            this._projectile.transform.position = this._transAmmoSlot.position + _gameObject.transform.rotation * Vector3.forward * 3;
            this._projectile.transform.rotation = _gameObject.transform.rotation;

            // A null target gives straight flight at a speed taken from the player's velocity.
            this._projectile.GetComponent<MissileAI>().Attack(null);
            this._projectile.GetComponent<MissileAI>().Data.DamageAmount = _weaponData.DamagePerHit;
            this._projectile = null;
            if (this._gameObject.animation != null)
                this._gameObject.animation.Play("Fire");
            AmmoLeft--;

            // Restarting the reload clock makes TryReload enter Reloading until ReloadTime passes.
            _timeReload = Time.time;
            TryReload(false);
            this._aimingLine.Hide();
            StatisticsManager.Instance.WeaponShootCounters[(int)_weaponData.WeaponType, (int)WeaponShootCounterTypes.All]++;
        }
    }

}
