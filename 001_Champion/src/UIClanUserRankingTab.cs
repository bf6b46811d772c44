/*
 * Lists the clan win-point ranking (the inner ranking list), taking the list and the division info
 * from the intent when present and from ClanManager otherwise. Each row receives the division info
 * along with its entry. The guide object shows when the list is null or empty.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIClanUserRankingTab : ClanRankingPanel<ClanWinPointRankingItem>
{
    [SerializeField]
    private GameObject _guideObject;

    private ClanDivisionInfo _divisionInfo;

    protected override void OnEnterPanel(Intent intent)
    {
        if (intent.Contains("INNER_RANKING_LIST"))
            _rankingList = (List<ClanWinPointRankingItem>)intent["INNER_RANKING_LIST"];
        else
            _rankingList = MonoSingleton<ClanManager>.instance.clanWinPointRankingList;
        
        if (intent.Contains("DIVISION_INFO"))
            _divisionInfo = (ClanDivisionInfo)intent["DIVISION_INFO"];
        else
            _divisionInfo = MonoSingleton<ClanManager>.instance.clanDivisionInfo;

        // The guide is set before base.OnEnterPanel builds the rows; both read the _rankingList
        // assigned above.
        InitObject();
        base.OnEnterPanel(intent);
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
        var listItem = item.GetComponent<UIClanUserRankingItem>();

        if (listItem == null) return;
        // An index past the end of the list leaves that row uninitialized.
        if (_rankingList == null || index >= _rankingList.Count) return;

        listItem.OnCreate(index, _rankingList[index], _divisionInfo);
    }

    private void InitObject()
    {
        if (_guideObject != null)
            _guideObject.SetActive(_rankingList == null || !(_rankingList.Count > 0));
    }
}
