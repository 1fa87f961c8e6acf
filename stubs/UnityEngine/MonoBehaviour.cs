// Stands in for UnityEngine.MonoBehaviour: script life cycle, messages by name, coroutines and Invoke, run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		static Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal bool _awake, _started, _enabledSent;
		Dictionary<string, MethodInfo> _byName;

		public bool useGUILayout = true;

		internal MethodInfo FindMethod(string methodName)
		{
			if (_byName == null && !_methods.TryGetValue(GetType(), out _byName)) _methods[GetType()] = _byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (_byName.TryGetValue(methodName, out found)) return found;
			for (Type t = GetType(); found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == methodName && m.GetParameters().Length <= (found == null ? 1 : 0)) found = m;
			return _byName[methodName] = found;
		}

		// Calls the named method (any visibility) with the value if it takes one; false if there is none.
		internal bool Message(string methodName, object value)
		{
			MethodInfo m = FindMethod(methodName);
			if (m == null) return false;
			Call(m, value);
			return true;
		}

		internal object Call(string methodName)
		{
			MethodInfo m = FindMethod(methodName);
			return m == null ? null : Call(m, null);
		}

		object Call(MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		internal override void OnAdded()
		{
			EngineLoop._behaviours.Add(this);
			EngineLoop._unstarted.Add(this);
			EngineLoop._added++;
		}

		internal override void OnActivated()
		{
			if (!_awake)
			{
				_awake = true;
				Call("Awake");
			}
			if (_enabled && !_enabledSent && !_destroyed && _gameObject._active)
			{
				_enabledSent = true;
				Call("OnEnable");
			}
		}

		internal override void OnDeactivated()
		{
			if (_enabledSent)
			{
				_enabledSent = false;
				Call("OnDisable");
			}
			if (!_gameObject._active) StopAllCoroutines();
		}

		internal override void DestroyNow()
		{
			if (_destroyed) return;
			if (_enabledSent)
			{
				_enabledSent = false;
				Call("OnDisable");
			}
			if (_awake) Call("OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
			_gameObject._components.Remove(this);
			GameObject._version++;
			_destroyed = true;
		}

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Begin((IEnumerator)Call(m, value), methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (!_gameObject._active)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			EngineLoop._coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in EngineLoop._coroutines)
				if (ReferenceEquals(co._owner, this) && co._name == methodName) co._done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineLoop._coroutines)
				if (ReferenceEquals(co._owner, this)) co._done = true;
		}
		#endregion

		#region Invoke
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float at;
			public bool cancelled;
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop._invokes.Add(new Invocation { owner = this, name = methodName, at = Time.time + time });
		}

		public void CancelInvoke()
		{
			foreach (Invocation i in EngineLoop._invokes)
				if (ReferenceEquals(i.owner, this)) i.cancelled = true;
			EngineLoop._invokes.RemoveAll(i => i.cancelled);
		}
		#endregion
	}
}
