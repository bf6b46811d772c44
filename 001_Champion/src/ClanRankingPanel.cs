/*
 * Base for the clan ranking tabs. A subclass fills _rankingList, and entering the panel then
 * builds the recycling scroll view with one row per entry, each row filled by the subclass's
 * InitItem. A null or empty list clears the view instead.
 */
using Evdebex;
using System.Collections.Generic;
using UnityEngine;

public abstract class ClanRankingPanel<T> : UITabPanel
{
    [SerializeField]
    protected UIRecyclingScrollView _scrollview;

    protected List<T> _rankingList;

    protected abstract void InitItem(UIRecyclingListItem item, int index);

    public bool IsCreated
    {
        get
        {
            // Stays false after an empty list has cleared the view.
            return _scrollview.ItemCount > 0;
        }
    }

    protected override void OnEnterPanel(Intent intent)
    {
        OnCreateList();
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

    protected virtual void OnCreateList()
    {
        if (_rankingList == null || _rankingList.Count == 0)
        {
            _scrollview.RemoveAll();
            return;
        }

        if (_scrollview != null)
            _scrollview.Initialization(_rankingList.Count, InitItem);
    }
}
