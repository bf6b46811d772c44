/*
 * Hosts the social screen's tabs and keeps the SocialStatus the tabs read and update. On entry it
 * registers itself as the static instance, signs into Facebook when there is a login history but
 * no session, and then loads the friend data from the server for the friends and game-friends
 * tabs. SendGift checks the gift limit locally before calling the server and reports the result as
 * a toast or popup. On exit it clears the instance and removes its scene-change handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.UI;
using Evdebex.UserData;
using Evdebex.Social;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Rewards;
using TelteRex;
using TelteRex.Util;

public class UISocialPanel : UIPanelActivity
{
	#region Singleton
	/// <summary>
	/// Set in OnEnter and cleared in OnExit; tabs reach SendGift and socialStatus through it, so it
	/// is null while the panel is not entered.
	/// </summary>
	private static UISocialPanel _instance;
	public static UISocialPanel instance
	{
		get { return _instance; }
	}
	#endregion

	[SerializeField]
	private UITabPanelActivity		tabPanelActivity;

	[SerializeField]
	private UISocialFriendsTab		socialFriendsTab;
	[SerializeField]
	private UISocialGameFriendsTab	gameFriendsTab;

	[HideInInspector]
	public SocialStatus socialStatus;

	[SerializeField]
	private GameObject blur;

	public bool IsGameFriend(long memberIdx)
	{
		return gameFriendsTab.IsGameFriend(memberIdx);
	}

	/// <summary>
	/// A gift is sent only while cur_gift_count is under the send limit or next_init_time has
	/// expired; otherwise the remaining-time popup shows and no request is sent.
	/// </summary>
	public void SendGift(bool isSocialFriend, FriendListItem selected, Action<SocialTimeList> onTimeList)
	{
		//..남은 횟수
		//..일일 요청 가능 횟수가 초과하였는지 검사
		// 만료 예정인지 검사한다
		if (socialStatus.cur_gift_count < Constants.instance.GetSocialGiftSendLimit() || MaldivesEvent.Instance.IsExpired(socialStatus.next_init_time))
		{
			// The callback's socialStatus parameter shadows the field, so the field is always
			// written as this.socialStatus.
			SocialService.SendGift(isSocialFriend, selected, (result, timeInfo, socialStatus, wealth) =>
			{
				if (result.isSuccess)
				{
					// 받은 선물 보상을 확인해서 토스트를 띄운다

					if (null != timeInfo && null != onTimeList)
					{
						onTimeList.Invoke(timeInfo);
					}

					//최신화
					if (null != socialStatus)
					{
						this.socialStatus = socialStatus;
					}

					//최신화
					if (null != wealth)
					{
						// The delta must be taken before InitPlayerWealth stores the new wealth:
						// holding 100 and receiving a total of 150 gives a toast of 50.
						RewardItem rewardData = new RewardItem("B", 0, wealth.SCoin - MonoSingleton<PCDataManager>.instance.SCoin);
						MonoSingleton<PCDataManager>.instance.InitPlayerWealth(wealth);

						ToastCommonRewardIcon toast = ToastCommonRewardIcon.Create(new List<RewardItem>() { rewardData });
						toast.ShowCommonRewardIcon();
					}
				}
				else if (result.errorCode == 3100)
				{
					// Uses the panel's stored status, not this response, to get the time left
					// until the counters reset.
					TimeSpan remainTime = this.socialStatus.next_init_time - CommonUtil.UTCNow;
					UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftRemainTime_Title")
						, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_Popup_GiftRemainTime", remainTime.ToString(2), Constants.instance.GetSocialGiftSendLimit())
						, true
						, () =>
					{
						return;
					});
				}
				else if (result.errorCode == 3104)
				{
					UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint_Title")
						, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftSendFail_NoPoint")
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
			});
		}
		else
		{
			TimeSpan remainTime = this.socialStatus.next_init_time - CommonUtil.UTCNow;
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Social_Popup_GiftRemainTime_Title")
				, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Social_Popup_GiftRemainTime", remainTime.ToString(2), Constants.instance.GetSocialGiftSendLimit())
				, true
				, () =>
			{
				return;
			});
		}
	}

	private void RequestEnterFriend()
	{
		SocialService.EnterFriend((result, isSocialSync, socialStatus, gameFriendList, socialFriendList, timeList) =>
		{
			if (result.isSuccess)
			{
				//최신화
				if (null != socialStatus)
				{
					this.socialStatus = socialStatus;
				}

				if (null != gameFriendList)
				{
					// The game list is set before the time list because SetTimeList returns early
					// while no list is set.
					gameFriendsTab.SetFriendList(gameFriendList);
				}

				// After a social sync, the social tab's own sync handler is called instead, and
				// this response's social list and times are not applied to it.
				if (isSocialSync)
				{
					socialFriendsTab.OnFacebookFriendSync();
				}

				if (!isSocialSync && null != socialFriendList)
				{
					socialFriendsTab.SetFriendList(socialFriendList, false);
				}

				if (null != timeList)
				{
					gameFriendsTab.SetTimeList(timeList);

					if (!isSocialSync)
					{
						socialFriendsTab.SetTimeList(timeList);
					}
				}
			}
			else
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
		});
	}

	public void OnFriendsTab()
	{
		if (null == tabPanelActivity)
		{
			return;
		}

		// Indices 0 to 3 are used by these four tab handlers, in that order.
		tabPanelActivity.SetTab(0);
	}

	public void OnGameFriendsTab()
	{
		if (null == tabPanelActivity)
		{
			return;
		}

		tabPanelActivity.SetTab(1);
	}

	public void OnFindFriendsTab()
	{
		if (null == tabPanelActivity)
		{
			return;
		}

		tabPanelActivity.SetTab(2);
	}

	public void OnInboxTab()
	{
		if (null == tabPanelActivity)
		{
			return;
		}

		tabPanelActivity.SetTab(3);
	}

	/// <summary>
	/// Every branch ends in RequestEnterFriend; a failed Facebook sign-in signs the platform out
	/// and still loads friends.
	/// </summary>
	private void SocialLoginProcess()
	{
		Champion.SocialPlatforms.ISocialPlatform platform = Champion.CustomSocial.Get(Evdebex.GameAuth.PlatformType.Facebook);
		//페이스북만 커스텀 기능을 포함하고 있다...
		if (false == platform.authenticated && Champion.SocialPlatforms.Facebook.HasLoginHistory())
		{
			//페이스북은 로그인을 시킨 후 로그인 상태 재전송
			platform.Authenticate((success, error) =>
			{
				if (success)
				{
					Champion.SocialPlatforms.Facebook.SendRequestLoginFacebook(() =>
					{
						RequestEnterFriend();
					});
				}
				else
				{
					platform.SignOut();

					//friend, game friend
					RequestEnterFriend();
				}
			});
		}
		else
		{
			//friend, game friend
			RequestEnterFriend();
		}
	}

	public override void OnEnter()
	{
		//unsubscribe at onExit
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += RefreshBlur;

		// Assigned before the login and the server request start, so their callbacks and the tabs
		// can already reach the instance.
		_instance = this;

		SocialLoginProcess();

		base.OnEnter();

		// The game-friends tab is opened on every entry.
		OnGameFriendsTab();
	}

	public override void OnExit()
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= RefreshBlur;

		_instance = null;

		base.OnExit();
	}

	private void RefreshBlur(Champion.SceneManagement.GameSceneData scene)
	{
		// Runs after every scene change, but only for the scene that names this panel. There the
		// blur is turned off and on, which runs its disable and enable handlers again.
		if (scene.panelName == gameObject.name && blur != null)
		{
			blur.SetActive(false);
			blur.SetActive(true);
		}
	}
}
