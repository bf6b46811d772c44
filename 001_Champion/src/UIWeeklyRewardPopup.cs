/*
 * Fills the weekly reward popup with one list slot per reward for the player's current division.
 * OnCreate reads the current ranking, fetches that division's reward list, builds the slots under
 * the grid and then repositions it. Each slot's rank label covers the range from the end of the
 * previous reward to this reward's RewardRange. The first labelled slot uses a larger font. If the
 * ranking or reward list is missing, nothing is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex.DivisionLeague;
using System;
using Evdebex.StringTable;

public class UIWeeklyRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private int fontSizeFirst = 50;

	[SerializeField]
	private int fontSizeOther = 25;
	public override void OnCreate(Intent it) 
    {
		DivisionRanking ranking = MonoSingleton<DivisionLeagueManager>.instance.curRanking;
		if (ranking == null)
		{
			return;
		}

		List<DivisionLeagueReward> rewards = DivisionLeagueTable.Instance.GetRewards(ranking.MyData.DIVISION, 1);
		if (rewards == null)
		{
			return;
		}
		UIRewardSlot(rewards);
		grid.Reposition();
    }

	private void UIRewardSlot(List<DivisionLeagueReward> rewardList)
	{
		// The lowest rank not yet covered; it moves to one past each labelled reward's upper
		// bound.
		int firstRank = 1;
		foreach (DivisionLeagueReward reward in rewardList)
		{
			if (reward == null)
			{
				continue;
			}
			int sortIndex = rewardList.IndexOf(reward);
			GameObject slot = CreateRewardSlot();
			if (slot == null)
			{
				continue;
			}
			UILeagueWeeklyReward weeklyReward = slot.GetComponent<UILeagueWeeklyReward>();
			if (weeklyReward != null)
			{
				weeklyReward.Set(reward.Rewards);
			}

			if (weeklyReward != null && weeklyReward.rankingText != null)
			{
				UILabel label = weeklyReward.rankingText.GetComponent<UILabel>();
				SetTextSize(label, firstRank);

				var rank = reward.RewardRange;

				string rankingString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(rank.ToString());

				// A reward covering more than one rank gets a range label. For example, ranges 1,
				// 3 and 10 give labels for 1, then 2 ~ 3, then 4 ~ 10; a range equal to firstRank
				// gets a single rank.
				if (rank - firstRank >= 1)
				{
					string strFirstRank = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(firstRank.ToString());
					string strRank = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRankingString(rank.ToString());

					rankingString = string.Format("{0} ~ {1}", strFirstRank, strRank);
				}

				weeklyReward.rankingText.Text = rankingString;
				// firstRank only advances for slots that have a ranking label, so a slot without
				// one leaves the next range starting at the same rank.
				firstRank = rank + 1;
			}
		}
	}

	private GameObject CreateRewardSlot()
	{
		var prefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "WeeklyListItem"));
		if (prefab == null)
		{
			return null;
		}
		return GameObjectUtils.AttatchObject(grid.transform, prefab);
	}

	private void SetTextSize(UILabel label, int firstRank)
	{
		// firstRank is 1 only for the first labelled slot, so only that label gets the larger
		// font.
		if (firstRank == 1)
		{
			label.fontSize = fontSizeFirst;

		}
		else 
		{ 
			label.fontSize = fontSizeOther; 
		}
	}

	public override void OnClose() { }
}
