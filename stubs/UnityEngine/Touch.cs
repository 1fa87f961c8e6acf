// Stand-in for UnityEngine.Touch and TouchPhase: one finger on the screen.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}
}
