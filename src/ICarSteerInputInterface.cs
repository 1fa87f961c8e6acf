using UnityEngine;

/**
 * @brief Interface to be implemented on scripts which acts as input
 * which modifies the outputs of CarSteerInput.  
 */
public interface ICarSteerInputInterface
{
	void setGestureData (CarSteerGesture.GestureData data);
}
