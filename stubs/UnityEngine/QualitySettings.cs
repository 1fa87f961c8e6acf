// Stand-in for UnityEngine.QualitySettings: the current quality level (0 lowest).
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int _level = 2;

		public static int GetQualityLevel() { return _level; }
		public static void SetQualityLevel(int index) { _level = index; }
	}
}
