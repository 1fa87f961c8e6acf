/*
 * Flies a fired projectile each frame: it may steer toward a target, accelerates, moves, then
 * tests for overlaps and removes itself, usually with an explosion, once something counts as a
 * hit. Start disables the component, and Attack arms it. With a target, Attack aims at the
 * target's "root/CoG" child or the target itself. A HelicopterAI target makes the missile
 * player-owned and gives it the helicopter's speed. Any other target makes it an enemy missile
 * with a ground sight placed by GetVirtualTargetPos's forward simulation. With no target it flies
 * straight along its facing. CheckCollision uses _isOwnByPlayer and the missile type to decide
 * which colliders end the flight.
 */
using System;
using UnityEngine;

public class MissileAI : MonoBehaviour
{
    #region Fields ====================================
    // missile settings
    private MissileData _data;
    // maintain state
    private Vector3 _dir;
    /// <summary>
    /// Set by Reset; lifetime and the early side-bias window are both measured from it.
    /// </summary>
    private float _spawnTime;

    // target
    private Transform _targetTransform = null;
    private Vector3 _targetPos = Vector3.zero;
    private Vector3 _targetDir = Vector3.forward;
    /// <summary>
    /// Starts at 1 and is only refreshed while steering; OnDrawGizmos uses it as the line length.
    /// </summary>
    private float _targetDist = 1;

    private Transform _transform;
   
    /// <summary>
    /// Sine of the reset time times 5, so in -1..1; its sign picks a left or right curve early in
    /// the flight.
    /// </summary>
    private float _sideBias;

    /// <summary>
    /// Zero after Reset, then grows by _acceleration per second while below _speedMax, so the last
    /// step can overshoot the cap slightly.
    /// </summary>
    private float _speed;

    private GameObject _barrelFire;
    /// <summary>
    /// True for helicopter targets and targetless launches, false otherwise; CheckCollision picks
    /// its hit rules from it.
    /// </summary>
    private bool _isOwnByPlayer;

    /// <summary>
    /// Update and OnDrawGizmos do nothing while this is false; only Attack sets it.
    /// </summary>
    private bool _attacking;

    private GameObject _targetSight;
    /// <summary>
    /// Nulled when the sight object is destroyed, so later frames skip the sight update and do not
    /// destroy it twice.
    /// </summary>
    private Transform _transTargetSight;

    /// <summary>
    /// Set in Attack; the Rocket range check in Update reads it, so Update must not run before
    /// Attack.
    /// </summary>
    private Transform _transPlayer;

    /// <summary>
    /// Outcome of one frame's test. Any value but None ends the missile, and only OutOfRange ends
    /// it without an explosion.
    /// </summary>
    private enum CollisionResult
    {
        None,
        OutOfRange,
        HitPlayer,
        HitHelicopter,
        HitGround,
        HitObstacle,
        HitMonster
    }

    public MissileData Data
    {
        get { return _data; }
        set { _data = value; }
    }

    #endregion

        // Use this for initialization

        void Start()
        {
            // Caches the transform and heading so the component is consistent even before Attack
            // calls Reset again.
            Reset();
            // don't update me until I am fired
            enabled = false;
        }

        /// <summary>
        /// Clears the flight state; Attack calls it so lifetime and speed count from the moment of
        /// firing.
        /// </summary>
        public void Reset()
        {
            _transform = transform;

            _dir = transform.forward;
            _spawnTime = Time.time;

            // Example: a reset at Time.time 0.3 gives sin(1.5) ≈ 1.0, a near-full bias to the
            // right.
            _sideBias = Mathf.Sin(Time.time * 5.0f);

            _speed = 0.0f;

            _attacking = false;
        }

        void OnDrawGizmos()
        {
            if (!_attacking) return;

            Gizmos.color = Color.red;

            Gizmos.DrawLine(transform.position, transform.position + _targetDir * _targetDist);
        }

