/*
 * Runs a clan donation screen where the player picks gloves and bracelets from the gear inventory
 * and gives them to the clan for donation points. OnEnter fills the point labels and the eligible
 * item list, starts a countdown coroutine that ticks once a second, and shows the reward box name
 * for the current donation level. Item clicks and rarity toggles both edit the shared selections
 * list. Every such edit reruns RefreshAddDoantionPoint, which totals the points and enables or
 * disables the donate button. OnTryLevelUpClick checks for premium gear before Donate sends the
 * serial numbers to ClanManager. Its callback clears the selection, rebuilds the list, and
 * compares levels and point totals to pick character events and show points added by other
 * members.
 */
using UnityEngine;
using System.Collections;
using TelteRex;
using System.Collections.Generic;
using Evdebex.GameItem;
using static Assets.Scripts.Maldives_PH2.ClanService;
using Champion.Game;
using System;
using System.Linq;
using Champion.UI;
using Evdebex.Box;
using Evdebex.GameCustomData;
using Evdebex.Rewards;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.StringTable;
using GloveDataExtension;

public class UIClanDonationPanel : UIPanelActivity
{
    [SerializeField]
    string _strUpSound;

    [SerializeField]
    string _strDownSound;

    [SerializeField]
    UIRecyclingScrollView _scrollview;

    GearItemData gearItemData;
    GearItem lastSelected;
    /// <summary>
    /// Donatable gloves and bracelets rebuilt by RefreshItemList; their order is the row order of
    /// the scroll view and the index OnScrolling reads.
    /// </summary>
    List<GearItem> gearItems;
	
    List<GearItem> _selections;
    /// <summary>
    /// Items picked for donation. The list is created on first access, so this property never
    /// returns null.
    /// </summary>
    List<GearItem> selections
    {
		get
		{
			if(_selections == null)
			{
				_selections = new List<GearItem>();
			}
			return _selections;
		}
	}

    /// <summary>
    /// Sum of HappyPointValue over the selections, recomputed from zero on every
    /// RefreshAddDoantionPoint.
    /// </summary>
    private int _totalAddPoint = 0;

    [SerializeField]
	UILabelHelper _labelCurDonationPoint;

    [SerializeField]
    UILabelHelper _labelAddDonationPoint;

    [SerializeField]
	UILabelHelper _labelMaxDonationPoint;

    [SerializeField]
    UILabel _labelBoxName;

    [SerializeField]
    UITable _table;

    [SerializeField]
    GameObject _anotherDonate;

    [SerializeField]
    UILabelHelper _labelAnotherDonate;

    /// <summary>
    /// Indexed by rarity value, because UpdateRaritySelectButton uses an item's Rarity directly as
    /// the index; slot i must hold the button for rarity i.
    /// </summary>
    [SerializeField]
	UIGearRaritySelectButton[] raritySelectButtons;

    float scoringTime = 0.25f;

	ClanManager cm;

	[SerializeField]
	GameObject _meterialGearText;

	[SerializeField]
	UILabelHelper _clanBoxTimer;

	[SerializeField]
	UICustomButton _donationBtn;

	/// <summary>
	/// Set when the countdown reads its last second; the timer coroutine then zeroes and redraws
	/// the shown donation points.
	/// </summary>
	bool _isRewardCheck = false;

	/// <summary>
	/// Level and points captured just before a donation request, compared in the server callback
	/// against the returned clan info.
	/// </summary>
	int _beforeLevel;
	long _beforeDonationCount;

	public override void OnEnter()
    {
        base.OnEnter();
		
		// cm must be set before RefreshAddDoantionPoint, which reads cm.clanInfo.
		cm = MonoSingleton<ClanManager>.instance;
		
        RefreshAddDoantionPoint();
        RefreshItemList();
		// Loops until OnExit calls StopAllCoroutines.
		StartCoroutine("UpdateClanBoxTimer");
		int level = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);

		int rewardId = 0;
		List<RewardItem> rewardItems = null;
		BoxData boxData = null;
		
