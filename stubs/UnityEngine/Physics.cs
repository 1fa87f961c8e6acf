// Stand-in for UnityEngine.Physics: ray and sphere tests against the box colliders, and the fixed step that moves bodies and reports contacts.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<long> _touching = new HashSet<long>();

		static bool Usable(BoxCollider box, int layerMask) { return box.enabled && (layerMask & 1 << box.gameObject.layer) != 0; }

		/// <summary>
		/// Only BoxColliders are searched here and in Cast, so other collider shapes are never hit,
		/// unlike Unity, which also tests spheres, capsules, meshes and the rest.
		/// </summary>
		static List<BoxCollider> Boxes(int layerMask)
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (BoxCollider box in Object.Found(typeof(BoxCollider)))
				if (Usable(box, layerMask)) boxes.Add(box);
			return boxes;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, distance, layerMask, null, true, out hitInfo);
		}

		internal static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, Rigidbody ignore, bool triggers, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			bool found = false, ignores = ignore, reaches = float.IsFinite(distance);
			Vector3 end = reaches ? origin + direction * distance : origin;
			foreach (BoxCollider box in Object.Found(typeof(BoxCollider)))
			{
				float d;
				Vector3 n;
				if (!Usable(box, layerMask) || (!triggers && box.isTrigger) || (ignores && ReferenceEquals(box.attachedRigidbody, ignore))) continue;
				if (reaches && box.Apart(origin, end)) continue;
				if (!box.Hit(origin, direction, distance, out d, out n)) continue;
				distance = d;
				hitInfo = new RaycastHit { point = origin + direction * d, normal = n, distance = d, collider = box };
				found = true;
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			Vector3 reach = new Vector3(radius, radius, radius);
			return Boxes(layerMask).FindAll(b => !b.Apart(position - reach, position + reach) && b.Overlaps(position, radius)).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			Vector3 reach = new Vector3(radius, radius, radius);
			return Boxes(layerMask).Exists(b => !b.Apart(position - reach, position + reach) && b.Overlaps(position, radius));
		}

		// Called by EngineLoop each fixed step.
		internal static void Step(float deltaTime)
		{
			Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody)), wheels = Object.FindObjectsOfType(typeof(WheelCollider));
			foreach (Rigidbody rb in bodies) rb.Accelerate(deltaTime);
			List<WheelCollider> onGround = new List<WheelCollider>();
			List<RaycastHit> contacts = new List<RaycastHit>();
			RaycastHit contact;
			foreach (WheelCollider wheel in wheels)
				if (wheel.enabled && wheel.Touches(out contact))
				{
					onGround.Add(wheel);
					contacts.Add(contact);
				}
			// A few rounds, as each wheel's push changes the motion at the others.
			for (int round = 0; round < 10; round++)
				for (int i = 0; i < onGround.Count; i++) onGround[i].Contact(contacts[i], deltaTime);
			foreach (Rigidbody rb in bodies) rb.Move(deltaTime);
			foreach (WheelCollider wheel in wheels)
				if (wheel.enabled) wheel.Support();

			// Overlapping boxes only raise messages and are never pushed apart, whereas Unity
			// resolves such contacts.
			List<BoxCollider> boxes = Boxes(~0);
			Vector3[] min = new Vector3[boxes.Count], max = new Vector3[boxes.Count];
			Rigidbody[] attached = new Rigidbody[boxes.Count];
			for (int i = 0; i < boxes.Count; i++)
			{
				boxes[i].KeptBounds(out min[i], out max[i]);
				attached[i] = boxes[i].attachedRigidbody;
			}
			HashSet<long> touching = new HashSet<long>();
			List<BoxCollider[]> entered = new List<BoxCollider[]>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					Rigidbody ra = attached[i], rb = attached[j];
					if (ra == rb) continue;
					if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y || min[i].z > max[j].z || min[j].z > max[i].z) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? !ra && !rb : !(ra && !ra.isKinematic) && !(rb && !rb.isKinematic)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = (long)System.Math.Min(ia, ib) << 32 | (uint)System.Math.Max(ia, ib);
					touching.Add(key);
					if (!_touching.Contains(key)) entered.Add(new BoxCollider[] { a, b });
				}
			_touching = touching;

			// Only the enter messages are sent; Unity also sends OnCollisionStay, OnCollisionExit,
			// OnTriggerStay and OnTriggerExit, which this stub never does.
			foreach (BoxCollider[] pair in entered)
			{
				bool trigger = pair[0].isTrigger || pair[1].isTrigger;
				for (int k = 0; k < 2; k++)
				{
					Collider self = pair[k], other = pair[1 - k];
					if (!self || !other) continue;
					object arg = trigger ? (object)other : new Collision { collider = other };
					string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
					self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
					Rigidbody body = self.attachedRigidbody;
					if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