        /// <summary>
        /// Predicts where the missile gets closest to _targetPos by replaying the Update steering
        /// on local copies of _dir and _speed, so the missile itself is unchanged. It steps in
        /// fixed 0.02 s ticks and stops at the first tick whose distance is larger than the one
        /// before. It returns that point, one tick past the closest approach. The vertical offset
        /// is doubled, as in Direct steering.
        /// </summary>
        Vector3 GetVirtualTargetPos()
        {
            Vector3 dir = _dir;
            float speed = _speed;
            float dt = 0.02f;
            Vector3 pos = _transform.position;
            Vector3 newDir = Vector3.zero;

            // Both start at MaxValue, so the first pass cannot break; only a strictly growing
            // distance ends the loop.
            float prevDist = float.MaxValue;
            float dist = float.MaxValue;
            while(true)
            {
                newDir = _targetPos - pos;
                newDir.y *= 2;
                prevDist = dist;
                dist = newDir.magnitude;
                if (prevDist < dist)
                    break;

                newDir /= dist;
                // Same turn rate as Update, with the fixed tick in place of Time.deltaTime.
                dir = Vector3.Slerp(dir, newDir, dt * Data._seekPrecision);

                if(speed < Data._speedMax) speed += Data._acceleration * dt;

                pos += dir * speed * dt;
            }

            return pos;
        }

        // Run "controller" code here
        void Update()
        {
           // Stays idle until Attack switches it on.
           if (!_attacking) return;

            // kill myself if I haven't hit anything for a while
            if (Time.time > _spawnTime + Data._lifeTime)
            {
                // The missile is destroyed but the rest of this frame still runs, so it can still
                // collide and explode once more this frame. Its sight goes with it.
                if (_transTargetSight)
                {
                    Spawner.Destroy(_targetSight);
                    _transTargetSight = null;
                }
                Spawner.Destroy(gameObject);
            }

            // Without a target transform _dir is never changed, so the missile keeps its launch
            // heading.
            if (_targetTransform)
            {
                // Re-read every frame so the missile follows a moving target.
                _targetPos = _targetTransform.position;

                if (Data._missileType == MissileType.Normal)
                {
                    // simulate noise
                    _targetPos += transform.right * (Mathf.PingPong(Time.time, 1.0f) - 0.5f) * Data._noise;

                    // Normalised heading; the distance is kept for the gizmo and for the
                    // early-bias distance check.
                    _targetDir = _targetPos - _transform.position;
                    _targetDist = _targetDir.magnitude;
                    _targetDir /= _targetDist;

                    // apply the sine curve to started part of the lifeTime of missile
                    // this will add turning bias to left/right randomly
                    if (Time.time - _spawnTime < Data._lifeTime * 0.2f && _targetDist > 3.0f)
                    {
                        // Example: with a lifetime of 10 s this applies for the first 2 s while
                        // more than 3 units away, adding up to half the right vector scaled by
                        // _sideBias.
                        _targetDir += transform.right * 0.5f * _sideBias;
                    }

                    // Turns part of the way toward the wanted heading each frame; a seek precision
                    // of 2 at 60 fps moves about 3% of the angle per frame.
                    _dir = Vector3.Slerp(_dir, _targetDir, Time.deltaTime * Data._seekPrecision);

                    // Facing follows _dir, so transform.right and forward track the real heading
                    // for noise and bias.
                    _transform.rotation = Quaternion.LookRotation(_dir);
                }
                else if (Data._missileType == MissileType.Direct)
                {
                    // Aims one unit lower in world z than the target's pivot.
                    _targetPos.z -= 1.0f;
                    _targetDir = _targetPos - _transform.position;
                    // Doubling y makes vertical error weigh more, so height is corrected sooner;
                    // _targetDist includes this weighting.
                    _targetDir.y *= 2;
                    _targetDist = _targetDir.magnitude;
                    _targetDir /= _targetDist;

                    _dir = Vector3.Slerp(_dir, _targetDir, Time.deltaTime * Data._seekPrecision);
                    _transform.rotation = Quaternion.LookRotation(_dir);
                    if (_transTargetSight)
                    {
                        // update sight pos
                        Vector3 pos = GetVirtualTargetPos();

                        // Only the predicted x is kept; z follows the target and y is fixed at
                        // 0.02.
                        pos.z = _targetPos.z;
                        pos.y = 0.02f;

                        _transTargetSight.position = pos;

                        // Example: distance 30 clamps to 50 for scale 0.5, 75 gives 0.75, and 200
                        // clamps to 100 for scale 1.
                        float s = Mathf.Clamp(_targetDist, 50, 100) / 100f;
                        _transTargetSight.localScale = new Vector3(s, s, s);
                    }
                }
            }

            // accerlate
            if (_speed < Data._speedMax)
                _speed += Data._acceleration * Time.deltaTime;

            // Example: speed 20 with deltaTime 0.02 moves 0.4 units along _dir.
            _transform.position += _dir * _speed * Time.deltaTime;
	
            // check collision here
            var result = CollisionResult.None;
            
            // Rockets more than 300 units behind the player in z end without an explosion and skip
            // the overlap test.
            if (Data._missileType == MissileType.Rocket
                && _transform.position.z - _transPlayer.position.z < -300)
            {
                result = CollisionResult.OutOfRange;
            }
            else
            {
                result = CheckCollision();
            }

            if(result != CollisionResult.None)
            {
                // The sight is removed with the missile, and its transform is nulled to mark it
                // gone.
                if(_transTargetSight)
                {
                    Spawner.Destroy(_targetSight);
                    _transTargetSight = null;
                }

                // Disabled first so no further Update runs on an object that is being removed.
                enabled = false;

                Spawner.Destroy(gameObject);
                // The explosion uses the missile's pose from this frame.
                if(result != CollisionResult.OutOfRange)
                    Spawner.Spawn(Data.ExplosionPrefab, transform.position, transform.rotation);
            }
        }

