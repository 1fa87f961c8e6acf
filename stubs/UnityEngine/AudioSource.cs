// Stand-in for UnityEngine.AudioSource: plays its clip for the clip's length in real time (nothing sounds).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public int priority = 128;
		public bool loop;
		bool _playing, _paused;
		float _endTime, _remaining;

		public bool isPlaying { get { return _playing && (loop || Time.realtimeSinceStartup < _endTime); } }

		// After Pause, Play goes on from where it stopped.
		public void Play()
		{
			_endTime = Time.realtimeSinceStartup + (_paused ? _remaining : clip != null ? clip.length : 0f);
			_playing = true;
			_paused = false;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			_remaining = _endTime - Time.realtimeSinceStartup;
			_playing = false;
			_paused = true;
		}

		public void Stop() { _playing = _paused = false; }
	}
}
