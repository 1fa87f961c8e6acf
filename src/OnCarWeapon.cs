/*
 * Base for weapons whose model sits on the car. Init, which the Weapon constructor calls,
 * instantiates the prefab hidden, caches its animation and finds its "ammo_slot". The constructor
 * then finds "root/MountSlot" under the transform it is given. Mount and Dismount parent and
 * activate or deactivate the model. Reload keeps one projectile ready while rounds remain, and
 * RenderEnable plays the "transform" clip forward to show the model and backward to hide it.
 */
using System;
using UnityEngine;

public abstract class OnCarWeapon : Weapon
{
    protected GameObject _gameObject;

    protected GameObject _projectile;
    protected Animation _animation;

    protected Transform _transBody;
    protected Transform _transAmmoSlot;

    /// <summary>
    /// Sits in the right-most 300 px, starting 20% down the screen, 80 px tall.
    /// </summary>
    protected Rect _rectAmmoUI = new Rect(Screen.width - 300, Screen.height * 0.2f, 300, 80);

    private Transform _mountSlot;

    #region Function ==================================

    // Constructor
    public OnCarWeapon(WeaponData data, Transform mountSlot)
        : base(data)
    {
        // MountSlot stays null when no mount transform is given.
        if (mountSlot != null)
            _mountSlot = mountSlot.FindChild("root/MountSlot");
    }

    public Transform MountSlot
    {
        get { return _mountSlot; }
    }

    public GameObject GameObject
    {
        get { return _gameObject; }
    }

    public override void Init()
    {
        // Base Init runs TryReload before _gameObject exists, so RenderEnable must tolerate a null
        // model at that point.
        base.Init();

        _gameObject = UnityEngine.Object.Instantiate(_weaponData.GameObjectPrefab) as GameObject;

        RenderEnable(false);

        _animation = _gameObject.animation;

        // Subclasses place projectiles at this child.
        _transAmmoSlot = _gameObject.transform.FindChild("ammo_slot");

    }
   

    protected override void TryReload(bool nowait)
    {
        base.TryReload(nowait);

        // An empty reserve also hides the model.
        if (State == WeaponStates.OutOfAmmo)
        {
            RenderEnable(false);
        }
    }

    protected override void Reload()
    {
        base.Reload();

        // A projectile is only prepared while the magazine holds rounds.
        if (AmmoLeft > 0)
        {
            InstantiateProjectile();
        }
    }

     protected void InstantiateProjectile()
     {     
        if (_projectile == null)
        {
            // Only one projectile is kept at a time, and machine guns get none.
            if (_weaponData.WeaponType != WeaponTypes.MachineGun)
            {
                _projectile = Utils.GetMissileGameObject(_weaponData.Missile);
            }
        }
    }

    protected override void Mount()
    {
        // Clearing the slot first leaves this model as its only child.
        Utils.ClearChild(_mountSlot);

        Utils.SetParent(_gameObject, _mountSlot);

        _gameObject.SetActiveRecursively(true);

        if (_gameObject.animation != null)
        {
            _gameObject.animation.Stop();
        }
    }

    protected override void Dismount()
    {
        _gameObject.SetActiveRecursively(false);
    }

    public override void Destroy()
    {
        // Destroys the model and any projectile still waiting to be fired.
        GameObject.Destroy(_gameObject);
        _gameObject = null;

        if (_projectile != null)
        {
            GameObject.Destroy(_projectile);
        }
        _projectile = null;
    }

    public virtual void RenderEnable(bool enable)
    {
        if (_gameObject != null)
        {
            // Showing activates the whole hierarchy, while hiding only clears the root's active
            // flag.
            if (enable)
                _gameObject.SetActiveRecursively(enable);
            else
                _gameObject.active = enable;

            // A model without an Animation component has nothing to play.
            if (_gameObject.animation == null)
                return;
            _gameObject.animation.Stop();

            // Example: for a 1.5 s "transform" clip, hiding plays it backward from the end and
            // passes 1.6 s to Game.Instance.StartDisposeWeaponAnimation. Showing plays
            // "dispose_base" first when the model has it.
            AnimationState aniState = _gameObject.animation["transform"];
            if (aniState != null)
            {
                if (enable == true)
                {
                    if (_gameObject.animation["dispose_base"] != null)
                    {
                        _gameObject.animation.Play("dispose_base");
                    }
                    _gameObject.animation.PlayQueued(aniState.name);
                    aniState.speed = 1;
                    aniState.time = 0;
                }
                else
                {
                    _gameObject.animation.Play(aniState.name);
                    aniState.speed = -1;
                    aniState.time = aniState.length;
                    Game.Instance.StartDisposeWeaponAnimation(aniState.length + 0.1f);
                }
            }
        }


    }
    /// <summary>
    /// Plays "detach_base" only while the root is inactive and the clip exists.
    /// </summary>
    public void DetachBase()
    {
        if (_gameObject != null && !_gameObject.active && _gameObject.animation != null && _gameObject.animation["detach_base"] != null)
        {

            _gameObject.animation.Play("detach_base");

        }
    }
    /// <summary>
    /// Once the root is inactive, this also deactivates every child.
    /// </summary>
    public void DisableMe()
    {
        if (_gameObject != null && !_gameObject.active)
        {
            _gameObject.SetActiveRecursively(false);
        }
    }
    #endregion

}
