// Stand-in for UnityEngine.Shader: a shader known by name.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Find makes any unknown name, unlike Unity, which returns null.
	/// </summary>
	public class Shader : Object
	{
		static Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!_found.TryGetValue(name, out s)) _found[name] = s = new Shader { name = name };
			return s;
		}

		public static void WarmupAllShaders() { }
	}
}
