// Stands in for UnityEngine.Transform: the parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		// Stand-in bookkeeping: the count of local changes (values or parent) so far, and this transform's last one.
		static long _moves;
		long _moved;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; _moved = ++_moves; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; _moved = ++_moves; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; _moved = ++_moves; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); _moved = ++_moves; } }

		// The last local change of this transform or its parents: the world values stay the same as long as it does.
		internal long LastMove()
		{
			long last = _moved;
			for (Transform t = _parent; (object)t != null; t = t._parent)
				if (t._moved > last) last = t._moved;
			return last;
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); _moved = ++_moves; }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; _moved = ++_moves; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Internal in this stub, while Unity's Transform.lossyScale is public.
		/// </summary>
		internal Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Vector3 o = TransformPoint(Vector3.zero), x = TransformPoint(Vector3.right) - o, y = TransformPoint(Vector3.up) - o, z = TransformPoint(Vector3.forward) - o;
				Matrix4x4 m = new Matrix4x4();
				m.m00 = x.x; m.m01 = y.x; m.m02 = z.x; m.m03 = o.x;
				m.m10 = x.y; m.m11 = y.y; m.m12 = z.y; m.m13 = o.y;
				m.m20 = x.z; m.m21 = y.z; m.m22 = z.z; m.m23 = o.z;
				m.m33 = 1f;
				return m;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			p = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(_localRotation) * (p - _localPosition);
			return new Vector3(p.x / _localScale.x, p.y / _localScale.y, p.z / _localScale.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate(Vector3 eulerAngles) { _localRotation = _localRotation * Quaternion.Euler(eulerAngles); _moved = ++_moves; }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		/// <summary>
		/// Internal here, while Unity's Transform.SetParent(parent, worldPositionStays) is public.
		/// </summary>
		internal void SetParent(Transform newParent, bool keepWorld)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)_parent != null) _parent._children.Remove(this);
			_parent = newParent;
			_moved = ++_moves;
			GameObject._version++;
			if ((object)newParent != null) newParent._children.Add(this);
			if (!keepWorld) return;
			position = pos;
			rotation = rot;
			if (newParent != null)
			{
				Vector3 ps = newParent.lossyScale;
				_localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			else _localScale = scale;
		}

		public int childCount { get { return _children.Count; } }
		public int GetChildCount() { return _children.Count; }
		public Transform GetChild(int index) { return _children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t._children)
					if (child.name == part) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}
}
