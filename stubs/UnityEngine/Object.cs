// Stands in for UnityEngine.Object: base of engine objects, with Unity's null rule (a destroyed object equals null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		int _id = ++_nextId;
		string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return _id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { if (obj) EngineLoop._destroys.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }

		internal virtual void DestroyNow() { _destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject._keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null) return Cloner.CloneTree(go.transform, go);
			Component c = original as Component;
			if (c != null) return Cloner.CloneTree(c.transform, c);
			Object copy = (Object)Activator.CreateInstance(original.GetType());
			Cloner.CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject._scene.ToArray())
			{
				if (!go || !go.active) continue;
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
