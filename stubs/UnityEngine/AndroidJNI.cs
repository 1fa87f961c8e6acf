// Stand-in for UnityEngine.AndroidJNI: raw calls into Java. The billing's BuyProduct goes to the billing stand-in
// (ICInAppPurchase), whose answer the game polls; the other Java classes the game names are not on this device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		static readonly List<string> _names = new List<string>();

		static IntPtr Handle(string name) { _names.Add(name); return (IntPtr)_names.Count; }

		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return Handle(name); }
		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			if (_names[(int)methodID - 1] == "BuyProduct") ICInAppPurchase.GetInstance().BuyProduct(_names[(int)args[0].l - 1]);
		}
		public static IntPtr NewStringUTF(string bytes) { return Handle(bytes); }
	}
}
