/*
 * Shows the player's Facebook friends in a recycling scroll list, along with a row of
 * invite-reward slots tied to the number of completed invites. On entry it reads the cached
 * Facebook friend list, refreshes the invite count and the invite button, and fills the reward
 * slots. It then starts a coroutine that runs only while logged in. That coroutine fetches friends
 * from FBGraph when none are cached, and in either case it ends in OnInitLodingResult, which
 * re-reads the list and rebuilds the panel and scroll view. After a successful invite, the count
 * is refreshed and CheckRewards updates the reward marks, then shows a reward popup or an
 * achievement toast.
 */
using Champion.UI;
using Evdebex;
using TelteRex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StringTableData = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;
using GameCustomTableData = Evdebex.Xml.BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>;

public class UISocialFacebookPanel : UITabActivity
{
    /// <summary>
    /// One reward slot wired up in the inspector. It keeps the invite entry it displays because
    /// UpdateRewardMark reads that entry's threshold.
    /// </summary>
    [System.Serializable]
    private class FacebookReward
    {
        public GameObject _self;
        public GameObject _rewardMark;
        public UILabel _rewardNeed;
        public UILabel _rewardAmount;
        public UITexture _rewardTexture;

        public Evdebex.Friend.FriendInviteData _rewardItem;

        public void SetInfo(Evdebex.Friend.FriendInviteData itemData)
        {
            // With no data or no rewards, this hides the amount and the mark and leaves
            // _rewardItem unassigned, so CheckRewards skips this slot later.
            if (null == itemData || null == itemData.Rewards || itemData.Rewards.Count == 0)
            {
                _rewardAmount.cachedGameObject.SetActive(false);
                _rewardMark.SetActive(false);
                return;
            }

            _rewardItem = itemData;
            _rewardNeed.text = StringTableData.Instance.Format("Popup_LooterLeagueRank_InviteTap_InviteRewardGuide_NeedsCount", itemData.InviteReachingPoint);

            // Only the first reward of the entry is displayed.
            Evdebex.Rewards.RewardItem reward = itemData.Rewards[0];
            // A null first reward returns after the need text is set, leaving the texture, amount
            // and mark untouched.
            if (null == reward)
            {
                return;
            }

            _rewardTexture.Set(reward);
            _rewardAmount.text = StringTableData.Instance.Format("Popup_LooterLeagueRank_InviteRewardDesc_Color", MarlboroExtension.GetRewardText(reward.ID, reward.TYPE, reward.VALUE, null, false));

            UpdateRewardMark();
        }

        public void UpdateRewardMark()
        {
            // The slot counts as complete once the completed invites reach the threshold. For
            // example, with a threshold of 3, a count of 3 shows the mark and hides the need
            // label, while a count of 2 does the reverse. _rewardItem must already be set.
            bool isComplete = FBManager.completeInviteCount >= _rewardItem.InviteReachingPoint;
            _rewardMark.SetActive(isComplete);
            _rewardNeed.cachedGameObject.SetActive(!isComplete);
        }

