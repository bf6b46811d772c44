/*
 * Sets up the clan ranking popup. An IS_AWARD_MODE flag in the intent hides the total ranking and
 * league record objects, repositions the tab grid after hiding them, and switches the title text.
 * All of this runs before the base popup setup.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using UnityEngine;

public class UIClanRankingPopup : UITabPopup
{
    [SerializeField]
    private UIGrid _tabGrid;

    [SerializeField]
    private GameObject _leagueRanking;

    [SerializeField]
    private GameObject _totalRanking;

    [SerializeField]
    private GameObject _clanLeagueRecord;

    [SerializeField]
    private GameObject _clanInnerRanking;

    [SerializeField]
    private UILabel _title;

    private bool isAwardMode;

    public override void OnCreate(Intent it)
    {
        // Without the key, isAwardMode keeps its current value, which is false on a new instance.
        if(it.Contains("IS_AWARD_MODE"))
            isAwardMode = (bool)it ["IS_AWARD_MODE"];
        
        RefreshUI();

        base.OnCreate(it);
    }

    private void RefreshUI()
    {
        if (_totalRanking != null)
            _totalRanking.SetActive(!isAwardMode);

        if (_clanLeagueRecord != null)
            _clanLeagueRecord.SetActive(!isAwardMode);
        
        if (_tabGrid != null)
            _tabGrid.Reposition();

        if (_title != null)
        {
            string key = isAwardMode ? 
                "Scene_AwardsCeremony_AwardsCeremonyFlow_ClanRankingTitle" : 
                "Popup_Clan_Ranking_Title_Name";

            _title.text = StringTable.Instance.GetItem(key);
        }
    }

    /// <summary>
    /// Each tab handler passes a fixed index to SetTab: league 0, top 1, match log 2, user 3.
    /// </summary>
    private void OnLeagueRankingTab()
    {
        SetTab(0);
    }

    private void OnTopRankingTab()
    {
        SetTab(1);
    }

    private void OnMatchLogTab()
    {
        SetTab(2);
    }
    
    private void OnUserRankingTab()
    {
        SetTab(3);
    }
}
