/*
 * Shows the friend invitations the player has received and lets each one be accepted. Every entry
 * to the tab refetches the list through SocialService. Accepting an invite adds the new friend to
 * the linked game-friends tab, then refetches the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Social;
using TelteRex;

public class UISocialInboxTab : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView	scrollView;
	[SerializeField]
	private UISocialGameFriendsTab	gameFriendsTab;
	[SerializeField]
	private GameObject				noneLabel;

	private List<FriendInviteInfo> inviteList;

	private void Init()
	{
		// The empty label stays hidden until the fetch result decides it.
		noneLabel.SetActive(false);

		GetInviteList();
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		InviteInboxListItem inboxListItem = item.GetComponent<InviteInboxListItem>();
		if (null == inboxListItem)
		{
			return;
		}

		FriendInviteInfo inviteInfo = inviteList[index];

		inboxListItem.SetInviteInfo(inviteInfo, OnAcceptInvite);
	}

	private void OnAcceptInvite(InviteInboxListItem selected)
	{
		if (null == selected)
		{
			return;
		}

		// Whatever the result, the callback ends by refetching the invites, so handled ones drop
		// out of the list.
		SocialService.AcceptInvite(selected, (result, friendInfo) =>
		{
			if (result.isSuccess)
			{
				if (null != friendInfo)
				{
					// A null friendInfo adds nothing; AddFriend also redraws the friends tab.
					gameFriendsTab.AddFriend(friendInfo);
				}
			}
			else if (result.errorCode == 3020/*친구신청 실패 - 상대방 친구 수 초과 - 이미 있는 친구*/)
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Title")
					, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail")
					, true
					, () =>
				{
					return;
				});
			}
			else if (result.errorCode == 3026/*신청 가능 기간 만료*/)
			{
				UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Sender_Title")
					, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Inbox_AcceptFail_Sender")
					, true
					, () =>
				{
					return;
				});
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}

			//친구 신청 목록 갱신
			GetInviteList();
		});
	}

	private void GetInviteList()
	{
		SocialService.GetInviteFriendList((result, inviteList) =>
		{
			// Only a non-null list is marked read and clears the invite notification. A null list
			// is replaced by an empty one so the count checks below still work.
			if (null != inviteList)
			{
				//해당 친구 신청 정보는 읽었다고 마킹 처리한다. null이 아닐때만 요청.
				MaldivesSocial.MarkInviteAsRead(inviteList);
				Champion.Game.NotificationExtension.SetSocialInvite(false);

				this.inviteList = inviteList;
			}
			else
			{
				this.inviteList = new List<FriendInviteInfo>();
			}

			// The view and label are set before the failure popup, so a failed fetch with no list
			// leaves an empty list behind the popup.
			scrollView.Initialization(this.inviteList.Count, OnScrolling);

			if (this.inviteList.Count == 0)
			{
				noneLabel.SetActive(true);
			}
			else
			{
				noneLabel.SetActive(false);
			}

			if (false == result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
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