        /// <summary>
        /// Hides the whole slot root when it is assigned, and otherwise falls back to hiding the
        /// texture's parent object.
        /// </summary>
        public void DisableReward()
        {
            if (null != _self)
            {
                _self.SetActive(false);
            }
            else if (null != _rewardTexture)
            {
                _rewardTexture.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    [SerializeField]
	private FacebookReward[] _rewardInfos;
	[SerializeField]
	private UIRecyclingScrollView _scrollView;
	[SerializeField]
	private GameObject _emptyObject;
	[SerializeField]
	private UILabelHelper _inviteCount;
	[SerializeField]
    private TCImageButton _inviteButton;

    private List<Evdebex.Friend.FriendProfileData> _friendList;
    private eFriendType _currentFriendType = eFriendType.Facebook;
    private List<string> _inviteList;
    private int _limitCount;

    // ------------------------------------------------------------------------
    public override void OnEnterPanel()
	{
        // The list is read before loading so that InitLoading can decide whether a fetch is
        // needed.
        _friendList = MaldivesSocialFriend.Instance.GetFriendList(_currentFriendType);

        if (null != _inviteCount)
        {
            _inviteCount.DoRefresh(FBManager.completeInviteCount);
        }

        if (null != _inviteButton)
        {
			// This initial state checks only the daily allowance; InitPanel later also requires a
			// login.
			_inviteButton.isEnabled = FBManager.CanTodayInvite();
        }

        InitReward();
        // When not logged in, the coroutine exits at once, so InitPanel and InitFriend are not run
        // on entry.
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
        // Re-reads the cached list and rebuilds without fetching from Facebook.
        OnInitLodingResult();
    }

    private void InitReward()
    {
        // Slots are filled only when exactly five invite entries exist. Entry 0 is skipped and
        // slot i shows entry i + 1, so _rewardInfos is expected to hold at most four slots.
        List<Evdebex.Friend.FriendInviteData> invitations = MaldivesFriend.InviteRewards;
        if (null == invitations) { return; }
        if (invitations.Count != 5) { return; }

        for(int i = 0; i < _rewardInfos.Length; ++i)
        {
            _rewardInfos[i].SetInfo(invitations[i + 1]);
        }
    }

    // ------------------------------------------------------------------------
    private void InitPanel()
	{
        bool isEmpty = null == _friendList || 0 == _friendList.Count;
		if (null != _emptyObject)
		{
			_emptyObject.SetActive(isEmpty);
		}

		if (null != _inviteButton)
		{
			// The button needs both a login and remaining daily invites.
			_inviteButton.isEnabled = IsCanInvite();
		}
	}

	// ------------------------------------------------------------------------
	private void InitFriend()
	{
		if (null == _scrollView) { return; }

        if (null == _friendList || 0 == _friendList.Count)
        {
            // An empty list sets the scroll view to zero items with no item callback.
            _scrollView.Initialization(0, null);
        }
        else
        {
            // This can be one more than the friend count; see GetListItemCount.
            int itemCount = GetListItemCount();
            _scrollView.Initialization(itemCount, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));
            _scrollView.RestrictWithinBounds(true);
        }
    }

    // ------------------------------------------------------------------------
    private IEnumerator InitLoading()
    {
        if (false == FBManager.IsLoggedIn) { yield break; }

        if (null == _friendList || 0 == _friendList.Count)
        {
            // Fetches from Facebook only when nothing is cached, and rebuilds once the request
            // calls back.
            FBGraph.GetFacebookFriends(_limitCount, 0, () =>
            {
                OnInitLodingResult();
            });
        }
        else
        {
            OnInitLodingResult();
        }
    }

	private void OnInitLodingResult()
    {
        _friendList = MaldivesSocialFriend.Instance.GetFriendList(_currentFriendType);

        InitPanel();
        InitFriend();
    }

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
        UISocialFriendListItem comp = item.target.GetComponent<UISocialFriendListItem>();
		if (null == comp) { return; }

        // An index equal to the friend count is the extra trailing row added when
        // FBManager.IsLimitation is false, and it is set up without profile data. With 3 friends,
        // rows 0 to 2 are friends and row 3 is the extra row.
        if (_friendList.Count == index)
        {
            comp.InitListItem(this, _scrollView, index, _currentFriendType);
        }
        else
        {
            comp.InitListItem(_friendList[index], this, _scrollView, index, _currentFriendType);
        }
    }

    // ------------------------------------------------------------------------
    // Facebook Invite
    public void OnFacebookInvate()
    {
        if (false == IsCanInvite()) { return; }
        FBGraph.SendInviteMessage((success) =>
        {
            // The button state is re-evaluated whatever the value of success.
            _inviteButton.isEnabled = IsCanInvite();
        });
    }

    /// <summary>
    /// If the player is logged in, the popup explains the daily limit and includes the limit from
    /// the custom table; otherwise it says Facebook is not connected.
    /// </summary>
    public void OnDisabelFacebookInvate()
    {
        if (FBManager.IsLoggedIn)
        {
            UIPopupUtil.ShowCommonPopup(
                StringTableData.Instance.GetItem("Popup_Globalfriendmenu_Facebookfriendinvite_Todaylimitfail_Title")
                , StringTableData.Instance.Format("Popup_Globalfriendmenu_Facebookfriendinvite_Todaylimitfail_Description", GameCustomTableData.Instance.GetTodayInviteLimit()));
        }
        else
        {
            UIPopupUtil.ShowCommonPopup(
                StringTableData.Instance.GetItem("Popup_Globalfriendmenu_Facebookfriendinvite_Todaylimitfail_Title")
                , StringTableData.Instance.GetItem("Popup_Globalfriendmenu_Facebookfriendinvite_Notconnect_Description"));
        }
    }

    public void OnInviteSuccess()
    {
        _inviteCount.DoRefresh(FBManager.completeInviteCount);
        CheckRewards();
    }

    public void CheckRewards()
    {
        // A null result means no reward matches the current completed count, so only an
        // achievement toast is attempted.
        Evdebex.Friend.FriendInviteData item = MaldivesFriend.FindInviteReward(FBManager.completeInviteCount);
        // achievement 팝업 띄우기
        if (null == item)
        {
            UIPopupShortcut.TryAchievementToastPopup();
            return;
        }
        for (int i = 0; i < _rewardInfos.Length; ++i)
        {
            // Slots left unassigned by SetInfo are skipped because UpdateRewardMark dereferences
            // _rewardItem.
            if (null == _rewardInfos[i]._rewardItem) { continue; }
            _rewardInfos[i].UpdateRewardMark();
        }
        UIPopupUtil.ShowRewardPopup(item, true);
    }

    // ------------------------------------------------------------------------
    private int GetListItemCount()
    {
        // Without a limitation one extra row is appended. For example, 5 friends gives 6 rows.
        return FBManager.IsLimitation ? _friendList.Count : _friendList.Count + 1;
    }

    private bool IsCanInvite()
    {
        return FBManager.IsLoggedIn && FBManager.CanTodayInvite();
    }
}
