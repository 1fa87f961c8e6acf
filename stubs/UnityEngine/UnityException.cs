// Stands in for UnityEngine.UnityException: the engine's exception type.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
