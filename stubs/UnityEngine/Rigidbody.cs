// Stand-in for UnityEngine.Rigidbody: a body whose forces Physics.Step integrates into velocity and position.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool isKinematic, useGravity = true, useConeFriction;
		// Forces and torques gathered since the last step, and instant velocity changes.
		Vector3 _force, _torque, _dv, _dw;

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: _force += force; break;
				case ForceMode.Acceleration: _force += force * mass; break;
				case ForceMode.Impulse: _dv += force / mass; break;
				default: _dv += force; break;
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			// The body's inertia is taken as its mass about every axis.
			Vector3 torque = Vector3.Cross(position - worldCenterOfMass, force);
			switch (mode)
			{
				case ForceMode.Force: _torque += torque; break;
				case ForceMode.Acceleration: _torque += torque * mass; break;
				case ForceMode.Impulse: _dw += torque / mass; break;
				default: _dw += torque; break;
			}
		}

		// Pushes away from the explosion, less with distance, nothing beyond the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 center = worldCenterOfMass;
			float distance = Vector3.Distance(center, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = (center - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce(dir * explosionForce * falloff);
		}

		// The step's forces into velocity (Physics.Step, before the wheels' contacts).
		internal void Accelerate(float dt)
		{
			if (!isKinematic)
			{
				if (useGravity) velocity += Physics.gravity * dt;
				velocity = (velocity + _force / mass * dt + _dv) * Mathf.Clamp01(1f - drag * dt);
				angularVelocity = (angularVelocity + _torque / mass * dt + _dw) * Mathf.Clamp01(1f - angularDrag * dt);
				if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			}
			_force = _torque = _dv = _dw = Vector3.zero;
		}

		// A push that changes the motion at once: an impulse at a world point.
		internal void Push(Vector3 impulse, Vector3 worldPoint)
		{
			velocity += impulse / mass;
			angularVelocity += Vector3.Cross(worldPoint - worldCenterOfMass, impulse) / mass;
		}

		internal void Move(float dt)
		{
			if (!isKinematic)
			{
				Transform t = transform;
				Vector3 com = worldCenterOfMass;
				if (angularVelocity.sqrMagnitude > 0f)
				{
					Quaternion turn = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity);
					t.rotation = turn * t.rotation;
					t.position = com + turn * (t.position - com);
				}
				t.position += velocity * dt;
			}
		}
	}
}
