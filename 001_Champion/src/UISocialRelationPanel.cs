/*
 * Lists Relation-type friend entries, shows their count against the awaiter limit, and offers a
 * reject-all action. On entry it takes the owning UISocialPopup from Parcel and reads the cached
 * list. It then starts a coroutine that waits one fixed update and asks the server for the list
 * only the first time it runs. The same OnInitLodingResult path serves loading, OnRefresh,
 * reject-all and the refresh button: it re-reads the list and rebuilds the panel and scroll view.
 * InitPanel also tells the parent popup to update its marks.
 */
using Evdebex;
using TelteRex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StringTableData = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;
using GameCustomTableData = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

public class UISocialRelationPanel : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private GameObject _emptyObject;
	[SerializeField]
	private UILabelHelper _countLabel;
	[SerializeField]
	private TCImageButton _rejectButton;

	private List<Evdebex.Friend.FriendProfileData> _friendList;
	private UISocialPopup _parent;

    /// <summary>
    /// This flag is set after the first InitLoading, so later entries on the same instance reuse
    /// the cached list instead of requesting it again.
    /// </summary>
    private bool _initLoading;
    private eFriendType _currentFriendType = eFriendType.Relation;

	// ------------------------------------------------------------------------
	public override void OnEnterPanel()
	{
		if (Parcel.Contains("PARENT"))
		{
			_parent = Parcel["PARENT"] as UISocialPopup;
		}
        _friendList = MaldivesSocialFriend.Instance.GetFriendList(_currentFriendType);
        if (null != _rejectButton)
        {
            _rejectButton.isEnabled = false;
        }
        InitPanel();
        StartCoroutine(InitLoading());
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
		if (null != _rejectButton)
		{
			// Reject-all is enabled only while entries exist.
			_rejectButton.isEnabled = false == isEmpty;
		}

        int count = (null == _friendList) ? 0 : _friendList.Count;
        // The label shows the count against the awaiter limit, for example 7 and 30.
        int maxCount = GameCustomTableData.Instance.FriendAwaiterMaxMemberCount();
        if (null != _countLabel)
		{
			_countLabel.DoRefresh(count, maxCount);
		}

		if (null != _parent)
		{
			// Keeps the popup's relation mark in step with the list that was just shown.
			_parent.OnUpdateMark();
		}
    }

    private void InitFriend()
    {
        if (null != _scrollView)
        {
            // Reads Count directly, so it relies on a non-null list from GetFriendList.
            _scrollView.Initialization(_friendList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
            _scrollView.AutoScroll(0, float.MaxValue, () => { _scrollView.RestrictWithinBounds(true); });
        }
    }

    // ------------------------------------------------------------------------
    private IEnumerator InitLoading()
    {
        // Waits one fixed-update step before loading.
        yield return YieldInstructionCache.WaitForFixedUpdate;

        if (false == _initLoading)
        {
            MaldivesBase<MaldivesSocialFriend>.Instance.RequestFriendAvailableMemberList(OnInitLodingResult);
        }
        else
        {
            OnInitLodingResult();
        }

        // The flag is set as soon as the request is issued, before any response arrives.
        _initLoading = true;
    }

    private void OnInitLodingResult()
    {
        _friendList = MaldivesBase<MaldivesSocialFriend>.Instance.GetFriendList(_currentFriendType);
        InitPanel();
        InitFriend();
    }

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
        UISocialFriendListItem comp = item.target.GetComponent<UISocialFriendListItem>();
		if (null == comp) { return; }

        comp.InitListItem(_friendList[index], this, _scrollView, index, _currentFriendType);
    }

    // ------------------------------------------------------------------------
    public void OnAllRejectButton()
    {
        // After reject-all completes, OnRefresh re-reads the list and rebuilds the panel.
        MaldivesBase<MaldivesSocialFriend>.Instance.RequestRejectAllFriend(() => { OnRefresh(); });
    }

    // ------------------------------------------------------------------------
    public void OnRefreshButton()
    {
        // This uses its own throttle, GetRelationTime, which is separate from the invite panel's
        // delay.
        int delayTime = MaldivesSocialFriend.GetRelationTime();
        if (delayTime > 0)
        {
            UIPopupUtil.ShowCommonPopup(
                StringTableData.Instance.GetItem("Popup_Error_Title"),
                StringTableData.Instance.Format("Popup_Globalfriendmenu_Refreshdelay_Description", delayTime));
            return;
        }

        MaldivesBase<MaldivesSocialFriend>.Instance.RequestFriendAvailableMemberList(() =>
        {
            // The relation refresh time is stamped only when the request completes, and the panel
            // is rebuilt afterwards.
            MaldivesSocialFriend.delayRelationTime = Constants.UTCNow;
            OnInitLodingResult();
        });
    }
}
