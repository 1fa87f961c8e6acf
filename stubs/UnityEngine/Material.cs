// Stand-in for UnityEngine.Material: a shader and its named colours and textures (held, not drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>(), _scales = new Dictionary<string, Vector2>();

		public Color color { get { return _colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { _colors["_Color"] = value; } }
		public Vector2 mainTextureOffset { get { return _offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero; } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return _scales.TryGetValue("_MainTex", out Vector2 v) ? v : new Vector2(1f, 1f); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { _colors[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return _textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture value) { _textures[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 value) { _offsets[propertyName] = value; }
		public void SetTextureScale(string propertyName, Vector2 value) { _scales[propertyName] = value; }

		internal Material Copy()
		{
			Material m = new Material { name = name, shader = shader };
			m._colors = new Dictionary<string, Color>(_colors);
			m._textures = new Dictionary<string, Texture>(_textures);
			m._offsets = new Dictionary<string, Vector2>(_offsets);
			m._scales = new Dictionary<string, Vector2>(_scales);
			return m;
		}
	}
}
