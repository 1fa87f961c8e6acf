using UnityEngine;

/// <summary>
/// Moves each wheel's model with its wheel: the model under "Wheels" named as the collider under
/// "WheelColliders" turns with the wheel's speed and steering and sits on the ground it touches.
/// </summary>
public class CarVisuals : MonoBehaviour
{
	private CarWheel[] _wheels;
	private Transform[] _graphics;
	private float[] _spins;

	public void SetWheelGraphics(Transform car)
	{
		_wheels = car.GetComponentsInChildren<CarWheel>();
		_graphics = new Transform[_wheels.Length];
		_spins = new float[_wheels.Length];
		for (int i = 0; i < _wheels.Length; i++)
		{
			_graphics[i] = car.FindChild("Wheels/" + _wheels[i].name);
		}
	}

	void Update()
	{
		for (int i = 0; i < _wheels.Length; i++)
		{
			Transform graphic = _graphics[i];
			if (graphic == null)
			{
				continue;
			}
			WheelCollider wheel = _wheels[i].wheelCollider;
			Transform wheelTrans = wheel.transform;
			// rpm to degrees a second
			_spins[i] = (_spins[i] + wheel.rpm * 6 * Time.deltaTime) % 360;
			graphic.rotation = wheelTrans.rotation * Quaternion.Euler(_spins[i], wheel.steerAngle, 0);
			WheelHit hit;
			if (wheel.GetGroundHit(out hit))
			{
				graphic.position = hit.point + wheelTrans.up * wheel.radius;
			}
			else
			{
				graphic.position = wheelTrans.position - wheelTrans.up * wheel.suspensionDistance;
			}
		}
	}
}
