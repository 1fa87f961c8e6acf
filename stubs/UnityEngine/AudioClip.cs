// Stand-in for UnityEngine.AudioClip: a sound known by its length in seconds (no samples here).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}
}
