// Stands in for EZ GUI's UIScrollList (bought package): holds its items as children (an item added to a hidden list
// hides with it); nothing scrolls or is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public float ScrollPosition;
	List<GameObject> _items = new List<GameObject>();

	public int Count { get { return _items.Count; } }

	public void AddItem(GameObject item)
	{
		item.transform.parent = transform;
		if (!gameObject.active) item.SetActiveRecursively(false);
		_items.Add(item);
	}

	public Transform GetItem(int index) { return _items[index].transform; }

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (GameObject item in _items) Destroy(item);
		_items.Clear();
	}

	// Items are laid out only for drawing.
	public void RepositionItems() { }
}