		// Level 0 is looked up as level 1 here, but for level 0 only a fixed string is shown. The
		// reward also depends on the player's league tier grade.
		rewardId = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward((level == 0) ? 1 : level, MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
		rewardItems = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(rewardId);
		// Only the first item of the reward package is used as the box whose name is shown.
		boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(rewardItems[0].ID);

		if(level == 0)
		{
			_labelBoxName.text = StringTable.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlNone");
		}
		else
		{
			string str = string.Format(StringTable.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlExsist"), StringTable.Instance.GetItem(boxData.BoxName));
			_labelBoxName.text = str;
		}
		
		_beforeLevel = 0;
		// Forced off even though the refresh above may have enabled it; the next refresh with
		// points above 0 turns it on.
		_donationBtn.isEnabled = false;

		ResetRaritySelectButton();
	}

	/// <summary>
	/// Each second, reads the seconds left in the ClanCollect schedule and shows them on
	/// _clanBoxTimer. When the value read was exactly 1, after the wait it zeroes the cached clan
	/// donation points locally. It then redraws the current and max labels and the bunny box for
	/// the resulting level.
	/// </summary>
	IEnumerator UpdateClanBoxTimer()
	{
		while(true)
		{
			long remainTime = 0;

			bool isSchedule = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetScheduleRemainTime(Constants.UTCNow, Evdebex.Scheduler.eScheduleType.ClanCollect, out remainTime);

			// The remaining seconds are cast to int and turned into a TimeSpan; for example, 3725
			// becomes 1 hour, 2 minutes and 5 seconds.
			TimeSpan elapsedTime = new TimeSpan(0, 0, (int)remainTime);
			_clanBoxTimer.DoRefresh(elapsedTime.ToString(2));

			yield return YieldInstructionCache.WaitForSeconds(1);

			// Checked after the one-second wait, so the reset happens when the countdown should
			// have reached zero.
			if( remainTime == 1 )
				_isRewardCheck = true;

			if(_isRewardCheck)
			{
				_isRewardCheck = false;
				// Changes only the locally cached value; no request is made here.
				cm.clanInfo.DonationPoint = 0;
				int nowlevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel( (long)(int)cm.clanInfo.DonationPoint );
				// Max points are those of the next level, capped at 5: level 2 asks for level 3,
				// and level 4 or 5 asks for level 5.
				long maxpoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetMaxDonationTotalPoint(Math.Min(nowlevel +1, 5));
				_labelCurDonationPoint.DoRefresh((long)cm.clanInfo.DonationPoint);
				_labelMaxDonationPoint.DoRefresh(maxpoint);

				_table.Reposition();
				ClanObjectController.SetRightBunnyBox(nowlevel);
			}
		}
	}

	/// <summary>
	/// Stops the timer coroutine and both sounds, and empties the selection so the next OnEnter
	/// starts with nothing picked.
	/// </summary>
	public override void OnExit()
    {
		StopAllCoroutines();
        AudioController.Stop(_strDownSound);
        AudioController.Stop(_strUpSound);

        ResetSelections();
    }
	
	#region WaitResponse

	bool isLoaded
	{
		get
		{
			return MonoSingleton<ContainerLoader>.instance.IsLoaded(BaseTable<string, GearUpgradeItemData, GearUpgradeContainer, GearUpgradeTable>.Instance);
		}
	}

	WaitResponseItem waitLoading;
	bool isLoading { get { return waitLoading != null; } }

	/// <summary>
	/// Disposes the pending wait item and clears it, which makes isLoading false.
	/// </summary>
	void OnLoadTable()
	{
		if(waitLoading != null)
		{
			waitLoading.Dispose();
			waitLoading = null;
		}
	}
	
	#endregion

	/// <summary>
	/// Empties the selection and forgets the last clicked item.
	/// </summary>
	void ResetSelections()
    {
        lastSelected = null;

        if (selections != null)
            selections.Clear();
    }

    /// <summary>
    /// Toggles the clicked item in selections and its row mark, and records it as lastSelected for
    /// the detail popup. It then refreshes the points and the toggle of that item's rarity button.
    /// </summary>
    public void OnListItemClick(UIGearListItem clickObject)
    {
        bool select = false;
        if (selections.Contains(clickObject.Item))
        {
            selections.Remove(clickObject.Item);
            clickObject.SetSelectMark(false);
            select = false;
        }
        else
        {
            selections.Add(clickObject.Item);
            clickObject.SetSelectMark(true);
            select = true;
        }
        lastSelected = clickObject.Item;
        RefreshAddDoantionPoint();
        UpdateRaritySelectButton(clickObject.Item.Rarity, select);
    }

	/// <summary>
	/// Recomputes the donation sum from scratch. For example, selected items worth 10, 10 and 30
	/// give 50, which shows the add label and enables the button. With nothing selected, the sum is
	/// 0, the label hides and the button is disabled. It also redraws the current points and the
	/// next-level max from cm.clanInfo.
	/// </summary>
	public void RefreshAddDoantionPoint() 
    {
		_totalAddPoint = 0;
		
		GearItemData gearItemData;
		
		foreach(GearItem item in selections)
		{
			// Each item's point value comes from its data, looked up by serial number.
			gearItemData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(item.sn);
			_totalAddPoint += gearItemData.HappyPointValue;
		}
		
		_labelAddDonationPoint.gameObject.SetActive(_totalAddPoint > 0);
		_labelAddDonationPoint.DoRefresh(_totalAddPoint);
		
		int level = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);
		long maxpoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetMaxDonationTotalPoint(Math.Min(level+1, 5));
		_labelCurDonationPoint.DoRefresh(cm.clanInfo.DonationPoint);
		_labelMaxDonationPoint.DoRefresh(maxpoint);

		// Lays out the table again after the add label may have been shown or hidden.
		_table.Reposition();
		
		_donationBtn.isEnabled = _totalAddPoint > 0;
	}

