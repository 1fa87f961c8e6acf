// Stands in for EZ GUI's UIListItemContainer (bought package): a list item that keeps the child objects it manages.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
	List<GameObject> _children = new List<GameObject>();

	public void AddChild(GameObject go) { if (!_children.Contains(go)) _children.Add(go); }
	public void RemoveChild(GameObject go) { _children.Remove(go); }

	public void ScanChildren()
	{
		_children.Clear();
		foreach (Transform child in transform) _children.Add(child.gameObject);
	}
}
