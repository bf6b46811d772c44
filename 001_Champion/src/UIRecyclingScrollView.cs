using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scroll view of rows made from one template (_itemPrefab, or the first UIRecyclingListItem
/// child, kept hidden) and filled through a callback with their data index. Each index has its
/// row, laid out every cellHeight (or cellWidth when horizontal); MoveTo brings a row to the
/// top of the view and fills it again.
/// </summary>
public class UIRecyclingScrollView : UIScrollView
{
	public delegate void OnChangeIndexCallback(UIRecyclingListItem item, int index);

	[SerializeField]
	GameObject _itemPrefab;

	public float cellHeight = 100f;
	public float cellWidth = 100f;

	readonly List<UIRecyclingListItem> items = new List<UIRecyclingListItem>();
	OnChangeIndexCallback onChangeIndex;

	public List<UIRecyclingListItem> Items { get { return items; } }

	public int ItemCount { get; private set; }

	public bool isMomentum { get { return currentMomentum != Vector3.zero; } }

	/// <summary>The rows take more room than the view shows.</summary>
	public bool IsNecessaryScrolling
	{
		get
		{
			Vector4 clip = panel != null ? panel.finalClipRegion : Vector4.zero;
			return movement == Movement.Horizontal ? ItemCount * cellWidth > clip.z : ItemCount * cellHeight > clip.w;
		}
	}

	/// <summary>Makes count rows and fills each with its index.</summary>
	public void Initialization(int count, OnChangeIndexCallback callback)
	{
		onChangeIndex = callback;
		GameObject template = Template();
		for (int i = items.Count; i < count && template != null; ++i)
		{
			GameObject row = NGUITools.AddChild(gameObject, template);
			row.name = template.name + i;
			UIRecyclingListItem item = row.GetComponent<UIRecyclingListItem>() ?? row.AddComponent<UIRecyclingListItem>();
			items.Add(item);
		}
		for (int i = items.Count - 1; i >= count; --i)
		{
			GameObjectUtils.SafeDestroy(items[i].gameObject);
			items.RemoveAt(i);
		}
		ItemCount = items.Count;
		for (int i = 0; i < items.Count; ++i)
		{
			UIRecyclingListItem item = items[i];
			item.gameObject.SetActive(true);
			item.transform.localPosition = movement == Movement.Horizontal ? new Vector3(i * cellWidth, 0f, 0f) : new Vector3(0f, -i * cellHeight, 0f);
			Fill(item, i);
		}
	}

	GameObject Template()
	{
		if (_itemPrefab == null)
		{
			UIRecyclingListItem first = GetComponentInChildren<UIRecyclingListItem>(true);
			if (first != null)
			{
				_itemPrefab = first.gameObject;
				_itemPrefab.SetActive(false);
			}
		}
		return _itemPrefab;
	}

	void Fill(UIRecyclingListItem item, int index)
	{
		item.index = index;
		if (onChangeIndex != null)
			onChangeIndex(item, index);
	}

	public void RefreshAll()
	{
		for (int i = 0; i < items.Count; ++i)
			Fill(items[i], i);
	}

	public void RemoveAll()
	{
		foreach (UIRecyclingListItem item in items)
			GameObjectUtils.SafeDestroy(item.gameObject);
		items.Clear();
		ItemCount = 0;
	}

	/// <summary>Scrolls so that the row of index is first in the view, and fills it again.</summary>
	public void MoveTo(int index)
	{
		if (index < 0 || index >= items.Count)
			return;
		ResetPosition();
		Vector3 offset = movement == Movement.Horizontal ? new Vector3(-index * cellWidth, 0f, 0f) : new Vector3(0f, index * cellHeight, 0f);
		MoveRelative(offset);
		Fill(items[index], index);
	}

	/// <summary>Moves to the row (at once here) and then calls onFinished.</summary>
	public void AutoScroll(int index, float speed = float.MaxValue, Action onFinished = null)
	{
		MoveTo(index);
		currentMomentum = Vector3.zero;
		if (onFinished != null)
			onFinished();
	}

	public void ResetFirstPosition()
	{
		currentMomentum = Vector3.zero;
		ResetPosition();
	}

	/// <summary>The last row is in the view.</summary>
	public bool IsAtEnd()
	{
		if (items.Count == 0 || panel == null)
			return true;
		Vector4 clip = panel.finalClipRegion;
		float shown = movement == Movement.Horizontal ? clip.z / cellWidth : clip.w / cellHeight;
		float first = movement == Movement.Horizontal ? panel.clipOffset.x / cellWidth : -panel.clipOffset.y / cellHeight;
		return first + shown >= items.Count - 0.01f;
	}
}
