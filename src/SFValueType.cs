/*
 * A serializable text and number pair, with a constructor and read-write properties over both
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class SFValueType
{
	public string _text = null;
    public float _number = 0;
	
	public SFValueType(string text, float number)
	{
		_text = text;
		_number = number;
	}
	
	public float Number
	{
		get { return _number; }
		set { _number = value; }
	}
	
	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}
}
