/*
 * Shows the clan member list for the master, with the master first and everyone else by descending
 * donation points. On entering the tab it copies ClanManager.clanMemberList into a private list of
 * ClanMemberInfoSort entries and sorts it. It then builds the recycling scroll view and scrolls to
 * the member given in the BEFORE_MEMBER parcel value. The scroll view calls OnScrolling to fill
 * each visible row through UIClanManagementMasterItem.Init. When a row expels a member,
 * DeleteMember updates both lists and the row then calls OnRefresh.
 */
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion;
using Champion.UI;
using Evdebex.Clan;
using Evdebex.GameCustomData;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIClanManagementMasterTab : UITabActivity
{
    [SerializeField] private UIRecyclingScrollView _scrollView;
    [SerializeField] private UILabelHelper _memberCount;

    /// <summary>
    /// Member index to scroll to on entry, taken from the parcel; the panel sends 0 when it was
    /// opened fresh.
    /// </summary>
    private long _beforeMemberIdx;
    /// <summary>
    /// Sorted copy that backs the scroll view; OnScrolling indexes it directly, so it must be
    /// rebuilt whenever ClanManager's list changes.
    /// </summary>
    private List<ClanMemberInfoSort> _list = new List<ClanMemberInfoSort>();

    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        // The cast unboxes the value, so the sender must store a long under "BEFORE_MEMBER", as
        // UIClanManagementPanel does.
        _beforeMemberIdx = (long)Parcel[ "BEFORE_MEMBER" ];

        ClanManager cm = MonoSingleton<ClanManager>.instance;
        _list.Clear();
        ClanMemberInfoSort sortInfo;
        for ( int i = 0 ; i < cm.clanMemberList.Count ; i++ )
        {
            sortInfo = new ClanMemberInfoSort();
            sortInfo.CONTRIBUTION_POINT = cm.clanMemberList[i].CONTRIBUTION_POINT;
            sortInfo.Country = cm.clanMemberList[i].Country;
            sortInfo.DONATION_POINT = cm.clanMemberList[i].DONATION_POINT;
            // The sort key defaults to donation points, and the master's key becomes 9999999
            // below; e.g. donations 50 and 120 plus the master sort as master, 120, 50.
            sortInfo.order = cm.clanMemberList[i].DONATION_POINT;

            sortInfo.Introduction = cm.clanMemberList[i].Introduction;
            sortInfo.LastDonationTime = cm.clanMemberList[i].LastDonationTime;
            sortInfo.LastPlayTime = cm.clanMemberList[i].LastPlayTime;
            sortInfo.MemberIdx = cm.clanMemberList[i].MemberIdx;

            if ( cm.clanMemberList[i].MemberIdx == cm.clanInfo.MasterMemberIdx )
            {
                sortInfo.order = 9999999;
            }

            sortInfo.Name = cm.clanMemberList[i].Name;
            sortInfo.Position = cm.clanMemberList[i].Position;
            sortInfo.SCORE = cm.clanMemberList[i].SCORE;
            sortInfo.ThumbnailUrl = cm.clanMemberList[i].ThumbnailUrl;
            sortInfo.TIER_DATA = cm.clanMemberList[i].TIER_DATA;

            _list.Add( sortInfo );
        }

        // List.Sort is not stable, so members with equal donation points may come out in any
        // order.
        _list.Sort( ListSort );

        OnRefresh();

        // Stays 0 when the remembered member is not in the list, which also prevents the scroll
        // below.
        int getIndex = 0;
        for ( int i = 0 ; i < _list.Count ; i++ )
        {
            if ( _list[i].MemberIdx == _beforeMemberIdx )
            {
                getIndex = i;
                break;
            }
        }

        int maxCnt = 4;
        UIPanel panel = _scrollView.GetComponent<UIPanel>();
        if ( panel != null )
        {
            // The visible row count is the clipped panel height divided by the row height, each
            // truncated to int first, e.g. 450 / 100 gives 4; without a UIPanel it stays 4.
            maxCnt = (int)panel.clipRange.w / (int)_scrollView.cellHeight;
        }

        // Scrolls only when the list overflows the visible rows and the target is not already the
        // first row.
        if ( _list.Count > maxCnt && getIndex != 0 )
        {
            _scrollView.MoveTo( getIndex );
        }
    }

    private int ListSort( ClanMemberInfoSort a, ClanMemberInfoSort b )
    {
        // Comparing b to a gives descending order.
        return b.order.CompareTo( a.order );
    }

    public override void OnLeavePanel()
    {

    }

    public override void OnRefresh()
    {
        int count = 0;
        if ( _list != null )
        {
            count = _list.Count;
        }

        _scrollView.Initialization( count, OnScrolling );

        int maxMemberCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();

        _memberCount.DoRefresh( MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, maxMemberCount );

        // With fewer than four rows the view is reset to its first position.
        if ( count < 4 )
        {
            _scrollView.ResetFirstPosition();
        }
    }

    private void OnScrolling( UIRecyclingListItem item, int index )
    {
        UIClanManagementMasterItem controller = item.GetComponent<UIClanManagementMasterItem>();

        if ( controller == null )
        {
            return;
        }

        ClanMemberInfo info = _list[index];

        controller.Init( info, this );
    }

    public void DeleteMember( long memberIdx )
    {
        // The loop breaks right after Remove, because changing a List during foreach makes the
        // next iteration throw; only the first entry with this index is removed.
        foreach ( var info in MonoSingleton<ClanManager>.instance.clanMemberList )
        {
            if ( info.MemberIdx == memberIdx )
            {
                MonoSingleton<ClanManager>.instance.clanMemberList.Remove( info );
                break;
            }
        }

        // Rebuilds _list the same way OnEnterPanel does but does not redraw; the caller runs
        // OnRefresh afterwards.
        ClanManager cm = MonoSingleton<ClanManager>.instance;
        _list.Clear();
        ClanMemberInfoSort sortInfo;
        for ( int i = 0 ; i < cm.clanMemberList.Count ; i++ )
        {
            sortInfo = new ClanMemberInfoSort();
            sortInfo.CONTRIBUTION_POINT = cm.clanMemberList[i].CONTRIBUTION_POINT;
            sortInfo.Country = cm.clanMemberList[i].Country;
            sortInfo.DONATION_POINT = cm.clanMemberList[i].DONATION_POINT;
            sortInfo.order = cm.clanMemberList[i].DONATION_POINT;

            sortInfo.Introduction = cm.clanMemberList[i].Introduction;
            sortInfo.LastDonationTime = cm.clanMemberList[i].LastDonationTime;
            sortInfo.LastPlayTime = cm.clanMemberList[i].LastPlayTime;
            sortInfo.MemberIdx = cm.clanMemberList[i].MemberIdx;

            if ( cm.clanMemberList[i].MemberIdx == cm.clanInfo.MasterMemberIdx )
            {
                sortInfo.order = 9999999;
            }

            sortInfo.Name = cm.clanMemberList[i].Name;
            sortInfo.Position = cm.clanMemberList[i].Position;
            sortInfo.SCORE = cm.clanMemberList[i].SCORE;
            sortInfo.ThumbnailUrl = cm.clanMemberList[i].ThumbnailUrl;
            sortInfo.TIER_DATA = cm.clanMemberList[i].TIER_DATA;

            _list.Add( sortInfo );
        }

        _list.Sort( ListSort );
    }
}
