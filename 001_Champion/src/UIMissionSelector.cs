/*
 * Marks the selected difficulty in a row of level items by moving an outline onto the chosen item.
 * A click on an item moves the outline and reports that item's level through onSelectMission.
 */
using UnityEngine;
using System;

public class UIMissionSelector : MonoBehaviour
{
	[SerializeField]
	private UIGroupLevelItem[] _groupLevelItems;
	[SerializeField]
	private UISprite _selectMark;
	[SerializeField]
	private Transform _outLine;
	
	public Action<int> onSelectMission;
	
	public void Init(int selectDifficulty)
	{
		// The items get consecutive levels, starting at the table's minimum difficulty.
		int start = Evdebex.Npc.ArcadeNpcTable.Instance.difficultyMin;

		for(int i = 0; i < _groupLevelItems.Length; i++)
		{
			_groupLevelItems[i].init(start);
			_groupLevelItems[i].onSelectItem = OnSelectMission;

			start++;
		}

		SelectMission(selectDifficulty);

		StopAllCoroutines();
	}
	
	public void OnMissionChanged(int level)
	{
		SelectMission(level);
	}
	
	private void OnSelectMission(UIGroupLevelItem item)
	{
		SelectMission(item);

		if(onSelectMission != null)
		{
			onSelectMission(item.Level);
		}
	}
	
	/// <summary>
	/// The level is used as a 1-based index into the items, so level 3 selects the item at index 2.
	/// Levels outside the array are ignored.
	/// </summary>
	private void SelectMission(int level)
	{
		int selectIndex = level - 1;
		
		if(selectIndex < 0 || selectIndex >= _groupLevelItems.Length)
			return;
		
		var item = _groupLevelItems[selectIndex];
		
		if(item == null)
			return;
			
		SelectMission(item);
	}
	
	private void SelectMission(UIGroupLevelItem item)
	{
		if(_outLine == null)
			return;
		
		// The outline is reparented under the item and centred on it.
		_outLine.parent = item.transform;
		_outLine.localPosition = Vector3.zero;
	}
}
