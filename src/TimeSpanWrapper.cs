/*
 * Serializable minutes and seconds, turned into a TimeSpan on demand or by implicit conversion.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TimeSpanWrapper
{
	public int _minutes;
	public int _seconds;

	/// <summary>
	/// Builds a new TimeSpan on each read. Seconds above 59 roll over, so 1 minute and 90 seconds
	/// gives 2:30.
	/// </summary>
	public TimeSpan Value				{ get { return new TimeSpan(0,0,_minutes,_seconds); } }
	
	/// <summary>
	/// A null wrapper throws here.
	/// </summary>
	public static implicit operator TimeSpan(TimeSpanWrapper wrapper)
	{
		return wrapper.Value;
	}
}
