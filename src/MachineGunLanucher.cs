/*
 * Runs a car-mounted machine gun that turns toward a yaw built from the shoot stick plus an
 * assist-aim correction toward the nearest qualifying mutant ahead. Init must run first, because
 * it looks up the child transforms, sounds and muzzle flashes that Mount, Dismount and Update use.
 * Each Update turns the turret and barrels, advances the weapon state machine, and fires at the
 * rate set by _bulletPerMinute. Each shot in ShootOneBullet places a visual projectile and applies
 * damage through a raycast, then counts statistics and spends ammo. getPos gives the aiming line a
 * point 10 units ahead along the same angles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MachineGunLanucher : OnCarWeapon
{
    //散射角
    private const float _coneAngle = 0f;

    private float _curAngle = 0f;//最終旋轉角

    private float _assistAimAngle = 0f;//輔助瞄準角

    /// <summary>
    /// Barrel pitch in degrees. AssistAim sets it when it finds a target, and both barrels and
    /// every bullet rotation use it.
    /// </summary>
    private float _downwardAngle = 0;//砲管抬升/下降角

    private AimingLine _aimingLine;

    private SfxPlayer _sfxPlayer;

    private SfxPlayer _noBulletSfxPlayer;

    private GameObject _muzzleFlashFront;
    private GameObject _muzzleFlashFront1;

    private Transform _transAmmoSlot1;

    private Transform _myTR;

    private Transform _myBaseTR;

    /// <summary>
    /// Starting at -1 lets the first shot fire at once. For example, at 600 bullets per minute the
    /// threshold is -1 + 0.1 = -0.9.
    /// </summary>
    private float _lastFireTime = -1f;//上一次開火時間

    private bool _findAutoFireTarget = false;

    //按照距離排序的突變怪
    private SortedList<float, int> _mutantDistanceList = new SortedList<float, int>();

    public MachineGunLanucher(WeaponData data, Transform mountSlot)
        : base(data, mountSlot)
    {
    }

    public AimingLine AimingLine
    {
        get { return _aimingLine; }
    }

    protected override void Mount()
    {
        base.Mount();

        // The main muzzle flash must exist; the second one belongs to the optional second barrel.
        _muzzleFlashFront.active = false;

        if (_muzzleFlashFront1)
        {
            _muzzleFlashFront1.active = false;
        }
    }

    protected override void Dismount()
    {
        base.Dismount();

        // Dismount returns the gun to its idle animation and silences both sounds.
        _gameObject.animation.Stop();
        _gameObject.animation.Play("idle");

        _sfxPlayer.Stop();
        _noBulletSfxPlayer.Stop();

        _muzzleFlashFront.active = false;

        if (_muzzleFlashFront1)
        {
            _muzzleFlashFront1.active = false;
        }
    }

    public override void Init()
    {
        base.Init();

        _myTR = _gameObject.transform;
        // Children are found by name. Base, aiming_line_slot, SfxPlayer, NoBulletSfxPlayer and
        // muzzleFlash are dereferenced without checks, while muzzleFlash_01 and ammo_slot_01 are
        // optional.
        _myBaseTR = _myTR.FindChild("Base");

        _aimingLine = (_myTR.FindChild("aiming_line_slot")).GetComponent<AimingLine>();
        // The aiming line pulls its target point from getPos.
        _aimingLine.setGetPos(getPos);
        _aimingLine.Show();

        _sfxPlayer = (_myTR.FindChild("SfxPlayer")).GetComponent<SfxPlayer>();
        _noBulletSfxPlayer = (_myTR.FindChild("NoBulletSfxPlayer")).GetComponent<SfxPlayer>();

        _muzzleFlashFront = (_myTR.FindChild("muzzleFlash")).gameObject;
        Transform transMuzzleFlashFront1 = _myTR.FindChild("muzzleFlash_01");
        if (transMuzzleFlashFront1)
        {
            _muzzleFlashFront1 = transMuzzleFlashFront1.gameObject;
        }

        _transAmmoSlot1 = _myTR.FindChild("ammo_slot_01");
    }

    public Vector3 getPos()
    {
        Quaternion tempRotation = Quaternion.Euler(_downwardAngle, _curAngle + _assistAimAngle, 0);
        // The pitch and combined yaw are built in level-root space, then TransformDirection turns
        // them into a world direction.
        Vector3 tempForwardDir = Game.Instance.LevelRootTransform.TransformDirection(tempRotation * Vector3.forward);

        if (_transAmmoSlot1 == null)
        {
            return _transAmmoSlot.position + tempForwardDir * 10;
        }
        else
        {
            // With two barrels the line starts from the midpoint between the slots.
            return (_transAmmoSlot.position + _transAmmoSlot1.position) / 2.0f + tempForwardDir * 10.0f;
        }
    }

    /// <summary>
    /// slotPos is in level-root local space and is compared with each mutant's localPosition.
    /// Returns a yaw in degrees measured from forward, or 0 when nothing qualifies.
    /// </summary>
    private float AssistAim(Vector3 slotPos)
    {
        _findAutoFireTarget = false;

        var baseVector = Vector3.forward;//轉向正前方
        float angle = 0.0f;

        int mutantAmount = MutantManager.Instance.MutantInfos.Length;
        float selfCarDistance = Game.Instance.Player.SelfCarState.Distance;
        _mutantDistanceList.Clear();
        for (int i = 0; i < mutantAmount; ++i)
        {
            MutantInfo info = MutantManager.Instance.MutantInfos[i];
            if (info.Mutant)
            {
                if (info.Mutant.State == Mutant.EState.Ready ||
                    info.Mutant.State == Mutant.EState.Patrol ||
                    info.Mutant.State == Mutant.EState.Jump ||
                    info.Mutant.State == Mutant.EState.Alert ||
                    info.Mutant.State == Mutant.EState.Dash)
                {
                    // Only mutants in one of the listed states and further along than the car are
                    // considered.
                    if(info.Mutant.Distance > selfCarDistance)
                    {
                        try
                        {
                            _mutantDistanceList.Add(info.Mutant.Distance, i);
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        // A candidate is accepted only if its yaw is less than 45 degrees to either side.
        float assistAngleRange = 45.0f;

        //系統一定要優先鎖進入畫面的怪物打，所以要先依距離排序
        foreach (int mutantIndex in _mutantDistanceList.Values)
        {
            MutantInfo info = MutantManager.Instance.MutantInfos[mutantIndex];

            //判斷距離
            float distance = info.Mutant.Distance - selfCarDistance;

            if (distance > _weaponData.AssitAimRange)
            {
                continue;
            }

            Vector3 shootDir = info.Mutant.transform.localPosition - slotPos;
            // Pitch is half the elevation angle. For example, a target 30 degrees above the
            // horizontal gives 15. Vector3.Angle is unsigned, so this is never negative.
            _downwardAngle = Vector3.Angle(new Vector3(shootDir.x, 0, shootDir.z), shootDir) / 2.0f;
            shootDir.y = 0;
            Vector3 cross = Vector3.Cross(baseVector, shootDir);
            float dot = Vector3.Dot(shootDir.normalized, baseVector);
            // Acos gives an unsigned 0–180 angle, and the sign of cross.y picks the side. A target
            // straight to the right gives dot 0, cross (0,1,0), and therefore +90.
            float rot = Mathf.Acos(dot) * Mathf.Rad2Deg * Mathf.Sign(cross.y);

            // Acos returns NaN when rounding pushes dot slightly beyond ±1.
            if (float.IsNaN(rot))
            {
                rot = 0f;
            }

            // The nearest accepted mutant wins and the search stops there.
            if (Mathf.Abs(rot) < assistAngleRange)
            {
                angle = rot;
                _findAutoFireTarget = true;
                break;
            }
        }

        return angle;
    }

	public override void Update()
	{
        // The whole update is skipped while the shoot stick is missing, a transform, dispose or
        // detach animation is playing, or the magazine is empty.
        if (HUDManager.Instance.ShootStick == null || _gameObject.animation.IsPlaying("transform") || _gameObject.animation.IsPlaying("dispose_base") || _gameObject.animation.IsPlaying("detach_base") || AmmoLeft == 0)
            return;

        // Firing needs smart mode or AutoFire, and a living car.
        bool shooting = (Game.Instance.GameConfigData._smartMachineGun || Game.Instance.Fcs.AutoFire) && !(Game.Instance.Player.SelfCarState.State == CarState.EState.Death);

        if (shooting)
        {
            // For example, a stick value of 0.5 with a ShootAngleRange of 60 gives 30 degrees.
            _curAngle = HUDManager.Instance.ShootStick.Value * _weaponData.ShootAngleRange;

            _assistAimAngle = AssistAim(Game.Instance.LevelRootTransform.InverseTransformPoint(_transAmmoSlot.position));

            if (Game.Instance.GameConfigData._smartMachineGun)
                shooting = _findAutoFireTarget;
        }
        else
        {
            _curAngle = 0.0f;
            _assistAimAngle = 0.0f;
            _findAutoFireTarget = false;
        }

        if (!_findAutoFireTarget )
        {
            _downwardAngle = -_transAmmoSlot.rotation.x;
        }

        //===============================
        //從控制桿的角度換算得出最終角度
        //===============================

        Quaternion yAngle = Quaternion.Euler(0.0f, _curAngle + _assistAimAngle - Game.Instance.Player.transform.localRotation.eulerAngles.y, 0.0f);

        //若追加角度過小，這會直接等於yAngle
        if (Quaternion.Angle(_myTR.localRotation, yAngle) < 5.0f)
        {
            _myTR.localRotation = yAngle;
        }
        else
        {
            _myTR.localRotation = Quaternion.Slerp(_myTR.localRotation, yAngle, 10.0f * Time.deltaTime);
        }

        // The base gets the negated turret yaw, cancelling the turret's rotation.
        _myBaseTR.localRotation = Quaternion.Euler(0.0f, -_myTR.localRotation.eulerAngles.y, 0.0f);

        _transAmmoSlot.localRotation = Quaternion.Euler(_downwardAngle, 0.0f, 0.0f);

        if (_transAmmoSlot1)
        {
            _transAmmoSlot1.localRotation = Quaternion.Euler(_downwardAngle, 0.0f, 0.0f);
        }

        switch (State)
        {
            case WeaponStates.Idle:
                if (!_aimingLine.enabled)
                {
                    _aimingLine.Show();
                }
                if (shooting && AmmoLeft > 0)
                {
                    State = WeaponStates.Shooting;
                }
                break;

            case WeaponStates.Shooting:
                if (shooting)
                {
                    //add shoot bullet
                    if (Time.time > (_lastFireTime + (60.0f / _weaponData._bulletPerMinute)))
                    {
                        _lastFireTime = Time.time;
                        Vector3 shootDir = _transAmmoSlot.forward;
                        Quaternion shootRot = _transAmmoSlot.rotation;

                        ShootOneBullet(_transAmmoSlot.position, shootDir, shootRot);

                        if (_transAmmoSlot1 && AmmoLeft > 0)
                        {
                            ShootOneBullet(_transAmmoSlot1.position, shootDir, shootRot);
                        }
                        _sfxPlayer.Play();
                    }
                }
                else
                {
                    // Releasing fire returns to Idle; the next Idle frame re-checks shooting.
                    State = WeaponStates.Idle;
                }
                break;

            case WeaponStates.Reloading:
                TryReload(false);

                if (_aimingLine.enabled)
                {
                    _aimingLine.Hide();
                }
                break;

            case WeaponStates.OutOfAmmo:
                if (_aimingLine.enabled)
                {
                    _aimingLine.Hide();
                }
                break;
        }

        //===============================
        //武器動畫播放
        if (shooting && AmmoLeft > 0)
        {
            if (_gameObject.active && !_gameObject.animation.IsPlaying("shooting"))
            {
                _gameObject.animation.Play("shooting");

                _muzzleFlashFront.active = true;
                if (_muzzleFlashFront1)
                {
                    _muzzleFlashFront1.active = true;
                }
            }
        }
        else
        {
            if (_gameObject.active && !_gameObject.animation.IsPlaying("idle"))
            {
                _gameObject.animation.Stop();
                _gameObject.animation.Play("idle");

                _muzzleFlashFront.active = false;
                if (_muzzleFlashFront1)
                {
                    _muzzleFlashFront1.active = false;
                }
            }
        }
        //=================================  

        //武器裝備狀態同步主控桿狀態
        if (State == WeaponStates.Idle || State == WeaponStates.Shooting)
        {
            if (!HUDManager.Instance.ShootStick.gameObject.active)
            {
                HUDManager.Instance.ShootStick.gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            if (HUDManager.Instance.ShootStick.gameObject.active)
            {
                HUDManager.Instance.ShootStick.gameObject.SetActiveRecursively(false);
            }
        }
	}

    private void ShootOneBullet(Vector3 pos, Vector3 forward, Quaternion rot)
    {
        // The projectile is fetched lazily and nulled after each shot, so every shot gets a fresh
        // one.
        if (_projectile == null)
        {
            _projectile = Utils.GetBulletGameObject(_weaponData.Bullet);
        }

        if (_projectile)
        {
            Quaternion tempRotation = Quaternion.Euler(UnityEngine.Random.Range(-_coneAngle, _coneAngle) + _downwardAngle, UnityEngine.Random.Range(-_coneAngle, _coneAngle), 0);

            // The visual bullet starts 10 units ahead of the barrel. The damage raycast starts at
            // the barrel itself and reaches 200 units on the weapon's layers.
            _projectile.transform.position = pos + forward * 10;
            _projectile.transform.rotation = rot * tempRotation;

            SimpleBullet bullet = _projectile.GetComponent<SimpleBullet>();
            bullet.enabled = true;

            RaycastHit hitInfo = new RaycastHit();
            Physics.Raycast(pos, _projectile.transform.forward, out hitInfo, 200, _weaponData.Layers);

            // Damage applies only when the hit object has a Mutant component, but the hit counter
            // counts any hit. The bullet's travel is the hit distance, or 300 on a miss.
            if (hitInfo.transform)
            {
                Mutant hitTarget = hitInfo.transform.GetComponent<Mutant>();
                if (hitTarget)
                {
                    float damage = _weaponData.DamagePerHit;
                    if (Game.Instance.InUseChestRewardBuffs.ContainsKey(ChestRewardTypes.WeaponDamageBuff))
                    {
                        SFValueType chestRewardData;
                        Game.Instance.InUseChestRewardBuffs.TryGetValue(ChestRewardTypes.WeaponDamageBuff, out chestRewardData);
                        // For example, a DamagePerHit of 10 with a buff Number of 1.5 deals 15.
                        damage *= chestRewardData.Number;
                    }
                    hitTarget.OnReceiveDamage(damage, Mutant.HurtTypes.Shoot);
                }

                bullet.Distance = hitInfo.distance;
                StatisticsManager.Instance.WeaponShootCounters[(int)_weaponData.WeaponType, (int)WeaponShootCounterTypes.Hit]++;
            }
            else
            {
                bullet.Distance = 300;
            }

            _projectile = null;


            // An empty magazine starts a reload right away, and _timeReload is stamped with every
            // shot.
            AmmoLeft--;
            if (AmmoLeft == 0)
            {
                TryReload(false);
            }

            _timeReload = Time.time;
            StatisticsManager.Instance.WeaponShootCounters[(int)_weaponData.WeaponType, (int)WeaponShootCounterTypes.All]++;
        }
    }

    public override void RenderEnable(bool enable)
    {
        if (_gameObject != null)
        {
            // Acts only on a real visibility change, and hides both muzzle flashes whichever way
            // it switches.
            if (_gameObject.active != enable)
            {
                base.RenderEnable(enable);

                if (_muzzleFlashFront)
                {
                    _muzzleFlashFront.active = false;
                }

                if (_muzzleFlashFront1)
                {
                    _muzzleFlashFront1.active = false;
                }
            }
        }
    }
}
