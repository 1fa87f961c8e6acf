/*
 * Wraps a TouchStatus as a key/value pair: the key is always "TouchStatus", and the value is the
 * enum name, e.g. "Released".
 */
using UnityEngine;

public class TouchStatusParameter : ParameterType
{
	public TouchStatus status;
	
	public TouchStatusParameter (TouchStatus status)
	{
		this.status = status;
	}
	
	public string GetKeyString ()
	{
		return "TouchStatus";
	}
	public string GetValueString ()
	{
		return status.ToString ();
	}
}
