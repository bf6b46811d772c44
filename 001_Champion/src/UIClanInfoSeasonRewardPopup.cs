/*
 * Lists the current clan season's rank rewards. OnCreate asks the schedule table for the season
 * number at the current UTC time and shows it with the end-of-season penalty rank. It then turns
 * each SeasonCycleRewardData from the reward table into an AddRankSeasonCycleRewardData with an
 * explicit rank range. The scroll view is initialised with that count and calls OnScrolling to
 * bind each visible row to its entry.
 */
using System;
using System.Collections.Generic;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.Constants;
using Evdebex.Rewards;
using Evdebex.Scheduler;
using Evdebex.Xml;
using UnityEngine;

public class UIClanInfoSeasonRewardPopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper _labelTitle;

	[SerializeField]
	private UILabelHelper _labelToolTip;

	[SerializeField]
	private UIRecyclingScrollView _scrollView;

	private List<AddRankSeasonCycleRewardData> _listRewardData = new List<AddRankSeasonCycleRewardData>();

	public override void OnCreate(Intent it)
	{
		int seasonNum = 0;
		BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>
			.Instance
			.GetSchedule(Constants.UTCNow, eScheduleType.SL_CLAN, out seasonNum);

		_labelTitle.DoRefresh(seasonNum);

		// The constant table stores doubles, so the penalty rank is truncated to an int for
		// display.
		int penaltyRank = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>
			.Instance[ConstantsType.CLAN_SEASON_END_PENALTY_RANK];

		_labelToolTip.DoRefresh(seasonNum, penaltyRank);

		SeasonCycleRewardData seasonReward = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
			.Instance
			.GetSeasonReward(seasonNum, 1);

		// The list is cleared first so that reopening the popup does not append to entries from an
		// earlier run.
		_listRewardData.Clear();

		// Ranges chain from the SeasonRank thresholds, which assumes the list is in ascending rank
		// order. Ranks 1, 3 and 10 give rows 1–1 (isOnce), 2–3 and 4–10.
		int rankMin = 1;
		List<SeasonCycleRewardData> listSeasonReward = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
			.Instance
			.GetListSeasonReward(seasonNum);

		for (int i = 0; i < listSeasonReward.Count; i++)
		{
			AddRankSeasonCycleRewardData item = new AddRankSeasonCycleRewardData();
			item.MailSubTypeNum = listSeasonReward[i].MailSubTypeNum;
			item.BannerImg = listSeasonReward[i].BannerImg;
			item.PackageID = listSeasonReward[i].PackageID;
			item.RewardImg1 = listSeasonReward[i].RewardImg1;
			item.RewardImg2 = listSeasonReward[i].RewardImg2;
			item.RewardImg3 = listSeasonReward[i].RewardImg3;
			item.RewardString1 = listSeasonReward[i].RewardString1;
			item.RewardString2 = listSeasonReward[i].RewardString2;
			item.RewardString3 = listSeasonReward[i].RewardString3;
			item.SeasonCycle = listSeasonReward[i].SeasonCycle;
			item.SeasonRank = listSeasonReward[i].SeasonRank;
			item.isOnce = (listSeasonReward[i].SeasonRank == rankMin);
			item.rankMin = rankMin;
			item.rankMax = listSeasonReward[i].SeasonRank;
			rankMin = listSeasonReward[i].SeasonRank + 1;
			item.index = i;
			_listRewardData.Add(item);
		}

		_scrollView.Initialization(_listRewardData.Count, OnScrolling);
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIClanInfoSeasonRewardItem rewardItem = item.GetComponent<UIClanInfoSeasonRewardItem>();

		// Rows without the reward item component are left untouched.
		if (rewardItem == null)
		{
			return;
		}

		AddRankSeasonCycleRewardData info = _listRewardData[index];

		rewardItem.SetInfo(info, null);
	}

	public override void OnCancel()
	{
		base.OnCancel();
	}

	public override void OnClose()
	{
	}
}
