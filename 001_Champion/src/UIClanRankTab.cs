/*
 * Loads the clan leaderboard on the first entry into the tab and shows it in a recycling scroll
 * view. OnClanLeaderBoard stores the returned list and sizes the view. OnScrolling then fills each
 * visible row from the stored list by index, with no click callback.
 */
using Champion.UI;
using Evdebex.Clan;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

public class UIClanRankTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    [SerializeField]
    private UILabel _searchResultLabel;

    private List<ClanInfo> _clanRankList;

    public void Init()
    {
        // The list is set only on a successful reply, so after a failed request it stays null and
        // the next entry asks again. After a success the cached list is reused and not refreshed.
        if (_clanRankList == null)
            ClanManager.instance.RequestClanLeaderBoard(OnClanLeaderBoard);
    }

    public void OnClanLeaderBoard(TelteRex.MaldivesResult result, List<ClanInfo> clanList)
    {
        // A failed result is ignored and nothing on screen changes.
        if (result.isSuccess)
        {
            _clanRankList = clanList;
            
            // recycling list
            _scrollView.Initialization(_clanRankList.Count, OnScrolling);

            if (_clanRankList.Count == 0)
            {
                ShowNoClan();
            }
            else
            {
                ShowClanList();
            }
        }
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        UIClanRankListItem temp = item.GetComponent<UIClanRankListItem>();

        if (temp == null)
        {
            return;
        }

        ClanInfo info = _clanRankList[index];
        // Passing null means a tap on a rank row does nothing.
        temp.SetClanInfo(info, null);
    }

    private void ShowClanList()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }

    private void ShowNoClan()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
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

    }
}
