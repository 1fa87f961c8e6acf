// Stand-in helper (not Unity API): the device's files folder, GAME_FILES_DIR or "files" under the working folder.
using System;
using System.IO;

namespace UnityEngine
{
	internal static class Device
	{
		public static string FilesDir
		{
			get { return Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_FILES_DIR") ?? "files").FullName; }
		}
	}
}
