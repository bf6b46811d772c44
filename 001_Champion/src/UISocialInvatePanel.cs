/*
 * Lists recommended friends and lets the player search for friends or refresh the recommendations.
 * On entry it reads the cached Recommend list and disables search, then asks the server for
 * recommendations only if nothing is cached. Every path then goes through OnInitLodingResult,
 * which re-reads, sorts and rebuilds the panel and list. Refreshing is throttled: while
 * MaldivesSocialFriend.GetInviteTime is positive, an error popup shows the remaining delay.
 * Otherwise a new request is made, and delayInviteTime is stamped with the current UTC time when
 * it completes.
 */
using Evdebex;
using TelteRex;
using System.Collections.Generic;
using UnityEngine;
using StringTableData = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UISocialInvatePanel : UITabActivity
{
    [SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private GameObject _emptyObject;
	[SerializeField]
	private TCImageButton _searchButton;

	private List<Evdebex.Friend.FriendProfileData> _friendList;
    private eFriendType _currentFriendType = eFriendType.Recommend;

    // ------------------------------------------------------------------------
    public override void OnEnterPanel()
	{
        _friendList = MaldivesSocialFriend.Instance.GetFriendList(_currentFriendType);
        if (null != _searchButton)
        {
            // Search stays disabled until a result arrives; InitPanel enables it when the list is
            // not empty.
            _searchButton.isEnabled = false;
        }
        InitLoading();
    }

	// ------------------------------------------------------------------------
	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}

	// ------------------------------------------------------------------------
	public override void OnRefresh()
	{
        OnInitLodingResult();
    }

    // ------------------------------------------------------------------------
    private void InitPanel()
	{
        bool isEmpty = null == _friendList || 0 == _friendList.Count;
		if (null != _emptyObject)
		{
			_emptyObject.SetActive(isEmpty);
		}
		if (null != _searchButton)
		{
			// Search is enabled only while recommendations exist.
			_searchButton.isEnabled = !isEmpty;
		}
	}

	// ------------------------------------------------------------------------
	private void InitFriend()
	{
		if (null != _scrollView)
		{
			// Unlike InitPanel, this reads Count directly, so it relies on OnInitLodingResult
			// having stored a non-null list.
			_scrollView.Initialization(_friendList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
			_scrollView.AutoScroll(0, float.MaxValue, () => { _scrollView.RestrictWithinBounds(true); });
		}
    }

    private void InitLoading()
    {
        if (null == _friendList || 0 == _friendList.Count)
        {
            // Requests recommendations only when the cache is empty; otherwise it rebuilds from
            // the cache at once.
            MaldivesBase<MaldivesSocialFriend>.Instance.RequestRecommandFriendList(OnInitLodingResult);
        }
        else
        {
            OnInitLodingResult();
        }
    }

	private void OnInitLodingResult()
    {
        _friendList = MaldivesBase<MaldivesSocialFriend>.Instance.GetFriendList(_currentFriendType);
        // Sorts the fetched list in place, which requires GetFriendList to return a list.
        _friendList.Sort(FBManager.Sort);

        InitPanel();
        InitFriend();
    }

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
        UISocialFriendListItem comp = item.target.GetComponent<UISocialFriendListItem>();
		if (null == comp) { return; }
        // The index stays within range because the scroll view was sized to _friendList.Count.
        comp.InitListItem(_friendList[index], this, _scrollView, index, _currentFriendType);
    }

    // ------------------------------------------------------------------------
    public void OnSearchButton()
    {
        // The click is ignored while search is disabled, which is the case while the list is
        // empty.
        if (!_searchButton.isEnabled) { return; }

        Intent it = new Intent();
        // Passes this panel under "PARENT" so the search popup can refer back to it.
        it.AddIntentData<UITabActivity>("PARENT", this);
        UIPopupUtil.ShowPopup("FriendSearchPopup", it, true);
    }

    // ------------------------------------------------------------------------
    public void OnRefreshButton()
    {
        // A positive value means the last refresh was too recent, and that value is shown in the
        // popup.
        int delayTime = MaldivesSocialFriend.GetInviteTime();
        if (delayTime > 0)
        {
            UIPopupUtil.ShowCommonPopup(
                StringTableData.Instance.GetItem("Popup_Error_Title"),
                StringTableData.Instance.Format("Popup_Globalfriendmenu_Refreshdelay_Description", delayTime));
            return;
        }

        MaldivesBase<MaldivesSocialFriend>.Instance.RequestRecommandFriendList(() =>
        {
            // The timestamp is recorded inside the completion callback, so the delay starts when
            // the new list arrives.
            MaldivesSocialFriend.delayInviteTime = Constants.UTCNow;
            OnInitLodingResult();
        });
    }
}
