using UnityEngine;

/// <summary>
/// One wheel's tyre. CarController asks for drive and brake as slips; the tyre turns them, and
/// the wheel's sideways slip, into grip forces on the car's body while the wheel is on the ground.
/// Grip rises with slip up to the peak slip; sideways past it the tyre drifts on drift friction.
/// </summary>
public class CarWheel : MonoBehaviour
{
	public WheelCollider wheelCollider;

	public float ForwardWheelFriction;
	public float SidewaysWheelFriction;
	public float SidewaysDriftFriction;
	public float StaticFrictionMax;
	public float BrakeForceFactor;
	public float MotorForceFactor;
	public float SidewaysForceFactor;
	public float PerformancePeak;
	public float MotorInput;
	public float BrakeInput;

	public float ForwardPeakSlip { get; private set; }
	public float ForwardMaxSlip { get; private set; }
	public float SidewaysPeakSlip { get; private set; }

	/// <summary>
	/// Sideways slip over the peak slip, signed: positive when the wheel slides to its right.
	/// </summary>
	public float SidewaysSlipRatio { get; private set; }

	void Awake()
	{
		wheelCollider = GetComponent<WheelCollider>();
	}

	/// <summary>
	/// Derives the slips from the parameters; call after changing them. A locked wheel slips at
	/// twice the peak.
	/// </summary>
	public void RecalculateStuff()
	{
		ForwardPeakSlip = PerformancePeak;
		ForwardMaxSlip = PerformancePeak * 2;
		SidewaysPeakSlip = StaticFrictionMax;
	}

	void FixedUpdate()
	{
		Rigidbody body = wheelCollider.attachedRigidbody;
		WheelHit hit;
		if (!wheelCollider.enabled || body.isKinematic || !wheelCollider.GetGroundHit(out hit))
		{
			SidewaysSlipRatio = 0;
			return;
		}

		Vector3 forward = Quaternion.AngleAxis(wheelCollider.steerAngle, transform.up) * transform.forward;
		Vector3 right = Vector3.Cross(transform.up, forward);
		Vector3 velocity = body.GetPointVelocity(hit.point);
		float forwardSpeed = Vector3.Dot(velocity, forward);
		float sidewaysSpeed = Vector3.Dot(velocity, right);
		SidewaysSlipRatio = sidewaysSpeed / SidewaysPeakSlip;

		// The car rests on four wheels.
		float load = body.mass * -Physics.gravity.y / 4;

		float drive = Mathf.Clamp(MotorInput / ForwardPeakSlip, -1, 1) * MotorForceFactor;
		float brake = Mathf.Clamp01(BrakeInput / ForwardPeakSlip) * BrakeForceFactor * -Mathf.Sign(forwardSpeed);
		float side = Mathf.Abs(SidewaysSlipRatio) < 1 ? -SidewaysSlipRatio * SidewaysWheelFriction : -Mathf.Sign(SidewaysSlipRatio) * SidewaysDriftFriction;

		Vector3 force = load * ((drive + brake) * ForwardWheelFriction * forward + side * SidewaysForceFactor * right);
		// Applied at the height of the centre of mass, so grip turns the car without rolling it.
		Vector3 at = transform.position + transform.up * Vector3.Dot(body.worldCenterOfMass - transform.position, transform.up);
		body.AddForceAtPosition(force, at);
	}
}
