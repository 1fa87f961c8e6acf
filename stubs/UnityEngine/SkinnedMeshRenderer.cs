// Stand-in for UnityEngine.SkinnedMeshRenderer: the renderer of an animated model.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
