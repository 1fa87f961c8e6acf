using UnityEngine;
using System;

///成就
[Serializable]
public class AchievementData {
	/// <summary>
	/// 成就名称
	/// </summary>
	[TextId]
	public string _title;
	
	/// <summary>
	/// 成就唯一ID
	/// </summary>
	public int _uniqueId;
	
	/// <summary>
    /// GameCenter ID
	/// </summary>
	public string _gameCenterId;
	
	public string Name {
		get { return _title; }
	}
	
	public int UniqueId {
		get { return _uniqueId; }
	}
	
	public string GameCenterId {
		get { return _gameCenterId; }
	}
}
