/*
 * Displays one clan join history entry in the mail popup and lets the clan accept or reject the
 * sender. Initialization stores the entry and the parent UIMailPopup and activates the joinTypes
 * object matching ClanJoinType. It then fills the profile, flag, glove and texts and computes how
 * long the entry remains. Accept and Reject call ClanService with the clan index and
 * FromMemberIdx. On success they show a common popup whose callback asks the parent to refresh its
 * received-application list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;
using Evdebex.UserData;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Clan;
using Evdebex.GameItem;
using Evdebex.StringTable;
using TelteRex.Util;
using Assets.Scripts.Maldives_PH2;

/// <summary>
/// 클랜 메일 Item
/// </summary>
public class UIClanMailListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture profileTexture;

    [SerializeField]
    private UISprite countrySprite;

    [SerializeField]
    private GameObject clanMarkParent;

    [SerializeField]
    private UILabel joinDescText;

    [SerializeField]
    private UILabel joinStateText;

    [SerializeField]
    private UIGloveSlotData _uiGearData;

    [SerializeField]
    private UILabel remainTimeText;

    [SerializeField]
    private UILabel titleText;

    /// <summary>
    /// Indexed by the integer value of ClanJoinType, so the inspector order must follow the enum
    /// order; the array is sized to the enum's member count.
    /// </summary>
    [SerializeField]
    private GameObject[] joinTypes = new GameObject[EnumUtil<ClanJoinType>.Instance.EnumCount];
    
    private ClanJoinHistoryInfo clanJoinHistoryInfo;
    private UIClanMarkFinishedItem clanMarkFinishedItem;
    private UIMailPopup targetPanel;

    public void Initialization(ClanJoinHistoryInfo joinHistoryInfo, UIMailPopup parentPanel)
    {
        clanJoinHistoryInfo = joinHistoryInfo;
        // Both fields are assigned before the null check, so a null entry also replaces the stored
        // info and makes the click handlers return early.
        targetPanel = parentPanel;

        if (clanJoinHistoryInfo == null)
            return;

        for (int i = 0; i < joinTypes.Length; i++)
        { 
            // Only the object whose index equals the type value is active, e.g. a value of 1 turns
            // on joinTypes[1] and hides the rest.
            joinTypes[i].SetActive((int)joinHistoryInfo.ClanJoinType == i);
        }

        this.SetThumbnailImage(profileTexture, clanJoinHistoryInfo.ProfileImgUrl);
        countrySprite.SetFlagImage(clanJoinHistoryInfo.Country);

        OnInitByJoinType();

        // glove
        InitUIGlove();

        // Remaining time is the send time plus the keep hours, minus now. With 72 keep hours and a
        // SendDate 10 hours ago, 62 hours remain.
        DateTime sendDateTime = joinHistoryInfo.SendDate.AddHours(BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetClanJoinHistoryKeepHour());
        TimeSpan remainTimeSpan = sendDateTime - CommonUtil.UTCNow;

        remainTimeText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_NewsPaper_Desc_RemainTime", (remainTimeSpan.GetCommonRemainTimeString()));
        joinStateText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_ClanMember_TotalStatsInfo", clanJoinHistoryInfo.AllStatLevel);
    }

    /// <summary>
    /// Glove Data Init
    /// </summary>
    private void InitUIGlove()
    {
        // If either piece is missing, the glove slot is left as it was.
        if(_uiGearData == null || clanJoinHistoryInfo == null) return;
        
        // The table entry must be a GearItemData; any other type makes the cast yield null, and
        // the slot is not filled.
        GearItemData data = GameItemTable.Instance.GetItemData( clanJoinHistoryInfo.GloveItemId ) as GearItemData;
        if(data == null) return;

        GearItem item = new GearItem { id = clanJoinHistoryInfo.GloveItemId, level = clanJoinHistoryInfo.GloveItemLevel };

        _uiGearData.Init(data, item, true, true);
    }

    /// <summary>
    ///  Join Type에 해당하는 Clan Mark 생성 
    /// </summary>
    private void OnCreateClanMark()
    { 
        if(clanJoinHistoryInfo == null)
            return;

        // The mark prefab is attached once per list item and reused on later calls.
        if (clanMarkFinishedItem == null)
        {
            clanMarkFinishedItem = GameObjectUtils.AttatchObject<UIClanMarkFinishedItem>(clanMarkParent.transform, Constants.instance.GetPrefabPath(eUISourceType.UIITEM, "ClanMarkFinishedItem"));
        }

        clanMarkFinishedItem.Initialization(clanJoinHistoryInfo.SymbolMarkId);
        // Depth is recalculated from this item each time, so the mark's three layers take the next
        // depths under this object.
        clanMarkFinishedItem.AutoCalculateNextDepth(this.gameObject);
    }

    /// <summary>
    /// Join Type별로 텍스트 세팅
    /// </summary>
    private void OnInitByJoinType()
    {
        if (clanJoinHistoryInfo == null)
            return;

        // JOIN shows the applicant's name and a title. INVITE and DISMISS_RESULT build the clan
        // mark and show the clan name with an empty title. Any other type leaves both labels
        // unchanged.
        switch (clanJoinHistoryInfo.ClanJoinType)
        {
            case ClanJoinType.JOIN:
                joinDescText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_Newspaper_Clan_Join_Confirm", clanJoinHistoryInfo.MemberName);
                titleText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Newspaper_Clan_Join_Title");
                break;
            case ClanJoinType.INVITE:
                OnCreateClanMark();
                joinDescText.text = string.Format("{0} 클랜에 초대되었습니다.", clanJoinHistoryInfo.ClanName);
                titleText.text = string.Empty;
                break;
            case ClanJoinType.DISMISS_RESULT:
                OnCreateClanMark();
                joinDescText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_Newspaper_Clan_Join_DismissResult",clanJoinHistoryInfo.ClanName);
                titleText.text = string.Empty;
                break;
        }
    }

    public void OnAcceptClick()
    {
        // Requests are sent only with a positive ClanIdx and a stored entry.
        if (MonoSingleton<ClanManager>.instance.ClanIdx <= 0 || clanJoinHistoryInfo == null)
            return;

        // The success callback also receives a play log list, which goes to PlayLogManager before
        // achievements are refreshed.
        ClanService.AcceptClanMember(MonoSingleton<ClanManager>.instance.ClanIdx, clanJoinHistoryInfo.FromMemberIdx, (result, playLogList) =>
            {
                if (result.isSuccess)
                {
                    UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title")
                                             , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Newspaper_Clan_Join_Complete")
                                             , true
                                             , () =>
                                                 {
                                                     // Clan 가입 신청서 List 갱신
                                                     if (targetPanel != null)
                                                     {
                                                         // Runs from the popup's callback, not directly after
                                                         // the request returns.
                                                         targetPanel.RefreshClanJoinRecvList();
                                                     }
                                                 });

                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(playLogList);
                    AchievementManager.OnRefreshClan();
                }
                else
                {
                    // Failures go to the shared server-failure popup and leave the list as it is.
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            });
    }

    public void OnRejectClick()
    {
        if (MonoSingleton<ClanManager>.instance.ClanIdx <= 0 || clanJoinHistoryInfo == null)
            return;

        // Follows the same flow as accept, but with a different message and no play-log or
        // achievement refresh.
        ClanService.RejectClanMember(MonoSingleton<ClanManager>.instance.ClanIdx, clanJoinHistoryInfo.FromMemberIdx, result =>
            {
                if (result.isSuccess)
                {
                    UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title")
                                             , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Newspaper_Clan_Join_ManagerDismiss")
                                             , true
                                             , () =>
                                                 {
                                                     // Clan 가입 신청서 List 갱신
                                                     if (targetPanel != null)
                                                     {
                                                         targetPanel.RefreshClanJoinRecvList();
                                                     }
                                                 });
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            });
    }

}
