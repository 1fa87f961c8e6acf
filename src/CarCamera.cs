using UnityEngine;

/// <summary>
/// The camera behind the player's car, under the level root. In Normal mode it stays behind the
/// car along the track and follows it sideways only within the view range; while cornering it
/// swings round behind the car's own heading. Distance and height ease to what is wanted (farther
/// under nitrogen or with a helicopter about). On death it coasts on and stops within the given
/// distance; a hit shakes it.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public enum CarCameraMode
	{
		Normal,
		CorneringFollow,
	}

	public int _mainMenuLayer;
	public int _normalLayer;
	public float _lookAtDistance = 8;
	public float _height = 4;
	public float _helicopterDistance = 14;
	public float _helicopterHeight = 8;
	public float _damping = 3;
	public float _shakeTime = 0.5f;

	private Transform _target;
	private CarCameraMode _mode;
	private float _viewRangeX = 4;
	private float _distance;
	private float _wantedHeight;
	private float _curDistance;
	private float _curHeight;
	private Vector3 _dir = Vector3.forward;
	private Vector3 _position;
	private bool _inertial;
	private float _speed;
	private float _deceleration;
	private float _shakeAmplitude = 0.3f;
	private float _shakeTimer;
	private Vector3 _shakeOffset;

	public Transform Target
	{
		set { _target = value; }
	}

	public CarCameraMode Mode
	{
		set { _mode = value; }
	}

	public float ShakeAmplitude
	{
		get { return _shakeAmplitude; }
		set { _shakeAmplitude = value; }
	}

	public void Reset()
	{
		_mode = CarCameraMode.Normal;
		_distance = _lookAtDistance;
		_wantedHeight = _height;
		_inertial = false;
		StopShake();
	}

	/// <summary>
	/// Follows on from where the camera is now, easing into its place behind the target.
	/// </summary>
	public void ContinueMove()
	{
		_inertial = false;
		Vector3 offset = transform.position - _target.position;
		_curHeight = offset.y;
		offset.y = 0;
		_curDistance = offset.magnitude;
		_dir = -offset.normalized;
	}

	public void SetLookAtDistance(float distance)
	{
		_distance = distance;
	}

	public void ResetLookAtDistance()
	{
		_distance = _lookAtDistance;
	}

	public void SetViewRangeX(float range)
	{
		_viewRangeX = range;
	}

	public void SetForHelicopter()
	{
		_distance = _helicopterDistance;
		_wantedHeight = _helicopterHeight;
	}

	/// <summary>
	/// Stops following: the camera keeps the car's speed and slows to a stop after distance.
	/// </summary>
	public void InertialMotion(float distance)
	{
		_inertial = true;
		_speed = Game.Instance.Player.Velocity.magnitude;
		_deceleration = _speed * _speed / (2 * distance);
	}

	public void OnColliding()
	{
		Shake();
	}

	public void Shake()
	{
		_shakeTimer = _shakeTime;
	}

	public void StopShake()
	{
		_shakeTimer = 0;
		UpdateShakeMainMenu();
	}

	/// <summary>
	/// Shakes the camera where it stands, for when it is not following (the main menu).
	/// </summary>
	public void UpdateShakeMainMenu()
	{
		transform.localPosition -= _shakeOffset;
		UpdateShake();
		transform.localPosition += _shakeOffset;
	}

	// The shake fades out over the shake time.
	private void UpdateShake()
	{
		_shakeTimer = Mathf.Max(0, _shakeTimer - Time.deltaTime);
		_shakeOffset = Random.insideUnitSphere * _shakeAmplitude * _shakeTimer / _shakeTime;
	}

	void LateUpdate()
	{
		Transform root = transform.parent;
		float dt = Time.deltaTime;
		float t = _damping * dt;
		Vector3 focus = root.InverseTransformPoint(_target.position);
		Vector3 dir = root.forward;
		if (_mode == CarCameraMode.CorneringFollow)
		{
			dir = _target.forward;
		}
		else
		{
			focus.x = Mathf.Clamp(focus.x, -_viewRangeX, _viewRangeX);
		}
		dir.y = 0;
		_dir = Vector3.Slerp(_dir, dir.normalized, t);
		_curDistance = Mathf.Lerp(_curDistance, _distance, t);
		_curHeight = Mathf.Lerp(_curHeight, _wantedHeight, t);
		if (_inertial)
		{
			_speed = Mathf.Max(0, _speed - _deceleration * dt);
			_position += _dir * _speed * dt;
		}
		else
		{
			_position = root.TransformPoint(focus) - _dir * _curDistance + Vector3.up * _curHeight;
		}
		UpdateShake();
		transform.position = _position + _shakeOffset;
		transform.rotation = Quaternion.LookRotation(_target.position - transform.position);
	}
}
