// Stand-in for UnityEngine.Animation, PlayMode and QueueMode: plays clips for their length in game time (nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		// The clips the object was made with (Unity's inspector list).
		public AnimationClip[] animations = new AnimationClip[0];
		List<AnimationState> _states;
		List<AnimationState> _queue = new List<AnimationState>();

		List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					foreach (AnimationClip c in animations) AddClip(c, c.name);
					if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
				}
				return _states;
			}
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState { name = newName, clip = clip });
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public int GetClipCount() { return States.Count; }

		public bool isPlaying { get { return States.Exists(s => s._playing); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s._playing;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		// Every state is on one layer, so both modes stop the others.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState other in _states)
				if (other != s) Halt(other);
			_queue.Clear();
			s._playing = true;
			return true;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		/// <summary>
		/// This returns the clip's own state and queues that state, whereas Unity makes a queued
		/// copy of the state and returns the copy.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else _queue.Add(s);
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in States) Halt(s);
			_queue.Clear();
		}

		static void Halt(AnimationState s)
		{
			s._playing = false;
			s.time = 0f;
		}

		// Called by EngineLoop each frame: moves playing clips on and sends the events passed; a clip that is not looped
		// stops at its end and the next queued one starts.
		internal static void Step(float deltaTime)
		{
			foreach (Animation a in FindObjectsOfType(typeof(Animation)))
			{
				if (!a.enabled) continue;
				foreach (AnimationState s in a.States.ToArray())
				{
					if (!s._playing) continue;
					float from = s.time, to = s.time += deltaTime * s.speed, len = s.length;
					bool loop = s.clip.wrapMode == WrapMode.Loop;
					bool ends = !loop && (s.speed >= 0f ? to >= len : to <= 0f);
					if (ends) Halt(s);
					float lo = Mathf.Min(from, to), hi = Mathf.Max(from, to);
					foreach (AnimationEvent e in s.clip._events.ToArray())
						for (int k = loop && len > 0f ? Mathf.FloorToInt(lo / len) : 0; k <= (loop && len > 0f ? Mathf.FloorToInt(hi / len) : 0); k++)
						{
							float t = e.time + k * len;
							if (a && t >= lo && (t < hi || ends)) a.gameObject.SendMessage(e.functionName);
						}
				}
				if (!a) continue;
				if (a._queue.Count > 0 && !a.isPlaying)
				{
					a._queue[0]._playing = true;
					a._queue.RemoveAt(0);
				}
			}
		}
	}
}
