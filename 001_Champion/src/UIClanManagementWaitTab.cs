/*
 * Shows the clan's pending join requests in a recycling scroll view and keeps the parent's waiting
 * count and the member count label current. OnEnterPanel reads the member index to scroll to and
 * requests the received list from ClanManager. In the callback it stores the list, updates both
 * counts and rebuilds the rows through OnRefresh. Rows call DeleteItem to drop one request from
 * ClanManager's shared clanJoinReqList, after which _list refers to that shared list.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.UserData;
using UnityEngine;

public class UIClanManagementWaitTab : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView _scrollView;

	private List<ClanJoinHistoryInfo> _list;

	[SerializeField]
	private UIClanManagementPanel _parent;

	[SerializeField]
	private UILabelHelper _memberCountLabel;

	private long _beforeMemberIdx;

	public override void OnEnterPanel()
	{
		// BEFORE_MEMBER must be stored as a boxed long for this unboxing cast.
		_beforeMemberIdx = (long)Parcel["BEFORE_MEMBER"];

		int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

		_memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, maxMemberCount);

		// The search below uses whatever _list holds at that moment; this callback sets it only
		// once the reply has arrived.
		MonoSingleton<ClanManager>.instance.GetClanJoinRecvList(delegate(TelteRex.MaldivesResult result, List<ClanJoinHistoryInfo> joinList)
		{
			_list = joinList;
			_parent.OnRefreshWaitUserCount(_list.Count);

			maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
			_memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, maxMemberCount);

			OnRefresh();
		});

		int targetIndex = 0;

		for (int i = 0; _list != null && i < _list.Count; i++)
		{
			if (_list[i].FromMemberIdx == _beforeMemberIdx)
			{
				targetIndex = i;
				break;
			}
		}

		int visibleRowCount = 4;
		UIPanel panel = _scrollView.GetComponent<UIPanel>();
		if (panel != null)
		{
			// Visible rows are the clip height divided by the cell height, for example 400 / 100 =
			// 4, and the value stays 4 when there is no UIPanel.
			visibleRowCount = (int)panel.clipRange.w / (int)_scrollView.cellHeight;
		}

		// The view scrolls only when the list is longer than the visible rows and the target is
		// not already the first row.
		if (_list != null && _list.Count > visibleRowCount && targetIndex != 0)
		{
			_scrollView.MoveTo(targetIndex);
		}
	}

	public void DeleteItem(long memberIdx)
	{
		foreach (ClanJoinHistoryInfo clanJoinReq in MonoSingleton<ClanManager>.instance.clanJoinReqList)
		{
			if (clanJoinReq.FromMemberIdx == memberIdx)
			{
				// Removing inside the foreach works only because break leaves the loop before the
				// enumerator advances again.
				MonoSingleton<ClanManager>.instance.clanJoinReqList.Remove(clanJoinReq);
				break;
			}
		}
		// _list now points at ClanManager's list, so later removals there also show up here.
		_list = MonoSingleton<ClanManager>.instance.clanJoinReqList;
		_parent.OnRefreshWaitUserCount(_list.Count);

		int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

		_memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, maxMemberCount);
	}

	public override void OnRefresh()
	{
		int itemCount = 0;

		if (_list != null)
		{
			itemCount = _list.Count;
		}

		_scrollView.Initialization(itemCount, OnScrolling);

		// Lists of fewer than four rows are snapped back to the first position.
		if (itemCount < 4)
		{
			_scrollView.ResetFirstPosition();
		}
	}

	public override void OnClose()
	{
	}

	public override void OnLeavePanel()
	{
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIClanManagementWaitItem waitItem = item.GetComponent<UIClanManagementWaitItem>();

		if (waitItem == null)
		{
			return;
		}

		ClanJoinHistoryInfo info = _list[index];
		waitItem.Init(info, this);
	}
}
