// Stands in for EZ GUI's UIButton (bought package): keeps its state, text and input delegates, and on a tap runs them
// and sends methodToInvoke to scriptWithMethodToInvoke.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE }

	public CONTROL_STATE controlState;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public string Text = "";
	EZInputDelegate _inputDelegate;

	public void AddInputDelegate(EZInputDelegate del) { _inputDelegate += del; }

	// Stand-in only (for the host and tests): a finger pressing the button through a frame and lifting on it. A hidden
	// or inactive button, or one whose collider is off, takes no input.
	public void Tap()
	{
		if (!gameObject.active || IsHidden() || collider != null && !collider.enabled) return;
		controlState = CONTROL_STATE.ACTIVE;
		EZAnimation.NextFrame(() => EZAnimation.NextFrame(Release));
	}

	void Release()
	{
		if (!this) return;
		SendInput(POINTER_INFO.INPUT_EVENT.RELEASE);
		SendInput(POINTER_INFO.INPUT_EVENT.TAP);
		controlState = CONTROL_STATE.NORMAL;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke);
	}

	void SendInput(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = this;
		if (_inputDelegate != null) _inputDelegate(ref ptr);
	}
}
