// Stand-in for UnityEngine.Gizmos: editor drawing, nothing is drawn.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
