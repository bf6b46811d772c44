/*
 * Runs the clan screen. OnEnter calls OnRefresh, which shows one of two views. Players whose
 * ClanIdx is 0 or less get the create/recommend tab panel. Members get the member tab panel,
 * filled from GetMyClanInfo and its nested join-request query. Two coroutines, started and stopped
 * by name, keep it live: UpdateChatting polls chat every 60 seconds, and UpdateClanBoxTimer
 * redraws the donation box countdown and progress every second. When that countdown runs out,
 * UpdateClanBoxTimer turns the clan's donation points into a pending donation reward. Rewards are
 * claimed in two steps: OnGetClanBox or OnDailyReward stores the granted items, blocks input and
 * fires a character event, then the matching OnEnd method unblocks input and opens the box popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex.Box;
using Evdebex.Clan;
using Evdebex.Common;
using Evdebex.GameCustomData;
using Evdebex.Rewards;
using Evdebex.Scheduler;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using TelteRex.Util;
using UnityEngine;
using Champion.SceneManagement;
using Champion.UI;


public class UIClanMainPanel : UIPanelActivity
{
    #region 팀 생성
    /// <summary>
    /// Shown only when the player has no clan; OnRecommendTab, OnRankTab and OnSeasonRankTab select
    /// its tabs 0, 1 and 2.
    /// </summary>
    [SerializeField] private UITabPanelActivity _createTabPanel;
    #endregion
    #region 팀 가입
    /// <summary>
    /// Shown only for clan members; OnJoinMemberTab, OnJoinRankTab and OnJoinSeasonRankTab select
    /// its tabs 0, 1 and 2.
    /// </summary>
    [SerializeField] private UITabPanelActivity _joinTabPanel;
    private eScheduleState _enterState = eScheduleState.Open;
    #endregion

    private ClanMemberState _memberState;

    #region Menu 팀 멤버

    [Header("Menu - Member")]
    [SerializeField]
    private GameObject _btnLeave; //팀탈퇴 버튼

    [SerializeField] private UICustomButton _dayBoxBtn;
    [SerializeField] private GameObject _objEnableDailyBox;
    [SerializeField] private GameObject _objDisableDailyBox;

    [SerializeField] private GameObject _objDonation;
    [SerializeField] private GameObject _objHasDonationBox;
    /// <summary>
    /// Every label in this array gets the same countdown text on each tick of UpdateClanBoxTimer.
    /// </summary>
    [SerializeField] private UILabelHelper[] _clanBoxTimer;

    [SerializeField] private GameObject _textDonationDisableName;
    [SerializeField] private GameObject _textDonationEnableName;

    [SerializeField] private GameObject _textDonationDisableLevel;
    [SerializeField] private UILabelHelper _textDonationEnableLevel;

    /// <summary>
    /// UpdateClanBoxTimer caps the value it writes here at 1, so points past the next threshold
    /// show a full bar.
    /// </summary>
    [SerializeField] private UISlider _donationProgress;
    [SerializeField] private UILabelHelper _labelDonationPoint;

    [SerializeField] private UITexture _textureDonationBox;

    [SerializeField] private UILabelHelper _textHasLevel;
    [SerializeField] private UITexture _textureHasBox;

    [SerializeField] private UIClanMemberTab _clanMemberTab; //팀 멤버 정보 텝
    [SerializeField] private UIClanChatting _clanChat;

    /// <summary>
    /// Turned on when any fetched chat message is newer than the stored last-check time, and turned
    /// off again by a poll with none newer.
    /// </summary>
    [SerializeField] public GameObject _chanChatNewMark;
    #endregion

    #region Menu 팀 마스터

    [Header("Menu - Master")]
    [SerializeField]
    private GameObject _btnMasterOption; //팀마스터 추가 버튼

    #endregion

    #region Menu 팀 추천

    [Header("Menu - Total")]
    [SerializeField] private UIClanInfo _clanInfo; //팀 내 정보
    [SerializeField] private UIClanInfo _clanMyRankInfo; //팀 내 정보
    [SerializeField] private UIClanInfo _clanMySeasonRankInfo; //팀 내 정보
    [SerializeField] private GameObject _dayBoxInfo;
    [SerializeField] private UIClanRecommendTab _clanRecommendTab;

    #endregion

    /// <summary>
    /// Cached ClanManager.instance, assigned in OnRefresh. UpdateClanBoxTimer, the leave and info
    /// buttons and the daily reward callback read it, so OnRefresh has to run first, as OnEnter
    /// ensures.
    /// </summary>
    private ClanManager cm;

    /// <summary>
    /// Created just before the GetMyClanInfo request and disposed and cleared as soon as its reply
    /// arrives.
    /// </summary>
    private WaitResponseItem waitMyClanInfo = null;
    [SerializeField] private UILabelHelper _labelWaitUserCount;
    [SerializeField] private GameObject _objWaitUserMark;

    [SerializeField] private GameObject _objSeasonRewardMark;
    [SerializeField] private GameObject _objRequestSuccessToast;
    [SerializeField] private GameObject _objJoinSuccessToast;

    /// <summary>
    /// Activated on every OnEnter and by OnCreateDailyRewardBtn; nothing in this class turns it
    /// off.
    /// </summary>
    [SerializeField] private GameObject _objCreateDailyTween;

    public override void OnEnter()
    {
        base.OnEnter();
        // Both coroutines are stopped before OnRefresh(true) so that entering again does not leave
        // a second copy of either loop running; the box timer restarts only once the clan info
        // reply arrives.
        StopCoroutine("UpdateChatting");
        StopCoroutine("UpdateClanBoxTimer");
        OnRefresh(true);
        {
            // The new-chat mark stays hidden and the chat window closed until the first poll
            // answers, and only clan members poll at all.
            _chanChatNewMark.SetActive(false);
            _clanChat.gameObject.SetActive(false);
            if (PCDataManager.instance.ClanIdx > 0)
            {
                StartCoroutine("UpdateChatting");
            }

            _clanChat.RefreshChat();
        }
        long remainTime = 0;
        bool isSchedule = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance
            .GetScheduleRemainTime(Constants.UTCNow,eScheduleType.Open,out remainTime);
        _objCreateDailyTween.SetActive(true);

        // OnSceneChangeEnd unsubscribes itself, so each OnEnter handles exactly one
        // scene-change-end event.
        GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
    }

    void OnSceneChangeEnd(GameSceneData scene)
    {
        // Picks the level of the right bunny box. A pending donation reward uses
        // LastDonationPoint, the points that earned it; otherwise the clan's current DonationPoint
        // is used. Non-members, and members with no reward info yet, get level 0.
        if (PCDataManager.instance.ClanIdx > 0)
        {
            if (ClanManager.instance.clanRewardInfo != null)
            {
                if (ClanManager.instance.clanRewardInfo.HasDonationReward)
                {
                    int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevel(ClanManager.instance.clanRewardInfo.LastDonationPoint);
                    ClanObjectController.SetRightBunnyBox(donationLevel);
                }
                else
                {
                    int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevel(ClanManager.instance.clanInfo.DonationPoint);
                    ClanObjectController.SetRightBunnyBox(donationLevel);
                }
            }
            else
            {
                ClanObjectController.SetRightBunnyBox(0);
            }
        }
        else
        {
            ClanObjectController.SetRightBunnyBox(0);
        }

        GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
    }

    /// <summary>
    /// Runs until StopCoroutine. The 60 second wait starts right after the request is sent, not
    /// after its reply, so polls stay about a minute apart however slowly replies come.
    /// </summary>
    private IEnumerator UpdateChatting()
    {
        while (true)
        {
            ClanManager.instance.RequestGetClanChatList((result, chatList) =>
            {
                // Passes default(DateTime) as the fallback; when the fallback comes back, any
                // message with a later submit date counts as new.
                DateTime lastCheckTime = CommonUtil.GetDateTime("CLAN_CHAT_LASTCHECK_TIME", default(DateTime));
                bool hasNew = false;
                // Scans the whole list without stopping early. An empty list leaves hasNew false
                // and hides the mark.
                for (int i = 0; i < chatList.Count; i++)
                {
                    if (chatList[i].SubmitDateTime > lastCheckTime)
                    {
                        hasNew = true;
                    }
                }

                _chanChatNewMark.SetActive(hasNew);
                _clanChat.RefreshChatList(chatList);
            });
            
            yield return YieldInstructionCache.WaitForSeconds(60);
        }
    }

    /// <summary>
    /// After the popup, it reselects the recommend tab and calls Init on the recommend list again.
    /// </summary>
    public void OnSuccessJoinClanRequest()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Popup_ClanJoinRequestSuccess_Title");
        string content = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Scene_Clan_JoinRequestSuccess");
        UIPopupUtil.ShowCommonPopup(title, content);
        OnRecommendTab();
        _clanRecommendTab.Init();
    }

    /// <summary>
    /// Only shows a popup; it does not refresh the panel itself.
    /// </summary>
    public void OnSuccessJoinClan()
    {
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Popup_ClanJoinSuccess_Title");
        string content = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance
            .GetItem("Scene_Clan_JoinSuccess");
        UIPopupUtil.ShowCommonPopup(title, content);
    }

    /// <summary>
    /// The init flag only decides whether UpdateClanBoxTimer is started: OnEnter passes true, the
    /// leave callback passes false. Non-members switch views at once; members switch only when the
    /// GetMyClanInfo reply arrives.
    /// </summary>
    public void OnRefresh(bool init)
    {
        long myClandIdx = PCDataManager.instance.ClanIdx;
        cm = ClanManager.instance;
        bool isClan = myClandIdx > 0;

        if (!isClan)
        {
            OnRecommendTab();
            _clanRecommendTab.Init();
            // isClan is false here, so the day box info and create panel are shown and the join
            // panel is hidden.
            _dayBoxInfo.gameObject.SetActive(!isClan);
            _createTabPanel.gameObject.SetActive(!isClan);
            _joinTabPanel.gameObject.SetActive(isClan);
        }

        else
        {
            waitMyClanInfo = new WaitResponseItem();
            _objSeasonRewardMark.SetActive(false);
            _objWaitUserMark.SetActive(false);
            // The waiting-user count and both marks are reset until the replies fill them in.
            _labelWaitUserCount.DoRefresh(0);
            ClanManager.instance.GetMyClanInfo(myClandIdx,
                (result, myClanInfo, clanMemberList, myClanRewardInfo, seasonRankInfo) =>
                {
                    if (waitMyClanInfo != null)
                    {
                        waitMyClanInfo.Dispose();
                        waitMyClanInfo = null;
                    }

                    // isClan is true in this callback, so the next three SetActive calls hide the
                    // day box info and create panel and show the join panel.
                    _objSeasonRewardMark.SetActive(cm.clanRewardInfo.HasSeasonReward);
                    _dayBoxInfo.gameObject.SetActive(!isClan);
                    _createTabPanel.gameObject.SetActive(!isClan);
                    _joinTabPanel.gameObject.SetActive(isClan);
                    _clanMemberTab.OnEnterPanel();

                    // The button and the enabled/disabled box art all follow HasDailyReward;
                    // OnDailyReward's callback repeats these three lines after a claim.
                    _dayBoxBtn.isEnabled = cm.clanRewardInfo.HasDailyReward;
                    _objEnableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward);
                    _objDisableDailyBox.SetActive(!cm.clanRewardInfo.HasDailyReward);
                    //팀 신청 대기열 갯수
                    ClanManager.instance.GetClanJoinRecvList(
                        (WaitUserResult, joinList) =>
                        {
                            // For example, 3 pending join requests show the mark with the label 3,
                            // and an empty list hides the mark and shows 0.
                            _objWaitUserMark.SetActive(joinList.Count > 0);
                            _labelWaitUserCount.DoRefresh(joinList.Count);
                        });

                    OnJoinMemberTab();

                    if (cm.clanInfo != null)
                    {
                        // The master sees the management button and every other member sees the
                        // leave button, never both.
                        bool _isClanMaster = cm.clanInfo.MasterMemberIdx == PCDataManager.instance.MEMBER_IDX;
                        _btnMasterOption.SetActive(_isClanMaster);
                        _btnLeave.SetActive(!_isClanMaster);
                        // The first two widgets show the clan's current points and rank; the
                        // season widget gets points and rank from seasonRankInfo instead.
                        _clanInfo.SetClanInfo(cm.clanInfo.SymbolMarkId,
                            cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice, cm
                                .clanInfo
                                .ClanPoint,
                            cm.clanInfo.ClanRank);
                        _clanMyRankInfo.SetClanInfo(cm.clanInfo.SymbolMarkId,
                            cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice, cm
                                .clanInfo
                                .ClanPoint,
                            cm.clanInfo.ClanRank);
                        _clanMySeasonRankInfo.SetClanInfo(cm.clanInfo.SymbolMarkId,
                            cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice,
                            seasonRankInfo.ClanPoint,
                            seasonRankInfo.ClanRank);
                    }

                    // Only the first refresh from OnEnter starts the timer, so a later
                    // OnRefresh(false) does not add a second loop.
                    if (init)
                    {
                        StartCoroutine("UpdateClanBoxTimer");
                    }
                });
        }
    }

    /// <summary>
    /// Stops both polling loops.
    /// </summary>
    public override void OnExit()
    {
        StopCoroutine("UpdateChatting");
        StopCoroutine("UpdateClanBoxTimer");
    }

    public void OnGetClanBox()
    {
        // Finds the box of the pending donation reward. The level comes from LastDonationPoint,
        // the reward id from that level and the tier grade, and the BoxData from the first item of
        // that package. The inventory check then gates the server request.
        int nextDonationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
            .GetDonationLevel(ClanManager.instance.clanRewardInfo.LastDonationPoint);
        int rewardID = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
            .GetDonationLevelReward(nextDonationLevel, DivisionLeagueManager.instance.myTierGrade);
        List<RewardItem> boxReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
            .GetPackageItem(rewardID);
        BoxData boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance
            .GetBoxData(boxReward[0].ID);
        if (UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue))
        {
            ClanManager.instance.RequestClanBoxReward((result, rewardItem) =>
            {
                // On failure or a null reward nothing changes, and HasDonationReward stays set.
                if (!result.isSuccess || rewardItem == null)
                {
                    return;
                }

                int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                    .GetDonationLevel(ClanManager.instance.clanRewardInfo.LastDonationPoint);
                int donationRewardID = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                    .GetDonationLevelReward(donationLevel, DivisionLeagueManager.instance.myTierGrade);
                List<RewardItem> donationBoxReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
                    .GetPackageItem(donationRewardID);
                // Returns here before the pending flag is cleared or input is blocked.
                if (donationBoxReward == null)
                {
                    return;
                }

                // The pending flag is cleared and the notification icon refreshed before the
                // "HappyReward" animation plays.
                ClanManager.instance.clanRewardInfo.HasDonationReward = false;
                UIClanNotificationIcon.Refresh();
                ClanObjectController.AllCharacterSendEvent("HappyReward");
                _rewardID = donationBoxReward[0].ID;
                _listReward = rewardItem;
                // Input stays blocked until OnEndHappyReward. While _isRewarding is set,
                // UpdateClanBoxTimer will not re-show _objDonation.
                UIPanelManager.instance.BlockInput();
                _isRewarding = true;
                _objDonation.SetActive(false);
            });
        }
    }

    public void OnEndHappyReward()
    {
        // Does nothing when no claim is stored, so a second call or a call without a claim is
        // harmless.
        if (_listReward == null)
        {
            return;
        }

        UIPanelManager.instance.UnblockInput();
        // Closing the box popup clears the stored claim and _isRewarding, shows the donation
        // object again and resets the bunny box to the clan's current donation level.
        UIPopupUtil.ShowBoxOpenPopup(_rewardID, _listReward, -1, () =>
        {
            _rewardID = -1;
            _listReward = null;
            _isRewarding = false;
            _objDonation.SetActive(true);
            int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                .GetDonationLevel(ClanManager.instance.clanInfo.DonationPoint);
            ClanObjectController.SetRightBunnyBox(donationLevel);
        });
    }

    /// <summary>
    /// Ticks once a second. With a pending donation reward it shows that reward's level and box.
    /// Otherwise it shows progress toward the next level, from the clan's current DonationPoint.
    /// </summary>
    private IEnumerator UpdateClanBoxTimer()
    {
        while (true)
        {
            eScheduleState sState = eScheduleState.Open;
            long remainTime = 0;
            bool isSchedule = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance
                .GetScheduleRemainTime(Constants.UTCNow, eScheduleType.Open, out remainTime);
            // The remaining seconds become a TimeSpan; for example 3725 gives 1 hour, 2 minutes
            // and 5 seconds.
            TimeSpan elapsedTime = new System.TimeSpan(0, 0, (int)remainTime);
            // The donation object is hidden first. Only the no-pending branch shows it again, so
            // it stays hidden while a reward waits or an animation runs.
            if (!_isRewarding)
            {
                _objDonation.SetActive(false);
            }

            _objHasDonationBox.SetActive(cm.clanRewardInfo.HasDonationReward);

            int donationLevel = 0;
            if (cm.clanInfo != null)
            {
                donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                    .GetDonationLevel(cm.clanInfo.DonationPoint);
            }

            int packageID = 0;
            List<RewardItem> listRewards = null;
            BoxData boxData = null;
            for (int i = 0; i < _clanBoxTimer.Length; i++)
            {
                _clanBoxTimer[i]
                    .DoRefresh(elapsedTime.ToString(2));
            }

            if (cm.clanRewardInfo.HasDonationReward)
            {
                donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                    .GetDonationLevel(cm.clanRewardInfo.LastDonationPoint);
                // Level 0 is looked up as level 1, so a box picture still exists below the first
                // level; the displayed level remains 0.
                packageID =
                    BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevelReward(donationLevel == 0 ? 1 : donationLevel,
                            DivisionLeagueManager.instance.myTierGrade);
                listRewards = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
                    .GetPackageItem(packageID);
                boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listRewards[0].ID);
                _textHasLevel.DoRefresh(donationLevel);
                _textureHasBox.SetTexture(boxData.BoxImage);
            }
            else
            {
                if (!_isRewarding)
                {
                    _objDonation.SetActive(true);
                }

                if (cm.clanInfo != null)
                {
                    donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevel(cm.clanInfo.DonationPoint);
                }

                // Same level 0 to level 1 mapping as in the pending branch.
                packageID =
                    BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevelReward(donationLevel == 0 ? 1 : donationLevel,
                            DivisionLeagueManager.instance.myTierGrade);
                listRewards = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
                    .GetPackageItem(packageID);
                boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listRewards[0].ID);

                // maxPoint is the next level's threshold, capped at level 5. minPoint is the
                // current level's threshold, capped at level 4, and 0 at level 0. At level 2 the
                // bar is (points − max(2)) / (max(3) − max(2)). At level 5 or more it measures
                // from max(4) to max(5), so it is nearly always full.
                long maxPoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
                    .Instance
                    .GetMaxDonationTotalPoint(Math.Min(donationLevel + 1, 5));
                float progress = 0;
                if (cm.clanInfo != null)
                {
                    long minPoint = 0;
                    if (donationLevel >= 1)
                    {
                        minPoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
                            .Instance
                            .GetMaxDonationTotalPoint(Math.Min(donationLevel, 4));
                    }

                    progress = (cm.clanInfo.DonationPoint - minPoint) / (float)(maxPoint - minPoint);
                }

                _donationProgress.value = progress > 1 ? 1 : progress;
                _labelDonationPoint.DoRefresh(cm.clanInfo.DonationPoint, maxPoint);
                _textureDonationBox.SetTexture(boxData.BoxImage);
                // Level 0 greys the box and shows the disabled name and level texts; any other
                // level shows the enabled texts with the level number.
                _textureDonationBox.color = donationLevel == 0 ? Color.gray : Color.white;
                if (donationLevel == 0)
                {
                    _textDonationEnableName.SetActive(false);
                    _textDonationEnableLevel.gameObject.SetActive(false);
                    _textDonationDisableName.SetActive(true);
                    _textDonationDisableLevel.SetActive(true);
                }
                else
                {
                    _textDonationDisableName.SetActive(false);
                    _textDonationDisableLevel.SetActive(false);
                    _textDonationEnableName.SetActive(true);
                    _textDonationEnableLevel.gameObject.SetActive(true);
                    _textDonationEnableLevel.DoRefresh(donationLevel);
                }
            }

            // The wait falls mid-iteration, so the checks below use the remainTime read before the
            // wait.
            yield return YieldInstructionCache.WaitForSeconds(1);
            // A countdown read of exactly 1 second arms the conversion. The flag stays armed until
            // no donation reward is pending, so an unclaimed reward only delays the conversion.
            if (remainTime == 1)
            {
                _isRewardCheck = true;
            }

            if (_isRewardCheck && !cm.clanRewardInfo.HasDonationReward)
            {
                _isRewardCheck = false;
                // Example: DonationPoint 800 gives level L. A reward is marked pending only if L >
                // 0, LastDonationPoint becomes 800, and the clan's points restart at 0.
                int beforeDonationLevel =
                    BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance
                        .GetDonationLevel(cm.clanInfo.DonationPoint);
                cm.clanRewardInfo.HasDonationReward = (beforeDonationLevel > 0);
                cm.clanRewardInfo.LastDonationPoint = cm.clanInfo.DonationPoint;
                cm.clanInfo.DonationPoint = 0;
            }
        }
    }

    #region 버튼 이벤트

    /// <summary>
    /// Opens the create popup only if it is not already showing, with this panel as PARENT.
    /// </summary>
    public void OnCreateClan()
    {
        string popupType = "ClanCreatePopup";
        if (!UIPopupManager.instance.IsShowPopup(popupType))
        {
            Intent intent = new Intent();
            intent.AddIntentData("PARENT", this);
            UIPopupUtil.ShowPopup(popupType, intent, true);
        }
    }

    #region 팀 생성 텝

    /// <summary>
    /// Tab 0 gets this panel as PARENT in its intent, while tabs 1 and 2 get no intent. Every tab
    /// method returns quietly when its tab panel is not assigned.
    /// </summary>
    public void OnRecommendTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }

        Intent intent = new Intent();
        intent["PARENT"] = this;
        _createTabPanel.SetTab(0, intent);
    }


    public void OnRankTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }

        _createTabPanel.SetTab(1);
    }

    public void OnSeasonRankTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }

        _createTabPanel.SetTab(2);
    }

    #endregion

    #region ClanMember

    /// <summary>
    /// Tab 0 of the member view; OnRefresh selects it each time a member's clan info arrives.
    /// </summary>
    public void OnJoinMemberTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }

        _joinTabPanel.SetTab(0);
    }

    public void OnJoinRankTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }

        _joinTabPanel.SetTab(1);
    }

    public void OnJoinSeasonRankTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }

        _joinTabPanel.SetTab(2);
    }

    #endregion

    /// <summary>
    /// Asks for confirmation with an OK/Cancel popup. OK sends LeaveClanMember for the current
    /// ClanIdx, and on success OnRefresh(false) re-reads ClanIdx to choose the view without
    /// starting another timer.
    /// </summary>
    public void OnBtnClanLeave()
    {
        Intent intent = new Intent();
        intent.AddIntentData("TITLE",
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Popup_ClanOutGuide_Title"));
        intent.AddIntentData("CONTENTS",
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Popup_ClanOutGuide_Desc"));
        intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction((() =>
        {
             cm.LeaveClanMember(PCDataManager.instance.ClanIdx,result => 
            { 
                if (result.isSuccess)
                {
                    OnRefresh(false);
                } 
            });
        })));
        intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK_CANCEL);
        intent.AddIntentData("ON_OK_NAME",
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                "Popup_ClanOut_Withdraw_Button"));
        UIPopupUtil.ShowCommonPopup(intent, true);
    }

    /// <summary>
    /// The master button swaps the whole panel for the management panel.
    /// </summary>
    public void OnBtnClanMasterMenu()
    {
        UIManager.instance.ChangePanel("ClanManagementPanel");
    }

    public void OnDailyReward()
    {
        // Uses the same lookup chain as the donation box, but keyed on the tier grade alone. The
        // request goes out only when the inventory check passes and HasDailyReward is set.
        int rewardID = BaseTable<int, Evdebex.Clan.DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
            .Instance
            .GetDailyClanReward(DivisionLeagueManager.instance.myTierGrade);
        List<RewardItem> boxReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
            .GetPackageItem(rewardID);
        BoxData boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance
            .GetBoxData(boxReward[0].ID);
        if (UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue) &&
            ClanManager.instance.clanRewardInfo.HasDailyReward)
        {
            ClanManager.instance.RequestClanDailyReward((result, rewardItem) =>
            {
                // The button art is refreshed from HasDailyReward on every reply, before anything
                // else in the callback.
                _dayBoxBtn.isEnabled = cm.clanRewardInfo.HasDailyReward;
                _objEnableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward);
                _objDisableDailyBox.SetActive(!cm.clanRewardInfo.HasDailyReward);
                int dailyRewardID = BaseTable<int, Evdebex.Clan.DailyClanRewardData, ClanRewardContainer, ClanRewardTable>
                    .Instance
                    .GetDailyClanReward(DivisionLeagueManager.instance.myTierGrade);
                List<RewardItem> dailyBoxReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance
                    .GetPackageItem(dailyRewardID);
                if (dailyBoxReward == null)
                {
                    return;
                }

                // Unlike the donation path, _isRewarding and _objDonation are not touched here.
                // OnEndDailyReward unblocks input.
                ClanObjectController.AllCharacterSendEvent("DailyReward");
                _rewardID = dailyBoxReward[0].ID;
                _listReward = rewardItem;
                UIPanelManager.instance.BlockInput();
            });
        }
    }

    /// <summary>
    /// Set by UpdateClanBoxTimer when the countdown reaches 1, and cleared once the donation points
    /// are converted.
    /// </summary>
    private bool _isRewardCheck;
    private int _rewardID;
    /// <summary>
    /// Hold a granted claim between its request and the matching OnEnd call; a null list means
    /// nothing is waiting.
    /// </summary>
    private List<GameItemReward> _listReward;
    private bool _isRewarding;

    public void OnEndDailyReward()
    {
        // Returns when nothing is stored; otherwise unblocks input and clears the stored claim
        // once the box popup closes.
        if (_listReward == null)
        {
            return;
        }

        UIPanelManager.instance.UnblockInput();
        UIPopupUtil.ShowBoxOpenPopup(_rewardID, _listReward, -1, () =>
        {
            _rewardID = -1;
            _listReward = null;
        });
    }

    /// <summary>
    /// The disabled-box and info buttons open the same reward popup, with no intent.
    /// </summary>
    public void OnDisableDailyReward()
    {
        UIPopupUtil.ShowPopup("ClanRewardPopup", null, true);
    }

    public void OnInfoDailyReward()
    {
        UIPopupUtil.ShowPopup("ClanRewardPopup", null, true);
    }

    /// <summary>
    /// Opens the scrolling donation reward list.
    /// </summary>
    public void OnInfoDonationRewardTooltip()
    {
        UIPopupUtil.ShowPopup("ClanRewardScrollPopup", null, true);
    }

    /// <summary>
    /// Opens the chat window, which OnEnter closes.
    /// </summary>
    public void OnChattingOpen()
    {
        _clanChat.OnEnter();
    }

    /// <summary>
    /// Opens the info popup once, passing the manager's ClanIdx and cached clanInfo.
    /// </summary>
    public void OnMyClanInfo()
    {
        string popupType = "ClanInfoPopup";
        if (!UIPopupManager.instance.IsShowPopup(popupType))
        {
            Intent intent = new Intent();
            intent.AddIntentData("CLAN_IDX", cm.ClanIdx);
            intent.AddIntentData("CLAN_INFO", cm.clanInfo);
            UIPopupUtil.ShowPopup(popupType, intent, true);
        }
    }

    #endregion

    /// <summary>
    /// Reactivates the same tween object that OnEnter turns on.
    /// </summary>
    public void OnCreateDailyRewardBtn()
    {
        _objCreateDailyTween.SetActive(true);
    }
}
