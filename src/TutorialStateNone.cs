/*
 * Holds no logic of its own; all behavior comes from the base state.
 */
using UnityEngine;
using DataStructer;

public class TutorialStateNone : TutorialManager.TutorialState
{
	public TutorialStateNone():base()
	{}
}
