/*
 * Popup that lists the sorted season rewards in a recycling scroll view. The list is loaded from
 * the table once and reused on later OnCreate calls. OnScrolling binds each visible row to the
 * reward at its index and flags only index 0 as the first row.
 */
using Evdebex.KnockOutGame;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutInfoSeasonRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UIRecyclingScrollView scrollView;

	private List<KnockOutReward> sortedRewards;

	public override void OnClose()
	{
	}

	public override void OnCreate(Intent it)
	{
		if (sortedRewards == null)
		{
			sortedRewards = KnockOutGameTable.Instance.GetSortedRewards();
		}
		scrollView.Initialization(sortedRewards.Count, OnScrolling);
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIKnockoutInfoSeasonRewardListItem component = item.GetComponent<UIKnockoutInfoSeasonRewardListItem>();
		if (component != null)
		{
			component.Set(sortedRewards[index], index == 0);
		}
	}
}
