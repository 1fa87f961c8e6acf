using UnityEngine;

/// <summary>
/// The swipes that steer the car, sent to the car's steering listeners (the car and the tutorial).
/// </summary>
public class CarSteerGesture : Gesture
{
	protected override void Send(GestureData data)
	{
		foreach (MonoBehaviour behaviour in FindObjectsOfType(typeof(MonoBehaviour)))
		{
			ICarSteerInputInterface listener = behaviour as ICarSteerInputInterface;
			if (listener != null)
			{
				listener.setGestureData(data);
			}
		}
	}
}
