// Stands in for UnityEngine.Resources: loads the JSON assets under Resources/ and maps them onto classes by field name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		static Dictionary<string, Type> _types = new Dictionary<string, Type>();

		static string Folder
		{
			get { return Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		internal static void Forget() { _cache.Clear(); }

		public static Object Load(string path)
		{
			Object asset;
			if (_cache.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(Folder, path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				return (Object)Read(doc.RootElement, typeof(Object), null, path);
		}

		/// <summary>
		/// Does nothing here, whereas Unity unloads assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		static Type FindType(string name)
		{
			Type t;
			if (_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = a.GetType(name) ?? a.GetType("UnityEngine." + name)) != null) break;
			if (t == null) throw new UnityException("Resources: no class " + name);
			return _types[name] = t;
		}

		// root is the prefab whose {"$path": "a/b"} references are being read; cachePath names a top-level asset.
		static object Read(JsonElement e, Type type, Transform root, string cachePath)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Null: return null;
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.String: return type.IsEnum ? Enum.Parse(type, e.GetString(), true) : e.GetString();
				case JsonValueKind.Number: return type.IsEnum ? Enum.ToObject(type, e.GetInt64()) : Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					List<object> items = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) items.Add(Read(x, item, root, null));
					IList list = type.IsArray ? Array.CreateInstance(item, items.Count) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < items.Count; i++)
						if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
					return list;
			}
			JsonElement v;
			if (e.TryGetProperty("$ref", out v)) return AsType(Load(v.GetString()), type);
			if (e.TryGetProperty("$path", out v)) return AsType(v.GetString() == "" ? root : root.Find(v.GetString()), type);
			if (e.TryGetProperty("$type", out v)) type = FindType(v.GetString());
			if (type == typeof(GameObject)) return BuildPrefab(e, cachePath);
			object o = Activator.CreateInstance(type);
			if (o is Object)
			{
				((Object)o).name = cachePath == null ? "" : Path.GetFileName(cachePath);
				if (cachePath != null) _cache[cachePath] = (Object)o;
			}
			Fill(o, e, root);
			return o;
		}

		static object AsType(Object found, Type type)
		{
			GameObject go = found is Component ? ((Component)found).gameObject : found as GameObject;
			if (go == null || type.IsInstanceOfType(found)) return found;
			return type == typeof(GameObject) ? go : go.GetComponent(type);
		}

		static void Fill(object o, JsonElement e, Transform root)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (p.Name.StartsWith("$")) continue;
				FieldInfo f = null;
				for (Type t = o.GetType(); f == null && t != null; t = t.BaseType)
					f = t.GetField(p.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				PropertyInfo prop = f == null ? o.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (f != null) f.SetValue(o, Read(p.Value, f.FieldType, root, null));
				else if (prop != null && prop.CanWrite) prop.SetValue(o, Read(p.Value, prop.PropertyType, root, null));
				else Debug.LogWarning("Resources: " + o.GetType().Name + " has no field " + p.Name);
			}
		}

		// {"$type":"GameObject","name","tag","layer","active","components":[{"$type":..., fields}],"children":[...]}
		static GameObject BuildPrefab(JsonElement e, string cachePath)
		{
			List<KeyValuePair<Component, JsonElement>> fills = new List<KeyValuePair<Component, JsonElement>>();
			GameObject go = BuildNode(e, null, fills);
			if (cachePath != null) _cache[cachePath] = go;
			foreach (KeyValuePair<Component, JsonElement> f in fills) Fill(f.Key, f.Value, go.transform);
			return go;
		}

		static GameObject BuildNode(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fills)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("active", out v)) go._active = v.GetBoolean();
			go.transform.SetParent(parent, false);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					Type t = FindType(c.GetProperty("$type").GetString());
					fills.Add(new KeyValuePair<Component, JsonElement>(t == typeof(Transform) ? go.transform : go.AddRaw(t), c));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) BuildNode(c, go.transform, fills);
			return go;
		}
	}
}
