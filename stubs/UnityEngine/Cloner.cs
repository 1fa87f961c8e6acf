// Stand-in helper (not Unity API): Instantiate's deep copy of a GameObject tree, references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		// Copies original's object and its children into the scene; returns the copy of want (a GameObject or a component in it).
		public static Object CloneTree(Transform original, Object want)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Transform copy = CopyNodes(original, null, map);
			copy.gameObject.name = original.gameObject.name + "(Clone)";
			copy.localPosition = original.position;
			copy.localRotation = original.rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Enter(copy);
			return (Object)map[want];
		}

		static Transform CopyNodes(Transform t, Transform parent, Dictionary<object, object> map)
		{
			GameObject src = t.gameObject;
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag;
			go.layer = src.layer;
			go._active = src._active;
			map[src] = go;
			map[t] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = t.localPosition;
			go.transform.localRotation = t.localRotation;
			go.transform.localScale = t.localScale;
			foreach (Component c in src._components)
				if (!(c is Transform)) map[c] = go.AddRaw(c.GetType());
			foreach (Transform child in t._children) CopyNodes(child, go.transform, map);
			return go.transform;
		}

		static void Enter(Transform t)
		{
			GameObject go = t.gameObject;
			go._asset = false;
			GameObject._scene.Add(go);
			GameObject._version++;
			foreach (Component c in go._components.ToArray())
			{
				c.OnAdded();
				if (go._active) c.OnActivated();
			}
			foreach (Transform child in t._children.ToArray()) Enter(child);
		}

		// Engine types keep all their state; game scripts keep what Unity serializes (public or [SerializeField] fields).
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
			}
			if (src is Behaviour) ((Behaviour)dst)._enabled = ((Behaviour)src)._enabled;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.Assembly != typeof(object).Assembly && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine");
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Delegate) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			Type t = v.GetType();
			if (v is Array && t.GetArrayRank() == 1)
			{
				Array a = (Array)v, c = (Array)a.Clone();
				map[v] = c;
				for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map), i);
				return c;
			}
			if (v is IList && t.IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(t);
				map[v] = c;
				foreach (object item in (IList)v) c.Add(Copy(item, map));
				return c;
			}
			if (v is IDictionary && t.IsGenericType)
			{
				IDictionary c = (IDictionary)Activator.CreateInstance(t);
				map[v] = c;
				foreach (DictionaryEntry e in (IDictionary)v) c[Copy(e.Key, map)] = Copy(e.Value, map);
				return c;
			}
			if (t.Assembly == typeof(object).Assembly) return v;
			object o = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = o;
			// Every field of a plain object is copied here, private ones too, and a second
			// reference to an object already copied gets that same copy; Unity's serializer copies
			// only public or [SerializeField] fields of a [Serializable] class, and it writes each
			// reference out as a separate copy of the field's declared type.
			for (; t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(o, Copy(f.GetValue(v), map));
			return o;
		}
	}
}
