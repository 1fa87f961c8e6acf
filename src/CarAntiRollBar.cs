using UnityEngine;

/// <summary>
/// An anti-roll bar between two wheels of an axle: the more one side's suspension is compressed
/// than the other's, the harder the bar pulls the body down on the extended side and up on the
/// compressed one. Bias shares the force between left (0) and right (1). In strict mode the bar
/// works only while both wheels are on the ground.
/// </summary>
public class CarAntiRollBar : MonoBehaviour
{
	public WheelCollider WheelL;
	public WheelCollider WheelR;
	public float AntiRoll;
	public float AntiRollBias;
	public bool StrictMode;
	public float AntiRollFactor = 1;

	void FixedUpdate()
	{
		if (rigidbody.isKinematic)
		{
			return;
		}
		bool groundedL;
		bool groundedR;
		float travelL = GetTravel(WheelL, out groundedL);
		float travelR = GetTravel(WheelR, out groundedR);
		if (StrictMode && !(groundedL && groundedR))
		{
			return;
		}
		float force = (travelL - travelR) * AntiRoll * AntiRollFactor;
		if (groundedL)
		{
			rigidbody.AddForceAtPosition(WheelL.transform.up * -force * (1 - AntiRollBias) * 2, WheelL.transform.position);
		}
		if (groundedR)
		{
			rigidbody.AddForceAtPosition(WheelR.transform.up * force * AntiRollBias * 2, WheelR.transform.position);
		}
	}

	// 0 when the suspension is fully compressed, 1 when fully extended or in the air.
	private float GetTravel(WheelCollider wheel, out bool grounded)
	{
		WheelHit hit;
		grounded = wheel.GetGroundHit(out hit);
		if (!grounded)
		{
			return 1;
		}
		float distance = Vector3.Dot(wheel.transform.position - hit.point, wheel.transform.up);
		return Mathf.Clamp01((distance - wheel.radius) / wheel.suspensionDistance);
	}
}