    /// <summary>
    /// Opens the detail popup for the last clicked item, passing its table data, the item and a
    /// player flag through the intent.
    /// </summary>
    public void OnDetailButtonClick()
    {
        GearItemData itemData = GameItemTable.Instance.GetItemData(lastSelected.id) as GearItemData;

        Intent intent = new Intent();
        intent.AddIntentData<GearItemData>("ITEM_DATA", itemData);
        intent.AddIntentData<GearItem>("ITEM", lastSelected);
        intent.AddIntentData<bool>("IS_PLAYER", true);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup",intent, true);
    }

    /// <summary>
    /// An item can be donated only when its data is gear data, donation is not disabled as a
    /// material for it, it is not equipped, and it is not flagged NotMaterial.
    /// </summary>
    private bool IsPossibleStuffGlove(GearItem item) {
        var gear = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
        if (gear == null) {         
            return false;
        }

        if (gear.IsDisableMaterial(DisableMaterial.Donation))
            return false;
        
        if (MonoSingleton<GameItemManager>.instance.IsEquip(item))
        {
            return false;
        }
        if (item.NotMaterial)
        {
            return false;
        }

        return true;
    }
	
	void RefreshItemList()
	{
		if(MonoSingleton<GameItemManager>.instance == null )
			return;
		
		// Copied into a new list, so sorting by SortGlove does not reorder the inventory's own
		// collection.
		List<GameItem> originalItems = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.GEAR));
        originalItems.Sort(GameItemManager.SortGlove);
       
        gearItems = new List<GearItem>();

		GearItemData curGear = null;
		var gearModeManager = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
		for (int i = 0; i < originalItems.Count; i++)
        {
            var item = originalItems[i] as GearItem;
            if (item == null || !IsPossibleStuffGlove(item))
            {
                continue;
            }
			
			curGear = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(item.sn);
			
			// Only gloves and bracelets among the donatable items are listed.
			if(curGear.gearItemType == GearItemType.GLOVE || curGear.gearItemType == GearItemType.Bracelet)
			{
				gearItems.Add(item);
			}
		}

		// Sets the row count; rows are then filled through OnScrolling.
		_scrollview.Initialization(gearItems.Count, OnScrolling);
		_scrollview.ResetPosition();
		
		// The empty-list notice shows only when no item qualifies.
		_meterialGearText.SetActive( gearItems.Count > 0 ? false : true);
    }    

    /// <summary>
    /// Fills a recycled row with gearItems[index], wires its clicks to OnListItemClick, and
    /// restores its select mark from selections. This keeps marks correct across scrolling and
    /// reinitialization.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null)
            return;
        var gearItemButton = item.GetComponent<UIGearListItem>();

        if (gearItemButton == null)
            return;

        try
        {
			GearItemData gearItemData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(gearItems[index].sn);
			gearItemButton.init(gearItems[index], this.gameObject, OnListItemClick, 1);
            gearItemButton.SetDragScrollView();
			gearItemButton.SetSelectMark(selections.Contains(gearItems[index]));
        }
        catch (Exception)
        {
        }
    }

   #region Rarity

    /// <summary>
    /// The button toggles itself and reports the new state and its rarity. If no listed item has
    /// that rarity, a toast is shown and the button is switched back off. Otherwise all items of
    /// that rarity are selected or deselected to match.
    /// </summary>
    public void OnToggleSelectRarity(UIGearRaritySelectButton raritySelectButton)
    {
        raritySelectButton.ToggleSelectRarity((toggle, rarity) =>
		{
            bool exist = false;
            for (int i = 0; i < gearItems.Count; ++i)
            {
                if (gearItems[i].Rarity == (int)rarity)
                {
                    exist = true;
                    break;
                }
            }

            if (!exist)
            {
                Toast toast = Toast.Create(StringTable.Instance.GetItem("FeedbackToast_UnSelectGrade"));
                toast.Show();
				
				raritySelectButton.SetToggle(false);
                return;
            }

            SelectAllRarity(rarity, toggle.value);
        });
    }

    /// <summary>
    /// Changes only items whose state differs from select, so no item is added twice. ResetNewItem
    /// is called on each newly selected item. The scroll view is reinitialized so visible rows
    /// redraw their marks.
    /// </summary>
    void SelectAllRarity(Rarity rarity, bool select)
    {
        for (int i = 0; i < gearItems.Count; ++i)
        {
            GearItem gearItem = gearItems[i];
            if (gearItem.Rarity == (int)rarity && selections.Contains(gearItem) != select)
            {
                if (select)
                {
                    selections.Add(gearItem);
                    gearItem.ResetNewItem();
                }
                else
                {
                    selections.Remove(gearItem);
                }
            }
        }
		
		_scrollview.Initialization(gearItems.Count, OnScrolling);
		
        RefreshAddDoantionPoint();
    }

	/// <summary>
	/// Switches every assigned rarity button off, skipping empty slots.
	/// </summary>
	void ResetRaritySelectButton()
	{
        for (int i = 0; i < raritySelectButtons.Length; i++)
        {
            if (raritySelectButtons[i] != null)
                raritySelectButtons[i].SetToggle(false);
        }
    }
  
    /// <summary>
    /// Keeps a rarity button in line with single clicks. Deselecting an item turns its rarity's
    /// button off. Selecting turns the button on only when every listed item of that rarity is
    /// selected; for example, with three rarity-2 items, picking the third turns button 2 on.
    /// Rarities with no slot are ignored.
    /// </summary>
    void UpdateRaritySelectButton(int rarity, bool select)
    {
        if (raritySelectButtons.Length <= rarity || raritySelectButtons[rarity] == null)
            return;
        if (!select)
        {
            raritySelectButtons[rarity].SetToggle(false);
			return;
        }
		
        for (int i = 0; i < gearItems.Count; ++i)
        {
            GearItem item = gearItems[i];
            if (item.Rarity != rarity)
                continue;
			
            if (!selections.Contains(item))
                return;
        }
        raritySelectButtons[rarity].SetToggle(true);
    }
    #endregion

    /// <summary>
    /// Handler for the donate button. With nothing selected it shows a toast. Otherwise it asks how
    /// many selected items are exclusive or omega gear. If any are, a confirmation popup is shown
    /// that calls Donate; if none, Donate runs at once.
    /// </summary>
    public void OnTryLevelUpClick()
    {
        if (selections == null)
            return;

		if(selections.Count == 0)
        {
			Toast toast = Toast.Create(StringTable.Instance.GetItem("FeedbackToast_SelectGear"));        
			toast.Show();
			
            return;
        }

        List<long> gloveSnList = selections.Select(p => p.sn).ToList();
        MonoSingleton<GameItemManager>.instance.CheckGearPremiumCount(gloveSnList, (exclusiveCount, omegaCount) =>
        {
            if (exclusiveCount > 0 || omegaCount > 0)
            {
                UIPopupShortcut.ShowPremiumGearCheckPopup(UIPremiumGearCheckPopup.GearCheckType.Donate, exclusiveCount, omegaCount, Donate);
            }
            else
            {
                Donate();
            }
        });
	}
	
	void Donate()
	{
        // The serial list is built again here, at the moment Donate runs.
        List<long> gloveSnList = selections.Select(p => p.sn).ToList();

        // 좋아요 레벨을 확인하여 저장한다.
        _beforeLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);
        _beforeDonationCount = MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint;

		// 서버 요청
		cm.DonateItem(
			gloveSnList
		,	(result, myAddDonatePoint, myClanInfo) => {
				// The selection is cleared before the list and points are redrawn, so rebuilt rows
				// show no marks and the button is disabled.
				ResetSelections();
				RefreshItemList();
				RefreshAddDoantionPoint();
				ResetRaritySelectButton();

                // 도네이션단계가 증가했는지 체크한다.
                int newLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)myClanInfo.DonationPoint);
                // A level increase sends HappyUpgrade to all clan characters; otherwise they get
                // DonateSuccess.
                if(_beforeLevel < newLevel)
				{
					ClanObjectController.AllCharacterSendEvent("HappyUpgrade");
				}
				else
				{
					ClanObjectController.AllCharacterSendEvent("DonateSuccess");
				}
				
				int rewardId = 0;
				List<RewardItem> rewardItems = null;
				BoxData boxData = null;
				
				// Same reward lookup as in OnEnter, now for the level returned after the donation.
				rewardId = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward((newLevel == 0) ? 1 : newLevel, MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
				rewardItems = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(rewardId);
				boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(rewardItems[0].ID);

				if(newLevel == 0)
				{
                    // 도네이션 단계가 없는경우 단계가 올라가는 상자정보는 없으므로 string으로 처리
                    _labelBoxName.text = StringTable.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlNone");
				}
				else
				{
					string str = string.Format(StringTable.Instance.GetItem("Scene_ClanDonation_RewardName_DonationLvlExsist"), StringTable.Instance.GetItem(boxData.BoxName));
					_labelBoxName.text = str;
				}

				// 도네이션에 의한 증가인지, 다른유저 도네이션에 의한 증가인지 체크한다.
				long anotherDonate = myClanInfo.DonationPoint - (_beforeDonationCount + myAddDonatePoint);
				
				// 다른유저의 도네이션이 들어갔을경우만 표시
				if(anotherDonate > 0)
				{
					UIWidget widget = _anotherDonate.GetComponent<UIWidget>();
					// Alpha is reset to full so the notice is visible each time it is shown.
					widget.alpha = 1;
				}

				_anotherDonate.SetActive(anotherDonate > 0);
				_labelAnotherDonate.DoRefresh(anotherDonate);
			}
		);
	}
	
	/// <summary>
	/// Opens the clan reward popup without intent data.
	/// </summary>
	public void OnDonationRewardTooltip()
	{
        UIPopupUtil.ShowPopup("ClanRewardScrollPopup");
    }

	#region Tween Event
    /// <summary>
    /// Hides the other-members notice when its tween ends.
    /// </summary>
    public void OnCompleteTween()
    {
        _anotherDonate.SetActive(false);
    }
	#endregion
}
