/*
 * Runs a friend-finding tab that shows recommended players in a recycling scroll view, or the
 * result of a nickname search. The recommended list is requested from SocialService on entry to
 * the tab and kept in friendList, which the scroll callback OnScrolling reads row by row. A search
 * replaces the list view with one FindFriendListItem or a message label. Both views send invites
 * through OnInviteFriend. When an invite succeeds, it removes the invited player from whichever
 * view holds them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Champion;
using Champion.UI;
using Evdebex.StringTable;
using Evdebex.Xml;

using Evdebex.Social;

using TelteRex;
using TelteRex.Util;

public class UISocialFindFriendsTab : UITabActivity
{	
	[SerializeField] UIRecyclingScrollView scrollView;
	[SerializeField] UIInput input;
	[SerializeField] UILabel searchResultLabel;
	[SerializeField] UIButton searchButton;

	[SerializeField] GameObject titleDefault;
	[SerializeField] GameObject titleSearchResult;

	[SerializeField] FindFriendListItem searchResult;

	/// <summary>
	/// Stays null until a recommended list arrives. A failed request, or a null list, leaves it
	/// null, so the next Init requests the list again.
	/// </summary>
	List<RCGameFriend> friendList = null;

	public void Init()
	{
		if (friendList == null)
		{
			GetRecommendFriendList();
		}

		// Search stays disabled until OnInputChange sees valid input.
		searchButton.isEnabled = false;

		// Shows the list view at once, while any request is still pending. The request callback
		// fills the scroll view and calls this again.
		ShowRecommendFriends();
	}

	void OnScrolling(UIRecyclingListItem item, int index)
	{
		FindFriendListItem listItem = item.GetComponent<FindFriendListItem>();
		
		if (listItem == null) return;

		// The index comes from the scroll view, which was initialised with friendList.Count. It
		// therefore stays in range as long as every change to the list reinitialises the view.
		RCGameFriend recommendFriend = friendList[index];

		listItem.SetInviteInfo(recommendFriend, OnInviteFriend);
	}

	void OnInviteFriend(FindFriendListItem selected)
	{
		if(selected == null) return;
		
		SocialService.InviteFriend(selected, delegate(MaldivesResult result)
		{
			if(result.isSuccess == true)
			{
				RCGameFriend inviteInfo = selected.inviteInfo;

				// An invited list entry is removed and the scroll view is rebuilt with the new
				// count. Otherwise, if the invite came from the search item, that item is hidden.
				if(friendList != null && friendList.Contains(inviteInfo) == true)
				{
					friendList.Remove(inviteInfo);

					scrollView.Initialization(friendList.Count, OnScrolling);
				}
				else if(searchResult.inviteInfo == inviteInfo)
				{
					searchResult.gameObject.SetActive(false);
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	void GetRecommendFriendList()
	{
		SocialService.GetRecommendFriendList(delegate(MaldivesResult result, List<RCGameFriend> recommendList)
		{
			if(result.isSuccess == true)
			{
				if(recommendList != null)
				{
					friendList = recommendList;

					scrollView.Initialization(friendList.Count, OnScrolling);

					ShowRecommendFriends();
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	public void OnSearchButton()
	{
		if(IsValidInput() == false)
		{
			var toast = Toast.Create(StringTable.Instance.GetItem("Scene_Social_Popup_Search_AddFriendFail"));
			toast.Show();

			return;
		}

		// The lambda's searchResult parameter hides the field of the same name, so the item is
		// reached as this.searchResult.
		SocialService.SearchByNickname(input.value, delegate(MaldivesResult result, RCGameFriend searchResult)
		{
			if(result.isSuccess == true)
			{
				if(searchResult != null)
				{
					this.searchResult.SetInviteInfo(searchResult, OnInviteFriend);

					ShowSearchResult(true);
				}
				else
				{
					ShowSearchResult(false);
				}
			}
			else
			{
				// Known error codes become text in searchResultLabel, which
				// ShowSearchResult(false) below makes visible. Other errors show the generic
				// failure popup, and the label keeps its previous text.
				if(result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.NOT_FOUND_FRIEND_BY_NAME) // 검색 결과 없음
				{
					searchResultLabel.text = StringTable.Instance.GetItem("Scene_Social_Popup_Search_NotExist");
				}
				else if(result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.ALREADY_FRIEND_STATE) // 이미 친구임
				{
					searchResultLabel.text = StringTable.Instance.GetItem("Scene_Social_Popup_Search_AlreadyFriend");
				}
				else if(result.errorCode == (int)Evdebex.ExceptionCode.ExceptionCodes.FRIEND_CAN_NOT_INVITE_ME) // 자신을 검색
				{
					searchResultLabel.text = StringTable.Instance.GetItem("Scene_Social_Popup_Search_SelfSearch");
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
				}

				ShowSearchResult(false);
			}
		});
	}

	public void OnInputChange()
	{
		if(IsValidInput() == true)
		{
			searchButton.isEnabled = true;
		}
		else
		{
			searchButton.isEnabled = false;
		}
	}

	bool IsValidInput()
	{
		if(input == null) return false;

		// Accepts 2 to 16 characters inclusive: "a" fails, "ab" passes, and a 17-character name
		// fails.
		if(input.value.Length < 2 || input.value.Length > 16) return false;

		return true;
	}

	void ShowRecommendFriends()
	{
		scrollView.gameObject.SetActive(true);
		searchResult.gameObject.SetActive(false);

		titleDefault.SetActive(true);
		titleSearchResult.SetActive(false);

		searchResultLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// True shows the result item and hides the label, and false does the reverse. The list is
	/// hidden either way and only comes back through ShowRecommendFriends.
	/// </summary>
	void ShowSearchResult(bool hasSearchResult)
	{
		scrollView.gameObject.SetActive(false);
		searchResult.gameObject.SetActive(hasSearchResult);

		titleDefault.SetActive(false);
		titleSearchResult.SetActive(true);

		searchResultLabel.gameObject.SetActive(!hasSearchResult);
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
		input.value = string.Empty;
		searchButton.isEnabled = false;
	}
}
