/*
 * Shows a triggered tutorial and waits for the input it asks for. On entry it reads the owner's
 * TriggerTutorialData; pausing tutorials subscribe a handler to the owner's matching input event
 * and pause combat, and each handler then resumes combat, removes the UI and returns the owner to
 * its check state. Tap-screen tutorials also ignore taps until a real-time delay has passed,
 * measured in Update. On exit, a turn-swipe analytics event may be sent and the game is saved.
 */
using UnityEngine;
using System;
using DataStructer;

/// <summary>
/// The state of a tutorial triggered. When this state is active, we trigger the related event declared in
/// the current <see cref="TutorialData"/>. No matter the event is faded in or faded out, all the logic associated
/// with the <see cref="TutorialManager"/> stays in this state.
/// </summary>
public class TutorialStateTrigger : TutorialManager.TutorialState
{
    /// <summary>
    /// True from entry until the tap delay has elapsed; Update only measures time while it is set.
    /// </summary>
    private bool _beginTapScreenEvent;
    private float _timeAtLastFrame;
    private float _timeAtCurrentFrame;
    private float _elapsedTime;
    /// <summary>
    /// Gates UserPress: taps are ignored while this is false.
    /// </summary>
    private bool _canHandleTapScreen;

    public TutorialStateTrigger() : base()
	{}
	
	#region override
	override public void OnEnterState()
	{
        InitTutorial();
	}
	
	override public void OnExitState()
	{
        FinishTutorial();
	}

    public override void Update()
    {
        if ( _beginTapScreenEvent )
        {
            // realtimeSinceStartup keeps advancing regardless of Unity's time scale, so the delay
            // is measured in real time. With _tapScreenEventDelay 0.5, taps are accepted once more
            // than 0.5 seconds have passed since entry.
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            _elapsedTime += _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            if (_elapsedTime > _owner.TriggerTutorialData._tapScreenEventDelay)
            {
                _canHandleTapScreen = true;
                _beginTapScreenEvent = false;
            }
        }
    }
    #endregion
	
	private void InitTutorial()
	{
        TutorialData currentTutorial = _owner.TriggerTutorialData;

        // Nothing is shown if no entry was set or the game is no longer in play.
        if (currentTutorial != null && Game.Instance.gameState == Game.GameState.GS_Play)
        {
            // trigger event which will show the text
            if (currentTutorial.PauseGame &&
                currentTutorial.OperationType == UserOperationType.TapScreen)
            {
                _owner.EventOnUserTapScreen += new System.Action(UserPress);
                _owner.PauseCombat();
                _beginTapScreenEvent = true;
                _timeAtLastFrame = Time.realtimeSinceStartup;
                _timeAtCurrentFrame = 0.0f;
                _elapsedTime = 0.0f;
                _canHandleTapScreen = false;
                // Tap and gesture tutorials hide the pause button and their handlers show it
                // again; the button tutorial leaves it visible.
                HUDManager.Instance.HidePauseButton();
            }
            else if (currentTutorial.PauseGame &&
                     currentTutorial.OperationType == UserOperationType.TapButton)
            {
                _owner.EventOnButtonPress += new System.Action(OnButtonPress);
                _owner.PauseCombat();
            }
            else if (currentTutorial.PauseGame &&
                     currentTutorial.OperationType == UserOperationType.GestureLeft)
            {
                _owner.EventOnUserSlideLeft += new System.Action(OnSlideLeft);
                _owner.PauseCombat();
                HUDManager.Instance.HidePauseButton();
            }
            else if (currentTutorial.PauseGame &&
                     currentTutorial.OperationType == UserOperationType.GestureRight)
            {
                _owner.EventOnUserSlideRight += new System.Action(OnSlideRight);
                _owner.PauseCombat();
                HUDManager.Instance.HidePauseButton();
            }
            else if (currentTutorial.PauseGame &&
                     currentTutorial.OperationType == UserOperationType.GestureLeftOrRight)
            {
                // Both handlers are added; whichever slide comes first ends the tutorial, and the
                // other handler is removed in FinishTutorial when the state exits.
                _owner.EventOnUserSlideLeft += new System.Action(OnSlideLeft);
                _owner.EventOnUserSlideRight += new System.Action(OnSlideRight);
                _owner.PauseCombat();
                HUDManager.Instance.HidePauseButton();
            }
            else
            {
                // Tutorials that do not pause, or that use another operation type, go straight
                // back to the check state while still in entry, yet the UI below is still created,
                // so their text shows without waiting for input.
                _owner.SetTutorialState( _owner.StateCheck );
            }

            _owner.CreateTutorialUI(currentTutorial);
        }
	}
	
	private void FinishTutorial()
	{
        // Both slide handlers are removed every time; delegate removal matches by method and
        // target, so a fresh delegate removes the one added earlier, and removing one that was
        // never added changes nothing.
        _owner.EventOnUserSlideLeft -= new System.Action(OnSlideLeft);
        _owner.EventOnUserSlideRight -= new System.Action(OnSlideRight);

        // The swipe-turn event is sent only when this is a corner tutorial and the corner just met
        // was the first corner counted: one left with no right or T-shape, or one right with no
        // left or T-shape.
        if (_owner.TriggerTutorialData.ConditionType == TutorialConditionType.MeetCorner &&
            _owner.TriggerTutorialData.TurnType == TurnTypes.Left &&
            _owner.MeetCornerLeftEventCount == 1 &&
            _owner.MeetCornerRightEventCount == 0 &&
            _owner.MeetCornerTShapeEventCount == 0)
        {
            FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_04_swipe_turn"));
        }
        else if (_owner.TriggerTutorialData.ConditionType == TutorialConditionType.MeetCorner &&
                 _owner.TriggerTutorialData.TurnType == TurnTypes.Right &&
                 _owner.MeetCornerLeftEventCount == 0 &&
                 _owner.MeetCornerRightEventCount == 1 &&
                 _owner.MeetCornerTShapeEventCount == 0)
        {
            FlurryManager.Instance.AddEvent(new FlurryEventTutorial("WH_tutorial_04_swipe_turn"));
        }

        // The game is saved each time a triggered tutorial ends.
        Game.Instance.Save();
	}

    private void UserPress()
    {
        // Taps before the delay has elapsed leave the handler subscribed and the tutorial on
        // screen.
        if ( _canHandleTapScreen )
        {
            _owner.EventOnUserTapScreen -= new System.Action(UserPress);
            _owner.ResumeCombat();
            _owner.DestroyUI();
            _owner.SetTutorialState(_owner.StateCheck);
            HUDManager.Instance.ShowPauseButton();
        }
    }

    private void OnButtonPress()
    {
        // The button tutorial never hid the pause button, so this handler does not show it again.
        _owner.EventOnButtonPress -= new System.Action(OnButtonPress);
        _owner.ResumeCombat();
        _owner.DestroyUI();
        _owner.SetTutorialState(_owner.StateCheck);
    }

    private void OnSlideLeft()
    {
        _owner.EventOnUserSlideLeft -= new System.Action(OnSlideLeft);
        _owner.ResumeCombat();
        _owner.DestroyUI();
        _owner.SetTutorialState(_owner.StateCheck);
        HUDManager.Instance.ShowPauseButton();
    }

    private void OnSlideRight()
    {
        _owner.EventOnUserSlideRight -= new System.Action(OnSlideRight);
        _owner.ResumeCombat();
        _owner.DestroyUI();
        _owner.SetTutorialState(_owner.StateCheck);
        HUDManager.Instance.ShowPauseButton();
    }
}
