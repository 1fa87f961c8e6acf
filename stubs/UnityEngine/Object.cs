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
			bool aNull = (object)a == null || a._destroyed, bNull = (object)b == null || b._destroyed;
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
			// A child object marks its root to be kept, whereas Unity keeps only root objects and
			// warns when given a child.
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
			Object[] found = Found(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Only components are gathered, so asking for GameObject gives an empty array here, unlike
		/// Unity, which returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) { return (Object[])Found(type).Clone(); }

		static Dictionary<Type, KeyValuePair<int, Object[]>> _found = new Dictionary<Type, KeyValuePair<int, Object[]>>();

		// The active scene objects' components of the type, in scene order, kept while GameObject._version stays; not to be changed.
		internal static Object[] Found(Type type)
		{
			KeyValuePair<int, Object[]> kept;
			if (_found.TryGetValue(type, out kept) && kept.Key == GameObject._version) return kept.Value;
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject._scene)
			{
				if (!go || !go.active) continue;
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] all = found.ToArray();
			_found[type] = new KeyValuePair<int, Object[]>(GameObject._version, all);
			return all;
		}
	}
}
