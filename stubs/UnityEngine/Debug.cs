// Stands in for UnityEngine.Debug: log lines go to stdout.

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// A settable field here, false by default; Unity's is read-only.
		/// </summary>
		public static bool isDebugBuild;

		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
	}
}
