/*
 * Animates spotlight sprites, either fanned out at fixed angles with a shared alpha from a curve
 * (blink) or turning toward random angles (swing). Update eases each light toward its target angle
 * and places it along its rotated up axis at its sprite height.
 */
using System;
using UnityEngine;

public class SpotlightsUI : MonoBehaviour
{
	public enum Types
	{
		swing, blink
	}

	public Types _type = Types.blink;

	public AnimationCurve _blinkCurve;

	public int 			_angleRange = 160;
	public Transform[] 	_spotlightList;
	
	private Vector3[] 	_heightList;
	private int[] 		_targetAngle;
	private float[] 	_speed;
	
	void Start()
	{			
		_heightList 	= new Vector3[_spotlightList.Length];
		_targetAngle 	= new int[_spotlightList.Length];
		_speed 			= new float[_spotlightList.Length];
		
		for (int i = 0 ; i < _spotlightList.Length ; ++i)
		{
			_heightList[i] = new Vector3(0, _spotlightList[i].GetComponent<PackedSprite>().height, 0);
		}
		
		switch(_type)
		{
			case Types.blink:
				// Integer division happens before the float store. With _angleRange 160 and 3
				// lights, interval is 40 and the angles are -40, 0 and 40; with 2 lights, 160/3
				// gives 53 and the angles floor to -27 and 26.
				float interval = _angleRange / (_spotlightList.Length+1);
				float mostLeftAngle = -interval * (_spotlightList.Length-1) / 2;
				
				for (int i = 0; i < _spotlightList.Length; ++i)
				{
					_targetAngle[i] = Mathf.FloorToInt(mostLeftAngle + i * interval);
					_speed[i] = 1;
				}
				break;
			case Types.swing:
				for (int i = 0; i < _spotlightList.Length; ++i)
				{
					// The int overload of Range excludes its maximum, so with a range of 160 the
					// targets lie in -80..79.
					_targetAngle[i] = UnityEngine.Random.Range(-_angleRange/2, +_angleRange/2);
					_speed[i] = UnityEngine.Random.Range(0.5f, 2f);
				}
				break;
		}
	}
	
	void Update()
	{
		Color c = Color.white;

		if (_type == Types.blink)
		{
			c.a = _blinkCurve.Evaluate(Time.time);
		}
		
		for (int i = 0 ; i < _spotlightList.Length ; ++i)
		{
			switch(_type)
			{
				case Types.blink:
					_spotlightList[i].GetComponent<SpriteRoot>().SetColor(c);
					break;
				case Types.swing:
					// Negative targets are mapped to the 0..360 form of eulerAngles. Slerp slows
					// as it nears the target, so a 2 degree window picks the next target instead
					// of waiting for an exact match.
					float positiveTargetAngle = _targetAngle[i] > 0 ? _targetAngle[i] : 360 + _targetAngle[i];
					if (Mathf.Abs(Mathf.DeltaAngle(_spotlightList[i].localRotation.eulerAngles.z, positiveTargetAngle)) < 2f)
					{
						_targetAngle[i] = UnityEngine.Random.Range(-_angleRange/2, +_angleRange/2);
						_speed[i] = UnityEngine.Random.Range(0.5f, 2f);
					}
					break;
			}
			_spotlightList[i].localRotation = Quaternion.Slerp(_spotlightList[i].localRotation,
			                                                 Quaternion.Euler(0, 0, _targetAngle[i]),
			                                                 _speed[i] * Time.deltaTime);
			_spotlightList[i].localPosition = _spotlightList[i].localRotation * _heightList[i];
		}		
	}
}
