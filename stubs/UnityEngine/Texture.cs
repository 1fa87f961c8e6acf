// Stand-in for UnityEngine.Texture: an image (no pixels here).
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
