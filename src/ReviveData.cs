using UnityEngine;

/// <summary>
/// Revive settings: the price of each successive revive and the countdown in seconds.
/// </summary>
public class ReviveData : ScriptableObject
{
	public int[] _costList;
	public int _countdownTime;
}
