/*
 * Sends mouse-down signals when the left button is pressed and mouse-up signals when it is
 * released; state keeps each down paired with one up.
 */
using UnityEngine;

/// <summary>
/// Simple receiver for unity events
/// </summary>
public class TriggerOnMouseOrJoystick : MonoBehaviour
{
	public SignalSender mouseDownSignals;
	public SignalSender mouseUpSignals;
	
	bool state;
	
	void Update()
	{
        if (!state && Input.GetMouseButtonDown(0))
        {
            mouseDownSignals.SendSignals(this);
            state = true;
        }
        else if (state && Input.GetMouseButtonUp(0))
        {
            mouseUpSignals.SendSignals(this);
            state = false;
        }


    }
}
