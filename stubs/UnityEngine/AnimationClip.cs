// Stand-in for UnityEngine.AnimationClip and WrapMode: a named clip that lasts as long as its curves (they move nothing here) and holds its events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once, Loop }

	public class AnimationClip : Object
	{
		public float length, frameRate = 30f;
		internal List<AnimationEvent> _events = new List<AnimationEvent>();
		public WrapMode wrapMode;

		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			if (curve.keys.Length > 0) length = Mathf.Max(length, curve.keys[curve.keys.Length - 1].time);
		}

		public void ClearCurves() { length = 0f; }

		public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
	}
}
