/*
 * Lists the player's gear in a recycling scroll view and lets the player inspect and equip gear,
 * or pick gear to sell or dismantle. OnEnterPanel reads the intent to set the mode and the parent
 * panel. One of the Refresh methods then filters and sorts the inventory into gearList, builds a
 * row-to-serial array and its reverse index, and gives the count to the scroll view, which calls
 * OnScrolling for each visible row. Clicks and rarity toggles add items to, or remove them from,
 * static selection lists, keep running gold or coin totals in step, and push those totals to the
 * sell panel. The selection lists, totals and currentItem are static, so they outlive a panel
 * instance; InitSellCost and InitDecompositionCoast reset the lists and totals.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using TelteRex;
using Evdebex.GameItem;
using UTransform = UnityEngine.Transform;
using Evdebex.Xml;
using Evdebex.UserData;
using Champion.Game;
using Evdebex.StringTable;
using Evdebex.Common;
using Evdebex.Constants;

/// <summary>
/// 장비 관리 UIPanel
/// </summary>
public class UIGearManagePanel : MonoBehaviour
{
    /// <summary>
    /// Items picked for sale. Being static, the selection survives reopening the panel and is
    /// shared by every instance. It is exposed through GearSellList.
    /// </summary>
    private static List<GearItem> _sellGearList = new List<GearItem>();
    /// <summary>
    /// Items picked for dismantling, kept in step with _decompositionCostOCoin in the same way.
    /// </summary>
    private static List<GearItem> _decompositionGearList = new List<GearItem>();

    [UnityEngine.SerializeField]
    private UIRecyclingScrollView scrollview;
	[UnityEngine.SerializeField]
    private UIGearRaritySelectButton[] raritySelectButtons;
	/// <summary>
	/// Running sum of GetGloveSellCost over _sellGearList. Each add or remove in this class adjusts
	/// it by that item's cost.
	/// </summary>
	private static long _sellCostGold = 0;			/*판매 비용*/
	/// <summary>
	/// Set in OnEnterPanel; true only when the intent came from the sell panel.
	/// </summary>
	private bool _isSellPanelMenu = false;			/*판매 패널 메뉴 상태*/
	private static long _decompositionCostOCoin = 0;		/*분해 비용*/
	/// <summary>
	/// Picks the dismantle list over the sale list wherever the two modes differ.
	/// </summary>
	private bool _isDecompositionMenu = false;		/*분해 메뉴 상태*/

	/// <summary>
	/// Cached equip-mark objects, one per glove slot, allocated in OnEnterPanel.
	/// </summary>
	private GameObject[] equipObjs = null;

	/*recycling list를 위한 정보*/
	private List<GearItem> gearList = new List<GearItem>();
	/// <summary>
	/// Serial numbers in display order. Row i of the scroll view shows gloveItems[i], and rows past
	/// its end become expansion or dummy slots.
	/// </summary>
	private long[] gloveItems = null;
	/// <summary>
	/// Reverse of gloveItems: serial number to row index, used to find the row to scroll to.
	/// </summary>
	private Dictionary<long, int> gearItemIndices = null;

	/// <summary>
	/// 인벤토리 확장(장비관리에서만 유효함)
	/// </summary>
#pragma warning disable 0414
	bool _isManagement = false;
