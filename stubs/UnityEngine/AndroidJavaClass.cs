// Stand-in for UnityEngine.AndroidJavaClass: a Java class on the device, for its static members.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
