/*
 * Shows a trophy's model, name and description, with its tab's achievements in a recycling scroll
 * list. OnCreate reads the trophy data, the owning panel and an achievement id, then
 * RefreshUI(true) rebuilds the model and scrolls to that achievement. Claiming a reward requests
 * completion from AchievementManager. On success it shows a reward toast, refreshes the owning
 * panel, and refreshes this popup without rebuilding the model or scrolling.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Achievement;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Champion;
using Champion.UI;

using System.Collections.Generic;

public class UITrophyCasePopup : UIPopupActivity
{
	[SerializeField]
	private GameObject _trophyPosition;
	[SerializeField]
	private UILabel _name;
	[SerializeField]
	private UILabel _desc;
	[SerializeField]
	private UIRecyclingScrollView _scrollview;

	private List<AchievementData> _achvList;
	private TrophyData _tData;
	private UITrophyCasePanel _trophyPanel;
	/// <summary>
	/// Achievement to scroll to on first display; set to -1 after the first refresh, so later
	/// refreshes find no match.
	/// </summary>
	private int _firstID;

	public override void OnCreate(Intent it)
	{
		
		_tData = it["TROPHY_DATA"] as TrophyData;
		_trophyPanel = it["TROPHY_PANEL"] as UITrophyCasePanel;
		_firstID = (int)it["ACHV_ID"];
		RefreshUI(true);
	}

	protected void OnScroll(UIRecyclingListItem item, int index)
	{
		// Indices past the list are ignored and the recycled item keeps its old contents.
		if (_achvList.Count <= index)
			return;
		UITrophyCaseAchvListItem achv = item.target.GetComponent<UITrophyCaseAchvListItem>();
		achv.Init(_achvList[index].AchievementID, OnMissionReward);
	}

	protected void OnMissionReward(int ID)
	{
		AchievementManager.instance.RequestComplete(ID, (result, status, r) => 
		{
			// A failed request shows a server error popup and leaves both lists unchanged.
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			var icon = ToastCommonRewardIcon.Create(r);
			icon.ShowCommonRewardIcon();
			_trophyPanel.RefreshList();
			RefreshUI(false);
		});
	}

	protected void RefreshUI(bool create)
	{
		_name.text = BaseStringTable.Instance.GetItem(_tData.Name);
		_desc.text = BaseStringTable.Instance.GetItem(_tData.Desc);
		if (create)
		{
			// Removes only the child at index 0 before a new model is added.
			if (_trophyPosition.transform.childCount > 0)
				Object.DestroyObject(_trophyPosition.transform.GetChild(0).gameObject);

			// A ResourceName of "X" loads "Prefabs/Trophy/X" from Resources.
			string path = string.Format("Prefabs/Trophy/{0}", _tData.ResourceName);
			GameObject tr = Object.Instantiate(Resources.Load<GameObject>(path));
			tr.transform.SetParent(_trophyPosition.transform);
			tr.transform.localPosition = Vector3.zero;
			tr.transform.localScale = Vector3.one;
		}

		_achvList = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.GetTrophyTabAchivList(_tData.Tab);

		// Stays 0 when the id is not in the list, so the scroll targets the top.
		int first = 0;
		for (int i = 0; i < _achvList.Count; i++)
		{
			if (_achvList[i].AchievementID == _firstID)
			{
				first = i;
				break;
			}
		}
		_firstID = -1;
		if (_scrollview != null)
		{
			_scrollview.Initialization(_achvList.Count, OnScroll);
			if (create)
			{
				_scrollview.ResetPosition();
				// Only the first display resets and auto-scrolls; the callback then restricts the
				// view within its bounds.
				_scrollview.AutoScroll(first, float.MaxValue, () => 
				{
					_scrollview.RestrictWithinBounds(true);
				});
			}
		}
	}

	public override void OnClose()
	{
		
		
	}
}
