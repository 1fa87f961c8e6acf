// Stand-in for UnityEngine.SystemInfo: the device's description.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem = "Android OS 2.3.6 / API-10";
		public static int processorCount = System.Environment.ProcessorCount;
	}
}
