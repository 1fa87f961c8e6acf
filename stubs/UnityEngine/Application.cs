// Stands in for UnityEngine.Application: levels (built by what the host registers per scene name), quitting, URLs, paths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		static List<string> _sceneNames = new List<string>();
		static Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		static List<(AsyncOperation op, string name, bool additive)> _pending = new List<(AsyncOperation, string, bool)>();

		public static int loadedLevel { get; private set; }
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// This value can be set and starts as reachable by local network, whereas Unity's is
		/// read-only and reports the device's connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get { return Device.FilesDir; } }

		// Stand-in only: what builds the named scene's objects; scenes are indexed in the order they are registered.
		public static void RegisterScene(string name, Action build)
		{
			if (!_builders.ContainsKey(name)) _sceneNames.Add(name);
			_builders[name] = build;
		}

		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }

		static AsyncOperation Queue(string name, bool additive)
		{
			if (!_builders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			_pending.Add((op, name, additive));
			return op;
		}

		internal static void LoadPending()
		{
			while (_pending.Count > 0)
			{
				var load = _pending[0];
				_pending.RemoveAt(0);
				if (!load.additive)
				{
					foreach (GameObject go in GameObject._scene.ToArray())
						if (go && go.transform._parent == null && !go._keepOnLoad) go.DestroyNow();
				}
				_builders[load.name]();
				load.op.progress = 1f;
				load.op.isDone = true;
				if (load.additive) continue;
				loadedLevel = _sceneNames.IndexOf(load.name);
				EngineLoop.Broadcast("OnLevelWasLoaded", loadedLevel);
			}
		}

		internal static void Forget()
		{
			_pending.Clear();
			loadedLevel = 0;
			targetFrameRate = 0;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			EngineLoop.HasQuit = true;
		}

		/// <summary>
		/// This only writes the address to the log, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}
}
