/*
 * Lists the player's in-game friends. The list can show all friends or, while the checkbox is
 * checked, only inactive ones. Entering, refreshing and toggling the checkbox all run the same
 * steps in order: InitFriend picks and sorts the list, InitPanel updates the empty state, friend
 * points and the count against the maximum, and InitItemList rebuilds the scroll view and scrolls
 * it to the top.
 */
using Evdebex;
using TelteRex;
using System.Collections.Generic;
using UnityEngine;
using GameCustomTableData = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

public class UISocialFriendPanel : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private GameObject _emptyObject;
	[SerializeField]
	private UILabelHelper _pointLabel;
	[SerializeField]
	private UILabelHelper _countLabel;
    [SerializeField]
    private UICheckBoxButton _checkBtn;

    private List<Evdebex.Friend.FriendProfileData> _friendList;
    /// <summary>
    /// A null list counts as zero, so the code below can use friendCount and hasFriend without null
    /// checks.
    /// </summary>
    private int friendCount { get { return (null != _friendList) ? _friendList.Count : 0; } }
    private bool hasFriend { get { return friendCount > 0; } }

    // ------------------------------------------------------------------------
    public override void OnEnterPanel()
    {
        InitFriend();
        InitPanel();
        InitItemList();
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
        InitFriend();
        InitPanel();
        InitItemList();
    }

    private void InitFriend()
    {
        // _checkBtn must be assigned. While it is checked, only inactive friends are listed.
        if (_checkBtn.IsChecked)
        {
            // 오프라인
            _friendList = MaldivesSocialFriend.Instance.GetInactiveFriendList(eFriendType.Friend);
        }
        else
        {
            // 모두
            _friendList = MaldivesSocialFriend.Instance.GetFriendList(eFriendType.Friend);
        }

        if (null != _friendList)
        {
            // Sorts the returned list in place with FBManager.Sort, so the row order follows that
            // comparison.
            _friendList.Sort(FBManager.Sort);
        }
    }

	// ------------------------------------------------------------------------
	private void InitPanel()
	{
		if (null != _emptyObject)
		{
			_emptyObject.SetActive(false == hasFriend);
		}
		if (null != _pointLabel)
		{
			_pointLabel.DoRefresh(MonoSingleton<PCDataManager>.instance.FriendPoint);
		}

		int maxCount = GameCustomTableData.Instance.FriendMaxMemberCount();
		if (null != _countLabel)
		{
			// Shows the current count against the table maximum, for example 12 and 50.
			_countLabel.DoRefresh(friendCount, maxCount);
		}
	}

	// ------------------------------------------------------------------------
	private void InitItemList()
	{
		if (null != _scrollView)
		{
			// Using friendCount means a null list yields an empty scroll view.
			_scrollView.Initialization(friendCount, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
			// Scrolls to index 0 and clamps the view within bounds once the scroll completes.
			_scrollView.AutoScroll(0, float.MaxValue, () => { _scrollView.RestrictWithinBounds(true); });
		}
    }

    /// <summary>
    /// Refreshes only the friend-point label and leaves the list unchanged.
    /// </summary>
    public void OnSocialRefresh()
    {
        // point label
        if (null != _pointLabel)
        {
            _pointLabel.DoRefresh(MonoSingleton<PCDataManager>.instance.FriendPoint);
        }
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        UISocialFriendListItem comp = item.target.GetComponent<UISocialFriendListItem>();
        if (null == comp)
        {
            return;
        }

        Evdebex.Friend.FriendProfileData friend = null;
        // An index outside the list passes a null friend to the row.
        if (index >= 0 && index < friendCount)
        {
            friend = _friendList[index];
        }

        comp.InitListItem(friend, this, _scrollView, index, eFriendType.Friend);
    }

    // ------------------------------------------------------------------------
    // 오프라인 회원 보기
    public void OnHumanCheckBox()
    {
        // Toggling the checkbox rebuilds everything, so the list switches between all friends and
        // inactive friends.
        OnRefresh();
    }

    // ------------------------------------------------------------------------
    public void OnFriendRefresh()
    {
    }
}
