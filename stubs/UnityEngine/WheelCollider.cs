// Stand-in for UnityEngine.WheelCollider: a wheel that finds the ground below it and rests on it.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.1f;
		public float steerAngle;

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

		// Called by Physics.Step before the bodies move: a wheel over the ground within its suspension's reach pushes
		// its body back at the contact point as far as that point would sink in this step, so the ground also stops
		// the body rolling into it.
		internal bool Touches(out RaycastHit ray)
		{
			Rigidbody rb = attachedRigidbody;
			ray = new RaycastHit();
			return rb && !rb.isKinematic && Physics.Cast(transform.position, -transform.up, radius + suspensionDistance, ~0, rb, false, out ray);
		}

		internal void Contact(RaycastHit ray, float dt)
		{
			Rigidbody rb = attachedRigidbody;
			float into = Vector3.Dot(rb.GetPointVelocity(ray.point), ray.normal) + Mathf.Max(ray.distance - radius, 0f) / dt;
			// The body's inertia is taken as its mass about every axis (as Rigidbody does).
			if (into < 0f) rb.Push(ray.normal * (-into * rb.mass / (1f + Vector3.Cross(ray.point - rb.worldCenterOfMass, ray.normal).sqrMagnitude)), ray.point);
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
