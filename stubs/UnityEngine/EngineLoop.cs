// Stand-in only (not Unity API): the engine's frame loop that the host and the tests drive.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 30f;
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		// The scripts whose Start has not run yet, in _behaviours order.
		internal static List<MonoBehaviour> _unstarted = new List<MonoBehaviour>();
		// Goes up when a script joins _behaviours; Receivers keeps its lists until then.
		internal static int _added;
		static Dictionary<string, KeyValuePair<int, MonoBehaviour[]>> _receivers = new Dictionary<string, KeyValuePair<int, MonoBehaviour[]>>();
		internal static List<Coroutine> _coroutines = new List<Coroutine>();
		internal static List<MonoBehaviour.Invocation> _invokes = new List<MonoBehaviour.Invocation>();
		internal static List<Object> _destroys = new List<Object>();
		static float _fixedTime;

		public static bool HasQuit { get; internal set; }

		static bool Runs(MonoBehaviour mb) { return !mb._destroyed && mb._enabled && mb._gameObject._active; }

		// The scripts (in _behaviours order) whose class has the method.
		static MonoBehaviour[] Receivers(string message)
		{
			KeyValuePair<int, MonoBehaviour[]> kept;
			if (_receivers.TryGetValue(message, out kept) && kept.Key == _added) return kept.Value;
			MonoBehaviour[] found = _behaviours.FindAll(mb => mb.FindMethod(message) != null).ToArray();
			_receivers[message] = new KeyValuePair<int, MonoBehaviour[]>(_added, found);
			return found;
		}

		static void Each(string message, bool started)
		{
			foreach (MonoBehaviour mb in Receivers(message))
				if (Runs(mb) && mb._started == started) mb.Call(message);
		}

		public static void Frame()
		{
			Application.LoadPending();
			Time._frame++;
			// Each frame lasts 1/30 s before scaling, instead of the measured frame time that
			// Unity uses.
			Time._deltaTime = FrameTime * Time.timeScale;
			Time._time += Time._deltaTime;
			// Real time moves on by exactly 1/30 s per frame here, whatever timeScale is, instead
			// of following the wall clock as Unity's real time does.
			Time._realtime += FrameTime;
			_behaviours.RemoveAll(mb => mb._destroyed);

			_unstarted.RemoveAll(mb => mb._started || mb._destroyed);
			foreach (MonoBehaviour mb in _unstarted.ToArray())
			{
				if (!Runs(mb) || mb._started) continue;
				mb._started = true;
				System.Collections.IEnumerator routine = mb.Call("Start") as System.Collections.IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			}

			Time._inFixedStep = true;
			while (Time.fixedDeltaTime > 0f && _fixedTime + Time.fixedDeltaTime <= Time._time)
			{
				_fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate", true);
				Physics.Step(Time.fixedDeltaTime);
			}
			Time._inFixedStep = false;

			Each("Update", true);

			foreach (MonoBehaviour.Invocation i in _invokes.ToArray())
			{
				if (i.cancelled || i.at > Time._time) continue;
				_invokes.Remove(i);
				if (!i.owner._destroyed && !i.owner.Message(i.name, null)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}

			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._owner._destroyed) co._done = true;
				if (!co._done && co.Ready) co.Step();
			}
			_coroutines.RemoveAll(co => co._done);

			Animation.Step(Time._deltaTime);
			Each("LateUpdate", true);

			Object[] destroys = _destroys.ToArray();
			_destroys.Clear();
			foreach (Object o in destroys)
				if (o) o.DestroyNow();
			Input.EndFrame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void RunSeconds(float s)
		{
			for (float end = Time._realtime + s; Time._realtime < end - FrameTime / 2; ) Frame();
		}

		// Sends a message to every running script (OnLevelWasLoaded, OnApplicationPause, OnApplicationQuit).
		public static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Runs(mb)) mb.Message(message, value);
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject._scene.ToArray())
				if (go && go.transform._parent == null) go.DestroyNow();
			GameObject._scene.Clear();
			GameObject._version++;
			_behaviours.Clear();
			_unstarted.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroys.Clear();
			_fixedTime = 0f;
			Time._time = Time._deltaTime = Time._realtime = 0f;
			Time._frame = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			HasQuit = false;
			Application.Forget();
			Resources.Forget();
			PlayerPrefs.Forget();
		}
	}
}
