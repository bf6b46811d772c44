/*
 * Shows the friend-invite event: a list of channel friends to invite and a row of reward slots
 * tied to invite-count thresholds. OnEnterPanel reads the reward table, filters the friend list,
 * fills the scroll view and the slots, and is skipped on later entries once a non-empty list was
 * built. OnInviteSuccess rereads the invite count, refreshes the counter and, below the last
 * threshold, lets CheckRewards refresh the slots' marks and show the reward popup.
 */
using System.Collections.Generic;
using UnityEngine;
using TelteRex;
using TelteRex.Util;
using TelteRex.Channel;
using Champion.UI;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.Friend;

public class UISocialEventPanel : UITabActivity
{
	/// <summary>
	/// One reward slot; it keeps its FriendInviteData so UpdateRewardMark can later compare the
	/// invite count with that entry's InviteReachingPoint.
	/// </summary>
	[System.Serializable]
	protected class RewardInfos
	{
		[SerializeField] GameObject _self;
		[SerializeField] UILabel _rewardNeed;
		[SerializeField] UITexture _rewardTexture;
		[SerializeField] UILabel _rewardAmount;
		[SerializeField] GameObject _rewardMark;

		public FriendInviteData _reward;

		public void SetInfo(FriendInviteData reward)
		{
			_reward = reward;
			_rewardNeed.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteRewardGuide_NeedsCount", reward.InviteReachingPoint);

			// With no rewards, the method returns before UpdateRewardMark, so the needs-count
			// label stays visible; otherwise only the first reward of the list is drawn.
			if (reward.Rewards == null ||reward.Rewards.Count == 0)
			{
				_rewardAmount.gameObject.SetActive(false);
				_rewardMark.SetActive(false);
				return;
			}

			var rewardItem = reward.Rewards[0];

			_rewardTexture.Set(rewardItem);
			_rewardAmount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteRewardDesc_Color", MarlboroExtension.GetRewardText(rewardItem.ID, rewardItem.TYPE, rewardItem.VALUE, null, false));


			UpdateRewardMark();
		}

		public void UpdateRewardMark()
		{
			// For example, a point of 10 and 10 invites counts as reached: the mark shows and the
			// needs-count label hides.
			var get = MonoSingleton<PCDataManager>.instance.inviteCount >= _reward.InviteReachingPoint;

			_rewardMark.SetActive(get);
			_rewardNeed.gameObject.SetActive(!get);
		}

		public void DisableReward()
		{
			if (this._self != null)
			{
				this._self.SetActive(false);
			}
			else
			{
				if (this._rewardTexture != null)
				{
					this._rewardTexture.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}

	[SerializeField] RewardInfos[] rewardInfos;

	[SerializeField] UIRecyclingScrollView scrollview;

	[SerializeField] GameObject _noFriendObject;

	[SerializeField] UILabel count;

	List<ChannelUserData> cachedFriendList;

	int inviteCount;

	/// <summary>
	/// Threshold of the last reward entry.
	/// </summary>
	int MaxInviteCount;

	const int LimitCreateOnce = 20;

	/// <summary>
	/// Set only when the built list had friends, so an empty list is rebuilt on every entry.
	/// </summary>
	bool isCreatedList = false;

	public override void OnEnterPanel()
	{
		if (isCreatedList)
			return;

		var data = MaldivesFriend.InviteRewards;

		if (data == null)
		{
			DisableRewards();
			return;
		}

		// The table must hold exactly five entries; otherwise all slots hide and no friend list is
		// built.
		if (data.Count != 5)
		{
			DisableRewards();
			return;
		}

		cachedFriendList = new List<ChannelUserData>();

		foreach (var f in MaldivesChannelManager.curChannel.channelData.friendList.Values)
		{
			if (MaldivesFriend.IsPlaying(f.uid))
				continue;

			cachedFriendList.Add(f);
		}

		_noFriendObject.SetActive(cachedFriendList.Count == 0);

		inviteCount = MonoSingleton<PCDataManager>.instance.inviteCount;

		//find maximum point
		MaxInviteCount = data.Count > 0 ? data[data.Count - 1].InviteReachingPoint : 0;

		count.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteNumberCountColor", inviteCount);

		CreateListItem(cachedFriendList);

		// Slot i shows entry i + 1, so entry 0 never gets a slot and there must be fewer than five
		// slots.
		for (int loop = 0, max = rewardInfos.Length; loop < max; ++loop)
		{
			rewardInfos[loop].SetInfo(data[loop + 1]);
		}
	}

	public override void OnLeavePanel()
	{

	}

	public override void OnClose()
	{

	}

	void CreateListItem(List<ChannelUserData> friendList)
	{
		// The fill callback indexes cachedFriendList, not the argument, so both must be the same
		// list.
		scrollview.Initialization(friendList.Count, (item, index) =>
		{
			if (item != null && item.target != null)
			{
				var script = item.target.GetComponent<UISocialInviteListItem>();

				if (script != null)
				{
					script.Init(gameObject, cachedFriendList[index], scrollview);
				}
			}
		});

		if (friendList.Count > 0)
		{
			isCreatedList = true;
		}
	}

	void DisableRewards()
	{
		for (int loop = 0, max = rewardInfos.Length; loop < max; ++loop)
		{
			if (rewardInfos != null)
			{
				rewardInfos[loop].DisableReward();
			}
		}
	}

	void OnInviteSuccess()
	{
		inviteCount = MonoSingleton<PCDataManager>.instance.inviteCount;

		count.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteNumberCountColor", inviteCount);

		// With a last point of 30, the 30th invite still runs CheckRewards and the 31st does not.
		if (inviteCount > MaxInviteCount)
		{
			//no need update. because it already updated
			return;
		}

		CheckRewards();
	}

	void CheckRewards()
	{
		var reward = MaldivesFriend.FindInviteReward(inviteCount);

		// A null reward means this count hit no threshold, so the slots stay as they are.
		if (reward == null)
		{
			//if no rewards. check achievement
			UIPopupShortcut.TryAchievementToastPopup();
			return;
		}

		for (int loop = 0, max = rewardInfos.Length; loop < max; ++loop)
		{
			rewardInfos[loop].UpdateRewardMark();
		}
		UIPopupUtil.ShowRewardPopup(reward, true);
	}
}
