// Stand-in for UnityEngine.RenderSettings and FogMode: the scene's fog.
namespace UnityEngine
{
	public enum FogMode { Linear, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}
}
