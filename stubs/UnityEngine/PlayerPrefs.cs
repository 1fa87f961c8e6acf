// Stands in for UnityEngine.PlayerPrefs: string preferences kept in playerprefs.json in the device's files folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (_prefs == null)
				{
					string file = Path.Combine(Device.FilesDir, "playerprefs.json");
					_prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return _prefs;
			}
		}

		internal static void Forget() { _prefs = null; }

		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static string GetString(string key, string defaultValue) { string v; return Prefs.TryGetValue(key, out v) ? v : defaultValue; }

		public static void Save() { File.WriteAllText(Path.Combine(Device.FilesDir, "playerprefs.json"), JsonSerializer.Serialize(Prefs)); }
	}
}
