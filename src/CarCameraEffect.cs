using UnityEngine;

/// <summary>
/// The camera's look during the start show: from its start pose, while its animation moves it, it
/// turns to keep the target in view.
/// </summary>
public class CarCameraEffect : MonoBehaviour
{
	public float _damping = 3;

	private Transform _target;
	private Vector3 _startPosition;
	private Quaternion _startRotation;

	public Transform Target
	{
		get { return _target; }
		set { _target = value; }
	}

	void Awake()
	{
		_startPosition = transform.localPosition;
		_startRotation = transform.localRotation;
	}

	public void Reset()
	{
		ResetPosition();
	}

	public void ResetPosition()
	{
		transform.localPosition = _startPosition;
		transform.localRotation = _startRotation;
	}

	public void SetTarget(Transform target, bool immediately)
	{
		_target = target;
		if (immediately)
		{
			LookAtTarget(1);
		}
	}

	void LateUpdate()
	{
		if (_target)
		{
			LookAtTarget(_damping * Time.deltaTime);
		}
	}

	private void LookAtTarget(float t)
	{
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_target.position - transform.position), t);
	}
}
