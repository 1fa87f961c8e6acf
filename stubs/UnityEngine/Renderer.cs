// Stand-in for UnityEngine.Renderer: whether an object is shown and with which material (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool _ownMaterial;

		// The first use gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!_ownMaterial && sharedMaterial != null)
				{
					sharedMaterial = sharedMaterial.Copy();
					_ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; _ownMaterial = true; }
		}
	}
}
