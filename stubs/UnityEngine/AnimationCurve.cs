// Stand-in for UnityEngine.AnimationCurve: keys joined by Hermite segments, clamped outside the first and last key.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		// Inserts a key in time order; a key between two others gets the slope between them as its tangents.
		public int AddKey(float time, float value)
		{
			List<Keyframe> list = new List<Keyframe>(keys);
			int i = list.FindIndex(k => k.time > time);
			// A key at a time another key already has is inserted after it, whereas Unity's AddKey
			// adds nothing then and returns -1.
			if (i < 0) i = list.Count;
			float tangent = i > 0 && i < list.Count ? (list[i].value - list[i - 1].value) / (list[i].time - list[i - 1].time) : 0f;
			list.Insert(i, new Keyframe(time, value, tangent, tangent));
			keys = list.ToArray();
			return i;
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}
	}
}
