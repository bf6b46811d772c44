/*
 * Lets the clan pick one of three clan war matching modes, each with a minimum member count and a
 * Black Gold cost read from the game data table. OnCreate caches both values per mode in arrays
 * indexed by mode minus one, shows the title object for the clan's current division and writes the
 * costs into the labels. A mode button then checks shared cash and member count against the cached
 * values before sending a matching request through ClanManager. On success the popup closes, and
 * the parent clan panel is refreshed whatever the result.
 */
#region Header

using static Assets.Scripts.Maldives_PH2.ClanService;
using Evdebex;
using Evdebex.GameCustomData;
using Evdebex.Xml;

#endregion

/// <summary>
/// Clan 매칭 팝업.
/// </summary>
public class UIClanMatchingPopup : UIPopupActivity
{
    [UnityEngine.SerializeField]
    private UILabel matchMode1BlackGoldText; //매칭 모드 1에 필요한 블랙 골드

    [UnityEngine.SerializeField]
    private UILabel matchMode2BlackGoldText; //매칭 모드 2에 필요한 블랙 골드

    [UnityEngine.SerializeField]
    private UILabel matchMode3BlackGoldText; //매칭 모드 3에 필요한 블랙 골드

    [UnityEngine.SerializeField]
    private UILabel matchDescText; //매칭 설명 텍스트

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] divisionTitles; // 선택된 리그 텍스쳐

    private UIClanMember parentPanel;

    /// <summary>
    /// Index 0..2 holds mode 1..3. Both arrays are filled once in OnCreate, so table changes made
    /// later are only seen when the popup is created again.
    /// </summary>
    private int[] clanWarMemberCountModes = new int[3];         //클랜 전쟁 모드 1, 2, 3 참여가능 최소 인원 수 캐싱
    private long[] clanWarMatchingBlackGoldMode = new long[3];  //클랜 전쟁 모드 1, 2, 3에 필요한 블랙 골드 캐싱
    private static OnClickAction car;
    
    /// <summary>
    /// Lowest division number shown; a division of 0 or less from ClanManager is raised to this
    /// before a title is chosen.
    /// </summary>
    private static readonly int ClanDivisionMin = 1;
    
