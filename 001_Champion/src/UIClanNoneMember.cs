/*
 * Drives the no-clan view, which lists recommended clans and the clans the player has asked to
 * join, with search, create and refresh actions. Initialization stores the parent panel and sets
 * up the search box. It shows a request count of zero until the join-request list arrives, and it
 * requests recommendations at most once per 5 seconds through nextRefreshTime. Both lists are
 * drawn by recycling scroll views from ClanManager's recommendClanList and clanJoinReqList, which
 * the request callbacks read only after a successful result. Each list item is given this view.
 * JoinClanMember redraws or refetches the lists, or on approval loads the clan and offers to
 * switch the parent panel to the member view.
 */
using UnityEngine;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameItem;
using Assets.Scripts.Maldives_PH2;


public class UIClanNoneMember : MonoBehaviour
{
	[SerializeField] private UIInput searchClanInput;
	[SerializeField] private TCImageButton refreshClanListBtn;
	[SerializeField] private UILabel requestedClanCount;

	[SerializeField] private TCImageButton createClanBtn;
	[SerializeField] private UIRecyclingScrollView clansScrollView;
	[SerializeField] private UIRecyclingScrollView requestedClansScrollView;

	[SerializeField] private UICommonMember commonMemberUI;
	[SerializeField] private UILabel searchInputText;

	private UIClanMemberPanel parentPanel;
	/// <summary>
	/// Seconds that both the Initialization throttle and the refresh button lockout last.
	/// </summary>
	private readonly float RefreshClanListEnableTime = 5.0f;
	/// <summary>
	/// Starts at MinValue, so the first Initialization always requests recommendations.
	/// </summary>
	private System.DateTime nextRefreshTime = System.DateTime.MinValue;

	public void Initialization(UIClanMemberPanel targetPanel)
	{
		parentPanel = targetPanel;

		searchClanInput.defaultText = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_Clan_SearchClan");
		searchInputText.supportEncoding = true;
		UIInputFilter input_filter = searchClanInput.gameObject.GetComponent<UIInputFilter>();

		// The validator is hooked up only when the input object carries a UIInputFilter.
		if (input_filter != null)
		{
			searchClanInput.onValidate = input_filter.CustomValidate;
		}

		// Shows 0 out of the maximum until OnCreateClanJoinReqList replaces it with the real
		// count.
		int curRequestedClanCount = 0;
		requestedClanCount.text = Evdebex.StringTable.StringTable.Instance.Format("Scene_Clan_RequestedClanNumber", new object[] { curRequestedClanCount, (int)Evdebex.Constants.ConstantTable.Instance.Get(Evdebex.Constants.ConstantsType.CONTS_MAX_REQ_JOIN_CLAN) });

		// Join requests are fetched only for a player with no clan.
		if (MonoSingleton<PCDataManager>.instance.ClanIdx <= 0)
		{
			OnRequestClanJoinReqList();
		}

		commonMemberUI.Initialization(parentPanel, true);

		// Re-entering within 5 seconds of the last request keeps the existing list without asking
		// the server again.
		if (nextRefreshTime <= System.DateTime.Now)
		{
			OnRequestClanRecommendList();
			nextRefreshTime = System.DateTime.Now.AddSeconds(RefreshClanListEnableTime);
		}

		createClanBtn.SetEnableImageButton(MonoSingleton<PCDataManager>.instance.ClanIdx <= 0);
	}

	private void OnRequestClanRecommendList()
	{
		MonoSingleton<ClanManager>.instance.GetClanRecommendList((result, clanList) =>
		{
			if (result.isSuccess)
			{
				OnCreateClanList();
			}
		});
	}

	public void OnCreateClanClick()
	{
		// A player already in a clan cannot open the create popup; the popup receives the parent
		// panel under "PANEL".
		if (MonoSingleton<PCDataManager>.instance.ClanIdx > 0)
		{
			return;
		}

		Intent intent = new Intent();
		intent.AddIntentData("PANEL", parentPanel);
		UIPopupUtil.ShowPopup("CreateClanPopup", intent);
	}

