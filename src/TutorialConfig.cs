/*
 * Enums for tutorial mutants, trigger conditions and required user actions; the latter two end
 * with None rather than a count.
 */
using UnityEngine;

public enum TutorialMutantType
{
	Jumper, 
	Explosion,
	Blood,
	ThickArmor,
}

public enum TutorialConditionType
{
	ReachDistance, 
	StayMutant,
	MeetMutant,
	ReduceHealth,
	MeetCorner,
	MeetPowerUp,
    None,
}

public enum UserOperationType
{
	GestureLeft,
	GestureRight, 
	GestureLeftOrRight,
	TapButton, 
	TapScreen,
    None,
}
