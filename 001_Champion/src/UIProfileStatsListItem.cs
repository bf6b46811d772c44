/*
 * One titled group in a profile stats list. Initialization sets the heading, and AddRowStatItem
 * instantiates a row prefab per stat into the group's table. RefreshItem asks each row to update
 * its value, and Clear destroys the rows. Rows are tracked in _rowStatList so the refresh and
 * clear calls can reach them.
 */
using System.Collections.Generic;
using Evdebex.Stat;
using UnityEngine;

public class UIProfileStatsListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _statName;

	[SerializeField]
	private UISprite _backSprite;

	[SerializeField]
	private UITable _table;

	private List<UIRowStatInfo> _rowStatList = new List<UIRowStatInfo>();

	public UITable table
	{
		get
		{
			return _table;
		}
	}

	public void Initialization(string statName)
	{
		_statName.text = statName;
	}

	public void AddRowStatItem(string rowStatName, StatType type)
	{
		if (_table != null)
		{
			// The row is created under this object, then moved under the table before Reposition
			// so the table lays it out. An object without UIRowStatInfo is still moved but not
			// tracked, so Clear does not remove it.
			GameObject gameObject = GameObjectUtils.AttatchObject(base.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "RowStatInfo"));
			if (gameObject == null)
			{
				return;
			}
			UIRowStatInfo component = gameObject.GetComponent<UIRowStatInfo>();
			if (component != null)
			{
				component.Initialization(rowStatName, type);
				_rowStatList.Add(component);
			}
			gameObject.transform.parent = _table.transform;
			_table.Reposition();
		}
	}

	public void RefreshItem()
	{
		if (_rowStatList == null || _rowStatList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < _rowStatList.Count; i++)
		{
			UIRowStatInfo rowStat = _rowStatList[i];
			if (rowStat != null)
			{
				rowStat.Refresh();
			}
		}
	}

	public void Clear()
	{
		if (_rowStatList.Count > 0)
		{
			for (int i = 0; i < _rowStatList.Count; i++)
			{
				// Destroys each tracked row's object, then empties the list so a later
				// AddRowStatItem starts fresh.
				GameObjectUtils.SafeDestroy(_rowStatList[i].gameObject);
			}
			_rowStatList.Clear();
		}
	}
}
