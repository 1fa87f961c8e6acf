// Stand-in for UnityEngine.AnimationState: a clip's playback in an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		internal bool _playing;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed = 1f, time;
		public float length { get { return clip.length; } }
	}
}
