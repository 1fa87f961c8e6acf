// Stand-in for UnityEngine.Input: touches, keys and tilt that the host and tests feed in; a phone has no mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

		public static bool multiTouchEnabled = true;
		// The device lies flat: no tilt.
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
		public static DeviceOrientation deviceOrientation = DeviceOrientation.FaceUp;

		public static Touch[] touches { get { return _touches.Length == 0 ? _touches : (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }

		public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		// Stand-in only: what the device reports this frame; cleared by EndFrame.
		public static void SetTouches(params Touch[] touches) { _touches = touches; }
		public static void SetKeyUp(KeyCode key) { _keysUp.Add(key); }

		// Called by EngineLoop at the end of each frame.
		internal static void EndFrame()
		{
			_touches = new Touch[0];
			_keysUp.Clear();
		}
	}
}
