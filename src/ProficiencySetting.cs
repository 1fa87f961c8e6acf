/*
 * Two values, beginner 2 and experienced 4 by default, exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class ProficiencySetting
{
	public float _beginner = 2;
	public float _experienced = 4;

	public float Beginner	{ get { return _beginner; } }
	public float Experienced	{ get { return _experienced; } }
}
