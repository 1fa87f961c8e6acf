// Stand-in for UnityEngine.AnimationEvent: a function called on the animated object when its clip reaches time.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}
}
