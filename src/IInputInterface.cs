/*
 * Receives input as Gesture.GestureData through its one setter method.
 */
using UnityEngine;

public interface IInputInterface
{
	void setGestureData (Gesture.GestureData data);
}
