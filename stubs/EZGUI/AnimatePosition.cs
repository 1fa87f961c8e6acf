// Stands in for EZ GUI's AnimatePosition (bought package): puts the object at the end position at once.
using UnityEngine;

public class AnimatePosition : EZAnimation
{
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.subject = sub;
		if (startDel != null) startDel(anim);
		sub.transform.position = dest;
		NextFrame(delegate { del(anim); });
		return anim;
	}
}
