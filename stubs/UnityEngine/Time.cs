// Stands in for UnityEngine.Time: game time, advanced by EngineLoop in fixed frame steps scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static float _time, _deltaTime, _realtime;
		internal static int _frame;
		internal static bool _inFixedStep;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return _realtime; } }
	}
}
