// Stands in for EZ GUI's EZTransition (bought package): the animations a panel plays for one show mode, kept as data.
using UnityEngine;

[System.Serializable]
public class EZTransition
{
	[System.Serializable]
	public class AnimParams
	{
		public EZAnimation.ANIM_MODE mode;
		public Vector3 vec, vec2;
		public float delay, duration;
	}

	public EZAnimation.ANIM_TYPE[] animationTypes = new EZAnimation.ANIM_TYPE[0];
	public AnimParams[] animParams = new AnimParams[0];
}
