/*
 * One mission goal: an object type, a mutant death way, a text id for display and a target number,
 * a float that defaults to 1, all exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class MissionObjectCondition
{
	public MissionObjectTypes _objectType;
	public MutantDeathWays _mutantDeathWay;

	[TextId]
	public string _missionObjectText;
	
	public float _number = 1;

	public string MissionObjectText		{ get { return _missionObjectText; } }
	public float Number					{ get { return _number; } }
	public MissionObjectTypes ObjectType { get { return _objectType; } }
	public MutantDeathWays MutantDeathWay { get { return _mutantDeathWay; } }
	
}
