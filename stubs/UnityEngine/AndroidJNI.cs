// Stand-in for UnityEngine.AndroidJNI: raw calls into Java; the Java classes the game names are not on this device, so nothing is found or run.
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { }
		public static IntPtr NewStringUTF(string bytes) { return IntPtr.Zero; }
	}
}
