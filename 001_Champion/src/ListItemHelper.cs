using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of copies of one item object under a grid or table: SetCount makes (or hides) copies
/// of the first child until count are shown, and onInit fills each by index.
/// </summary>
public class ListItemHelper : MonoBehaviour
{
	public GameObject itemTemplate;

	public Action<GameObject, int> onInit;
	public event Action onReposition;

	readonly List<GameObject> items = new List<GameObject>();

	public int Count { get; private set; }

	public GameObject Get(int index)
	{
		return index >= 0 && index < Count ? items[index] : null;
	}

	public void SetCount(int count)
	{
		if (itemTemplate == null && transform.childCount > 0)
			itemTemplate = transform.GetChild(0).gameObject;
		if (itemTemplate == null)
			return;
		if (items.Count == 0 && itemTemplate.transform.parent == transform)
			items.Add(itemTemplate);
		while (items.Count < count)
		{
			GameObject copy = Instantiate(itemTemplate, transform);
			copy.name = itemTemplate.name + items.Count;
			items.Add(copy);
		}
		Count = Math.Max(0, count);
		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetActive(i < Count);
			if (i < Count && onInit != null)
				onInit(items[i], i);
		}
		Reposition();
	}

	/// <summary>Lays the shown items out again (grid or table) and tells the listeners.</summary>
	public void Reposition()
	{
		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();
		UITable table = GetComponent<UITable>();
		if (table != null)
			table.Reposition();
		if (onReposition != null)
			onReposition();
	}
}
