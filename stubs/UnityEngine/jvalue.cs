// Stand-in for UnityEngine.jvalue: one argument of a raw Java call.
#pragma warning disable CS8981
namespace UnityEngine
{
	public struct jvalue
	{
		public System.IntPtr l;
	}
}
