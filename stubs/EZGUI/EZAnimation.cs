// Stands in for EZ GUI's EZAnimation (bought package): animations here end at once; their completion runs on the next
// frame, after the caller has set the animation up.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE { To }
	public enum ANIM_TYPE { Position, LocalPosition }

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public object Data;
	protected object subject;

	public object GetSubject() { return subject; }

	public static float quarticIn(float time, float start, float delta, float duration)
	{
		time /= duration;
		return delta * time * time * time * time + start;
	}

	public static float quarticOut(float time, float start, float delta, float duration)
	{
		time = time / duration - 1f;
		return -delta * (time * time * time * time - 1f) + start;
	}

	static List<Action> _nextFrame = new List<Action>();
	static Runner _runner;

	internal static void NextFrame(Action action)
	{
		if (!_runner)
		{
			GameObject go = new GameObject("EZAnimator");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
		_nextFrame.Add(action);
	}

	class Runner : MonoBehaviour
	{
		void Update()
		{
			Action[] due = _nextFrame.ToArray();
			_nextFrame.Clear();
			foreach (Action action in due) action();
		}
	}
}
