/*
 * Shows the player's own ranking: today's rank, score and the reward icons for that rank. A null
 * info shows "-" everywhere with no icons. A rank of zero or less shows "-" for the rank, but the
 * score and the reward lookup still run. SetRewardList hides every icon, then fills the leading
 * ones in order and repositions the grid.
 */
using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.Rewards;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIKnockoutMyRankingInfo : MonoBehaviour
{
	[SerializeField]
	private UILabelHelper todayRank;

	[SerializeField]
	private UILabelHelper score;

	[SerializeField]
	private UIGrid rewardGrid;

	[SerializeField]
	private UICommonRewardIcon[] rewardIcons;

	public void SetMyRankingInfo(KnockOutMyRankingInfo myRankingInfo)
	{
		if (myRankingInfo == null)
		{
			todayRank.DoRefresh("-");
			score.DoRefresh("-");
			SetRewardList(null);
			return;
		}
		if (myRankingInfo.TODAY_RANK > 0)
		{
			// "N0" adds group separators and no decimals; 12345 becomes "12,345" in an English
			// culture.
			todayRank.DoRefresh(myRankingInfo.TODAY_RANK.ToString("N0"));
		}
		else
		{
			todayRank.DoRefresh("-");
		}
		score.DoRefresh(myRankingInfo.SCORE.ToString("N0"));
		SetRewardList(KnockOutGameTable.Instance.GetRewardItem(myRankingInfo.TODAY_RANK, myRankingInfo.TOTALCOUNT));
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
