// Stand-in for UnityEngine.AndroidJavaObject: a Java object on the device; it answers the calls the game makes (the activity's files folder), others give nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string _className;
		readonly object[] _args;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
			_args = args;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result = null;
			if (_className == "android.app.Activity" && methodName == "getFilesDir")
				result = new AndroidJavaObject("java.io.File", Device.FilesDir);
			else if (_className == "java.io.File" && (methodName == "getPath" || methodName == "getAbsolutePath"))
				result = _args[0];
			return (T)result;
		}

		public T GetStatic<T>(string fieldName)
		{
			object result = null;
			if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				result = new AndroidJavaObject("android.app.Activity");
			return (T)result;
		}

		public void Dispose() { }
	}
}