        /// <summary>
        /// Overlaps a sphere of Data._radius and walks the colliders until one yields a result.
        /// Player-owned rockets hit obstacles, which are blown up, or Mutants, which take bomb
        /// damage. Other player-owned missiles hit helicopters. Enemy missiles hit non-trigger
        /// CarState colliders. A collider named "Plane" counts as ground for any missile.
        /// Player-side hits add to the weapon hit statistics.
        /// </summary>
        CollisionResult CheckCollision()
        {
            // Inverting the mask tests every layer except those in _ignoreLayers.
            Collider[] colliders = Physics.OverlapSphere(_transform.position, Data._radius, ~Data._ignoreLayers.value);
            var result = CollisionResult.None;

            foreach(Collider collider in colliders)
            {
                // ownByPlayer
                if(_isOwnByPlayer)
                {
                    if (Data._missileType == MissileType.Rocket)
                    {
                        ObstacleController oc = collider.GetComponent<ObstacleController>();
                        if (oc != null)
                        {
                            // This branch removes the rocket and spawns its explosion itself
                            // before applying the effect.
                            Spawner.Destroy(gameObject);
                            Spawner.Spawn(Data.ExplosionPrefab, transform.position, transform.rotation);

                            oc.BlownUp();

                            result = CollisionResult.HitObstacle;
                            break;
                        }
                        else
                        {
                            Mutant creature = collider.GetComponent<Mutant>();
                            if (creature != null)
                            {
                                Spawner.Destroy(gameObject);
                                Spawner.Spawn(Data.ExplosionPrefab, transform.position, transform.rotation);

                                // Damage is centred on the missile's current position.
                                creature.OnReceiveBombDamage(transform.position, Data._damageAmount);

                                result = CollisionResult.HitMonster;
                                break;
                            }
                        }
                    }
                    else
                    {
                        HelicopterAI heli = collider.GetComponent<HelicopterAI>();
                        if (heli)
                        {
                            // No break here, so the ground-name check and rigidbody push still run
                            // for this collider before the loop ends below.
                            result = CollisionResult.HitHelicopter;
                            heli.OnDamage(Data._damageAmount, _transform.position);
                        }
                    }
                }
                else
                {
                    // impact to player
                    if (collider.isTrigger) continue;

                    // Only reached for solid colliders, because triggers were skipped just above.
                    CarState carState = collider.GetComponent<CarState>();
                    if (carState)
                    {
                        result = CollisionResult.HitPlayer;
                        carState.OnReceiveDamage(Data._damageAmount, CarState.DeathTypes.ByMissile, gameObject);
                    }
                }

                // A collider named "Plane" turns the result into HitGround, overriding a result
                // set above for the same collider.
                if (String.Equals(collider.transform.name, "Plane"))
                {
                    result = CollisionResult.HitGround;
                }
                
                // check ammo impact to other rigidbody object 
                if (collider.rigidbody)
                {
                    HelicopterAI heli = collider.GetComponent<HelicopterAI>();
                    // Every rigidbody is pushed except a helicopter that is not yet dead.
                    if (heli == null || (heli && heli.State == HelicopterAI.EState.Death))
                    {
                        // The impulse follows the missile's heading with y removed; forward (0,
                        // 0.6, 0.8) and force 10 give (0, 0, 8).
                        Vector3 force = _transform.forward * Data._forceAmount;
                        force.y = 0;
                        collider.rigidbody.AddForce(force, ForceMode.Impulse);
                    }
                }

                // The first collider that produces any result ends the scan.
                if (result != CollisionResult.None)
                    break;
            }

            // statistics
            if (result == CollisionResult.HitMonster ||
                result == CollisionResult.HitObstacle ||
                result == CollisionResult.HitHelicopter)
            {
                // Rockets are counted under Rocket, every other missile type under Missile.
                WeaponTypes type = WeaponTypes.Missile;
                if (Data._missileType == MissileType.Rocket)
                    type = WeaponTypes.Rocket;

                StatisticsManager.Instance.WeaponShootCounters[(int)type, (int)WeaponShootCounterTypes.Hit]++;
            }

            return result;
        }

