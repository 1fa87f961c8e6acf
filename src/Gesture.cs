using UnityEngine;

/// <summary>
/// Reads swipes from the first touch: when the finger lifts, the swipe's direction (None when it
/// runs more up or down than sideways), length in pixels and speed in pixels a second are sent.
/// </summary>
public abstract class Gesture : MonoBehaviour
{
	public enum Direction
	{
		None,
		Left,
		Right,
	}

	public struct GestureData
	{
		public Direction direction;
		public float distance;
		public float speed;

		public GestureData(Direction direction, float distance)
		{
			this.direction = direction;
			this.distance = distance;
			speed = 0;
		}
	}

	private Vector2 _startPos;
	private float _startTime;

	void Update()
	{
		if (Input.touchCount == 0)
		{
			return;
		}
		Touch touch = Input.touches[0];
		if (touch.phase == TouchPhase.Began)
		{
			_startPos = touch.position;
			_startTime = Time.time;
		}
		else if (touch.phase == TouchPhase.Ended)
		{
			Vector2 delta = touch.position - _startPos;
			Direction direction = Mathf.Abs(delta.x) < Mathf.Abs(delta.y) ? Direction.None : delta.x < 0 ? Direction.Left : Direction.Right;
			GestureData data = new GestureData(direction, delta.magnitude);
			data.speed = data.distance / Mathf.Max(Time.time - _startTime, Time.deltaTime);
			Send(data);
		}
	}

	protected abstract void Send(GestureData data);
}
