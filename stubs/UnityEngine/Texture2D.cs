// Stand-in for UnityEngine.Texture2D: a 2D image (no pixels here).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
	}
}
