/*
 * Polls every frame during play for the moment a tutorial should appear, testing each enabled
 * entry in the owner's tutorial list against its condition type: a mileage mark, a mutant coming
 * near, a mutant mounted on the car, or the car entering a corner zone. Counters on the owner
 * record how many distinct mutants or corners of each kind have been seen, and each entry's
 * TriggersTimes lists the counts at which it fires. When an entry fires, it is stored in the
 * owner's TriggerTutorialData, the owner is switched to its trigger state, and the scan stops for
 * that frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataStructer;

public class TutorialStateCheck : TutorialManager.TutorialState
{
	public TutorialStateCheck():base()
	{
	}
	
	#region override
	override public void OnEnterState()
	{
        InitTutorial();
	}
	
	override public void OnExitState()
	{
        FinishTutorial();
	}
	#endregion
	
	private void InitTutorial()
	{
        // Entering this state drops the previous tutorial's reference, so the owner holds no entry
        // until Update picks a new one just before switching state.
        _owner.TriggerTutorialData = null;
	}
	
	private void FinishTutorial()
	{
	}
	
	public override void Update ()
	{
        // Checks are skipped in any game state other than play and once the player's car is dead,
        // so nothing fires on the death screen or outside a run.
        if (Game.Instance.gameState != Game.GameState.GS_Play || 
            Game.Instance.Player.SelfCarState.State == CarState.EState.Death)
        {
            return;
        }

        // Entries are tested in list order and the first whose condition is met wins; every path
        // that fires returns at once, so at most one tutorial is triggered per frame.
        foreach( TutorialData data in _owner.TutorialDataList.Items )
        {
            // Only ReachDistance entries are disabled when they fire; mutant and corner entries
            // stay enabled and are limited by their counters and trigger counts instead.
            if( data.Enable == false )
            {
                continue;
            }

            switch (data.ConditionType)
            {
                case TutorialConditionType.ReachDistance:
                    {
					    float distance = _owner.GameManagerWrapper.Player.SelfCarState.GetMiles;
                        float reachMile = data.ReachMile;
                        // Fires only inside a window 0.02 miles wide just past the mark: with
                        // ReachMile 1.5, mileage from 1.5 up to but not including 1.52 matches,
                        // and once mileage reaches 1.52 this entry can no longer fire.
                        if (distance >= reachMile && distance < reachMile + 0.02f)
                        {
                            // Spaces are stripped from the id before it is compared with the fixed
                            // ids below, so an id with stray spaces still maps to its analytics
                            // event.
                            string tutorialID = data.Id.Replace(" ", string.Empty);

                            _owner.TriggerTutorialData = data;
                            // The state switch happens before the entry is disabled and before the
                            // analytics call; the return then ends this frame's scan.
                            _owner.SetTutorialState(_owner.StateTrigger);
						    // Disabling the entry stops it from firing again on later frames while
						    // mileage is still inside the window.
						    data.Enable = false;
                            // Only these three ids send an analytics event; any other
                            // ReachDistance tutorial fires without one.
                            if (tutorialID == "welcome")
                            {
                                FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_01_welcome"));
                            }
                            else if (tutorialID == "tilt")
                            {
                                FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_02_tilt"));
                            }
                            else if (tutorialID == "meter")
                            {
                                FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_meter"));
                            }
                            return;
                        }
                    }
                    break;
                case TutorialConditionType.MeetMutant:
                    {
                        // With no mutant manager there is nothing to scan, and the break leaves
                        // this entry unmatched so the loop goes on to the next entry.
                        if (MutantManager.Instance == null)
                        {
                            break;
                        }
                        MutantInfo[] mutants = MutantManager.Instance.MutantInfos;
                        // Every mutant slot is scanned; the first one that qualifies and brings
                        // its counter to a trigger count ends the frame.
                        foreach (MutantInfo info in mutants)
                        {
                            // A mutant counts as met when it exists, is neither dead nor idle, is
                            // not mounted on the car, and its distance minus the car's distance is
                            // at most MeetMutantDistance; with the mutant at 120, the car at 100
                            // and a threshold of 30, the gap of 20 qualifies. A negative gap, from
                            // a mutant behind the car, also passes.
                            if (info.Mutant != null &&
                                info.Mutant.State != Mutant.EState.Die &&
                                info.Mutant.State != Mutant.EState.Idle &&
                                !info.Mutant.IsMountOnCar &&
                                (info.Mutant.Distance - Game.Instance.Player.SelfCarState.Distance) <= data.MeetMutantDistance)
                            {
                                // Mutant type meet
                                if (info.Mutant.Data.Type == MutantTypes.ThickArmor &&
                                    data.MutantType == TutorialMutantType.ThickArmor)
                                {
                                    // HasMeetIt makes each mutant add to the thick-armor counter
                                    // once, even if it stays in range for many frames or several
                                    // ThickArmor entries check it. The counter only grows while an
                                    // enabled ThickArmor entry is being scanned.
                                    if (!info.Mutant.HasMeetIt)
                                    {
                                        _owner.MeetMutantThickArmorEventCount++;
                                        info.Mutant.HasMeetIt = true;
                                    }
                                    // The counter is compared with every value in TriggersTimes;
                                    // with TriggersTimes {1, 3}, the first and third distinct
                                    // thick-armor mutants met fire the tutorial and the second
                                    // does not. HasTriggerMeetTutorial stops the same mutant from
                                    // firing it twice.
                                    if (!info.Mutant.HasTriggerMeetTutorial)
                                    {
                                        foreach (int times in data.TriggersTimes)
                                        {
                                            if (_owner.MeetMutantThickArmorEventCount == times)
                                            {
                                                info.Mutant.HasTriggerMeetTutorial = true;
                                                _owner.TriggerTutorialData = data;
                                                _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else if (info.Mutant.Data.Type == MutantTypes.Jumper &&
                                         info.Mutant.Data._name != "MutantBlood" &&
                                         data.MutantType == TutorialMutantType.Jumper)
                                {
                                    // Jumpers whose data name is MutantBlood are left out of this
                                    // branch and counted by the Blood branch below, so the two
                                    // meet counters never share a mutant.
                                    if (!info.Mutant.HasMeetIt)
                                    {
                                        _owner.MeetMutantJumperEventCount++;
                                        info.Mutant.HasMeetIt = true;
                                    }
                                    if (!info.Mutant.HasTriggerMeetTutorial)
                                    {
                                        foreach (int times in data.TriggersTimes)
                                        {
                                            if (_owner.MeetMutantJumperEventCount == times)
                                            {
                                                info.Mutant.HasTriggerMeetTutorial = true;
                                                _owner.TriggerTutorialData = data;
                                                _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else if (info.Mutant.Data.Type == MutantTypes.Explosion &&
                                         data.MutantType == TutorialMutantType.Explosion)
                                {
                                    // Same counting and firing rule as the other types, using the
                                    // explosion meet counter.
                                    if (!info.Mutant.HasMeetIt)
                                    {
                                        _owner.MeetMutantExplosionEventCount++;
                                        info.Mutant.HasMeetIt = true;
                                    }
                                    if (!info.Mutant.HasTriggerMeetTutorial)
                                    {
                                        foreach (int times in data.TriggersTimes)
                                        {
                                            if (_owner.MeetMutantExplosionEventCount == times)
                                            {
                                                info.Mutant.HasTriggerMeetTutorial = true;
                                                _owner.TriggerTutorialData = data;
                                                _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else if (info.Mutant.Data.Type == MutantTypes.Jumper &&
                                         info.Mutant.Data._name == "MutantBlood" &&
                                         data.MutantType == TutorialMutantType.Blood)
                                {
                                    // Blood is not a mutant type of its own: it is a Jumper whose
                                    // data name is MutantBlood.
                                    if (!info.Mutant.HasMeetIt)
                                    {
                                        _owner.MeetMutantBloodEventCount++;
                                        info.Mutant.HasMeetIt = true;
                                    }
                                    if (!info.Mutant.HasTriggerMeetTutorial)
                                    {
                                        foreach (int times in data.TriggersTimes)
                                        {
                                            if (_owner.MeetMutantBloodEventCount == times)
                                            {
                                                info.Mutant.HasTriggerMeetTutorial = true;
                                                _owner.TriggerTutorialData = data;
                                                _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TutorialConditionType.StayMutant:
                    {
                        if (MutantManager.Instance == null)
                        {
                            break;
                        }
                        MutantInfo[] mutants = MutantManager.Instance.MutantInfos;
                        foreach (MutantInfo info in mutants)
                        {
                            // A mutant counts as staying when it exists, is neither dead nor idle,
                            // and is mounted on the car.
                            if (info.Mutant != null &&
                                info.Mutant.State != Mutant.EState.Die &&
                                info.Mutant.State != Mutant.EState.Idle &&
                                info.Mutant.IsMountOnCar)
                            {
                                // The anchor is compared as an integer, so any anchor value
                                // ordered after None counts as a mount point.
                                int anchorPos = (int)info.Mutant.AnchorPos;
                                if (anchorPos > (int)Mutant.EAnchorPos.None)
                                {
                                    if (info.Mutant.Data.Type == MutantTypes.ThickArmor &&
                                        data.MutantType == TutorialMutantType.ThickArmor)
                                    {
                                        // HasHandleMountOnCar adds each mounted mutant to the stay
                                        // counter once; the firing rule with TriggersTimes and
                                        // HasTriggerStayTutorial matches the meet case.
                                        if (!info.Mutant.HasHandleMountOnCar)
                                        {
                                            _owner.StayMutantThickArmorEventCount++;
                                            info.Mutant.HasHandleMountOnCar = true;
                                        }
                                        if (!info.Mutant.HasTriggerStayTutorial)
                                        {
                                            foreach (int times in data.TriggersTimes)
                                            {
                                                if (_owner.StayMutantThickArmorEventCount == times)
                                                {
                                                    info.Mutant.HasTriggerStayTutorial = true;
                                                    _owner.TriggerTutorialData = data;
                                                    _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    else if (info.Mutant.Data.Type == MutantTypes.Jumper &&
                                             data.MutantType == TutorialMutantType.Jumper)
                                    {
                                        // Unlike the meet case, this branch does not check for
                                        // MutantBlood, so blood mutants add to the jumper stay
                                        // counter. Only ThickArmor and Jumper have stay tutorials
                                        // here.
                                        if (!info.Mutant.HasHandleMountOnCar)
                                        {
                                            _owner.StayMutantJumperEventCount++;
                                            info.Mutant.HasHandleMountOnCar = true;
                                        }
                                        if (!info.Mutant.HasTriggerStayTutorial)
                                        {
                                            foreach (int times in data.TriggersTimes)
                                            {
                                                if (_owner.StayMutantJumperEventCount == times)
                                                {
                                                    info.Mutant.HasTriggerStayTutorial = true;
                                                    _owner.TriggerTutorialData = data;
                                                    _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TutorialConditionType.MeetCorner:
                    {
                        // A corner is counted only when the car is alive, is in a live corner
                        // zone, and IsInCorner is still false.
                        if (_owner.CarControllerWrapper.SelfCarState.State != CarState.EState.Death &&
                            _owner.IsInCorner == false &&
                            _owner.CarControllerWrapper.CorneringState == CarController.CarCorneringState.InLiveCornerZone)
                        {
                            // Only the counter for the entry's own turn type grows, so a left
                            // corner scanned against a right entry changes nothing.
                            if (_owner.CarControllerWrapper.CornerType == TurnTypes.Left && data.TurnType == TurnTypes.Left)
                            {
                                _owner.MeetCornerLeftEventCount++;
                                // IsInCorner is set whether or not the tutorial fires, so the same
                                // corner is not counted again on later frames and must be cleared
                                // before another corner can count. Because the flag is shared, a
                                // corner is counted by the first matching entry only.
                                _owner.IsInCorner = true;
                                // With TriggersTimes {2}, the tutorial appears at the second left
                                // corner and not at the first.
                                foreach (int times in data.TriggersTimes)
                                {
                                    if (_owner.MeetCornerLeftEventCount == times)
                                    {
                                        _owner.TriggerTutorialData = data;
                                        _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                        return;
                                    }
                                }
                            }
                            else if (_owner.CarControllerWrapper.CornerType == TurnTypes.Right && data.TurnType == TurnTypes.Right)
                            {
                                _owner.MeetCornerRightEventCount++;
                                _owner.IsInCorner = true;
                                foreach (int times in data.TriggersTimes)
                                {
                                    if (_owner.MeetCornerRightEventCount == times)
                                    {
                                        _owner.TriggerTutorialData = data;
                                        _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                        return;
                                    }
                                }
                            }
                            else if (_owner.CarControllerWrapper.CornerType == TurnTypes.TShape && data.TurnType == TurnTypes.TShape)
                            {
                                // T-shaped junctions keep a count of their own, separate from left
                                // and right turns.
                                _owner.MeetCornerTShapeEventCount++;
                                _owner.IsInCorner = true;
                                foreach (int times in data.TriggersTimes)
                                {
                                    if (_owner.MeetCornerTShapeEventCount == times)
                                    {
                                        _owner.TriggerTutorialData = data;
                                        _owner.SetTutorialState(TutorialManager.Instance.StateTrigger);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:break;
            }
		}
	}
}
