/*
 * Setting BlackValue01 truncates the black overlay from the bottom by that value and the icon from
 * the top by one minus it; TimeValue is only stored.
 */
using UnityEngine;

public class PickupItem : MonoBehaviour {
	
	//Refrence properties
	public PackedSprite    _black;
	public PackedSprite    _icon;
	public SpriteText      _name;
	
	//Animating properties
	private float _blackValue01;
	private float _timeValue;
	
	public float TimeValue
	{
		get
		{
			return _timeValue;
		}
		set
		{
			_timeValue=value;
		}
	}
	
	public float BlackValue01
	{
		get
		{
			return _blackValue01;
		}
		set
		{
			_blackValue01=value;
			if(_black!=null)
			{
				_black.TruncateBottom(_blackValue01);
			}
			_icon.TruncateTop(1.0f-_blackValue01);
		}
	}
}
