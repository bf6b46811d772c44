/*
 * Holds the player's in-game friends and, per friend, the UTC times when a gift or a friendly
 * match becomes available again, and draws them in a recycling scroll view. SetFriendList supplies
 * the list and SetTimeList then builds the two time dictionaries from it, so the calls must come
 * in that order. AddFriend and deletions change the same list and redraw it through
 * UpdateFriendList. Sending a gift goes through the UISocialPanel singleton, and that panel's
 * socialStatus also decides whether deletions are allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Social;
using TelteRex;
using TelteRex.Util;

public class UISocialGameFriendsTab : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView	scrollView;
	[SerializeField]
	private UILabel					friendCountLabel;
	[SerializeField]
	private UILabel					friendLimitLabel;
	[SerializeField]
	private GameObject				list;
	[SerializeField]
	private GameObject				noEntry;

	private List<GameFriendInfo>		friendList;
	private Dictionary<long, DateTime>	giftTimeList;
	private Dictionary<long, DateTime>	matchTimeList;

	
	private void Init()
	{
		// Until a list arrives, the list and the empty-state object are both hidden and the
		// counter shows zero; after that, entering the tab changes nothing.
		if (null == friendList)
		{
			list.SetActive(false);
			noEntry.SetActive(false);

			friendCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Current", 0.ToString());
			friendLimitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Max", Constants.instance.GetSocialFriendsLimit());
		}
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		FriendListItem listItem = item.GetComponent<FriendListItem>();
		if (null == listItem)
		{
			return;
		}

		// The index comes from the scroll view, which UpdateFriendList sized to friendList.Count.
		GameFriendInfo friendInfo = friendList[index];
		listItem.SetFriendInfo(friendInfo, OnDollar, OnMatch, OnVisit, OnDelete);

		//set remain time
		if (null != giftTimeList && giftTimeList.ContainsKey(friendInfo.friend_member_idx))
		{
			// Until SetTimeList has run, neither dictionary exists and items get no remaining
			// times.
			listItem.SetGiftRemainTime(giftTimeList[friendInfo.friend_member_idx]);
		}

		if (null != matchTimeList && matchTimeList.ContainsKey(friendInfo.friend_member_idx))
		{
			listItem.SetMatchRemainTime(matchTimeList[friendInfo.friend_member_idx]);
		}
	}

	private void OnDollar(FriendListItem selected)
	{
		if (null == selected)
		{
			return;
		}

		// A friend with a zero friend_scroe gets the no-point popup, and no gift request is sent.
		if (0 == selected.gameFriendInfo.friend_scroe)
		{
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title")
				, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint")
				, true
				, () =>
			{
				return;
			});

			return;
		}

		// The id is read before the request, so the callback keys its update by this friend's id.
		long friendMemberIdx = selected.gameFriendInfo.friend_member_idx;
		UISocialPanel.instance.SendGift(false, selected, (SocialTimeList timeInfo) =>
		{
			// The result is stored only once SetTimeList has created the dictionary. For example,
			// gift_reamin_sec 3600 gives now plus one hour, replacing any earlier entry.
			if (null != giftTimeList)
			{
				// GMT(UTC) 시간으로 산출, 보상 주기까지 남은 시간(초)
				DateTime remainGiftTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeInfo.gift_reamin_sec));

				if (giftTimeList.ContainsKey(friendMemberIdx))
				{
					giftTimeList[friendMemberIdx] = remainGiftTime;
				}
				else
				{
					giftTimeList.Add(friendMemberIdx, remainGiftTime);
				}

				selected.SetGiftRemainTime(giftTimeList[friendMemberIdx]);
			}
		});
	}

	private void OnMatch(FriendListItem selected)
	{
		if (null == selected)
		{
			return;
		}
	}

	private void OnVisit(FriendListItem selected)
	{
		if (null == selected)
		{
			return;
		}

		UIPanelManager.ShowProfilePanel(selected.gameFriendInfo.friend_member_idx);
	}

	private void OnDelete(FriendListItem selected)
	{
		if (null == selected)
		{
			return;
		}

		// Deletion is allowed while release_friend_count is under the break-up limit or once
		// next_init_time has expired; otherwise only a limit toast shows.
		if (UISocialPanel.instance.socialStatus.release_friend_count < Constants.instance.GetSocialBreakUpLimit() || MaldivesEvent.Instance.IsExpired(UISocialPanel.instance.socialStatus.next_init_time))
		{
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_BreakUp_Title"),
				BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_BreakUp_Desc"),
				true,
				() =>
				{
					// Runs after the player confirms. On success the friend is removed locally and
					// the list redrawn without a refetch, and a returned status replaces the
					// panel's copy.
					SocialService.DeleteFriend(selected, (result, socialStatus) =>
					{
						if (result.isSuccess)
						{
							friendList.Remove(selected.gameFriendInfo);
							UpdateFriendList();

							//최신화
							if (null != socialStatus)
							{
								UISocialPanel.instance.socialStatus = socialStatus;
							}
						}
						else
						{
							UIPopupShortcut.CreateServerRequestFailed(result);
						}
					});
				},
				() =>
				{
					return;
				});
		}
		else
		{
			Champion.UI.Toast toast = Champion.UI.Toast.Create(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Toast_BreakUpLimit"));
			toast.Show();
		}
	}

	public void SetFriendList(List<GameFriendInfo> friendList)
	{
		this.friendList = friendList;

		UpdateFriendList();
	}

	/// <summary>
	/// Returns without building anything if no friend list is set yet. Both dictionaries are
	/// rebuilt with one key per friend, so friendList must hold each friend_member_idx once, since
	/// Add throws on a repeated key.
	/// </summary>
	public void SetTimeList(List<SocialTimeList> timeList)
	{
		if (null == friendList)
		{
			return;
		}

		giftTimeList = new Dictionary<long, DateTime>();
		matchTimeList = new Dictionary<long, DateTime>();

		//process only friend list. if not exist, time is MinValue(Must setting enable!)
		for (int i = 0; i < friendList.Count; i++)
		{
			GameFriendInfo friendInfo = friendList[i];
			// A friend with no matching time entry keeps DateTime.MinValue for both times.
			DateTime utcGiftTime = DateTime.MinValue;
			DateTime utcMatchTime = DateTime.MinValue;

			// Linear search per friend that stops at the first entry with the same id.
			for (int j = 0; j < timeList.Count; j++)
			{
				if (timeList[j].target_memberidx == friendInfo.friend_member_idx)
				{
					//GMT(UTC) 시간으로 산출, 보상 주기까지 남은 시간(초)
					utcGiftTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeList[j].gift_reamin_sec));
					utcMatchTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeList[j].friendly_match_remain_sec));
					break;
				}
			}

			//dict<user idx, utc gift time>
			giftTimeList.Add(friendInfo.friend_member_idx, utcGiftTime);
			matchTimeList.Add(friendInfo.friend_member_idx, utcMatchTime);
		}

		UpdateFriendList();
	}

	public void AddFriend(GameFriendInfo friendInfo)
	{
		// SetFriendList must have run first. The new friend gets no time entries until the next
		// SetTimeList.
		friendList.Add(friendInfo);

		UpdateFriendList();
	}

	public bool IsGameFriend(long memberIdx)
	{
		if (null == friendList)
		{
			return false;
		}

		for (int i = 0; i < friendList.Count; i++)
		{
			if (friendList[i].friend_member_idx == memberIdx)
			{
				return true;
			}
		}

		return false;
	}

	private void UpdateFriendList()
	{
		// Needs a non-null friendList. The scroll view is re-initialized only for a non-empty
		// list; an empty one just shows the no-entry object.
		if (0 == friendList.Count)
		{
			noEntry.SetActive(true);
			list.SetActive(false);
		}
		else
		{
			noEntry.SetActive(false);
			list.SetActive(true);

			scrollView.Initialization(friendList.Count, OnScrolling);
		}

		friendCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Current", friendList.Count);
		friendLimitLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_BoxingFriends_FriendsLimit_Max", Constants.instance.GetSocialFriendsLimit());
	}

	public override void OnClose()
	{
	}

	public override void OnEnterPanel()
	{
		Init();
	}

	public override void OnLeavePanel()
	{
	}
}