#region Super Methods

    /// <summary>
    /// 팝업이 생성되었을때 세팅값 셋팅.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        // The parent panel is optional; when it is absent, matching results don't refresh any clan
        // panel.
        if (it.Contains("PARENT_PANEL"))
        {
            parentPanel = it["PARENT_PANEL"] as UIClanMember;
        }

        // 클랜 Mode 별 참여가능 인원수 캐싱
        clanWarMemberCountModes[0] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMemberCount(1);
        clanWarMemberCountModes[1] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMemberCount(2);
        clanWarMemberCountModes[2] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMemberCount(3);

        //클랜 Mode 별 매칭시 필요한 BlackGold 캐싱
        clanWarMatchingBlackGoldMode[0] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMatchingBlackGold(1);
        clanWarMatchingBlackGoldMode[1] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMatchingBlackGold(2);
        clanWarMatchingBlackGoldMode[2] = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanWarMatchingBlackGold(3);
        
        // 클랜 리그 Division 인덱스  (프리딕션 포함.)
        int division = MonoSingleton<ClanManager>.instance.clanDivisionInfo != null 
            ? MonoSingleton<ClanManager>.instance.clanDivisionInfo.Division
            : 1;
        
        // With no division info the division defaults to 1. Example: a Division of 0 is raised to
        // 1, so divisionTitles[0] is shown.
        OnActiveDivisionTexture(UnityEngine.Mathf.Max(division, ClanDivisionMin));

        // Must run after the cost array is filled above, because the labels read from it.
        OnRefreshMatchingBlackGold();
    }

    private void OnActiveDivisionTexture(int selectedDivision)
    {
        if (divisionTitles == null || divisionTitles.Length == 0)
        {
            return;
        }

        // The title at index i stands for division i + 1, so at most one title is active. Example:
        // division 3 shows divisionTitles[2] and hides the rest, and a division above the array
        // length hides all of them.
        for (int index = 0; index < divisionTitles.Length; index++)
        {
            int division = index + 1;
            
            bool isActive = division == selectedDivision;
            
            divisionTitles[index].SetActive(isActive);
        }
    }
    
    /// <summary>
    /// Button handlers; each passes its 1-based mode, which OnCommitMetchingMode turns into an
    /// array index by subtracting one.
    /// </summary>
    public void OnMatchMode1Click()
    {
        OnCommitMetchingMode(1);
    }

    public void OnMatchMode2Click()
    {
        OnCommitMetchingMode(2);
    }

    public void OnMatchMode3Click()
    {
        OnCommitMetchingMode(3);
    }

    /// <summary>
    /// 클랜 보상 정보 버튼 클릭시 보상 정보 팝업 띄우기
    /// </summary>
    public void OnLeagueRewardClick()
    {
        Intent intent = new Intent();
        intent["SELECT_TAB_INDEX"] = 0;// 전시 리그 보상 정보 탭으로 설정
        intent["IS_CLAN_HELP_POPUP"] = true; // 클랜 리그 보상 정보 팝업 띄우기

        UIPopupUtil.ShowPopup("LeagueHelpPopup", intent, true);
    }

    /// <summary>
    /// Clan Wan 매칭시 필요한 blackgold를 최신화
    /// </summary>
    void OnRefreshMatchingBlackGold()
    {
        // "n0" formats the cached cost with group separators and no decimals in the current
        // culture; for example, 1500000 becomes 1,500,000 under en-US.
        matchMode1BlackGoldText.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Battle_UseBlackGold", clanWarMatchingBlackGoldMode[0].ToString("n0"));
        matchMode2BlackGoldText.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Battle_UseBlackGold", clanWarMatchingBlackGoldMode[1].ToString("n0"));
        matchMode3BlackGoldText.text = BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.Format("Scene_Clan_Battle_UseBlackGold", clanWarMatchingBlackGoldMode[2].ToString("n0"));
    }

    /// <summary>
    /// 매칭 모드 선택시 처리되는 메소드
    /// </summary>
    void OnCommitMetchingMode(int mode)
    {
        // The checks run in a fixed order. A missing clan info or a mode beyond the three cached
        // entries returns silently; after that comes the shared Black Gold check, then the member
        // count. Only the first failing check shows a popup.
        if (MonoSingleton<ClanManager>.instance.clanInfo == null || clanWarMemberCountModes.Length < mode || clanWarMatchingBlackGoldMode.Length < mode)
        {
            return;
        }

        // 블랙골드가 없는 경우
	    if (MonoSingleton<ClanManager>.instance.clanInfo.ShareCash < clanWarMatchingBlackGoldMode[mode - 1])
	    {
            // Example: with ShareCash 900 and a mode cost of 1000, this error popup is shown and
            // no request is sent.
            UIPopupUtil.ShowCommonPopup(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                                        BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Server_ErrorCode_199"));
		    return;
	    }

        // 멤버수가 충분히 않은 경우
        if (MonoSingleton<ClanManager>.instance.clanInfo.MemberCount < clanWarMemberCountModes[mode - 1])
        {
			UIPopupUtil.ShowCommonPopup(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
										BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_Clan_Battle_NotEnoughMember"));
			return;
        }
        // 멤버수가 충분하지만 많은경우
        else if (MonoSingleton<ClanManager>.instance.clanInfo.MemberCount > clanWarMemberCountModes[mode - 1])
        {
            // 지원 가능한 인원 초과
            UIPopupUtil.ShowCommonPopup(BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_OutOfSurvivalMatchPoint_Title"),
                                        BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem("Popup_Clan_Battle_EnoughMember"),
                                        true,
                                        delegate { 
                                            // Runs only when the user confirms the popup. A clan
                                            // with more members than the mode needs can still
                                            // match, but only after this extra step; the no-button
                                            // delegate does nothing.
                                            MonoSingleton<ClanManager>.instance.RequestMatchingClan(MonoSingleton<ClanManager>.instance.ClanIdx, (byte)mode, delegate (TelteRex.MaldivesResult result, long share_cash_result) {
                                                // The parent panel is refreshed whatever the result,
                                                // so it is updated even after a failed request; only
                                                // a successful result closes this popup.
                                                if (parentPanel != null)
                                                {
                                                    parentPanel.RefreshClanInfo();
                                                }

                                                if (result.isSuccess)
                                                {
                                                    OnCancel();
                                                }
                                            });  }, 
                                        delegate { }, 
                                        "Common_Popup_Button_Yes_Color",
                                        "Common_Popup_Button_No_Color");
        }
        // 멤버수가 정확히 일치하는 경우
        else
        {
            // The member count equals the mode's requirement exactly, so the request goes out
            // without confirmation. The mode is sent as a byte, and the callback behaves the same
            // as in the confirmed branch.
            MonoSingleton<ClanManager>.instance.RequestMatchingClan(MonoSingleton<ClanManager>.instance.ClanIdx, (byte)mode, delegate (TelteRex.MaldivesResult result, long share_cash_result) {
                if (parentPanel != null)
                {
                    parentPanel.RefreshClanInfo();
                }

                if (result.isSuccess)
                {
                    OnCancel();
                }
            });
        }
    }

    /// <summary>
    /// 팝업이 닫힐경우.
    /// </summary>
    public override void OnClose()
    {
    }

#endregion
}
