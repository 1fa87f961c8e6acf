// Stands in for UnityEngine.WaitForSeconds: a coroutine yield that resumes after the given scaled time.
namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
}
