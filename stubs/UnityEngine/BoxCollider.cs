// Stand-in for UnityEngine.BoxCollider: a box (center, size) in the object's local space.
using System;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// The world box as last worked out, kept while the transforms, center and size stay.
		long _boundsAt = -1;
		Vector3 _boundsCenter, _boundsSize, _min, _max;
		float _span;

		public Vector3 extents { get { return size * 0.5f; } }

		// Where the ray (unit direction) first enters the box, within maxDistance; a ray starting inside misses.
		internal bool Hit(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin) - center;
			Vector3 d = t.InverseTransformPoint(origin + direction) - center - o;
			Vector3 e = extents;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
				if (Mathf.Abs(di) < 1e-8f)
				{
					if (oi < -ei || oi > ei) return false;
					continue;
				}
				float t0 = (-ei - oi) / di, t1 = (ei - oi) / di;
				if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
				if (t0 > near) { near = t0; axis = i; }
				if (t1 < far) far = t1;
			}
			if (near > far || near < 0f || near > maxDistance) return false;
			distance = near;
			float sign = -Mathf.Sign(axis == 0 ? d.x : axis == 1 ? d.y : d.z);
			normal = t.TransformDirection(axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign));
			return true;
		}

		internal bool Overlaps(Vector3 sphereCenter, float radius)
		{
			Transform t = transform;
			Vector3 p = t.InverseTransformPoint(sphereCenter) - center, e = extents;
			Vector3 closest = new Vector3(Mathf.Clamp(p.x, -e.x, e.x), Mathf.Clamp(p.y, -e.y, e.y), Mathf.Clamp(p.z, -e.z, e.z));
			return (t.TransformPoint(closest + center) - sphereCenter).sqrMagnitude <= radius * radius;
		}

		internal void KeptBounds(out Vector3 min, out Vector3 max)
		{
			long moved = transform.LastMove();
			if (moved > _boundsAt || !Same(center, _boundsCenter) || !Same(size, _boundsSize))
			{
				WorldBounds(out _min, out _max);
				_span = Size(_min) + Size(_max);
				_boundsAt = moved;
				_boundsCenter = center;
				_boundsSize = size;
			}
			min = _min;
			max = _max;
		}

		static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

		// True when the box spanned by a and b is clear of the world box by more than rounding could blur (Hit and
		// Overlaps would miss it).
		internal bool Apart(Vector3 a, Vector3 b)
		{
			Vector3 min, max;
			KeptBounds(out min, out max);
			float m = 0.01f + 1e-4f * (Size(a) + Size(b) + _span);
			return Math.Min(a.x, b.x) > max.x + m || Math.Max(a.x, b.x) < min.x - m || Math.Min(a.y, b.y) > max.y + m || Math.Max(a.y, b.y) < min.y - m || Math.Min(a.z, b.z) > max.z + m || Math.Max(a.z, b.z) < min.z - m;
		}

		static float Size(Vector3 v) { return Math.Abs(v.x) + Math.Abs(v.y) + Math.Abs(v.z); }

		// The world-space axis-aligned box around the turned box.
		internal void WorldBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			Vector3 e = extents;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
	}
}
