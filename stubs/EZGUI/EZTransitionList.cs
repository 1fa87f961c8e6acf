// Stands in for EZ GUI's EZTransitionList (bought package): a panel's transitions, one per slot: bring in forward, bring
// in back, dismiss forward, dismiss back.
[System.Serializable]
public class EZTransitionList
{
	public EZTransition[] list = { new EZTransition(), new EZTransition(), new EZTransition(), new EZTransition() };
}
