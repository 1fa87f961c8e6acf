// Stands in for EZ GUI's UIPanelBase (bought package): an inactive panel brought in turns active at once with all under
// it (an active one keeps what its script hid); its transition ends on the next frame, where a dismissed panel turns
// inactive with all under it but the panels under it that are coming in (unless the scene unticked deactivateAllOnDismiss,
// as for a panel whose own script runs on after its dismissal), and the temporary end delegates run once.
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	public int index;
	public bool deactivateAllOnDismiss = true;
	public EZTransitionList Transitions = new EZTransitionList();
	UIPanelManager.SHOW_MODE _mode;
	EZTransition _running;
	TransitionCompleteDelegate _tempDelegate;

	public bool IsTransitioning { get { return _running != null; } }

	public void BringIn() { StartTransition(UIPanelManager.SHOW_MODE.SHOW); }
	public void Dismiss() { StartTransition(UIPanelManager.SHOW_MODE.DISMISS); }

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (mode == UIPanelManager.SHOW_MODE.SHOW && !gameObject.active) gameObject.SetActiveRecursively(true);
		if (_running == null) EZAnimation.NextFrame(EndTransition);
		_mode = mode;
		_running = Transitions.list[(int)mode];
	}

	void EndTransition()
	{
		if (!this) return;
		EZTransition transition = _running;
		_running = null;
		if (_mode != UIPanelManager.SHOW_MODE.SHOW && deactivateAllOnDismiss) Deactivate(transform);
		TransitionCompleteDelegate del = _tempDelegate;
		_tempDelegate = null;
		if (del != null) del(this, transition);
	}

	void Deactivate(Transform t)
	{
		UIPanelBase panel = t.GetComponent<UIPanelBase>();
		if (t != transform && panel != null && panel._running != null && panel._mode == UIPanelManager.SHOW_MODE.SHOW) return;
		t.gameObject.active = false;
		for (int i = 0; i < t.GetChildCount(); i++) Deactivate(t.GetChild(i));
	}

	public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { _tempDelegate += del; }
	public void SetTempTransitionDelegate(TransitionCompleteDelegate del) { _tempDelegate = del; }
}
