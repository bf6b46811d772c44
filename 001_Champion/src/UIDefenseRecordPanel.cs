/*
 * Lists the player's defense match log in a recycling scroll view, newest first. OnEnter asks
 * RevengeMatchManager to refresh the log; its callback sorts DefenseLog, rebuilds the list and
 * shows the empty notice when there are no entries. Each row is initialised with its log item and
 * this panel, so it can report a selection back through OnSelectListItem.
 */
using System.Collections.Generic;

using UnityEngine;

using Evdebex.MatchRound;

public class UIDefenseRecordPanel : UIPanelActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    [SerializeField]
    private GameObject recordEmptyNotice;

    protected List<MatchLogItem> record_list;

    private long? selectedMatchSN;

    public override void OnEnter()
    {
        MonoSingleton<RevengeMatchManager>.instance.RefreshMatchLog((TelteRex.MaldivesResult result) =>
        {
            record_list = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
            record_list.Sort(LogItemDataSort);

            RefreshScrollList();

            if (recordEmptyNotice != null)
            {
                recordEmptyNotice.SetActive(record_list.Count == 0);
            }
        });
    }

    public override void OnExit()
    {
        base.OnExit();

        // The leave notice is skipped when the manager singleton is no longer available.
        if (MonoSingleton<RevengeMatchManager>.available)
            MonoSingleton<RevengeMatchManager>.instance.OnLeaveDefenseRecord();
    }

    /// <summary>
    /// Scrolls to the row whose MATCH_SN matches the remembered selection, then clears the
    /// selection whether or not a match was found.
    /// </summary>
    private void AutoScroll()
    {
        if (selectedMatchSN.HasValue)
        {
            for (int i = 0; i < record_list.Count; i++)
            {
                if (selectedMatchSN.Value == record_list[i].MATCH_SN)
                {
                    _scrollView.AutoScroll(i, float.MaxValue);
                    break;
                }
            }
            selectedMatchSN = null;
        }
    }

    /// <summary>
    /// The arguments are swapped so that later MATCH_DATE values sort first.
    /// </summary>
    private int LogItemDataSort(MatchLogItem o1, MatchLogItem o2)
    {
        return o2.MATCH_DATE.CompareTo(o1.MATCH_DATE);
    }

    public void RefreshScrollList()
    {
        if (_scrollView == null)
            return;

        var items = GetMatchLogList();
        // A null or empty list hides the scroll view instead of initialising it.
        bool visible = items != null && items.Count > 0;
        _scrollView.gameObject.SetActive(visible);
        if (visible == false)
            return;

        _scrollView.Initialization(items.Count, (UIRecyclingListItem item, int index) =>
        {
            var sub = item.GetComponent<UIDefenseRecordListItem>();
            if (sub != null)
            {
                sub.Init(items[index], this);
            }
        });
    }

    private List<MatchLogItem> GetMatchLogList()
    {
        return record_list;
    }

    public void OnClickRevengeListCheck()
    {
        RefreshScrollList();
    }

    /// <summary>
    /// A null item, or one without a log, clears the selection.
    /// </summary>
    public void OnSelectListItem(UIDefenseRecordListItem item)
    {
        if (item == null || item.matchLog == null)
        {
            selectedMatchSN = null;
            return;
        }

        selectedMatchSN = item.matchLog.MATCH_SN;
    }
}
