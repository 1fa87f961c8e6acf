// Stand-in for UnityEngine.Screen and its enums: the device screen.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
}