#pragma warning restore 0414
	/// <summary>
	/// 인벤토리 확장...root panel 접근하기 위해
	/// </summary>
	private UIGearManagementPanel _rootManagementPanel;
	private UIGearModifyPanel _rootModifyPanel;
	private UIGearSellPanel _rootSellPanel;

	/*프로퍼티*/
	public static GearItem currentItem { get; private set; }
	public static IList<GearItem> GearSellList { get { return _sellGearList; } }
	public static IList<GearItem> GearDecompositionList { get { return _decompositionGearList; } }
	private static Comparison<GearItem> cap = null;

	/*공개 메소드*/
	public static void InitSellCost()
	{
		// Clears the sale selection and its gold total together so they stay consistent.
		// OnEnterPanel only shows a zero cost and does not clear the list.
		_sellGearList.Clear();
		_sellCostGold = 0;
	}
	public static void InitDecompositionCoast()
	{
		// Same reset for the dismantle selection and its coin total.
		_decompositionGearList.Clear();
		_decompositionCostOCoin = 0;
	}
	
    /// <summary>
    /// 해당 리스트를 정렬
    /// </summary>
    /// <param name="list">The list.</param>
    /// <param name="order">The order.</param>
    public static void Sort(List<GearItem> list, eSortOrder order)
    {
        // Orders by rarity descending. For equal rarity, gear is ordered by main option type
        // ascending, and within one type by level descending. For example, a rarity 3 item comes
        // before any rarity 2 item, and two same-type rarity 2 items at levels 10 and 5 show the
        // level 10 item first. The gear table is read only when rarities tie.
        list.Sort((GearItem o1, GearItem o2) =>
        {
            if (o1.Rarity != o2.Rarity)
            { return o2.Rarity.CompareTo(o1.Rarity); }

            GearItemData item1 = GameItemTable.Instance.GetGear(o1.id);
            GearItemData item2 = GameItemTable.Instance.GetGear(o2.id);

            if (item1.mainOptionType == item2.mainOptionType)
            {
                return o2.level.CompareTo(o1.level);
            }

            return item1.mainOptionType.CompareTo(item2.mainOptionType);
        });
    }
	#region UIPanelManager CallBack Function.
	public void OnEnterPanel(Intent it)
	{
		// Both mode flags are cleared first so an earlier sell or dismantle entry does not carry
		// into this one.
		_isSellPanelMenu = false;
		_isDecompositionMenu = false;
		// A sell-panel intent carries the sell panel as ROOT_PANEL and a DECOMPOSITION_STATE flag
		// choosing dismantle over sale.
		if (it.Contains("SELL_PANEL"))
        {
			_rootSellPanel = it["ROOT_PANEL"] as UIGearSellPanel;
			_isDecompositionMenu = (bool)it["DECOMPOSITION_STATE"];

			_isSellPanelMenu = true;
			// The sell panel's shown costs start at zero on entry.
			_rootSellPanel.OnChangeSellCost(0);
			_rootSellPanel.OnChangeDecompositionCost(0);

		}
		else
		{
			// Otherwise IS_MANAGEMENT decides whether ROOT_PANEL is a management or a modify
			// panel. Only the matching root field is assigned, and later code picks the root by
			// _isManagement.
			_isManagement = (bool)it["IS_MANAGEMENT"];
			if (_isManagement)
			{
				_rootManagementPanel = it["ROOT_PANEL"] as UIGearManagementPanel;
			}
			else
			{
				_rootModifyPanel = it["ROOT_PANEL"] as UIGearModifyPanel;
			}
		}
		// One entry per sub glove slot plus one, indexed by slot number in RefreshEquipObject.
		equipObjs = new GameObject[GameItemManager.defaultSubGloveSlotCount + 1];

		OnRefresh();
		scrollview.ResetPosition();
		// rarity select button을 갱신한다.
		ResetRaritySelectButton();
	}
	public void OnRefresh()
	{
		initData();
	}
	#endregion
	/// <summary>
    /// 데이터를 초기화 한다.
    /// </summary>
	private void initData()
	{
		// currentItem is nulled before rebuilding, so the end-of-refresh scroll reset in the sell
		// and dismantle refreshes, which needs a non-null currentItem, does not run on this path.
		currentItem = null;

		if (_isSellPanelMenu)
		{			
			if (_isDecompositionMenu)
			{
				// 분해 모드
				RefreshDismantleGearItems();
			}
			else
			{
				// 판매 모드
				RefreshSellGearItems();
			}
		}
		else
		{
			// 관리 모드
			RefreshGearItems();
		}
	}

	public void Select(long itemSn)
	{
		OnAutoScrollAndSelect(itemSn);

		// The right view opens only if the serial number was found in the current list. If it was
		// not found, currentItem keeps its old value and matches only if it already held this
		// item.
		if (currentItem != null && currentItem.sn == itemSn)
		{
			// Anything other than management goes to the modify panel.
			if (_isManagement)
			{
				_rootManagementPanel.RightView.Open(itemSn);
			}

			else
			{
				_rootModifyPanel.RightView.Open(itemSn);
			}
		}
	}

	/// <summary>
    /// 해당 아이템 sn으로 으로 선택이동한다.
    /// </summary>
    /// <param name="findSn">Find sn.</param>
	public void OnAutoScrollAndSelect(long findSn)
	{
		int index = 0;
		// Gap passed to AutoScroll when bringing the row into view.
		float padding = 8f;

		// Items filtered out of the current list are ignored, and currentItem is left unchanged.
		if (FindIndex(findSn, out index) == false)
		{
			return;
		}

		currentItem = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(findSn);

		if (currentItem == null)
		{
			return;
		}

		// Selecting also applies the item to the player as a glove preview, before the view
		// scrolls.
		MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
		scrollview.AutoScroll(index, padding, null);
    }

	/// AutoSelect
    /// </summary>
    /// <param name="scroll">If set to <c>true</c> scroll.</param>
	private void AutoSelect(bool scroll = true)
    {
		// Falls back when no item is held or the held item is gone from the inventory: first the
		// main glove, then the first row.
		if (currentItem == null || MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(currentItem.sn) == null)
		{
			currentItem = MonoSingleton<GameItemManager>.instance.GetMainGlove();
			if (currentItem == null)
			{
				currentItem = GetGearItem(0);
			}
		}

		if (currentItem == null)
		{
			return;
		}

		if (scroll)
		{
			OnAutoScrollAndSelect(currentItem.sn);
		}
    }

	private GearItem GetGearItem(int index)
	{
		// An out-of-range index returns null, which OnScrolling treats as the trailing expansion
		// or dummy row.
		if (gloveItems == null || index < 0 || index >= gloveItems.Length)
		{
			return null;
		}

		return MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(gloveItems[index]);
	}

	private bool FindIndex(long sn, out int index)
	{
		// index is -1 when no list has been built yet.
		index = -1;
		if (gearItemIndices == null)
		{
			return false;
		}

		return gearItemIndices.TryGetValue(sn, out index);
	}

    /// <summary>
    /// 해당 아이템을 스크롤 한다.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="index">Index.</param>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
        // isCheck is true, so SetSelectMark gets plain membership in the active selection list.
        bool isCheck = true;
        // Recycled rows without a target are skipped.
        if (item == null || item.target == null)
        {
            return;
        }

        UIGearListItem listItem = item.GetComponent<UIGearListItem>();
		if (listItem == null)
		{
			return;
		}

		GearItem getItem = GetGearItem(index);
		if ( getItem != null)
		{
			// Each recycled row is bound again to its item and click callback. Its select mark
			// comes from the dismantle list in dismantle mode and from the sale list otherwise.
			listItem.init(getItem, this.gameObject, OnListItemClick);

            if (_isDecompositionMenu)
            {
                listItem.SetSelectMark(_decompositionGearList.Contains(getItem) == isCheck);
            }
            else
            {
                listItem.SetSelectMark(_sellGearList.Contains(getItem) == isCheck);
            }
		}
		else
		{
			// is expension?
			InventoryCostItem expansion = InventoryCostTable.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
			// Rows past the end of the list offer the next inventory size tier, priced from the
			// current max count. When no further tier exists, the row becomes an empty dummy slot.
			if ( expansion != null)
			{
				listItem.initForInventoryExpansion(expansion.Price, OnInventoryExpansion);
			}
			else
			{
				// dumpy slot.
				listItem.initForDummySlot();
			}
            
            // A recycled row may still hold an equip mark from an item it showed earlier, so any
            // mark parented to it is hidden.
            SetDeactiveEquipMark(listItem.transform);
		}
		listItem.SetDragScrollView();
	}

    public void OnToggleSelectRarity(UIGearRaritySelectButton raritySelectButton)
    {
        // Toggles on an inactive panel are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        raritySelectButton.ToggleSelectRarity((rUIToggle, rarity) =>
        {
            // A rarity with no items in the current list cannot be bulk-selected: a toast is shown
            // and the toggle is turned back off.
            bool findRarity = false;
            for (int i = 0; i < gloveItems.Length; i++)
            {
                if (GetGearItem(i).Rarity == ((int)rarity))
                {
                    findRarity = true;
                    break;
                }
            }

            if (!findRarity)
            {
                Toast toast = Toast.Create(StringTable.Instance.GetItem("FeedbackToast_UnSelectGrade"));
                toast.Show();
                raritySelectButton.SetToggle(false);
                return;
            }

            // Otherwise the toggle's new value selects or deselects every item of that rarity in
            // the active list.
            if (_isDecompositionMenu)
            {
                SelectAllRarityForDismantle(rarity, rUIToggle.value);
            }
            else
            {
                SelectAllRarityForSell(rarity, rUIToggle.value);
            }
        });
    }

	private void SelectAllRarityForSell(Rarity rarity, bool select)
	{
		for (int i = 0; i < gloveItems.Length; i++)
		{
			GearItem getItem = GetGearItem(i);
			// Only items whose membership differs from the target state are touched, so selecting
			// a rarity twice neither adds an item twice nor doubles its cost. For example, with
			// select true, an item already listed gives Contains true, which equals select, so it
			// is skipped.
			if (getItem.Rarity == (int)rarity && _sellGearList.Contains(getItem) != select)
			{
				GearItemData gearData = GameItemTable.Instance.GetItemData(getItem.id) as GearItemData;

				if (gearData == null)
				{
					continue;
				}

				// A newly selected item also loses its new-item flag.
				if (select == true)
				{
					_sellGearList.Add(getItem);
					getItem.ResetNewItem();
					_sellCostGold += CommonLogicFunc.GetGloveSellCost(getItem, gearData);
				}
				else
				{
					// Removal subtracts the same cost function used when adding, so the gold total
					// stays equal to the sum over the list.
					_sellGearList.Remove(getItem);
					_sellCostGold -= CommonLogicFunc.GetGloveSellCost(getItem, gearData);
				}
			}
		}
		// Binding the scroll view again redraws the select mark on every visible row.
		scrollview.Initialization(gearList.Count, OnScrolling);

		if (_rootSellPanel != null)
		{
			_rootSellPanel.OnChangeSellCost(_sellCostGold);
		}
	}
	
	private void SelectAllRarityForDismantle(Rarity rarity, bool select)
	{
		for (int i = 0; i < gloveItems.Length; i++)
		{
			GearItem getItem = GetGearItem(i);
			// Same bookkeeping as the sale version, done against the dismantle list and the coin
			// total.
			if (getItem.Rarity == (int)rarity && _decompositionGearList.Contains(getItem) != select)
			{
				GearItemData gearData = GameItemTable.Instance.GetItemData(getItem.id) as GearItemData;

				if (gearData == null)
				{
					continue;
				}

				if (select == true)
				{
					_decompositionGearList.Add(getItem);
					getItem.ResetNewItem();
					_decompositionCostOCoin += CommonLogicFunc.GetGearDismantleCount(getItem, gearData);
				}
				else
				{
					_decompositionGearList.Remove(getItem);
					_decompositionCostOCoin -= CommonLogicFunc.GetGearDismantleCount(getItem, gearData);
				}
			}
		}
		scrollview.Initialization(gearList.Count, OnScrolling);

		if (_rootSellPanel != null)
		{
			_rootSellPanel.OnChangeDecompositionCost(_decompositionCostOCoin);
		}
	}
	
    /// <summary>
    /// 모든 라리티 선택을 리셋한다.
    /// </summary>
    public void ResetRaritySelectButton()
    {
        if (raritySelectButtons == null)
        {
            return;
        }

        // Only the toggles are cleared here; the static selection lists are not touched.
        for (int i = 0; i < raritySelectButtons.Length; ++i)
		{
			if( raritySelectButtons[ i ] != null )
				raritySelectButtons[ i ].SetToggle(false);
        }
    }

	/// <summary>
    /// 선택에 의한 버튼을 갱신한다.
    /// </summary>
    private void UpdateRaritySelectButton(int rarity, bool select)
	{
		// The rarity value is used directly as an index into raritySelectButtons, so the array is
		// laid out by rarity number. Out-of-range or empty entries are ignored.
		if ( raritySelectButtons == null || raritySelectButtons.Length <= rarity 
            || raritySelectButtons[rarity] == null)
		{
			return;
		}

        // Deselecting one item means the rarity is no longer fully selected, so the toggle goes
        // off at once.
        if (select == false)
        {
			raritySelectButtons[rarity].SetToggle(false);
            return;
        }

        // After a selection, the toggle turns on only if every listed item of this rarity is in
        // the active selection list. The first item found missing ends the method with the toggle
        // unchanged.
        for (int i = 0; i < gloveItems.Length; i++)
        {
            GearItem getItem = GetGearItem(i);
            if (getItem.Rarity != rarity)
            {
                continue;
            }

            if (_isDecompositionMenu)
            {
                if(!_decompositionGearList.Contains(getItem))
                {
                    return;
                }
            }
            else
            {
                if(!_sellGearList.Contains(getItem))
                {
                    return;
                }
            }
        }

        raritySelectButtons[rarity].SetToggle(true);
    }
    /// <summary>
    /// 판매 가능 여부
    /// </summary>
    private bool CheckSellPossible(GearItem gloveItem)
    {
        // 장착 중인 아이템
        if(MonoSingleton<GameItemManager>.instance.IsEquip(gloveItem) == true)
        {
            // Equipped gear cannot be sold or dismantled.
            return false;
        }

        // 2기어
        if (ConstantTable.Items[ConstantsType.DEFAULT_UNIQUE_GEAR] == gloveItem.id)
        {
            // The item whose id matches the DEFAULT_UNIQUE_GEAR constant is also kept out of sale
            // and dismantle lists.
            return false;
        }

        return true;
    }

	public void RefreshGearItems()
	{
		List<GameItem> items = new List<GameItem>();
		items = MaldivesInventory.GetItems(GameItemCategory.GEAR);
		
		// Glove mode is the default when neither mode is found or switched on.
		eMenuMode getMode = eMenuMode.GLOVE_MODE;
		
		GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
		// When both modes are on, the modify mode menu setting wins because it is read last. The
		// null check runs before the isOn check, so a missing mode is skipped here.
		if (gearManagementMode != null && gearManagementMode.isOn)
		{
			getMode = gearManagementMode.menuMode;	
		}
		
		GearModifyMode gearModifyMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode);
		if (gearModifyMode != null && gearModifyMode.isOn)
		{
			getMode = gearModifyMode.menuMode;	
		}	
		
		// The list is rebuilt from scratch on each refresh.
		gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] == null)
			{
				continue;
			}
			
			GearItemData gearData = GameItemTable.Instance.GetGear(items[i].id);
			// Glove mode keeps the four glove option types and armor mode keeps guard and dodge.
			// Any other menu mode adds nothing, which leaves an empty list.
			if (getMode == eMenuMode.GLOVE_MODE)
			{
				if (gearData.mainOptionType == MainOptionType.GLOVE_STRIKE
					|| gearData.mainOptionType == MainOptionType.GLOVE_PUNCH
					|| gearData.mainOptionType == MainOptionType.GLOVE_KICK
					|| gearData.mainOptionType == MainOptionType.GLOVE_DIVERSITY
				)
				{
					// Management shows all matching gear. Elsewhere, rarity must be above 1 unless
					// the gear is a strike glove, and gear flagged disableEquip is left out. For
					// example, a rarity 1 punch glove is hidden but a rarity 1 strike glove is
					// shown.
					if (_isManagement)
					{
						gearList.Add(items[i] as GearItem);
					}
					else
					{
						// 글러브 최하 등급인 놈들은....리스트에 출력하지 말라를 해달라 한다....흠..
						if (gearData.rarity > 1 || gearData.mainOptionType == MainOptionType.GLOVE_STRIKE)
						{
							if (gearData.disableEquip == false)
							{
								gearList.Add(items[i] as GearItem);
							}
						}
					}
				}
			}
			else if (getMode == eMenuMode.ARMOR_MODE)
			{
				if (gearData.mainOptionType == MainOptionType.ARMOR_GUARD
					|| gearData.mainOptionType == MainOptionType.ARMOR_DODGE
				)
				{
					if (_isManagement == true)
					{
						gearList.Add(items[i] as GearItem);
					}
					else
					{
						if (gearData.rarity > 1 || gearData.mainOptionType == MainOptionType.GLOVE_STRIKE)
						{
							if (gearData.disableEquip == false)
							{
								gearList.Add(items[i] as GearItem);
							}
						}
					}
				}
			}
			
		}
		// The sort order comes from whichever root panel is active.
		eSortOrder order = eSortOrder.GLOVE_ALL;
		if ( _isManagement )
		{
			order = _rootManagementPanel.currentSortOrder;
		}
		else
		{
			order = _rootModifyPanel.currentSortOrder;
		}

		Sort(gearList, order);
		// gloveItems and gearItemIndices are rebuilt after sorting so that row indices match the
		// sorted order. A repeated serial number would map to its last row.
		gloveItems = new long[gearList.Count];
		gearItemIndices = new Dictionary<long, int>();
		for (int i = 0; i < gearList.Count; i++)
		{
			gloveItems[i] = gearList[i].sn;
			gearItemIndices[gearList[i].sn] = i;
		}
		
		int dataCount = gearList.Count;
		if (_isManagement)
		{
			// The parent panel is told the new item count.
			_rootManagementPanel.SetGearListCount(dataCount);
		}
		else
		{
			_rootModifyPanel.SetGearListCount(dataCount);
		}
		
		// The scroll view is bound last, once the index arrays that OnScrolling reads are ready.
		scrollview.Initialization(dataCount, OnScrolling);
	}

    public void RefreshGearItems(eGearManagementType type)
    {
        List<GameItem> items = new List<GameItem>();
        items = MaldivesInventory.GetItems(GameItemCategory.GEAR);

        eMenuMode getMode = eMenuMode.GLOVE_MODE;

        GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
        if (gearManagementMode != null && gearManagementMode.isOn)
        {
            getMode = gearManagementMode.menuMode;
        }

        GearModifyMode gearModifyMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode);
        if (gearModifyMode != null && gearModifyMode.isOn)
        {
            getMode = gearModifyMode.menuMode;
        }

        gearList.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                continue;
            }

            GearItemData gearData = GameItemTable.Instance.GetGear(items[i].id);

            // Keeps only gear whose main option type has the same numeric value as the requested
            // type, so the two enums must share values. Outside management the rarity rule still
            // applies, but there is no disableEquip check here.
            if ((int)type == (int)gearData.mainOptionType)
            {
                if (_isManagement)
                {
                    gearList.Add(items[i] as GearItem);
                }
                else
                {
                    // 글러브 최하 등급인 놈들은....리스트에 출력하지 말라를 해달라 한다....흠..
                    if (gearData.rarity > 1 || gearData.mainOptionType == MainOptionType.GLOVE_STRIKE)
                    {
                        gearList.Add(items[i] as GearItem);
                    }
                }

            }

        }
        eSortOrder order = eSortOrder.GLOVE_ALL;
        if (_isManagement)
        {
            order = _rootManagementPanel.currentSortOrder;
        }
        else
        {
            order = _rootModifyPanel.currentSortOrder;
        }

        Sort(gearList, order);
        gloveItems = new long[gearList.Count];
        gearItemIndices = new Dictionary<long, int>();
        for (int i = 0; i < gearList.Count; i++)
        {
            gloveItems[i] = gearList[i].sn;
            gearItemIndices[gearList[i].sn] = i;
        }

        int dataCount = gearList.Count;
        if (_isManagement)
        {
            _rootManagementPanel.SetGearListCount(dataCount);
        }
        else
        {
            _rootModifyPanel.SetGearListCount(dataCount);
        }

        scrollview.Initialization(dataCount, OnScrolling);
    }

	public void RefreshSellGearItems ()
	{
		List<GameItem> items = new List<GameItem>();
		items = MaldivesInventory.GetItems(GameItemCategory.GEAR);
		
		gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] == null)
			{
				continue;
			}

            GearItem gearItem = items[i] as GearItem;
            // Equipped gear and the default unique gear are dropped before any option type check.
            if (!CheckSellPossible(gearItem))
            {
                continue;
            }

			GearItemData gearData = GameItemTable.Instance.GetGear(items[i].id);
			if (gearData.mainOptionType == MainOptionType.GLOVE_STRIKE
				|| gearData.mainOptionType == MainOptionType.GLOVE_PUNCH
				|| gearData.mainOptionType == MainOptionType.GLOVE_KICK
				|| gearData.mainOptionType == MainOptionType.GLOVE_DIVERSITY
				|| gearData.mainOptionType == MainOptionType.ARMOR_GUARD
				|| gearData.mainOptionType == MainOptionType.ARMOR_DODGE
			)
			{
				// Gear of any of the six option types is listed only when NotMaterial is false.
				if ( (items[ i ] as GearItem).NotMaterial == false )	// 준옵션일 경우, 판매아이템 리스트에 넣지 않는다.
				{
					gearList.Add(items[i] as GearItem);
				}
			}
			// The sell panel's sort order is set to GLOVE_ALL inside the loop, once for each item
			// that passes the sellable check.
			_rootSellPanel.currentSortOrder = eSortOrder.GLOVE_ALL;
		}
		Sort(gearList, _rootSellPanel.currentSortOrder);
		gloveItems = new long[gearList.Count];
		gearItemIndices = new Dictionary<long, int>();
		for (int i = 0; i < gearList.Count; i++)
		{
			gloveItems[i] = gearList[i].sn;
			gearItemIndices[gearList[i].sn] = i;
		}
		
		int dataCount = gearList.Count;
		// The sell panel receives the sale list count.
		_rootSellPanel.SetSellGearListCount(dataCount);
		scrollview.Initialization(dataCount, OnScrolling);
		
		// When the list is not empty and an item was selected, the view jumps to the first row and
		// the selection is cleared.
		if (gearList.Count > 0 && currentItem != null)
        {
            scrollview.ResetFirstPosition();
            currentItem = null;
        }
	}
	
	public void RefreshDismantleGearItems ()
	{
		List<GameItem> items = new List<GameItem>();
		items = MaldivesInventory.GetItems(GameItemCategory.GEAR);
		
		gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] == null)
			{
				continue;
			}

			GearItem gearItem = items[i] as GearItem;
			if (!CheckSellPossible(gearItem))
			{
				continue;
			}

			GearItemData gearData = GameItemTable.Instance.GetGear(items[i].id);
			if (gearData.mainOptionType == MainOptionType.GLOVE_STRIKE
				|| gearData.mainOptionType == MainOptionType.GLOVE_PUNCH
				|| gearData.mainOptionType == MainOptionType.GLOVE_KICK
				|| gearData.mainOptionType == MainOptionType.GLOVE_DIVERSITY
				|| gearData.mainOptionType == MainOptionType.ARMOR_GUARD
				|| gearData.mainOptionType == MainOptionType.ARMOR_DODGE
			)
			{
				// 준옵션일 경우, 판매아이템 리스트에 넣지 않는다.
				if ((items[i] as GearItem).NotMaterial == false)
				{
                    // 아이템의 최대옵션이 십자무늬일 경우.
					foreach (GearOption gearOption in (items[i] as GearItem).Options)
					{
                        // Null options are skipped. An item qualifies as soon as one option
                        // reports IsMaxRarity, and the break stops it from being added twice.
                        if (gearOption == null)
                        {
                            continue;
                        }
                        
						if (gearOption.IsMaxRarity)
                        {
							gearList.Add(items[i] as GearItem);
							break;
						}
					}
				}
			}
			_rootSellPanel.currentSortOrder = eSortOrder.GLOVE_ALL;
		}
		Sort(gearList, _rootSellPanel.currentSortOrder);
		gloveItems = new long[gearList.Count];
		gearItemIndices = new Dictionary<long, int>();
		for (int i = 0; i < gearList.Count; i++)
		{
			gloveItems[i] = gearList[i].sn;
			gearItemIndices[gearList[i].sn] = i;
		}
		
		int dataCount = gearList.Count;
		// The sell panel receives the dismantle list count rather than the sale count.
		_rootSellPanel.SetDismantleGearListCount(dataCount);
		scrollview.Initialization(dataCount, OnScrolling);
		
		if (gearList.Count > 0 && currentItem != null)
        {
            scrollview.ResetFirstPosition();
            currentItem = null;
        }
	}

	private void RefreshEquipObject(UTransform parent, int slotIdx)
	{
		SetDeactiveEquipMark(parent);
		// Reuses the cached mark for this slot by moving it under the new parent at local zero.
		// Otherwise it loads the GloveEquipMark prefab, attaches it to the parent and initializes
		// it with the slot number.
		if ( equipObjs != null && slotIdx < equipObjs.Length && equipObjs[ slotIdx ] != null )
		{
			equipObjs[ slotIdx ].SetActive(true);
			equipObjs[ slotIdx ].transform.parent = parent;
			equipObjs[ slotIdx ].transform.localPosition = Vector3.zero;
		}
		else
		{
			string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveEquipMark");
			equipObjs[slotIdx] = GameObjectUtils.AttatchObject(parent, path);
#pragma warning disable 0618
			equipObjs[slotIdx].GetComponent<UIGloveEquipMark>().Init(slotIdx);
#pragma warning restore 0618
		}
	}

	private void SetDeactiveEquipMark(UTransform targetObj)
	{
		if( equipObjs != null && equipObjs.Length > 0 )
		{
			for( int i = 0; i < equipObjs.Length; ++i )
			{
				if( equipObjs[ i ] == null )
					continue;
	
				// Compares each cached mark's parent with the target, so only marks attached there
				// are hidden and marks elsewhere stay visible.
				if( equipObjs[ i ].transform.parent.Equals( targetObj ) )
				{
					equipObjs[ i ].SetActive( false );
				}
			}
		}
	}

	/// <summary>
    /// 장비관리모드일 경우 -(인벤확장) 
    /// </summary>
    /// <param name="clickObject">Click object.</param>
	public void OnInventoryExpansion(UIGearListItem clickObject)
	{
		// The purchase is handed to whichever root panel is active.
		if (_isManagement)
		{
			_rootManagementPanel.PurchaseInventory();
		}
		else
		{
			_rootModifyPanel.PurchaseInventory();
			
		}
	}

	/// <summary>
    /// 아이템을 클릭할 경우
    /// </summary>
    /// <param name="clickObject">Click object.</param>
	public void OnListItemClick(UIGearListItem clickObject)
	{
		if (clickObject == null)
		{
			return;
		}

		// currentItem is set before branching, so it follows the last clicked row in every mode.
		currentItem = clickObject.Item;

		// In sell or dismantle mode a click only toggles selection.
		if (_isSellPanelMenu)
        {
			// 선택/해제 화면 갱신
			UpdateSelectGearItem(clickObject);
		}
		else
		{
			if (_isManagement)
			{
				// The detail view opens for the clicked item, after its new-item icon is
				// refreshed.
				_rootManagementPanel.RefreshNewIcon();
				_rootManagementPanel.RightView.Open(clickObject.Item.sn);

				// 선택한 글러브를 적용한다.
				if (currentItem.GearType == GearItemType.GLOVE)
				{
					// Only gloves are applied to the player as a preview; other gear just opens
					// the detail view.
					MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
				}
			}
			else
			{
				_rootModifyPanel.RefreshNewIcon();
				_rootModifyPanel.RightView.Open (clickObject.Item.sn);
			}
			
		}
	}

    /// <summary>
	/// 글러브 메뉴를 나올 때 현재 장비하고 있는 글러브를 원래 상태로 복원한다...
	/// </summary>
	private void OnGloveManageQuit()
	{
		// Reapplies currentItem to the player through the same call used for the preview.
		MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
	}

    /// <summary>
    /// 판매 기어 선택
    /// </summary>
    /// <param name="listItem"></param>
    private void UpdateSelectGearItem(UIGearListItem listItem)
    {
        // Items without gear table data are ignored, and the selection stays unchanged.
        GearItemData itemData = GameItemTable.Instance.GetItemData(listItem.Item.id) as GearItemData;
        if (itemData == null)
        {
            return;
        }

		bool isSelect = false;
		
		if (_isSellPanelMenu)
		{
			if (_isDecompositionMenu)
			{
				// A click toggles membership: a listed item is removed and its amount subtracted,
				// otherwise it is added. For example, clicking an item worth 100 gold twice raises
				// the gold total by 100 and then lowers it back.
				if (_decompositionGearList.Contains(currentItem))
				{
					listItem.SetSelectMark(false);
					_decompositionGearList.Remove(currentItem);
					_decompositionCostOCoin -= CommonLogicFunc.GetGearDismantleCount(currentItem, itemData);
					isSelect = false;
				}
				else
				{
					listItem.SetSelectMark(true);
					_decompositionGearList.Add(currentItem);
					_decompositionCostOCoin += CommonLogicFunc.GetGearDismantleCount(currentItem, itemData);
					isSelect = true;
				}
			}
			else
			{
				if (_sellGearList.Contains(currentItem))
				{
					listItem.SetSelectMark(false);
					_sellGearList.Remove(currentItem);
					_sellCostGold -= CommonLogicFunc.GetGloveSellCost(currentItem, itemData);
					isSelect = false;
				}
				else
				{
					listItem.SetSelectMark(true);
					_sellGearList.Add(currentItem);
					_sellCostGold += CommonLogicFunc.GetGloveSellCost(currentItem, itemData);
					isSelect = true;
				}
			}
			
			// The rarity toggle is then synced with the new state of this item.
			UpdateRaritySelectButton(currentItem.Rarity, isSelect);
		}
		
        if (_rootSellPanel != null)
		{
			// Both totals are sent even though only one of them changed.
			_rootSellPanel.OnChangeSellCost(_sellCostGold);
			_rootSellPanel.OnChangeDecompositionCost(_decompositionCostOCoin);
		}
	}

	/// <summary>
	/// 글러브 아이템 갱신(All)
	/// </summary>
	public void OnRefreshGloveList()
	{
		// Rebuilds the list, then scrolls back to the selected item if it is still listed.
		RefreshGearItems();
		if ( currentItem != null )
		{
			OnAutoScrollAndSelect(currentItem.sn);
		}
	}

	public void OnRefreshGearList()
	{
		// Rebuilds the list and returns to the start of the scroll view.
		RefreshGearItems();
        scrollview.ResetPosition();
	}
}
