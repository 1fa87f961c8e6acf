// Stand-in for UnityEngine.WheelCollider: a wheel that finds the ground below it and rests on it.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.1f;
		public float motorTorque, brakeTorque, steerAngle;

		public bool isGrounded { get { WheelHit hit; return GetGroundHit(out hit); } }

		// Turns a minute at the speed the body moves along the wheel.
		public float rpm
		{
			get
			{
				Rigidbody rb = attachedRigidbody;
				if (!rb) return 0f;
				Vector3 dir = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
				return Vector3.Dot(rb.GetPointVelocity(transform.position), dir) / (2f * Mathf.PI * radius) * 60f;
			}
		}

		// Ground within the suspension's reach under the wheel's centre, this body's own colliders aside.
		public bool GetGroundHit(out WheelHit hit)
		{
			RaycastHit ray;
			bool found = Physics.Cast(transform.position, -transform.up, suspensionDistance + radius, ~0, attachedRigidbody, false, out ray);
			hit = new WheelHit { point = ray.point, normal = ray.normal, collider = ray.collider };
			return found;
		}

		// Called by Physics.Step: a wheel sunk into the ground lifts its body out and stops it falling further.
		internal void Support()
		{
			Rigidbody rb = attachedRigidbody;
			RaycastHit ray;
			if (!rb || rb.isKinematic || !Physics.Cast(transform.position, -transform.up, radius, ~0, rb, false, out ray)) return;
			rb.transform.position += ray.normal * (radius - ray.distance);
			float into = Vector3.Dot(rb.velocity, ray.normal);
			if (into < 0f) rb.velocity -= ray.normal * into;
		}
	}
}
