/*
 * Mutable copy of a Unity Touch's fields, filled by the Touch constructor or by the implicit
 * conversion that lets a Touch be assigned straight to a TouchPoint.
 */
using UnityEngine;

public class TouchPoint
{
	/// <summary>
	/// A default-constructed point keeps these values: fingerId -1, zero vectors and phase
	/// Canceled.
	/// </summary>
	public int fingerId = -1;
	public Vector2 position = Vector2.zero;
	public Vector2 deltaPosition = Vector2.zero;
	public float deltaTime;
	public int tapCount;
	public TouchPhase phase = TouchPhase.Canceled;
	
	public TouchPoint()
	{
	}
	public TouchPoint( Touch touch )
	{
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
		tapCount = touch.tapCount;
		phase = touch.phase;
	}
	public static implicit operator TouchPoint( Touch touch )
	{
		return new TouchPoint( touch );
	}
}
