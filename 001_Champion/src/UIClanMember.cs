/*
 * Drives the clan member screen: it fills the recycling member list, keeps the war/matching action
 * button and the daily attendance button in step with ClanManager's cached state, and shows the
 * latest clan chat line. Initialization takes the parent panel and does the first fetches.
 * OnEnable starts two coroutines: one polls matching state or waits out the current war, the other
 * re-requests chat while the chat panel is open. OnDisable stops both. Most server callbacks end
 * in OnRefreshClanActionBtn, which rebuilds every button label from the ClanManager singleton, the
 * state shared by all methods here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.GameCustomData;
using static Assets.Scripts.Maldives_PH2.ClanService;
using TelteRex;
using TelteRex.Util;

public class UIClanMember : MonoBehaviour
{
    /// <summary>
    /// Serialized group of widgets for the one-line preview of the newest clan chat message, so the
    /// inspector can wire them as a block.
    /// </summary>
    [Serializable]
    public class UILastChatInfo
    {
        public GameObject lastChatInfoObj;
        public GameObject chatPositionMarkObj;
        public UISprite positionMarkSprite;
        public UILabel positionMemberName;
        public UILabel positionChatMessage;

        public GameObject chatNormalObj;
        public UILabel normalMemberName;
        public UILabel normalChatMessage;

        public UILabel chatLastUpdateTime;
        public UILabel emptyChatMessage;

        /// <summary>
        /// Chooses the row by sender grade. Normal uses the plain row. Executive and Master use the
        /// marked row with different sprites and name formats. Any other grade leaves both rows
        /// unchanged, but the elapsed-time label is still updated. The active row's message label
        /// is then resized.
        /// </summary>
        public void SetChatInfo(ClanChatInfo info)
        {
            switch (info.Grade)
            {
                case ClanMemberGrade.Normal:
                    chatNormalObj.SetActive(true);
                    chatPositionMarkObj.SetActive(false);
                    normalMemberName.text = string.Format("{0} : ", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_ClanMember_ID", info.Id));
                    normalChatMessage.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_InputText", info.Message);
                    OnRefreshWidth(normalChatMessage);
                    break;
                case ClanMemberGrade.Executive:
                    chatNormalObj.SetActive(false);
                    chatPositionMarkObj.SetActive(true);
                    positionMarkSprite.spriteName = "TCH_ClanGUI_ico_ClanStep";
                    positionMemberName.text = string.Format("{0} : ", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_ClanExecutive_ID", info.Id));
                    positionChatMessage.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_InputText", info.Message);
                    OnRefreshWidth(positionChatMessage);
                    break;
                case ClanMemberGrade.Master:
                    chatNormalObj.SetActive(false);
                    chatPositionMarkObj.SetActive(true);
                    positionMarkSprite.spriteName = "TCH_ClanGUI_ico_ClanMaster";
                    positionMemberName.text = string.Format("{0} : ", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_ClanBoss_ID", info.Id));
                    positionChatMessage.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_InputText", info.Message);
                    OnRefreshWidth(positionChatMessage);
                    break;
            }

            // Shows time elapsed since the message was submitted (UTC now minus SubmitDateTime),
            // formatted by the string table.
            if (chatLastUpdateTime != null)
            {
                chatLastUpdateTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Chat_InputTime", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(CommonUtil.UTCNow - info.SubmitDateTime));
            }
        }

        /// <summary>
        /// Tolerates an unassigned empty-chat label, so prefabs without one still work.
        /// </summary>
        public void SetActiveEmtpyChatMessage(bool isActive)
        {
            if (emptyChatMessage == null)
                return;

            emptyChatMessage.cachedGameObject.SetActive(isActive);
        }

        /// <summary>
        /// Sizes the label so its local x plus its width always totals 1145. For example, a label
        /// at x = 300 gets width 845, so the message area shrinks when the label starts further
        /// right.
        /// </summary>
        private void OnRefreshWidth(UILabel msg)
        {
            msg.width = 1145 - (int)msg.cachedTransform.localPosition.x;
        }
    }

	[SerializeField] UIRecyclingScrollView clanMemberScrollView;
	[SerializeField] UICommonMember commonMemberUI;

	[SerializeField] UILabel clanActionText;
	[SerializeField] UIButton attendBtn;
	[SerializeField] UILabel attendText;
	[SerializeField] TCImageButton sendSpiritBtn;

	[SerializeField] UISprite matchEtcSprite;

	[SerializeField] UILastChatInfo lastChatInfoUI;
	[SerializeField] GameObject openChatBtn;
	[SerializeField] UIClanChatPanel clanChatPanel;
	[SerializeField] UISprite chatNewMark;

	[SerializeField] GameObject costumeNotice;
	[SerializeField] GameObject gloveNotice;
	[SerializeField] GameObject skillNotice;
	[SerializeField] GameObject trainingNotice;

	/// <summary>
	/// Set by Initialization and used only to return to the no-membership view.
	/// </summary>
	UIClanMemberPanel parentPanel;
	/// <summary>
	/// Non-null while the action-button coroutine runs. The coroutine clears it itself when it ends
	/// after a war, so the next OnEnable can restart it.
	/// </summary>
	Coroutine refreshActionBtn;
	/// <summary>
	/// Non-null while the chat polling coroutine runs, which guards OnEnable against starting a
	/// second copy.
	/// </summary>
	Coroutine updateClanChatCoroutine;

    /// <summary>
    /// The member list and action button are built only when clan info is already cached, but the
    /// chat list is requested in every case. The last-chat preview refreshes only when that request
    /// returns a list.
    /// </summary>
    public void Initialization(UIClanMemberPanel targetPanel)
	{
		parentPanel = targetPanel;

		if (MonoSingleton<ClanManager>.instance.clanInfo != null)
		{
			OnCreateClanMemberList();
			OnRefreshClanActionBtn();
		}

		commonMemberUI.Initialization(targetPanel, false);

		MonoSingleton<ClanManager>.instance.RequestGetClanChatList((result, clanChatList) => 
		{
			if (clanChatList != null)
				OnRefreshChatInfo();
		});
        sendSpiritBtn.isEnabled = IsEnableSendAllSpiritBtn();
	}

	/// <summary>
	/// Starts the coroutines by string name, because OnDisable stops them by the same names.
	/// Unity's string StopCoroutine only stops coroutines started this way.
	/// </summary>
	void OnEnable()
	{
		if (refreshActionBtn == null)
			refreshActionBtn = StartCoroutine("OnRefreshActionBtn");

		if (updateClanChatCoroutine == null)
			updateClanChatCoroutine = StartCoroutine("OnUpdateClanChatList");

		OnAllRefreshNotice();
	}

	/// <summary>
	/// Nulls the handles after stopping so the next OnEnable restarts both loops.
	/// </summary>
	void OnDisable()
	{
		if (refreshActionBtn != null)
		{
			StopCoroutine("OnRefreshActionBtn");
			refreshActionBtn = null;
		}

		if (updateClanChatCoroutine != null)
		{
			StopCoroutine("OnUpdateClanChatList");
			updateClanChatCoroutine = null;
		}
	}

	void RefreshGloveShopState()
	{}

	/// <summary>
	/// Decides the coaching notice badge. A new coach shows the new mark; otherwise any coach in
	/// ALL_FINISHED shows the exclamation mark; otherwise the badge is hidden. Coaches in LABOR
	/// with more work available re-show it with whatever marks were chosen.
	/// </summary>
	void RefreshTrainingState()
	{
		// includeInactive is true because the notice object may currently be hidden.
		UINoticeState trainingNoticeState = trainingNotice.GetComponentInChildren<UINoticeState>(true);
		if (trainingNoticeState == null)
		{
			return;
		}

		// Activated first so the branches below start from a visible badge and only hide it when
		// nothing applies.
		trainingNotice.SetActive(true);

		bool isActive = false;

		bool isNewCoach = TrainingManager.instance.isNewCoach();
		if (isNewCoach)
		{
			trainingNoticeState.useNewMark = true;
			trainingNoticeState.useExclamationMark = false;
			isActive = true;
		}
		else if (TrainingManager.instance.GetCoachCountByState(Evdebex.Coach.eTaskType.ALL_FINISHED) > 0) // 새로운 코치가 없고 전부 끝났을 때는!
		{
			trainingNoticeState.useNewMark = false;
			trainingNoticeState.useExclamationMark = true;
			isActive = true;
		}
		else
		{
			trainingNoticeState.useNewMark = false;
			trainingNoticeState.useExclamationMark = false;
			trainingNotice.SetActive(false);
		}

		bool isMoreWork = TrainingManager.instance.IsMoreWork();
		if (TrainingManager.instance.GetCoachCountByState(Evdebex.Coach.eTaskType.LABOR) > 0 && isMoreWork)
		{
			trainingNotice.SetActive(true);
			isActive = true;
		}

		if (!isActive)
		{
			trainingNotice.SetActive(false);
		}
	}

	void RefreshSkillState()
	{
		if (skillNotice == null)
			return;

		UINoticeState skillNoticeState = skillNotice.GetComponentInChildren<UINoticeState>();
		if (skillNoticeState == null)
			return;
	}

	void OnAllRefreshNotice()
	{
		RefreshTrainingState();
		RefreshGloveShopState();
		RefreshSkillState();
	}

	/// <summary>
	/// Sets only the war-time label, using the same priority as the war branch of
	/// OnRefreshClanActionBtn: battle in progress, battle ready, or observer when this clan has no
	/// stage info.
	/// </summary>
	void OnRefreshInclusionWarText()
	{
		if (MonoSingleton<ClanManager>.instance.clanInfo.WarIdx > 0)
		{
			if (MonoSingleton<ClanManager>.instance.GetMyClanWarStageInfo() != null)
			{
				if (MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Start)
					clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_BattleStart");
				else
					clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_BattleReady");
			}
			else
				clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_ObserverButton");
		}
	}

	/// <summary>
	/// Rebuilds the action label by priority: current war (WarIdx &gt; 0), then previous war
	/// result, then matching state (Matching or Requested), then request battle. It then updates
	/// the attendance button from the stamp info. Reads clanInfo directly, so it runs only after
	/// clan info is loaded.
	/// </summary>
	void OnRefreshClanActionBtn()
	{
		if (MonoSingleton<ClanManager>.instance.clanInfo.WarIdx > 0)
		{
			if (MonoSingleton<ClanManager>.instance.GetMyClanWarStageInfo() != null)
			{
				if (MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Start)
					clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_BattleStart");
				else
					clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_BattleReady");
			}
			else
				clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_ObserverButton");

			// On the first refresh after a war is assigned, it fetches war info and shows the
			// matching success popup unless a previous-war award is pending. It then clears the
			// flag so the popup appears once.
			if (MonoSingleton<ClanManager>.instance.isClanMatchFirst == true)
			{
				MonoSingleton<ClanManager>.instance.GetClanWarInfo(MonoSingleton<ClanManager>.instance.clanInfo.WarIdx, MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, (result, isWarEnd, warInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs) => 
				{
					if (result.isSuccess == true)
					{
						if (!MonoSingleton<ClanManager>.instance.IsPossiblePrevAward)
							UIPopupUtil.ShowPopup("ClanMatchingSuccessPopup", null, true);

						MonoSingleton<ClanManager>.instance.isClanMatchFirst = false;
						OnRefreshInclusionWarText();
					}
				});
			}
		}
		else if (MonoSingleton<ClanManager>.instance.PrevWarIdx > 0)
		{
			clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_BattleResult");
		}
		else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo != null)
		{
			if (MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Matching)
			{
				clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_MatchingBattle");
			}
			else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Requested)
			{
				clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_MatchingCancel");
			}
		}
		else
		{
			clanActionText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Clan_RequestBattle");
		}

		// The extra match sprite is shown only while a war is assigned.
		matchEtcSprite.cachedGameObject.SetActive(MonoSingleton<ClanManager>.instance.clanInfo.WarIdx > 0);

		if(MonoSingleton<ClanManager>.instance.clanStampInfo != null)
		{
			string buttonText = string.Empty;
			ClanStampInfo stampInfo = MonoSingleton<ClanManager>.instance.clanStampInfo;

			// If the attendance window setting is missing or malformed, the attendance button is
			// left exactly as it was.
			List<DateTime> attendTime = GetClanStampAttendTime();			
			if (attendTime == null)
				return;

			DateTime todayData = new DateTime(CommonUtil.UTCNow.Year, CommonUtil.UTCNow.Month, CommonUtil.UTCNow.Day);
			// Claim state applies when an unclaimed reward has not yet expired, or when the member
			// attended today and today's window has closed. The button is then enabled only if the
			// reward is still unclaimed.
			if ((!stampInfo.IsRecvReward && stampInfo.RewardExpireDate >= CommonUtil.UTCNow) || 
				(todayData == stampInfo.AttendDate && CommonUtil.UTCNow > attendTime[1]))
			{
				attendBtn.isEnabled = !stampInfo.IsRecvReward;
				buttonText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanMember_GetAttend");
			}
			else if (todayData != stampInfo.AttendDate)
			{
				attendBtn.isEnabled = true;
				buttonText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_ClanMember_Attend");
			}
            
			// Second line shows the formatted attend condition with the current attending member
			// count.
			attendText.text = string.Format("{0}\n{1}",buttonText,BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMember_AttendCondition", MonoSingleton<ClanManager>.instance.clanStampInfo.AttendMemberCount));
         }
	}    

	/// <summary>
	/// Returns today's attendance window as two UTC instants, [start, end], or null when the
	/// setting is missing or has no '~'. For example, a setting of "10:00~22:00" gives today 10:00
	/// and today 22:00. TimeSpan.Parse throws on text it cannot parse.
	/// </summary>
	public List<DateTime> GetClanStampAttendTime()
	{
		GameCustomData clanStampAttenTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.FindOne("TC_CLAN_STAMP_ATTEND_TIME");

		if (clanStampAttenTime == null)
			return null;

        List<DateTime> attendTime = new List<DateTime>();

		// Only the first two parts are used; anything after a second '~' is ignored.
		string[] times = clanStampAttenTime.GetString().Split('~');
		if (times.Length < 2)
			return null;

		DateTime todayData = new DateTime(CommonUtil.UTCNow.Year, CommonUtil.UTCNow.Month, CommonUtil.UTCNow.Day);
		attendTime.Add(todayData.Add(TimeSpan.Parse(times[0])));
		attendTime.Add(todayData.Add(TimeSpan.Parse(times[1])));

		return attendTime;
	}

    /// <summary>
    /// Sizes the recycling view to the cached member count. The callback binds whichever pooled
    /// item is reused to the member at that index, so items never hold stale members after
    /// scrolling.
    /// </summary>
    void OnCreateClanMemberList()
    {
        if (clanMemberScrollView == null || MonoSingleton<ClanManager>.instance.clanMemberList == null)
            return;

        clanMemberScrollView.Initialization(MonoSingleton<ClanManager>.instance.clanMemberList.Count, (item, index) =>
        {
            UIClanMemberListItem target = item.target.GetComponent<UIClanMemberListItem>();
            if (target == null)
                return;

            target.Initialization(MonoSingleton<ClanManager>.instance.clanMemberList[index], this, commonMemberUI, clanMemberScrollView);
        });
    }	

	public void ChangeInitNoneMemberPanel()
	{
		if (parentPanel != null)
            parentPanel.InitNoneMember();
	}

	/// <summary>
	/// Handles the action button with the same priority as its label. In a current war it fetches
	/// war info and enters exhibition mode on success. After a previous war it enters exhibition
	/// mode directly. While Matching, only the master may cancel. In every other case, only the
	/// master may open the matching popup; other members get an explanation popup.
	/// </summary>
	public void OnMatchClick()
	{
        if (MonoSingleton<ClanManager>.instance.clanInfo == null)
            return;


		if (MonoSingleton<ClanManager>.instance.clanInfo.WarIdx > 0)
        {
            // The label is refreshed whether or not the fetch succeeded.
            MonoSingleton<ClanManager>.instance.GetClanWarInfo(MonoSingleton<ClanManager>.instance.clanInfo.WarIdx, MonoSingleton<ClanManager>.instance.clanInfo.ClanIdx, (result, isWarEnd, warInfo, stageList1, stageList2, defenceInfo, attackTargetList, inventory1, inventory2, clanWarBattleLogs) => 
			{
				if (result.isSuccess)
				{
					MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanExhibitionMode);
				}
				OnRefreshClanActionBtn();
			});
		}
		else if (MonoSingleton<ClanManager>.instance.PrevWarIdx > 0)
		{
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanExhibitionMode);
			OnRefreshClanActionBtn();
		}
		else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo != null && MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Matching)
		{
			// Compares the clan master index with the local member index; only the master may
			// cancel a matching.
			if(MonoSingleton<ClanManager>.instance.MasterIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
			{
				UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_MatchCancel"),
					true, 
					() =>
					{
						MonoSingleton<ClanManager>.instance.RequestCancelMatching((result) =>
						{
							OnGetMatchingCancelResult();
						});
					},
					null, "Common_Popup_Button_Yes_Color", "Common_Popup_Button_No_Color");
			}
			else
			{
				UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_NotMatchButton_Desc"));
			}
		}
		else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo != null && MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Requested)
		{
			// In the Requested state the master gets no popup from this button; other members get
			// an explanation popup.
			if (MonoSingleton<ClanManager>.instance.MasterIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
			{                
				UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_NotMatchButton_Desc"));
			}
		}
		else
		{
            if (MonoSingleton<ClanManager>.instance.MasterIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
            {
                Intent tempIntent = new Intent();
                // Passes this component to the popup under PARENT_PANEL so the popup can call back
                // into this screen.
                tempIntent.AddIntentData<UIClanMember>("PARENT_PANEL", this);
                UIPopupUtil.ShowPopup("ClanMatchingPopup", tempIntent, true);
            }
            else
            {
                UIPopupUtil.ShowCommonPopup(
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                    BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_NotReadyButton_Desc"));
            }
		}
	}

	/// <summary>
	/// With a war cached, it sleeps until 10 s before EndDate, polls each second until the war
	/// state is End, waits 1.5 s, reloads clan info and exits. While Requested, it checks the
	/// cancel result every 5 s. While Matching, it reloads clan info with a back-off of 5, 10, 15,
	/// 20, 20… seconds.
	/// </summary>
	IEnumerator OnRefreshActionBtn()
	{
		bool isLoop = true;
		float warStartCheckTime = 5;

		while (isLoop)
		{
			if (MonoSingleton<ClanManager>.instance.clanWarInfo != null)
			{
				// Clamped at 0, so a war already within 10 s of ending is polled at once. For
				// example, an end 100 s away gives a 90 s wait.
				yield return new WaitForSeconds(Mathf.Max(((float)(MonoSingleton<ClanManager>.instance.clanWarInfo.EndDate - CommonUtil.UTCNow).TotalSeconds - 10.0f), 0));
				ClanState clanState = MonoSingleton<ClanManager>.instance.GetClanWarState();

				// Loops until the state reads End.
				while (clanState != ClanState.End || clanState == ClanState.None)
				{
					yield return new WaitForSeconds(1.0f);
					clanState = MonoSingleton<ClanManager>.instance.GetClanWarState();
				}

				yield return new WaitForSeconds(1.5f);

				RefreshClanInfo();

				// Clears the handle before leaving the loop, so OnEnable can start this coroutine
				// again later.
				refreshActionBtn = null;
				isLoop = false;
			}
			else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo != null)
			{
				if (MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Requested) 
				{
					OnGetMatchingCancelResult();
					yield return new WaitForSeconds(5);
				}
				else if (MonoSingleton<ClanManager>.instance.clanMatchingInfo.MatchingState == MatchingState.Matching)
				{
					// Only a successful refresh that reports an assigned war updates the label;
					// failures wait for the next cycle.
					MonoSingleton<ClanManager>.instance.RequestRefreshClanInfo((result, clan_info, matchingInfo, clan_skill_list, attendMemberCount) => 
					{
						if(result.isSuccess && clan_info.WarIdx > 0)
						{
							OnRefreshClanActionBtn();
						}
					});

					yield return new WaitForSeconds(warStartCheckTime);
					warStartCheckTime = Mathf.Min(warStartCheckTime + 5, 20.0f);
				}
				else
					yield return new WaitForSeconds(5);
			}
			else
				yield return new WaitForSeconds(5);
		}
	}

	/// <summary>
	/// Asks ClanManager for the outcome of a pending matching request and shows a popup for result
	/// codes 1 and 2. Other codes, or a failed call, show no popup. The action label is refreshed
	/// in every case.
	/// </summary>
	void OnGetMatchingCancelResult()
	{
		MonoSingleton<ClanManager>.instance.GetMatchingCancelResult((cancel_result, resultCode, clanInfo) => 
		{
			if (cancel_result.isSuccess)
			{
				switch (resultCode)
				{
					case 0x01:  // 다른 클랜이 마스터에게 이미 전투를 요청하여 클랜 매칭이 완료!
						UIPopupUtil.ShowCommonPopup(
                            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_AlreadyMatched"));
						break;
					case 0x02: // 요청을 보낸 클랜에서 직접 매칭 요청을 취소한 경우
                        UIPopupUtil.ShowCommonPopup(
                            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Clan_Battle_CancelSuccess"));
						break;
				}
			}
			OnRefreshClanActionBtn();
		});
	}

    /// <summary>
    /// Public entry that reloads clan info from the server and updates the action label only on
    /// success.
    /// </summary>
    public void RefreshClanInfo()
    {
        MonoSingleton<ClanManager>.instance.RequestRefreshClanInfo((result, clan_info, matchingInfo, clan_skill_list, attendMemberCount) =>
        {
            if (result.isSuccess)
                OnRefreshClanActionBtn();
        });
    }

	/// <summary>
	/// Rebuilds the member list and re-evaluates the send-to-all button, since a send changes
	/// members' last-sent dates.
	/// </summary>
	public void RefreshClanMemberList()
	{
		OnCreateClanMemberList();
        sendSpiritBtn.isEnabled = IsEnableSendAllSpiritBtn();
	}
    
	/// <summary>
	/// Uses the same conditions as the attendance button state: it claims the reward when
	/// claimable, attends when not yet attended today, and otherwise does nothing. It needs stamp
	/// info to be cached. Either request refreshes the buttons whatever its result.
	/// </summary>
	public void OnGetAttendClick()
	{
		ClanStampInfo stampInfo = MonoSingleton<ClanManager>.instance.clanStampInfo;

		List<DateTime> attendTime = GetClanStampAttendTime();			
		if (attendTime == null)
			return;

		DateTime todayData = new DateTime(CommonUtil.UTCNow.Year, CommonUtil.UTCNow.Month, CommonUtil.UTCNow.Day);
		if ((!stampInfo.IsRecvReward && stampInfo.RewardExpireDate >= CommonUtil.UTCNow) || (todayData == stampInfo.AttendDate && CommonUtil.UTCNow > attendTime[1]))
		{
			MonoSingleton<ClanManager>.instance.RecvRewardClanStamp((result, rewardList) => 
			{
					OnRefreshClanActionBtn();
			});
		}
		else if(todayData != stampInfo.AttendDate)
		{
			MonoSingleton<ClanManager>.instance.AttendClanStamp((result, clanInfo, stampInfo2, rewardInfo) => 
			{
					OnRefreshClanActionBtn();
			});
		}
	}

	public void OnAttendRewardHelpClick()
	{
        UIPopupUtil.ShowPopup("ClanAttendPopup", null, true);
	}
    
    /// <summary>
    /// Only a successful send rebuilds the list, which also re-evaluates this button.
    /// </summary>
    public void OnSendAllSpiritClick()
    {
        MonoSingleton<ClanManager>.instance.AllSendSpiritGold((result, reward, clanSendSpiritGoldList, playLogs) => 
        {
            if (result.isSuccess)
                RefreshClanMemberList();
        });
    }
    
    /// <summary>
    /// True when at least one member other than the local player last received spirit gold at least
    /// the cooldown (in hours) ago. For example, with a 24-hour cooldown, a member sent to 25 hours
    /// ago enables the button. An empty list or a list with only the local player gives false.
    /// </summary>
    private bool IsEnableSendAllSpiritBtn()
    {
        if (MonoSingleton<ClanManager>.instance.clanMemberList == null)
            return false;

        double consumeTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetSpiritSendCoolTime();

        for (int i = 0; i < MonoSingleton<ClanManager>.instance.clanMemberList.Count; ++i)
        {
            if (MonoSingleton<ClanManager>.instance.clanMemberList[i].MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
                continue;

            if ((CommonUtil.UTCNow - MonoSingleton<ClanManager>.instance.clanMemberList[i].SpiritGoldSendDate).TotalHours >= consumeTime)
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Opens the chat panel only after the list arrives. It then hides the new-message mark, fills
    /// the panel, updates ClanManager's last-chat tick, and refreshes the preview last.
    /// </summary>
    public void OnOpenChatClick()
    {
        if (clanChatPanel == null)
            return;
                
        MonoSingleton<ClanManager>.instance.RequestGetClanChatList( (result, clanChatList) => 
        {
            if (clanChatList != null)
            {
                chatNewMark.cachedGameObject.SetActive(false);
                clanChatPanel.gameObject.SetActive(true);
                clanChatPanel.Initalization(clanChatList);
                MonoSingleton<ClanManager>.instance.UpdateLastClanChatTimeTick();
                OnRefreshChatInfo();
            }
        });
    }
    
    /// <summary>
    /// While the chat panel is visible, it keeps one request in flight at a time and waits the
    /// configured refresh seconds plus 1 after each request. For example, a setting of 5 gives a 6
    /// s interval. While the panel is hidden it checks once per frame.
    /// </summary>
    private IEnumerator OnUpdateClanChatList()
    {
        float refreshTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanChatRefreshSecs() + 1.0f;
        bool isRequest = false;
        
        while (true)
        {       
            if(clanChatPanel != null && clanChatPanel.gameObject.activeSelf && !isRequest)
            {
                isRequest = true;
                MonoSingleton<ClanManager>.instance.RequestGetClanChatList((result, clanChatList) => 
                {
                    // Cleared inside the callback, so the next request cannot start until the
                    // previous one answers, however long the wait was.
                    isRequest = false;
                    
                    // Re-checked because the panel may have closed while the request was pending.
                    if(clanChatPanel != null && clanChatPanel.gameObject.activeSelf)
                    {
                        clanChatPanel.Initalization(clanChatList);
                    }
                    
                    OnRefreshChatInfo();
                });
                
                yield return new WaitForSeconds(refreshTime);
            }
            yield return null;
        }
    }
    
	/// <summary>
	/// Only turns the new-message mark on; OnOpenChatClick turns it off. The empty-chat label is
	/// shown exactly when no last message is cached.
	/// </summary>
	public void OnRefreshChatInfo()
    {
        if (MonoSingleton<ClanManager>.instance.lastClanChatInfo != null)
        {
            if (MonoSingleton<ClanManager>.instance.isNewClanChatMessage)
                chatNewMark.cachedGameObject.SetActive(true);

            lastChatInfoUI.SetChatInfo(MonoSingleton<ClanManager>.instance.lastClanChatInfo);
        }

        if (lastChatInfoUI != null)
            lastChatInfoUI.SetActiveEmtpyChatMessage(MonoSingleton<ClanManager>.instance.lastClanChatInfo == null);
	}
}