	private void OnCreateClanList()
	{
		// 예외 처리
		if (clansScrollView == null || MonoSingleton<ClanManager>.instance.recommendClanList == null)
		{
			return;
		}

		// The item count is fixed when the view is initialized, but each item indexes
		// recommendClanList when it is drawn, so both read the same cached list.
		clansScrollView.Initialization(MonoSingleton<ClanManager>.instance.recommendClanList.Count, (item, index) =>
		{
			// 방어루틴
			var clanItem = item.target.GetComponent<UIRecommandClanListItem>();
			if (clanItem == null)
			{
				return;
			}

			clanItem.Initialization(MonoSingleton<ClanManager>.instance.recommendClanList[index], this);
		});
	}

	private void OnRequestClanJoinReqList()
	{
		MonoSingleton<ClanManager>.instance.GetClanJoinReqList((result, joinReqList) =>
		{
			if (result.isSuccess)
			{
				OnCreateClanJoinReqList();
			}
		});
	}

	private void OnCreateClanJoinReqList()
	{
		// 예외 처리
		if (requestedClansScrollView == null || MonoSingleton<ClanManager>.instance.clanJoinReqList == null)
		{
			return;
		}

		// The label shows the cached request count against the constant maximum, for example 2
		// requests of a maximum of 5.
		requestedClanCount.text = Evdebex.StringTable.StringTable.Instance.Format("Scene_Clan_RequestedClanNumber", new object[] {
			MonoSingleton<ClanManager>.instance.clanJoinReqList.Count,
			(int)Evdebex.Constants.ConstantTable.Instance.Get(Evdebex.Constants.ConstantsType.CONTS_MAX_REQ_JOIN_CLAN) });

		requestedClansScrollView.Initialization(MonoSingleton<ClanManager>.instance.clanJoinReqList.Count, (item, index) =>
		{
			// 방어루틴
			var clanItem = item.target.GetComponent<UIRequestedClanListItem>();
			if (clanItem == null)
			{
				return;
			}

			clanItem.Initialization(MonoSingleton<ClanManager>.instance.clanJoinReqList[index], this);
		});
	}

