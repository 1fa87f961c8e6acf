/*
 * Autonomous rack that loads missiles one at a time and launches them at the target of a
 * FirepowerSystem. FixedUpdate reloads whenever the rack is empty and _reloadTime has passed since
 * the last launch, until _maxMissile launches are used. LockingTarget moves Idle to LockingTarget,
 * and Attack fires only when a missile is loaded and locking. Init must supply the FirepowerSystem
 * first, because Attack reports to it in every case.
 */
using UnityEngine;

public class MissileRack : AutonomousWeapon, IWeaponCommand
{
    private MissileRackData _data;

    private GameObject missile;
    /// <summary>
    /// Zeroed by Reset, so the first reload waits until _reloadTime seconds after time zero.
    /// </summary>
    private float lanuchTime;
    private int _missileLanuchCounter;

    private FirepowerSystem firepowerSystem;


    public MissileRackData Data
    {
        get { return _data; }
        set { _data = value; }
    }

    public override AutonomousWeaponData GetData()
    {
        return Data;
    }

    // Initialisation
    void Start()
    {

    }
    
    // Manage missile load / launch sequence
    void FixedUpdate()
    {
        // Checked every physics step, so a launch is followed by a reload once _reloadTime has
        // passed.
        if (this.missile == null && Time.time > this.lanuchTime + Data._reloadTime)
        {
            this.Reload(transform);
        }
    }
    
    // Load up a new missile
    public void Reload(Transform missileTransform)
    {
        // Refuses to load a second missile while one is still attached.
        if (missile != null)
        {
            Debug.Log("missile reload duplicate");
            return;
        }

        // After _maxMissile launches no missile is loaded and the rack reports OutOfAmmo.
        if (_missileLanuchCounter < Data._maxMissile)
        {
            this.State = WeaponStates.Idle;
            this.missile = Utils.GetMissileGameObject(Data._missile);

            Utils.SetParent(this.missile, missileTransform);
        }else
        {
            this.State = WeaponStates.OutOfAmmo;
        }
    }

    // Initialize every waves.
    public void Init(FirepowerSystem fs)
    {
        this.firepowerSystem = fs;
    }

    public void Reset()
    {
        this.lanuchTime = 0;
        _missileLanuchCounter = 0;
        this.State = WeaponStates.Idle;
    }

    public void LockingTarget()
    {
        if (this.State == WeaponStates.Idle)
            this.State = WeaponStates.LockingTarget;
    }
    
    public void Attack()
    {
        if (this.missile != null && this.State == WeaponStates.LockingTarget)
        {
            this.State = WeaponStates.Attacking; ;
            _missileLanuchCounter++;
            // Once unparented, local position equals world position, so this keeps the missile in
            // place.
            this.missile.transform.parent = null;
            this.missile.transform.localPosition = this.missile.transform.position;
            this.missile.GetComponent<MissileAI>().Attack(this.firepowerSystem.AttackTarget);
            this.missile = null;
            this.lanuchTime = Time.time;

            // FirepowerSystem is told the attack finished whether or not a missile left.
            this.firepowerSystem.AttackFinished(this.WeaponID);

        }
        else
        {
            this.firepowerSystem.AttackFinished(this.WeaponID);
        }

    }
}
