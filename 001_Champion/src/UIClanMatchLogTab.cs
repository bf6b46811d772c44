/*
 * Lists ClanManager's clan war log entries in the shared recycling scroll view, one row per entry,
 * and shows the guide object when that list is null or empty. The intent's contents are not read.
 */
using Evdebex;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using System;
using UnityEngine;

public class UIClanMatchLogTab : ClanRankingPanel<ClanWarLogInfo>
{
    [SerializeField]
    private GameObject _guideObject;

    protected override void OnEnterPanel(Intent intent)
    {
        // The list is assigned before InitObject and base.OnEnterPanel, since both read it.
        _rankingList = MonoSingleton<ClanManager>.instance.clanWarLogList;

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
        var listItem = item.GetComponent<UIClanMatchLogItem>();

        if (listItem == null) return;
        if (_rankingList == null || index >= _rankingList.Count) return;

        listItem.OnCreate(index, _rankingList[index]);
    }

    private void InitObject()
    {
        if (_guideObject != null)
            _guideObject.SetActive(_rankingList == null || !(_rankingList.Count > 0));
    }
}
