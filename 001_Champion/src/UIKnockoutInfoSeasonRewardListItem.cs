/*
 * Fills one row of the season reward list with the winner range, reward icons and a toggle that
 * marks the first row. A null reward shows "-", no icons and the toggle off. SetRewardList hides
 * every icon, then activates the leading ones that have a matching item and repositions the grid.
 */
using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutInfoSeasonRewardListItem : MonoBehaviour
{
	[SerializeField]
	private UILabelHelper rewardRange;

	[SerializeField]
	private UIToggle toggleIsFirstItem;

	[SerializeField]
	private UIGrid rewardGrid;

	[SerializeField]
	private UICommonRewardIcon[] rewardIcons;

	public void Set(KnockOutReward reward, bool isFirstItem)
	{
		if (reward == null)
		{
			rewardRange.DoRefresh("-");
			SetRewardList(null);
			toggleIsFirstItem.value = false;
		}
		else
		{
			rewardRange.DoRefresh(reward.WinnerRange);
			SetRewardList(reward.Rewards);
			toggleIsFirstItem.value = isFirstItem;
		}
	}

	private void SetRewardList(List<RewardItem> rewardItems)
	{
		if (rewardIcons == null)
		{
			return;
		}
		foreach (UICommonRewardIcon rewardIcon in rewardIcons)
		{
			rewardIcon.gameObject.SetActive(false);
		}
		if (rewardItems != null && rewardItems.Count != 0)
		{
			for (int j = 0; j < rewardIcons.Length; j++)
			{
				// With 5 icons and 3 items, slots 0 to 2 are filled and the loop stops at j = 3,
				// so slots 3 and 4 stay hidden.
				if (rewardItems.Count <= j)
				{
					break;
				}
				rewardIcons[j].Set(rewardItems[j]);
				rewardIcons[j].gameObject.SetActive(true);
			}
			if (rewardGrid != null)
			{
				rewardGrid.Reposition();
			}
		}
	}
}
