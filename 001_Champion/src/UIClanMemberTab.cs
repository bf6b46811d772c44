/*
 * Rebuilds the clan member tab each time the panel is entered. It copies every member of
 * ClanManager's list into ClanMemberInfoSort entries, sorts them and gives the count to a
 * recycling scroll view. The scroll view calls OnScrolling to fill each visible row from the
 * sorted list, and each row gets OnUserProfile as its click callback.
 */
using Champion.UI;
using Champion;
using Evdebex.Clan;
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

public class UIClanMemberTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    private List<ClanMemberInfoSort> _list = new List<ClanMemberInfoSort>();

    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        ClanManager cm = ClanManager.instance;
        ClanMemberInfoSort cinfo;
        // Cleared first, so entering the tab again rebuilds the list instead of appending
        // duplicates.
        _list.Clear();
        for (int i = 0; i < cm.clanMemberList.Count; i++)
        {
            cinfo = new ClanMemberInfoSort();
            
            cinfo.CONTRIBUTION_POINT = cm.clanMemberList[i].CONTRIBUTION_POINT;
            cinfo.Country = cm.clanMemberList[i].Country;
            cinfo.DONATION_POINT = cm.clanMemberList[i].DONATION_POINT;
            // The sort key defaults to the member's donation points.
            cinfo.order = cm.clanMemberList[i].DONATION_POINT;
            cinfo.Introduction = cm.clanMemberList[i].Introduction;
            cinfo.LastDonationTime = cm.clanMemberList[i].LastDonationTime;
            cinfo.LastPlayTime = cm.clanMemberList[i].LastPlayTime;
            cinfo.MemberIdx = cm.clanMemberList[i].MemberIdx;
            if (cm.clanMemberList[i].MemberIdx == cm.clanInfo.MasterMemberIdx)
            {
                // The clan master gets a key above ordinary donation totals and sorts to the top,
                // as long as no member's donation points reach 9999999.
                cinfo.order = 9999999;
            }
            cinfo.Name = cm.clanMemberList[i].Name;
            cinfo.Position = cm.clanMemberList[i].Position;
            cinfo.SCORE = cm.clanMemberList[i].SCORE;
            cinfo.ThumbnailUrl = cm.clanMemberList[i].ThumbnailUrl;
            cinfo.TIER_DATA = cm.clanMemberList[i].TIER_DATA;
            _list.Add(cinfo);
        }
        _list.Sort(ListSort);
        if (_list != null)
        {
            _scrollView.Initialization(_list.Count, OnScrolling);
        }
        else
        {
            _scrollView.Initialization(0, null);
        }
    }

    /// <summary>
    /// Compares b to a, which gives descending order: orders 50, 9999999 and 120 become 9999999,
    /// 120, 50. List.Sort is unstable, so members with equal donation points may appear in any
    /// order.
    /// </summary>
    int ListSort(ClanMemberInfoSort a, ClanMemberInfoSort b)
    {
        return b.order.CompareTo(a.order);
    }

    public override void OnLeavePanel()
    {
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        UIClanMemberListItem temp = item.GetComponent<UIClanMemberListItem>();

        if (temp == null)
        {
            return;
        }

        // The index from the scroll view points into the sorted list, so row positions follow the
        // sort.
        ClanMemberInfoSort info = _list[index]; 
        temp.SetClanInfo(info, OnUserProfile);
    }

    private void OnUserProfile(UIClanMemberListItem selected)
    {
        if (selected == null)
        {
            return;
        }
    }
}
