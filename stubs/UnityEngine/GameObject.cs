// Stands in for UnityEngine.GameObject: a named node of the scene with its components and Unity 3 active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> _scene = new List<GameObject>();
		// Goes up whenever the scene's objects, their components, active flags or parents change (FindObjectsOfType and
		// Collider.attachedRigidbody keep their answers until then).
		internal static int _version;
		internal List<Component> _components = new List<Component>();
		internal bool _active = true, _asset, _keepOnLoad;
		Transform _transform;

		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_asset = asset;
			_transform = (Transform)AddRaw(typeof(Transform));
			if (!asset) _scene.Add(this);
			_version++;
		}

		public Transform transform { get { return _transform; } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool active { get { return _active; } set { SetActive(value); } }

		/// <summary>
		/// Only this object's components are told; unlike SetActive in Unity 4 and later, the
		/// children under it keep their state and keep running.
		/// </summary>
		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			_version++;
			if (_asset) return;
			foreach (Component c in _components.ToArray())
			{
				if (value) c.OnActivated(); else c.OnDeactivated();
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in _transform._children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			_components.Add(c);
			_version++;
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component c = AddRaw(type);
			if (!_asset)
			{
				c.OnAdded();
				if (_active) c.OnActivated();
			}
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(_transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) where T : Component
		{
			if (t.gameObject._active)
				foreach (Component c in t.gameObject._components)
					if (c is T && !c._destroyed) found.Add((T)c);
			foreach (Transform child in t._children) Collect(child, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in _components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb._destroyed) received |= mb.Message(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in _scene)
				if (go && go._active && PathEndsAt(go._transform, parts, name.StartsWith("/"))) return go;
			return null;
		}

		static bool PathEndsAt(Transform t, string[] parts, bool fromRoot)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t._parent)
				if (t == null || t.name != parts[i]) return false;
			return !fromRoot || t == null;
		}

		internal override void DestroyNow()
		{
			if (_destroyed) return;
			foreach (Transform child in _transform._children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in _components.ToArray())
				if (c != _transform) c.DestroyNow();
			_transform.SetParent(null, false);
			_transform._destroyed = true;
			_destroyed = true;
			_scene.Remove(this);
			_version++;
		}
	}
}
