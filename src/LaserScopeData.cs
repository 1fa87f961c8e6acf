/*
 * A ScriptableObject of laser scope tuning values and the name of its pointer object.
 */
using UnityEngine;

public class LaserScopeData : ScriptableObject
{
	public float _scrollSpeed = -1.3f;
	public float _pulseSpeed = 1.0f;
	public float _noiseSize = 2.1f;
	public float _maxWidth = 2.0f;
	public float _minWidth = 1.8f;
	public string _pointerName = "LaserDot";
}