	public void JoinClanMember(long clanIdx)
	{
		// The recommend count is captured before the request, so a change in the list size, such
		// as 10 becoming 9, triggers a redraw after success.
		int prevRecommendClanCount = 0;
		if (MonoSingleton<ClanManager>.instance.recommendClanList != null)
		{
			prevRecommendClanCount = MonoSingleton<ClanManager>.instance.recommendClanList.Count;
		}

		MonoSingleton<ClanManager>.instance.JoinClanMember(clanIdx, (result, resultCode, playLogList) =>
		{
			if (result.isSuccess)
			{
				if (MonoSingleton<ClanManager>.instance.recommendClanList != null
					&& prevRecommendClanCount != MonoSingleton<ClanManager>.instance.recommendClanList.Count)
				{
					OnCreateClanList();
				}

				// On JOIN_COMPLETE, the request list is reloaded, and recommendations are fetched
				// again only if the cached list is empty or missing.
				if (resultCode == (int)eJoinClanResult.JOIN_COMPLETE)
				{
					OnRequestClanJoinReqList();

					if (MonoSingleton<ClanManager>.instance.recommendClanList == null || MonoSingleton<ClanManager>.instance.recommendClanList.Count <= 0)
					{
						OnRequestClanRecommendList();
					}
				}
				else if (resultCode == (int)eJoinClanResult.APPROVAL_COMPLETE)
				{
					// On APPROVAL_COMPLETE, the clan info is loaded and an OK/cancel popup is
					// shown. OK switches the parent panel to the member view, and cancel
					// re-evaluates the create button against ClanIdx.
					MonoSingleton<ClanManager>.instance.GetMyClanInfo(clanIdx, (info_result, info, members, matchingInfo, stampInfo, skillSlotInfoList, clanSkillItems) =>
					{
						if (info_result.isSuccess)
						{
							Intent intent = new Intent();
							intent.AddIntentData("TITLE", Evdebex.StringTable.StringTable.Instance.GetItem("Popup_Clan_JoinSuccess_Title"));
							intent.AddIntentData("CONTENTS", Evdebex.StringTable.StringTable.Instance.Format("Popup_Clan_JoinSuccess_Desc", new object[] { info.Name }));
							intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(() =>
							{
								if (parentPanel != null)
								{
									parentPanel.InitMember();
								}
							}));
							intent.AddIntentData("ON_OK_NAME", Evdebex.StringTable.StringTable.Instance.GetItem("Popup_LoseCheckGuide_Status_Desc_Button"));
							intent.AddIntentData("ON_CANCEL", new UIPopupActivity.OnClickAction(() =>
							{
								createClanBtn.SetEnableImageButton(MonoSingleton<PCDataManager>.instance.ClanIdx <= 0);
							}));
							intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK_CANCEL);

							UIPopupUtil.ShowCommonPopup(intent);
						}
					});
				}
			}
		});
	}

	public void OnRefreshClanClick()
	{
		OnRequestClanRecommendList();
		// Also pushes nextRefreshTime forward, so an Initialization within the next 5 seconds does
		// not repeat the request.
		nextRefreshTime = System.DateTime.Now.AddSeconds(RefreshClanListEnableTime);

		if (refreshClanListBtn != null)
		{
			refreshClanListBtn.isEnabled = false;
		}

		// Re-enables the button after the same 5 seconds; OnDisable cancels this call.
		Invoke("EnableRefreshButton", RefreshClanListEnableTime);
	}

	private void EnableRefreshButton()
	{
		if (refreshClanListBtn != null)
		{
			refreshClanListBtn.isEnabled = true;
		}
	}

	void OnDisable()
	{
		// Clears the pending re-enable and restores the button right away, so hiding the view
		// during the lockout does not leave it disabled.
		CancelInvoke("EnableRefreshButton");

		if (refreshClanListBtn != null)
		{
			refreshClanListBtn.isEnabled = true;
		}
	}

	public void RefreshClanJoinHistory()
	{
		// Redraws both lists from cached data without sending any request.
		OnCreateClanList();
		OnCreateClanJoinReqList();
	}

	public void ChangeClanMemberPage()
	{
		if (parentPanel != null)
		{
			parentPanel.InitMember();
		}
	}

	public void OnSearchSubmit()
	{
		if (searchClanInput == null)
		{
			return;
		}

		// Empty input restores the recommended list: it is fetched when nothing is cached and
		// redrawn from the cache otherwise.
		if (string.IsNullOrEmpty(searchClanInput.value))
		{
			if (MonoSingleton<ClanManager>.instance.recommendClanList == null || MonoSingleton<ClanManager>.instance.recommendClanList.Count == 0)
			{
				OnRequestClanRecommendList();
			}
			else if (MonoSingleton<ClanManager>.instance.recommendClanList.Count > 0)
			{
				OnCreateClanList();
			}
		}
		else
		{
			ClanService.SearchClan(searchClanInput.value, (result, clanInfo) =>
			{
				if (result.isSuccess)
				{
					// A successful search with no clan shows a not-found popup and leaves the
					// current list as it was.
					if (clanInfo == null)
					{
						UIPopupUtil.ShowCommonPopup(Evdebex.StringTable.StringTable.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"), Evdebex.StringTable.StringTable.Instance.GetItem("Popup_Clan_Search_CantFindClan"));
					}

					if (clansScrollView == null || clanInfo == null)
					{
						return;
					}

					// A found clan replaces the visible list with that single item;
					// recommendClanList itself is not changed.
					clansScrollView.Initialization(1, (item, index) =>
					{
						// 방어루틴
						var clanItem = item.target.GetComponent<UIRecommandClanListItem>();
						if (clanItem == null)
						{
							return;
						}

						clanItem.Initialization(clanInfo, this);
					});
				}
			});
		}
	}

	public void OnJoinHelpClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.ClanJoin);
	}

	public void OnClanBenefitsClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.ClanBenefits);
	}

	public void GetClanProfileInfo(long clanIdx)
	{
		// Same flow as the panel's method: for the player's own clan with no cached inventory, the
		// inventory is fetched first. Then the profile is fetched, and the game mode changes only
		// when the profile request succeeds.
		if (MonoSingleton<ClanManager>.instance.ClanIdx == clanIdx && MonoSingleton<ClanManager>.instance.myClanInventory == null)
		{
			MonoSingleton<ClanManager>.instance.GetClanInventory((result, inventory) =>
			{
				MonoSingleton<ClanManager>.instance.GetClanProfileInfo(clanIdx, (info_result, profileInfo) =>
				{
					if (info_result.isSuccess)
					{
						MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
					}
				});
			});
		}
		else
		{
			MonoSingleton<ClanManager>.instance.GetClanProfileInfo(clanIdx, (info_result, profileInfo) =>
			{
				if (info_result.isSuccess)
				{
					MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanProfileMode);
				}
			});
		}
	}
}