        /// <summary>
        /// Arms and launches the missile. Both branches call Reset and enable the component before
        /// setting speed and heading, so those values are not cleared again.
        /// </summary>
        public void Attack(GameObject target)
        {
            _transPlayer = Game.Instance.Player.transform;

            if (target)
            {
                // A "root/CoG" child, when present, is used as the aim point in place of the
                // target's pivot.
                Transform cog = target.transform.FindChild("root/CoG");
                if (cog)
                    _targetTransform = cog;
                else
                    _targetTransform = target.transform;

                Reset();

                enabled = true;
                _attacking = true;

                HelicopterAI heli = target.GetComponent<HelicopterAI>();
                if (heli)
                {
                    // Starts at the helicopter's target velocity rather than from rest.
                    _speed = heli.GetTargetVelocity();
                    _isOwnByPlayer = true;
                }
                else
                {
                    _isOwnByPlayer = false;

                    // Example: an offset of (0, 1, 10) becomes (0, 3, 10), normalised to about (0,
                    // 0.29, 0.96).
                    _dir = target.transform.position - _transform.position;
                    _dir.y *= 3.0f;
                    _dir.Normalize();

                    // sight
                    _targetSight = Spawner.Spawn(
                        Data.SightPrefab, 
                        transform.position, 
                        transform.rotation);
                    if (_targetSight)
                    {
                        // Must be set before GetVirtualTargetPos, which simulates toward
                        // _targetPos.
                        _targetPos = _targetTransform.position;
                        _transTargetSight = _targetSight.transform;
                        _transTargetSight.position = GetVirtualTargetPos();
                        _transTargetSight.rotation = Quaternion.identity;
                    }
                }

                // The barrel flame is attached only when the model has a "barrelFire" child.
                Transform barrelFireSlot = transform.FindChild("barrelFire");
                if (barrelFireSlot)
                {
                    _barrelFire = Instantiate(Data.BarrelFirePrefab) as GameObject;
                    Utils.SetParent(_barrelFire, barrelFireSlot);
                }
            }
            else
            {
                Reset();

                _attacking = true;
                enabled = true;

                // Example: a player z velocity of -15 gives a starting speed of 33.
                _speed = Mathf.Abs(Game.Instance.Player.LocalVelocity.z) * 2.2f;

                // No target, so Update never steers and the rocket flies along its facing.
                _targetTransform = null;
                _dir = transform.forward;
                _isOwnByPlayer = true;

                Transform barrelFireSlot = transform.FindChild("barrelFire");
                if (barrelFireSlot)
                {
                    _barrelFire = Instantiate(Data.BarrelFirePrefab) as GameObject;
                    Utils.SetParent(_barrelFire, barrelFireSlot);
                }
            }
        }
}
