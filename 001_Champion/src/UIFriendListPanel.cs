/*
 * Shows the friend list tab together with the friend point total and the price label for the
 * friend point gacha. On the first entry, before friend data is loaded, it fetches the list and
 * enters again once the data is in. After that it reads an optional selected row from the Parcel,
 * keeps the rest users, refreshes the labels and builds the recycling scroll view. The check
 * button chooses which list backs the view, either every friend or the rest users. Both the row
 * count and OnScrolling read from that same list, so the two stay in step.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.Constants;
using Evdebex.Friend;
using Evdebex.GameCustomData;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UIFriendListPanel : UITabActivity
{
	[SerializeField]
	private UIRecyclingScrollView _scrollView;

	[SerializeField]
	private GameObject _emptyText;

	[SerializeField]
	private UILabel _friendPointLabel;

	[SerializeField]
	private UILabel _price;

	[SerializeField]
	private UICheckBoxButton _checkBtn;

	/// <summary>
	/// Stops the scroll view from being rebuilt on every entry; OnChangeFriendList clears it to
	/// force a rebuild.
	/// </summary>
	private bool friendListInited;

	private List<FriendProfileData> RestUserList;

	/// <summary>
	/// Set only when the Parcel carries SELECT_INDEX, so a value from an earlier entry stays when a
	/// later Parcel lacks the key.
	/// </summary>
	private int? selectIndex;

	public override void OnEnterPanel()
	{
		if (!MaldivesFriend.Available)
		{
			_emptyText.SetActive(false);
			// Nothing else loads the friends, so the first entry fetches them and enters again.
			FriendService.RequestFriendList((r, list) => { if (r.isSuccess) { Intent it = new Intent(); it["FRIENDS_LIST"] = list; MaldivesFriend.Instance.Init(it); OnEnterPanel(); } });
			return;
		}
		if (Parcel != null && Parcel.Contains("SELECT_INDEX"))
		{
			selectIndex = (int)Parcel["SELECT_INDEX"];
		}
		RestUserList = MaldivesFriend.GetQuiescenceUser();
		RefreshUI();
		InitFriendList();
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}

	private void InitFriendList()
	{
		if (friendListInited)
		{
			return;
		}
		// With the rest list missing and the check button on, the view gets zero rows, so
		// OnScrolling never indexes a null list.
		if (RestUserList == null && _checkBtn.IsChecked)
		{
			if (_scrollView != null)
			{
				_scrollView.Initialization(0, OnScrolling);
			}
			friendListInited = true;
			return;
		}
		if (_scrollView != null)
		{
			// Must pick the same list as OnScrolling, or rows past the end of the shorter list
			// would be requested.
			int listCount = ((!_checkBtn.IsChecked) ? MaldivesFriend.Count : RestUserList.Count);
			_scrollView.Initialization(listCount, OnScrolling);
			// Jumps to the saved row, or row 0, then pulls the view back inside its bounds in case
			// the jump went past the last row.
			_scrollView.AutoScroll(GetScrollIndex(), float.MaxValue, delegate
			{
				_scrollView.RestrictWithinBounds(true);
			});
		}
		friendListInited = true;
	}

	private void OnChangeFriendList()
	{
		friendListInited = false;
		InitFriendList();
	}

	private void RefreshUI()
	{
		int friendPointGachaAvailableCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaAvailableCount();
		// Both tests must pass: for example 3 draws used of 5 allowed and 120 points against a
		// cost of 100 gives true, while 5 of 5 gives false whatever the points.
		bool canDrawGacha = MonoSingleton<PCDataManager>.instance.FriendPointGachCount < friendPointGachaAvailableCount && (double)MonoSingleton<PCDataManager>.instance.FriendPoint >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.COST_FRIEND_POINT];
		_emptyText.SetActive(MaldivesFriend.Count <= 0);
		_friendPointLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_FriendsPointRewardGuide_Color", MonoSingleton<PCDataManager>.instance.FriendPoint);
		string format = ((!canDrawGacha) ? "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_PointNone" : "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_Point");
		_price.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(format, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.COST_FRIEND_POINT]);
	}

	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		UIFriendListItem friendListItem = item.target.GetComponent<UIFriendListItem>();
		if (friendListItem == null)
		{
			return;
		}
		// The index comes from the scroll view, so it is within the count set in InitFriendList
		// for the same list.
		FriendProfileData person = ((!_checkBtn.IsChecked) ? MaldivesFriend.IndexOf(index) : RestUserList[index]);
		if (person != null)
		{
			// RefreshUI is handed to the row so actions taken on it can update this panel's point
			// and price labels.
			friendListItem.InitListItem(person, _scrollView, RefreshUI, this, index);
		}
	}

	public void OnBuyFriendGacha()
	{
		UIPopupShortcut.OnBuyFriendGacha(RefreshUI);
	}

	private int GetScrollIndex()
	{
		if (!selectIndex.HasValue)
		{
			return 0;
		}
		return selectIndex.Value;
	}
}
