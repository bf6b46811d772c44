/*
 * Lists the game's players who are also the user's Facebook friends, leaving out existing game
 * friends, each row with gift and match countdowns. Connect or sync authenticates with Facebook
 * and loads platform friends. OnLoadFriends then sends their ids to
 * SocialService.FacebookFriendSync. The reply flows into SetFriendList, which filters entries and
 * builds name and profile maps, and into SetTimeList, which builds the countdown maps. Both
 * rebuild the scroll view. OnScrolling reads all these maps, keyed by friend member index, to fill
 * each row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Champion;
using Champion.SocialPlatforms;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.GameAuth;

using Evdebex.Social;

using TelteRex;
using TelteRex.Util;


public class UISocialFriendsTab : UITabActivity
{	
	[SerializeField] UIRecyclingScrollView scrollView;
	[SerializeField] GameObject list;
	[SerializeField] GameObject noEntry;

	/// <summary>
	/// Holds the filtered list. It is null until SetFriendList runs, and UpdateFriendList does
	/// nothing before then.
	/// </summary>
	List<SocialFriendInfo> friendList = null;

	/// <summary>
	/// Stores absolute UTC end times, computed from the server's remaining seconds when they
	/// arrive.
	/// </summary>
	Dictionary<long, DateTime> giftTimeList = null;
	Dictionary<long, DateTime> matchTimeList = null;

	Dictionary<long, string> nameList = null;
	/// <summary>
	/// MatchFacebookFriend adds an entry here for every friendList member, with a null value when
	/// no Facebook profile matched.
	/// </summary>
	Dictionary<long, FacebookUserProfile> facebookProfileList = null;

	void Init()
	{
		// Only switches between the list and the placeholder by login state; it loads no data.
		if (FBManager.IsLoggedIn)
		{
			noEntry.SetActive(false);
			list.SetActive(true);
		}
		else
		{
			noEntry.SetActive(true);
			list.SetActive(false);
		}
	}

	void OnScrolling(UIRecyclingListItem item, int index)
	{
		FriendListItem listItem = item.GetComponent<FriendListItem>();
		
		if (listItem == null) return;

		SocialFriendInfo friendInfo = friendList[index];

		FacebookUserProfile facebookProfile = null;

		if (facebookProfileList != null)
		{
			facebookProfile = facebookProfileList[friendInfo.friend_memberidx];
		}

		listItem.SetFriendInfo(friendInfo, facebookProfile, OnDollar, OnMatch, OnVisit);

		if (giftTimeList != null && giftTimeList.ContainsKey(friendInfo.friend_memberidx))
		{
			listItem.SetGiftRemainTime(giftTimeList[friendInfo.friend_memberidx]);
		}

		if (matchTimeList != null && matchTimeList.ContainsKey(friendInfo.friend_memberidx))
		{
			listItem.SetMatchRemainTime(matchTimeList[friendInfo.friend_memberidx]);
		}
	}

	void OnDollar(FriendListItem selected)
	{
		if(selected == null) return;
		
		// A friend_score of zero blocks the gift; the popup's callback does nothing further.
		if(selected.socialFriendInfo.friend_score == 0)
		{
			UIPopupUtil.ShowCommonPopup(
				StringTable.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title"),
				StringTable.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint"),
				true,
				delegate
				{
					// 아무일 없는 이유:
					// 그냥 닫힘
				});

			return;
		}

		// Read before the asynchronous send, so the callback updates the key of the friend who was
		// chosen.
		long memberIdx = selected.socialFriendInfo.friend_memberidx;

		UISocialPanel.instance.SendGift(
			true,
			selected,
			delegate(SocialTimeList timeInfo)
			{
				if(giftTimeList != null)
				{
					// For example, 3600 remaining seconds gives now plus one hour. The entry is
					// replaced or added, then pushed to the row.
					DateTime remainTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(timeInfo.gift_reamin_sec));

					if (giftTimeList.ContainsKey(memberIdx))
					{
						giftTimeList[memberIdx] =  remainTime;
					}
					else
					{
						giftTimeList.Add(memberIdx, remainTime);
					}

					selected.SetGiftRemainTime(giftTimeList[memberIdx]);
				}
			});
	}

	void OnMatch(FriendListItem selected)
	{
		if(selected == null) return;
	}

	void OnVisit(FriendListItem selected)
	{
		if(selected == null) return;

		UIPanelManager.ShowProfilePanel(selected.socialFriendInfo.friend_memberidx);
	}

	public void SetFriendList(List<SocialFriendInfo> friendList, bool hasFailedToLoadFriend = false)
	{
		#region 유효성 체크
		ISocialPlatform platform = null;
		IUserProfile[] facebookFriends = null;
		
		// Facebook friends are needed only when logged in and no earlier load failed. If they are
		// not loaded yet, they are loaded and this method re-enters. A failed load re-enters with
		// the flag set, so facebookFriends stays null and the filter below keeps no entry.
		if (hasFailedToLoadFriend == false && FBManager.IsLoggedIn)
		{
			platform = CustomSocial.Get(PlatformType.Facebook);

			if (platform.friends != null)
			{
				facebookFriends = platform.friends;
			}
			else
			{
				platform.LoadFriends(delegate(bool success)
				{
					if (success == true)
					{
						SetFriendList(friendList, false);
					}
					else
					{
						SetFriendList(friendList, true);
					}
				});

				return;
			}
		}
		
		List<SocialFriendInfo> validFriendList = new List<SocialFriendInfo>();

		// Only the first GetSocialFacebookListCount server entries are examined, and filtering can
		// shorten that further.
		for (int i = 0; i < friendList.Count && i < Constants.instance.GetSocialFacebookListCount(); ++i)
		{
			if (IsValidFacebookFriend(friendList[i], facebookFriends) == true)
			{
				validFriendList.Add(friendList[i]);
			}
		}

		this.friendList = validFriendList;
		#endregion
		
		// The name and profile maps are rebuilt only when Facebook data was available. After a
		// failure the maps from any earlier load remain.
		if (hasFailedToLoadFriend == false && FBManager.IsLoggedIn)
		{
			MatchFacebookFriend();
		}

		UpdateFriendList();
	}

	bool IsValidFacebookFriend(SocialFriendInfo friendInfo, IUserProfile[] facebookFriends)
	{
		// Existing game friends are excluded. Any other entry is kept only if its platform id
		// equals a Facebook friend's id.
		if (UISocialPanel.instance.IsGameFriend(friendInfo.friend_memberidx) == true)
		{
			return false;
		}

		if (facebookFriends != null)
		{
			for (int i = 0; i < facebookFriends.Length; i++)
			{
				IUserProfile user = facebookFriends[i];

				if (friendInfo.friend_platformid == facebookFriends[i].id)
				{
					return true;
				}
			}
		}

		return false;
	}

	void MatchFacebookFriend()
	{
		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);
		
		nameList = new Dictionary<long, string>();
		facebookProfileList = new Dictionary<long, FacebookUserProfile>();

		for (int i = 0; i < friendList.Count; i++)
		{
			SocialFriendInfo friendInfo = friendList[i];

			string userName = string.Empty;
			FacebookUserProfile facbookProfile = null;

			// Takes the first profile whose id matches. An unmatched entry gets an empty name and
			// a null profile.
			for (int j = 0; j < platform.friends.Length; j++)
			{
				IUserProfile user = platform.friends[j];

				if (user.id == friendInfo.friend_platformid)
				{
					userName = user.userName;
					facbookProfile = user as FacebookUserProfile;
					break;
				}
			}

			nameList.Add(friendInfo.friend_memberidx, userName);
			facebookProfileList.Add(friendInfo.friend_memberidx, facbookProfile);
		}
	}

	public void SetTimeList(List<SocialTimeList> timeList)
	{
		// Both maps are replaced on every call, and each server entry adds one gift time and one
		// match time under target_memberidx.
		giftTimeList = new Dictionary<long, DateTime>();
		matchTimeList = new Dictionary<long, DateTime>();

		for (int i = 0; i < timeList.Count; i++)
		{
			SocialTimeList socialTimeInfo = timeList[i];

			DateTime giftTimeSetTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(socialTimeInfo.gift_reamin_sec));
			DateTime matchTimeSetTime = CommonUtil.UTCNow + new TimeSpan(0, 0, Convert.ToInt32(socialTimeInfo.friendly_match_remain_sec));

			giftTimeList.Add(socialTimeInfo.target_memberidx, giftTimeSetTime);
			matchTimeList.Add(socialTimeInfo.target_memberidx, matchTimeSetTime);
		}

		UpdateFriendList();
	}

	void UpdateFriendList()
	{
		if(friendList == null) return;

		scrollView.Initialization(friendList.Count, OnScrolling);
	}

	public override void OnClose()
	{
		// 화면 닫힐 때
	}

	public override void OnEnterPanel()
	{
		Init();
	}

	public override void OnLeavePanel()
	{
		// 화면 맨앞 아닐 때
	}

	public void OnConnectButton()
	{
		// 친구 연동용 페이스북 계정 로그인

		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);

		if (platform.authenticated == false)
		{
			platform.Authenticate(delegate(bool success, string error)
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(delegate
					{
						// Init shows the list for the logged-in state. The list is then hidden
						// until OnLoadFriends makes it visible again.
						Init();
						list.SetActive(false);
						OnLoginSuccess();
					});
				}
				else
				{
					platform.SignOut();
				}
			});
		}
	}

	void OnLoginSuccess()
	{
		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);

		platform.LoadFriends(delegate(bool success)
		{
			OnLoadFriends(success);
		});
	}

	public void OnFacebookFriendSync()
	{
		// Returns silently when not logged in. When not authenticated, it authenticates, sends the
		// login request and calls itself again.
		if (FBManager.IsLoggedIn == false)
		{
			// 페이스북 계정 연동 필요
			return;
		}
		
		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);

		if (platform.authenticated == false)
		{
			platform.Authenticate(delegate(bool success, string error)
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(delegate
					{
						OnFacebookFriendSync();
					});
				}
				else
				{
					platform.SignOut();
				}
			});

			return;
		}

		platform.LoadFriends(new Action<bool>(OnLoadFriends));
	}

	void OnLoadFriends(bool success)
	{
		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);

		// On failure, an empty list with the failure flag yields an empty scroll view, and the
		// list is shown.
		if (success == false || platform.friends == null)
		{
			SetFriendList(new List<SocialFriendInfo>(), true);
			list.SetActive(true);
			return;
		}

		List<string> platformIdList = new List<string>();

		// Sends at most twice GetSocialFacebookListCount ids; for example, a count of 50 allows up
		// to 100 ids.
		for (int i = 0; i < platform.friends.Length && i < Constants.instance.GetSocialFacebookListCount() * 2; ++i)
		{
			FacebookUserProfile profile = platform.friends[i] as FacebookUserProfile;
			platformIdList.Add(profile.id);
		}

		if (platformIdList.Count > 0)
		{
			SocialService.FacebookFriendSync(
				platformIdList,
				delegate(MaldivesResult result, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList)
				{
					if(result.isSuccess == true)
					{
						if(socialFriendList != null)
						{
							// The friend list is set before the time list, and each call rebuilds
							// the scroll view.
							SetFriendList(socialFriendList);
							list.SetActive(true);
						}

						if(timeList != null)
						{
							SetTimeList(timeList);
						}
					}
					else
					{
						UIPopupShortcut.CreateServerRequestFailed(result);
					}
				});
		}
		else
		{
			// With no Facebook friends there is nothing to sync, so the view shows zero rows.
			SetFriendList(new List<SocialFriendInfo>());
			list.SetActive(true);

			// 현재 플랫폼에 연결된 페친이 없습니다.
		}
	}

	public void OnClickInvite()
	{
		ISocialPlatform platform = CustomSocial.Get(PlatformType.Facebook);

		// Uses the same authenticate, login request and retry pattern as OnFacebookFriendSync
		// before opening the platform invite.
		if (platform.authenticated == false)
		{
			platform.Authenticate(delegate(bool success, string error)
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(delegate
					{
						OnClickInvite();
					});
				}
				else
				{
					platform.SignOut();
				}
			});

			return;
		}

		platform.Invite(OnInviteFriends);
	}

	void OnInviteFriends(bool success, List<string> friendIds)
	{
	}
}
