/*
 * Drives a dropped reward pickup. Assigning TargetTransform arms it to fall toward a floor height
 * of 0.12. Touching a Player-layer collider switches it to Follow, and the next FixedUpdate
 * removes it through Spawner.Destroy. It also removes itself once it lags more than 10 units
 * behind the target along z. OnEnable resets it to Idle with no target, so each reuse starts
 * unarmed until a target is assigned again.
 */
using UnityEngine;

public class Loot : MonoBehaviour
{
    public enum States
    {
        Idle,
        Wait,
        Follow,
    }
    
    private RewardTypes _rewardType;
    
    private int _number;

    private Transform _myTR;

    private States _state  = States.Idle;
    
    /// <summary>
    /// Assigning a target arms the loot: it enters Wait, re-enables the component and restarts the
    /// fall speed at 3, so each reuse begins falling at the same rate.
    /// </summary>
    public Transform TargetTransform
    {
        get { return _targetTR; }
        set
        {
            _targetTR = value;
            _state = States.Wait;
            enabled = true;
            _speed = 3;
        }
    }
    
    public int Number
    {
        get { return _number; }
        set { _number = value; }
    }
    
    public RewardTypes RewardType
    {
        get { return _rewardType; }
        set { _rewardType = value; }
    }

    private Transform _targetTR;
    
    private float _speed = 3;
    
    void OnEnable()
    {
        _state = States.Idle;
        _targetTR = null;
    }
    
    void OnDisable()
    {}

    void Awake()
    {
        _myTR = this.transform;
    }

    void FixedUpdate()
    {
        if (_state == States.Wait)
        {
            // Falls only while above 0.12. The target y drops by the whole current speed and is
            // clamped to 0.12, then Slerp moves a speed-times-delta fraction of the way; for
            // example, speed 3.18 with a 0.02 step moves about 6% toward the clamped point.
            if (_myTR.position.y > 0.12f)
            {
                _speed += 9f * Time.deltaTime;
                Vector3 pos = _myTR.position;
                pos.y -= _speed;
                if (pos.y < 0.12f)
                {
                    pos.y = 0.12f;
                }
                _myTR.position = Vector3.Slerp(_myTR.position, pos, _speed * Time.deltaTime);
            }
        }
        else if (_state == States.Follow)
        {
            Spawner.Destroy(this.gameObject);
        }

        // 超过屏幕范围，删除自己
        if (_targetTR.position.z - _myTR.position.z < -10f)
        {
            Spawner.Destroy(this.gameObject);
        }
    }
    
    void OnTriggerEnter(Collider other) 
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") && other.gameObject.layer != LayerMask.NameToLayer("Mutant") 
            && _state != States.Follow) 
        {
            _speed = 3;
            _state = States.Follow;
        }
    }
}
