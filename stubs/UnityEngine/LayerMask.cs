// Stand-in for UnityEngine.LayerMask: a set of layers (bit per layer) and the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Player", "Mutant", "Obstacle" };

		public int value;

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(_names, layerName); }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
	}
}
