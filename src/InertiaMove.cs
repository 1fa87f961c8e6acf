/*
 * Moves the object along a direction at a speed that drops linearly each physics step. Gravity can
 * optionally be added; in that case, when the object falls below y = 0, it is clamped to the
 * ground, disabled and sent OnGround.
 */
using UnityEngine;

public class InertiaMove : MonoBehaviour
{
    public float _slowDownRate = 0.1f;
    public bool _useGravity = false;
    Vector3 _dir;
    float _speed;
    Transform _tr;
    Vector3 _gravityVelocity;

    public float SlowDownRate { get { return _slowDownRate; } set { _slowDownRate = value; } }
    public bool UseGravity { get { return _useGravity; } set { _useGravity = value; } }

    void OnDrawGizmos()
    {
        if (_tr)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(_tr.position, _dir);
        }
    }

	void Start ()
    {
        _tr = transform;
	}
	
	void FixedUpdate ()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed timestep.
        float dt = Time.deltaTime;

        if (UseGravity == false)
            _tr.position += _dir * _speed * dt;
        else
        {
            // Gravity velocity is applied before it is increased, so the first step uses the value
            // set in Init.
            _tr.position += (_dir * _speed + _gravityVelocity) * dt;

            if (_tr.position.y < 0)
            {
                _tr.position = new Vector3(_tr.position.x, 0, _tr.position.z);
                // Disabling stops further steps until Init enables the component again.
                this.enabled = false;
                gameObject.SendMessage("OnGround", SendMessageOptions.DontRequireReceiver);
                return;
            }

            _gravityVelocity += Physics.gravity * dt;
        }

        if (_speed > 0)
        {
            // Example: speed 1 and rate 0.1 with a 0.02 s step lose 0.002 per step and reach zero
            // after 500 steps.
            _speed -= _slowDownRate * dt;
            if (_speed < 0) _speed = 0;
        }
    }

    public void Init(Vector3 dir, float velocity)
    {
        // dir is used as given, so its length scales the speed.
        _dir = dir;
        _speed = velocity;
        this.enabled = true;

        // Gravity velocity starts at one second's worth of gravity, not at zero.
        _gravityVelocity = Physics.gravity;
    }
}
