/*
 * Popup that shows the weekly season result: score, ranking, high score, top ranking and the
 * reward icons. It reads the manager's weeklyRewardInfo once at creation, so that info must be
 * filled before the popup is created.
 */
using Evdebex;
using Evdebex.Rewards;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutSeasonRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper score;

	[SerializeField]
	private UILabelHelper ranking;

	[SerializeField]
	private UILabelHelper highScore;

	[SerializeField]
	private UILabelHelper topRanking;

	[SerializeField]
	private UIGrid rewardGrid;

	[SerializeField]
	private UICommonRewardIcon[] rewardIcons;

	public override void OnClose()
	{
	}

	public override void OnCreate(Intent it)
	{
		KnockoutManager.SeasonRewardInfo weeklyRewardInfo = MonoSingleton<KnockoutManager>.instance.weeklyRewardInfo;
		score.DoRefresh(weeklyRewardInfo.score);
		ranking.DoRefresh(weeklyRewardInfo.ranking);
		highScore.DoRefresh(weeklyRewardInfo.highScore);
		topRanking.DoRefresh(weeklyRewardInfo.topRanking);
		SetRewardList(weeklyRewardInfo.rewards);
	}

	/// <summary>
	/// Hides every icon, then fills one per reward item in order, up to the icon count. Items
	/// beyond the icon count are not shown, and with no items the grid is not repositioned.
	/// </summary>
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
