/*
 * Sets up the clan league ranking tab. The ranking list, division info and inner win-point list
 * come from the intent when it carries them, and from ClanManager otherwise. After the base class
 * builds one scroll row per ranked clan, the tab shows either the ranking area or the guide. It
 * then sets the division emblem, background and banner text, and shows the first reward for the
 * division. In award mode the remaining-time text is replaced by the number of ranked clans.
 */
using Champion.UI;
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIClanLeagueRankingTab : ClanRankingPanel<ClanRankingItem>
{
    [Serializable]
    protected class ClanDevisionData
    {
        public string emblemName;
        public string spriteName;
    }

    [SerializeField]
    private ClanDevisionData[] _devisionData;

    [SerializeField]
    private UISprite _clanLeagueGrade;
    
    [SerializeField]
    private UISprite _clanLeagueBG;

    [SerializeField]
    private UITexture _clanRewardTexture;

    [SerializeField]
    private UILabel _clanRankingLabel;

    [SerializeField]
    private UILabelHelper _clanRewardLabel;

    [SerializeField]
    private UILabel _clanRemainLabel;

    [SerializeField]
    private GameObject _rankingObject;

    [SerializeField]
    private GameObject _guideObject;

    private ClanDivisionInfo _divisionInfo;
    private List<ClanWinPointRankingItem> _innerRankingList;

    /// <summary>
    /// True only when both division infos exist and their WeekIdx values differ. Without
    /// DIVISION_INFO in the intent, both fields hold the same manager info, so it is false.
    /// </summary>
    private bool Is_AwardMode
    {
        get
        {
            if (_divisionInfo == null) return false;
            if (MonoSingleton<ClanManager>.instance.clanDivisionInfo == null) return false;
            return (_divisionInfo.WeekIdx != MonoSingleton<ClanManager>.instance.clanDivisionInfo.WeekIdx);
        }
    }

    /// <summary>
    /// Gives the one-based position of the own clan in _rankingList. It is 0 when there is no clan
    /// info, no list, or a ClanIdx of 0 or less, or when the clan is not listed (FindIndex gives
    /// -1, plus 1 is 0). Example: the own clan at index 4 gives 5.
    /// </summary>
    public int divisionRank
    {
        get
        {
            ClanManager instance = MonoSingleton<ClanManager>.instance;

            if (instance.clanInfo == null) return 0;
            if (_rankingList == null) return 0;

            if (instance.clanInfo.ClanIdx <= 0) return 0;

            return _rankingList.FindIndex(x => x.ClanIdx == instance.clanInfo.ClanIdx) + 1;
        }
    }

    protected override void OnEnterPanel(Intent intent)
    {
        // These fields must be set before base.OnEnterPanel, which builds the scroll view from
        // _rankingList; the Init methods after it read the same fields.
        if (intent.Contains("RANKING_LIST"))
            _rankingList = (List<ClanRankingItem>)intent["RANKING_LIST"];
        else
            _rankingList = MonoSingleton<ClanManager>.instance.clanRankingList;

        if (intent.Contains("DIVISION_INFO"))
            _divisionInfo = (ClanDivisionInfo)intent["DIVISION_INFO"];
        else
            _divisionInfo = MonoSingleton<ClanManager>.instance.clanDivisionInfo;

        if (intent.Contains("INNER_RANKING_LIST"))
            _innerRankingList = (List<ClanWinPointRankingItem>)intent["INNER_RANKING_LIST"];
        else
            _innerRankingList = MonoSingleton<ClanManager>.instance.clanWinPointRankingList;

        base.OnEnterPanel(intent);

        InitObject();
        InitRanking();
        InitReward();
    }

    protected override void OnCreateCompleted()
    {
        
    }

    protected override void OnLeavePanel()
    {
        
    }

    protected override void OnClose()
    {
        
    }

    protected override void InitItem(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<UIClanLeagueRankingItem>();

        if (listItem == null) return;
        if (_rankingList == null || index >= _rankingList.Count) return;

        listItem.OnCreate(index, _rankingList[index]);
    }

    /// <summary>
    /// Shows the ranking area when the list has entries and the guide otherwise, so only one of
    /// them is active when both are assigned.
    /// </summary>
    private void InitObject()
    {
        if (_rankingObject != null)
            _rankingObject.SetActive (_rankingList != null && _rankingList.Count > 0);

        if (_guideObject != null)
            _guideObject.SetActive(_rankingList == null || !(_rankingList.Count > 0));
    }

    private void InitRanking()
    {
        if (_divisionInfo == null) return;
        if (_rankingList == null) return;
        if (_rankingList.Count <= 0) return;

        // Division 3 gives index 2; a Division of 0 or below is clamped to 1 and uses entry 0.
        int index = Mathf.Max(_divisionInfo.Division, 1) - 1;

        if (_clanLeagueGrade != null)
            _clanLeagueGrade.spriteName = _devisionData[index].emblemName;

        if (_clanLeagueBG != null)
            _clanLeagueBG.spriteName = _devisionData[index].spriteName;

        if (_clanRankingLabel != null)
        {
            // 그룹명
            string deviString = StringTable.Instance.GetItem(GetLeagueRankingGrade(Mathf.Max(_divisionInfo.Division, 1)));
            // 리그 n위
            string deviString2 = StringTable.Instance.Format("Popup_ClanLeagueRank_BannerTitle_Grade", deviString);
            // 내 클랜 순위(n위)
            string deviString3 = StringTable.Instance.Format("Popup_ClanLeagueRank_BannerMyClanRank", divisionRank);

            // The league title and the own-clan rank are joined with no separator.
            _clanRankingLabel.text = string.Format("{0}{1}", deviString2, deviString3);
        }

        if (_clanRemainLabel != null)
        {
            // 리셋 주기 / 최종 승급 인원
            string description = string.Empty;
            string description2 = string.Empty;

            // In award mode the second line is the count of ranked clans; otherwise it is the
            // formatted time until the next ranking.
            if (Is_AwardMode)
            {
                description = StringTable.Instance.GetItem("Popup_LastClanLeagueRank_MemberCount_Guide");
                description2 = StringTable.Instance.Format("Popup_LastClanLeagueRank_MemberCount_Value", _rankingList.Count);
            }
            else
            {
                description = StringTable.Instance.GetItem("Popup_ChampionLeagueRank_Period_Guide");
                description2 = StringTable.Instance.Format("Popup_ClanLeagueRank_Period_Value", GetRemainTimeString ());
            }

            _clanRemainLabel.text = string.Format("{0}\n{1}", description, description2);
        }
    }

    private void InitReward()
    {
        if(_divisionInfo == null) return;

        // Looks up rewards by week and clamped division. Only the first returned item is shown,
        // and nothing changes when the result is null or empty.
        var rewardItemList = ClanLeagueTable.Instance.GetRewardItem((int)_divisionInfo.WeekIdx, Mathf.Max(_divisionInfo.Division, 1), 1, 1);
        if (rewardItemList == null || rewardItemList.Count <= 0) return;
        
        _clanRewardTexture.Set(rewardItemList[0]);
        
        if (_clanRewardLabel != null)
            _clanRewardLabel.DoRefresh(new object[] { rewardItemList [0].GetRewardText(true)});
    }

    /// <summary>
    /// Both click handlers open the same help popup and differ only in SELECT_TAB_INDEX: 0 here, 1
    /// for the rank button.
    /// </summary>
    public void OnRewardClick()
    {
        Intent popupIntent = new Intent();

        popupIntent["SELECT_TAB_INDEX"] = 0;
        popupIntent["IS_CLAN_HELP_POPUP"] = true; // 클랜 리그임을 알려주기 위함.

        UIPopupUtil.ShowPopup("LeagueHelpPopup", popupIntent, true);
    }

    public void OnRankClick()
    {
        Intent popupIntent = new Intent();

        popupIntent["SELECT_TAB_INDEX"] = 1;
        popupIntent["IS_CLAN_HELP_POPUP"] = true; // 클랜 리그임을 알려주기 위함.

        UIPopupUtil.ShowPopup("LeagueHelpPopup", popupIntent, true);
    }

    private string GetRemainTimeString()
    {
        var remainTime = MonoSingleton<ClanManager>.instance.NextRankingRemainTime;
        return StringTable.Instance.GetRemainTimeString (remainTime);
    }

    /// <summary>
    /// Builds the string table key for a division's grade name; for example, division 2 gives
    /// Common_ChampionGradeLevel_2.
    /// </summary>
    private string GetLeagueRankingGrade(int division)
    {
        return string.Format("Common_ChampionGradeLevel_{0}", division);
    }
}
