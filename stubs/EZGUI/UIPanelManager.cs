// Stands in for EZ GUI's UIPanelManager (bought package): shows one of its panels at a time, stepping round them in order.
using System.Collections.Generic;
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	// The values are the slots of a panel's transition list.
	public enum SHOW_MODE { SHOW = 0, DISMISS = 2, DismissForward = 2 }

	List<UIPanelBase> _panels;

	public UIPanelBase CurrentPanel { get; private set; }

	// The panels start as the manager's children that carry one.
	List<UIPanelBase> Panels
	{
		get
		{
			if (_panels == null)
			{
				_panels = new List<UIPanelBase>();
				foreach (Transform child in transform)
				{
					UIPanelBase panel = child.GetComponent<UIPanelBase>();
					if (panel != null) _panels.Add(panel);
				}
			}
			return _panels;
		}
	}

	// A child already under the manager is in the list once.
	public void AddChild(GameObject go)
	{
		UIPanelBase panel = go.GetComponent<UIPanelBase>();
		if (!Panels.Contains(panel)) Panels.Add(panel);
	}

	public void RemoveChild(GameObject go)
	{
		UIPanelBase panel = go.GetComponent<UIPanelBase>();
		Panels.Remove(panel);
		if (CurrentPanel == panel) CurrentPanel = null;
	}

	public void MoveForward()
	{
		int next = (Panels.IndexOf(CurrentPanel) + 1) % Panels.Count;
		if (CurrentPanel != null) CurrentPanel.StartTransition(SHOW_MODE.DismissForward);
		CurrentPanel = Panels[next];
		CurrentPanel.StartTransition(SHOW_MODE.SHOW);
	}
}
