// Stand-in for UnityEngine.Screen and its enums: the device screen.
namespace UnityEngine
{
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	// 0 is no reading yet: CarController starts from it, so that a first Portrait reading still counts as a change.
	public enum DeviceOrientation { Portrait = 1, PortraitUpsideDown, FaceUp }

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
