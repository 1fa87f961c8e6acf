/*
 * Base weapon with a magazine (_ammoLeft) and a reserve (_allAmmoLeft). TryReload moves it between
 * Idle, Reloading and OutOfAmmo, and Reload moves rounds from the reserve into the magazine. The
 * HUD is told about state changes and about ammo changes while the weapon is in use. The
 * constructor calls the virtual Init, so subclass overrides run before the subclass constructors
 * do.
 */
using UnityEngine;

public abstract class Weapon
{
    #region Fields ====================================
    public WeaponData _weaponData;

    // per weapon states
    WeaponStates _state;
    bool _inUse;
    protected int _allAmmoLeft;
    protected int _ammoLeft;

    protected int _ammoIdle;
    protected int _ammoShot;

    protected float _timeShootStart;
    protected float _timeReload;
    #endregion


    public abstract void Update();
    public abstract void Destroy();


    // Constructor
    public Weapon(WeaponData data)
    {
        _weaponData = data;
        Init();
    }

    protected WeaponStates State
    {
        get { return _state; }
        set
        {
            // The HUD is notified only when the state really changes, with the new state first and
            // the old one second.
            if (_state != value)
            {
                WeaponStates old = _state;

                _state = value;

                if (HUDManager.Instance != null)
                    HUDManager.Instance.OnChangeWeaponState(_state, old);
            }
        }
    }

    public bool InUse
    {
        get { return _inUse; }
        set
        {
            _inUse = value;

            if (_inUse)
            {
                Mount();
            }
            else
            {
                Dismount();
            }
        }
    }

    public bool OutOfAmmo
    {
        get { return (State == WeaponStates.OutOfAmmo); }
    }

    public bool Reloading
    {
        get { return (State == WeaponStates.Reloading); }
    }

    public int AllAmmoLeft
    {
        get
        {
            return _allAmmoLeft;
        }
        set
        {
            // Values above AmmoAmount are capped, and negative values are ignored.
            if (value > _weaponData.AmmoAmount)
                _allAmmoLeft = _weaponData.AmmoAmount;
            else if (value >= 0)
                _allAmmoLeft = value;
        }
    }

    public int AmmoLeft
    {
        get { return _ammoLeft; }
        set
        {
            // The HUD refresh only happens for a weapon in use whose ammo really changed.
            if (InUse && _ammoLeft != value)
            {
                _ammoLeft = value;

                if (HUDManager.Instance != null)
                    HUDManager.Instance.UpdateWeaponUI();
            }
            else
                _ammoLeft = value;

        }
    }

    #region Public functions ==========================

    public virtual void Init()
    {
        AmmoLeft = 0;
        // Empties the magazine and refills it at once from whatever reserve exists.
        TryReload(true);
    }

    public virtual void Refill()
    {
        // Fills the reserve to AmmoAmount, then reloads the magazine immediately from it.
        _allAmmoLeft = _weaponData.AmmoAmount;
        AmmoLeft = 0;
        TryReload(true);
    }

    public virtual void PrepareWeapon()
    {
        TryReload(false);

        if (HUDManager.Instance != null)
            HUDManager.Instance.UpdateWeaponUI();
    }

    #endregion

    #region Other functions ===========================

    protected virtual void TryReload(bool nowait)
    {
        // An empty reserve means OutOfAmmo even while the magazine still holds rounds.
        if (_allAmmoLeft <= 0)
        {
            State = WeaponStates.OutOfAmmo;
        }
        else if (nowait || (Time.time - _timeReload) > _weaponData.ReloadTime)
        {
            // Reloads when forced or once more than ReloadTime seconds have passed since
            // _timeReload; otherwise the weapon stays Reloading.
            Reload();
            State = WeaponStates.Idle;
        }
        else
        {
            State = WeaponStates.Reloading;
        }
    }

    protected virtual void Reload()
    {
        // Example: with a magazine of 5, 2 rounds loaded and 10 in reserve, it loads 3 and leaves
        // 7. With only 2 in reserve it ends at 4 loaded and 0 left.
        int add = _weaponData.BulletPerMag - AmmoLeft;

        if (_allAmmoLeft > add)
        {
            AmmoLeft = _weaponData.BulletPerMag;
            _allAmmoLeft -= add;
        }
        else
        {
            AmmoLeft += _allAmmoLeft;
            _allAmmoLeft = 0;
        }
    }

    protected virtual void Mount()
    {
    }

    protected virtual void Dismount()
    {
    }

    public string GetAmmoText()
    {
        // Magazine rounds as a whole percentage of AmmoAmount; 3 of 8 shows "37%".
        return ((AmmoLeft * 100) / _weaponData.AmmoAmount).ToString() + "%";
    }
    #endregion


    public virtual void Fire()
    {}

}
