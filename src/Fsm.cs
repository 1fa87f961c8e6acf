/*
 * Runs a finite state machine for an owner of type T. Each state is set up once with the owner and
 * this machine. Transitions queued in NextState are applied around each state Update, and SetState
 * switches states at once.
 */
using UnityEngine;

public class Fsm<T>
{
    bool _pause = false;

    //properties
    public T Owner { get; protected set; }
    public StateBase CurrentState { get; protected set; }
    public StateBase PreviousState { get; protected set; }
    public StateBase NextState { get; protected set; }


    //public method
    public Fsm(T owner, StateBase[] states, StateBase initialState)
    {
        this.Owner = owner;
        // Only states in this array get the owner and machine through Init; an initialState
        // missing from it is never initialized.
        foreach(StateBase state in states)
            state.Init(this.Owner, this);
        // The initial state is only queued, so its OnEnterState runs on the first ChangeState,
        // normally the first Update.
        this.NextState = initialState;
        this.PreviousState = null;
        this.CurrentState = null;
        _pause = false;
    }

    //Call this function only in an Update function.
    public void Update()
    {
        // Transitions are applied before and after the state's Update, so a SetNextState made
        // inside that Update is entered in the same frame.
        ChangeState();
        // Pause only skips the state's Update; queued transitions still happen.
        if (CurrentState != null && _pause==false)
            CurrentState.Update();
        ChangeState();
    }

    public void ChangeState()
    {
        // With nothing queued this does nothing, so the second call in Update costs little.
        if (null == NextState) return;

        PreviousState = CurrentState;
        if (null != CurrentState) CurrentState.OnExitState();
        CurrentState = NextState;
        CurrentState.OnEnterState();
        // NextState is cleared after OnEnterState, so a SetNextState made from OnEnterState is
        // dropped.
        NextState = null;

    }
    /// <summary>
    /// Switches at once instead of waiting for Update and drops any queued state; state must be
    /// non-null because OnEnterState is called on it.
    /// </summary>
    public void SetState(StateBase state)
    {
        PreviousState = CurrentState;
        if (null != CurrentState) CurrentState.OnExitState();
        CurrentState = state;
        CurrentState.OnEnterState();
        NextState = null;
    }
    public void SetNextState(StateBase state)
    {
        // Only the latest queued state is kept; a later call replaces an earlier one that has not
        // been applied.
        this.NextState = state;
    }
    public void Pause()
    {
        _pause = true;
    }
    public void Resume()
    {
        _pause = false;
    }

    //****************************************
    ///  class StateBase
    //****************************************
    public class StateBase
    {
        protected T _owner;
        protected Fsm<T> _fsm;

        public virtual void Init(T owner, Fsm<T> fsm)
        {
            _owner = owner;
            this._fsm = fsm;
        }

        public virtual void OnEnterState() { }
        public virtual void Update() { }
        public virtual void OnExitState() { }
    }

}
