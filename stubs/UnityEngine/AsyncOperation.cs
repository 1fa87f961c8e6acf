// Stands in for UnityEngine.AsyncOperation: a level load that completes at the start of a later frame.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
