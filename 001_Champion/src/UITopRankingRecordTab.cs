/*
 * A tab panel that lists division top rankings in four tier tabs: bronze, silver, gold and master.
 * On entry it takes curTopRanking from DivisionLeagueManager, a dictionary keyed by 1-based tab
 * index, and applies SUB_TAB from the intent when one is given. RefreshUI binds the selected
 * tier's list to the recycling scroll view, whose callback initializes each UITopRankingListItem.
 * Rows report clicks back through OnUserClick, which opens a profile only once scrolling has
 * stopped.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.DivisionLeague;
using UnityEngine;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Constants;


public class UITopRankingRecordTab : UITabPanel
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    [SerializeField]
    private GameObject _guideMessage;

    [SerializeField]
    protected GameObject _rootPopup;

    [SerializeField]
    private TabMenu[] _tabs;

    private Dictionary<int, DivisionTopRanking> topRankingList;
    protected int? selectIndex = null;
    private bool isCreatedList;

    protected override void OnEnterPanel(Intent intent)
    {
        // Once a non-empty dictionary has been bound, re-entering skips both the data reload and
        // the intent.
        if (isCreatedList) 
            return;

        topRankingList = MonoSingleton<DivisionLeagueManager>.instance.curTopRanking;

        if (intent.Contains("SELECT_INDEX"))
        {
            selectIndex = (int)intent["SELECT_INDEX"];
        }

        if (intent.Contains("SUB_TAB"))
        {
            SetTab((int)intent["SUB_TAB"]);
        }
    }

    protected override void OnLeavePanel()
    {

    }

    protected override void OnClose()
    {

    }

    protected void OnShowBronzeRank()
    {
        SetTab(0);
    }

    protected void OnShowSilverRank()
    {
        SetTab(1);
    }

    protected void OnShowGoldRank()
    {
        SetTab(2);
    }

    protected void OnShowMasterRank()
    {
        SetTab(3);
    }

    /// <summary>
    /// Tab index 0 to 3 becomes SelectTabIndex 1 to 4, which is the dictionary key; SetTab(2), for
    /// gold, reads key 3. Checked state changes only on linked tabs.
    /// </summary>
    public void SetTab(int index)
    {
        for (int i = 0; i < _tabs.Length; ++i)
        {
            if (i == index)
            {
                SelectTabIndex = i + 1;
                if (_tabs[i].IsTabLinked) _tabs[i].TabChecked = true;
            }
            else if (_tabs[i].IsTabLinked)
            {
                _tabs[i].TabChecked = false;
            }
        }

        RefreshUI();
    }

    private void RefreshUI()
    {
        if (topRankingList == null || _scrollView == null)
        {
            _scrollView.gameObject.SetActive(false);
            _guideMessage.SetActive(true);
            return;
        }

        // A missing tier key or an empty tier list shows the guide message instead of the list.
        if (!topRankingList.ContainsKey(SelectTabIndex))
        {
            _scrollView.gameObject.SetActive(false);
            _guideMessage.SetActive(true);
            return;
        }

        if (topRankingList[SelectTabIndex].Count == 0)
        {
            _scrollView.gameObject.SetActive(false);
            _guideMessage.SetActive(true);
            return;
        }

        _scrollView.gameObject.SetActive(true);
        _guideMessage.SetActive(false);

        DivisionTopRanking curRankList = topRankingList[SelectTabIndex];
        // The callback runs for each row the recycling view fills, passing the data index; the
        // captured curRankList keeps rows bound to this tier until the next refresh.
        _scrollView.Initialization(curRankList.Count, (item, index) =>
        {
            var itemObject = item.GetComponent<UITopRankingListItem>();
            if (itemObject != null)
            {
                itemObject.InitListItem(curRankList[index], this, _scrollView, index);
            }
        });


        // The flag is set whenever the dictionary has any tier, even if the selected tier was
        // empty.
        if (topRankingList.Count > 0)
        {
            isCreatedList = true;
        }
    }

    string GetPrefabPath()
    {
        return MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "TopRankingListItem");
    }

    public void OnUserClick(long memberIdx)
    {
        if (_scrollView == null)
            return;

        // Clicks are ignored while the list still moves or the panel manager is bringing up a
        // panel; otherwise the profile opens and the popup closes.
        if (_scrollView.currentMomentum.Equals(Vector3.zero) && !MonoSingleton<UIPanelManager>.instance.isBringing)
        {
            UIPanelManager.ShowProfilePanel(memberIdx);
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }
    }
}
