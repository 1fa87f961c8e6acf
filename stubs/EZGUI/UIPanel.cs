// Stands in for EZ GUI's UIPanel (bought package): a panel of controls, brought in and dismissed as UIPanelBase does.
public class UIPanel : UIPanelBase
{
}
