/*
 * Builds and drives the glove inventory list inside a shop tab. It filters gear items from the
 * inventory by shop type, sorts them, and feeds them to a recycling scroll view, which asks
 * OnScrolling to fill each visible row by index. In manage mode a click toggles the glove in a
 * static sell list, adjusts a static running sell total and reports it to the root tab. Otherwise
 * only sellable gloves are listed and a click opens the detail view. gloveItems holds serial
 * numbers in display order and gloveItemIndices maps them back to rows, so the two are always
 * rebuilt together; OnEnterPanel must run first, since it reads the root tab and allocates the
 * equip-mark array.
 */
using Evdebex;
using Evdebex.Common;
using Evdebex.Constants;
using Evdebex.GameItem;
using Evdebex.UserData;
using Evdebex.Xml;
using TelteRex;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 장비 관리 UI
/// </summary>
public class UIGloveManagePanel : UITabActivity
{
    /// <summary>
    /// Static, so the selection outlives a single panel instance; it is set by clicks and
    /// auto-scroll, and cleared after a sell-mode refresh that finds a selection.
    /// </summary>
    public static GearItem currentItem { get; private set; }

    /// <summary>
    /// -1 means no slot is selected; it is reset on every data refresh.
    /// </summary>
    private int selectedSlotIndex = -1;
    [SerializeField]
    private UIRecyclingScrollView scrollview;
    /// <summary>
    /// Running gold total of the gloves in the sell list. Each click raises or lowers it, and every
    /// manage-mode refresh sets it back to zero.
    /// </summary>
    private static long _sellCostGold;
    /// <summary>
    /// Indexed by equip slot number, so its length is the sub-glove slot count plus one. Each entry
    /// is a single equip-mark object that moves between rows as they scroll.
    /// </summary>
    private GameObject[] equipObjs; //장착하고 있는 장비들..

    //glove items
    private long[] gloveItems;
    /// <summary>
    /// Reverse of gloveItems, mapping a serial number to its row index; used to scroll to a given
    /// glove.
    /// </summary>
    private System.Collections.Generic.Dictionary<long, int> gloveItemIndices;

    /// <summary>
    /// Read-only view of the gloves picked for sale; the underlying list is static and shared.
    /// </summary>
    public static System.Collections.Generic.IList<GearItem> GloveSellList
    {
        get { return _sellGloveList; }
    }
    private static List<GearItem> _sellGloveList = new List<GearItem>();

    public static long GloveSellCost { get { return _sellCostGold; } }

    private UIGloveShopTap _rootPanel;

    private eGloveShopType _manageType;

    /// <summary>
    /// Multiplier read from the custom data table on enter; it is applied to the sell total only in
    /// clan mode.
    /// </summary>
    private double gloveToBlockGoldRate;
    /// <summary>
    /// True only while the current game mode is the clan defense glove mode.
    /// </summary>
    private bool IsClanMode
    {
        get
        {
            GameType gameModeId = GameManager.instance.curGameMode.ModeId;

            if (gameModeId == GameType.ClanDefenseGloveMode)
                return true;

            return false;
        }
    }

    public override void OnClose()
    {

    }

    /// <summary>
    /// Sorts in place. Only the two grade orders are handled, and any other value leaves the list
    /// unchanged. Ties on rarity are broken by main option type ascending, then by level
    /// descending; both items are looked up in the item table by id.
    /// </summary>
    public static void Sort(System.Collections.Generic.List<GearItem> list, UIGloveShopTap.eSortOrder order)
    {
        switch (order)
        {
            // Lowest rarity first. Rarities 3 and 1 give the order 1, 3; two rarity-2 items with
            // the same main option at levels 5 and 9 give 9, 5.
            case UIGloveShopTap.eSortOrder.GRADE_ASC://노말순
                {
                    list.Sort((o1, o2) =>
                    {
                        if (o1.Rarity != o2.Rarity)
                            return o1.Rarity.CompareTo(o2.Rarity);
                        else
                        {

                            var glove_1 = GameItemTable.Instance.GetGear(o1.id);
                            var glove_2 = GameItemTable.Instance.GetGear(o2.id);

                            if (glove_1.mainOptionType == glove_2.mainOptionType)
                                return o2.level.CompareTo(o1.level);

                            return glove_1.mainOptionType.CompareTo(glove_2.mainOptionType);
                        }
                    });
                    break;
                }
            // Highest rarity first; ties are broken the same way as in the ascending case.
            case UIGloveShopTap.eSortOrder.GRADE_DESC://레어순
                {
                    list.Sort((o1, o2) =>
                    {
                        if (o1.Rarity != o2.Rarity)
                            return o2.Rarity.CompareTo(o1.Rarity);
                        else
                        {
                            var glove_1 = GameItemTable.Instance.GetGear(o1.id);
                            var glove_2 = GameItemTable.Instance.GetGear(o2.id);

                            if (glove_1.mainOptionType == glove_2.mainOptionType)
                                return o2.level.CompareTo(o1.level);

                            return glove_1.mainOptionType.CompareTo(glove_2.mainOptionType);
                        }
                    });
                    break;
                }
        }
    }

    public override void OnEnterPanel()
    {
        // UIGloveShopTap supplies the sort order, the mode and the right view that the rest of the
        // panel relies on.
        _rootPanel = Parcel["ROOT_PANEL"] as UIGloveShopTap;

        // This value is overwritten in initData from the root tab's sort order.
        if (Parcel.Contains("GLOVE_SHOP_TYPE"))
            _manageType = (eGloveShopType)Parcel["GLOVE_SHOP_TYPE"];
        
        equipObjs = new GameObject[GameItemManager.defaultSubGloveSlotCount + 1];

        // Runs before gloveToBlockGoldRate is read; the rate is only needed later, when a glove is
        // clicked.
        OnRefresh();
        gloveToBlockGoldRate = BaseTable<int, Evdebex.GameCustomData.GameCustomData, Evdebex.GameCustomData.GameCustomContainer, Evdebex.GameCustomData.GameCustomTable>.Instance.GetGloveToBlackGoldRate();
    }

    public override void OnRefresh()
    {
        initData();
    }

    private void initData()
    {
        // The shop type is derived from the tab's current sort order, so the filter follows
        // whatever the tab last selected.
        _manageType = MonoSingleton<GameItemManager>.instance.GetGloveShopType(_rootPanel.currentSortOrder);

        // Entering manage mode drops any previous sell selection and total before the full list is
        // rebuilt.
        if (_rootPanel.ManageMode == UIGloveShopTap.eManageMode.MANAGE_MODE)
        {
            _sellGloveList.Clear();
            _sellCostGold = 0;
            RefreshGearItems();
        }
        else
        {
            RefreshSellGearItems();
        }

        selectedSlotIndex = -1;
    }

    /// <summary>
    /// Does nothing if the serial is not in the current list or no longer exists in the inventory.
    /// Otherwise it selects the glove, applies it to the player and scrolls its row into view with
    /// 8 units of padding.
    /// </summary>
    public void OnAutoScrollAndSelect(long findSn)
    {
        int findIndex = 0;
        float padding = 8.0f;
        if (!FindIndex(findSn, out findIndex))
            return;

        currentItem = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(findSn);
        if (currentItem == null)
            return;

        MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
        scrollview.AutoScroll(findIndex, padding);
    }

    public override void OnLeavePanel()
    {

    }

    /// <summary>
    /// 선택된 아이템이 없거나 변경된 경우(판매, 소팅) 기본무기로 선택관리
    /// </summary>
    private void AutoSelect(bool scroll = true)
    {
        // Falls back when there is no selection, or the selected glove has left the inventory
        // (sold, for example): first to the main glove, then to the first row of the sorted list.
        if (currentItem == null || MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(currentItem.sn) == null)
        {
            currentItem = MonoSingleton<GameItemManager>.instance.GetMainGlove();
            if (currentItem == null)
                currentItem = GetGearItem(0);
        }

        if (currentItem == null)
            return;
        if (scroll)
            OnAutoScrollAndSelect(currentItem.sn);
    }

    /// <summary>
    /// 인덱스로 그떄의 글러브 아이템 리턴
    /// </summary>
    private GearItem GetGearItem(int index)
    {
        // Returns null for indexes past the owned gloves; OnScrolling shows those rows as empty or
        // expansion slots.
        if (gloveItems == null || index < 0 || index >= gloveItems.Length)
            return null;
        return MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(gloveItems[index]);
    }

    /// <summary>
    /// 글러브 시리얼 번호로 몇번째 아이템인지 알아온다. (스크롤하는 많큼끔)
    /// </summary>
    /// <param name="sn"></param>
    /// <returns></returns>
    private bool FindIndex(long sn, out int index)
    {
        // Returns false with index -1 before any list has been built.
        index = -1;
        if (gloveItemIndices == null)
            return false;

        return gloveItemIndices.TryGetValue(sn, out index);
    }

    /// <summary>
    /// 폭스 스크럴 시스템 onScrolling...
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        // Called by the scroll view for each visible row. A row with a glove shows that glove, its
        // sell mark and, if it sits in a slot, an equip mark. A row past the owned gloves shows an
        // expansion offer at or beyond inventory capacity, and an empty slot otherwise.
        if (item == null || item.target == null)
            return;

        UIGloveShopListItem listItem = item.GetComponent<UIGloveShopListItem>();

        if (listItem == null)
            return;

        var glove = GetGearItem(index);
        if (glove != null)
        {
            listItem.init(glove, gameObject, OnListItemClick);
            listItem.SetSelectMark(_sellGloveList.Contains(glove) == true);
            // Only gloves found in a gear slot get an equip mark; every other row drops any mark
            // left over from recycling.
            GearSlotItem slot = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(glove.sn);
            if (slot != null)
                RefreshEquipObject(listItem.transform, slot.SlotIdx);
            else
                SetDeactiveEquipMark(listItem.transform);
        }
        else
        {
            // The row at capacity is the extra row RefreshGearItems adds. With a capacity of 40,
            // rows 0–39 hold gloves or empty slots and row 40 offers expansion.
            if (index >= MonoSingleton<PCDataManager>.instance.InventoryMaxCount)
            {
                var costItem = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                listItem.initForInventoryExpansion(costItem.Price, OnInventoryExpansion);
            }
            else
                listItem.initForDummySlot();
            SetDeactiveEquipMark(listItem.transform);
        }

        listItem.SetDragScrollView();
    }

    /// <summary>
    /// A glove is not sellable if it is equipped or its id equals the main glove id from the
    /// constant table.
    /// </summary>
    private bool CheckSellPossible(GearItem gloveItem)
    {
        if (MonoSingleton<GameItemManager>.instance.IsEquip(gloveItem))
            return false;
        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.mainGloveId] == gloveItem.id)
            return false;
        return true;
    }

    /// <summary>
    /// Lists every gear item matching the shop type (ALL matches any), sorts it by grade and
    /// rebuilds both lookups. Any sort order other than GRADE_ASC is treated as GRADE_DESC here.
    /// </summary>
    private void RefreshGearItems()
    {
        var glove_list = MaldivesInventory.GetItems(GameItemCategory.GEAR);
        var sortingList = new System.Collections.Generic.List<GearItem>();
        for (int i = 0; i < glove_list.Count; i++)
        {
            if(glove_list[i] == null) continue;

            var gear = GameItemTable.Instance.GetGear(glove_list[i].id);
            // Shop type and main option type are compared as ints, so their numeric values must
            // line up.
            if (_manageType == eGloveShopType.ALL || (int)_manageType == (int)gear.mainOptionType)
                sortingList.Add(glove_list[i] as GearItem);
        }

        //정렬방식이 노말 레어 방식이 아니면 레어 방식으로 정렬 
        UIGloveShopTap.eSortOrder tempSort = _rootPanel.currentSortOrder;
        if (_rootPanel.currentSortOrder != UIGloveShopTap.eSortOrder.GRADE_ASC)
            tempSort = UIGloveShopTap.eSortOrder.GRADE_DESC;

        Sort(sortingList, tempSort);
        gloveItems = new long[sortingList.Count];
        gloveItemIndices = new Dictionary<long, int>();
        for (int i = 0; i < sortingList.Count; ++i)
        {
            gloveItems[i] = sortingList[i].sn;
            gloveItemIndices[sortingList[i].sn] = i;
        }

        // The scroll size is the inventory capacity rather than the glove count, so empty slots
        // show; one more row is added when a next expansion step exists.
        int itemCount = MonoSingleton<PCDataManager>.instance.InventoryMaxCount;
        var costItem = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem((byte)itemCount);
        if (costItem != null)
            ++itemCount;
          
        scrollview.Initialization(itemCount, OnScrolling);
    }

    /// <summary>
    /// Same build as RefreshGearItems, but it skips unsellable gloves, uses the tab's sort order
    /// unchanged and adds no expansion row.
    /// </summary>
    private void RefreshSellGearItems()
    {
        var gemItemList = MaldivesInventory.GetItems(GameItemCategory.GEAR);
        var sortingList = new System.Collections.Generic.List<GearItem>();

        for (int i = 0; i < gemItemList.Count; i++)
        {
            if (gemItemList[i] == null) continue;

            var glove = gemItemList[i] as GearItem;

            if (!CheckSellPossible(glove)) continue;

            var gear = GameItemTable.Instance.GetGear(gemItemList[i].id);
            if (_manageType == eGloveShopType.ALL || (int)_manageType == (int)gear.mainOptionType)
                sortingList.Add(glove);
        }
        Sort(sortingList, _rootPanel.currentSortOrder);
        gloveItems = new long[sortingList.Count];
        gloveItemIndices = new Dictionary<long, int>();
        for (int i = 0; i < sortingList.Count; ++i)
        {
            gloveItems[i] = sortingList[i].sn;
            gloveItemIndices[sortingList[i].sn] = i;
        }

        int itemCount = MonoSingleton<PCDataManager>.instance.InventoryMaxCount;
        scrollview.Initialization(itemCount, OnScrolling);

        //만약 선택된 글러브가 있었다면 첫 아이템으로 포커스를 맞춰준다.
        if (sortingList.Count > 0 && currentItem != null)
        {
            // If a glove was selected, the first sellable glove is scrolled to and applied, and
            // then the selection is cleared.
            OnAutoScrollAndSelect(sortingList[0].sn);
            currentItem = null;
        }
    }

    /// <summary>
    /// One mark per slot is reused: it is hidden on whatever row held it, then reparented to this
    /// row and centered. The first time a slot is seen, its mark is created from the GloveEquipMark
    /// prefab.
    /// </summary>
    private void RefreshEquipObject(Transform parent, int slotIdx)
    {
        SetDeactiveEquipMark(parent);

        if (equipObjs != null && slotIdx < equipObjs.Length && equipObjs[slotIdx] != null)
        {
            equipObjs[slotIdx].SetActive(true);
            equipObjs[slotIdx].transform.parent = parent;
            equipObjs[slotIdx].transform.localPosition = Vector3.zero;

        }
        else
        {
            string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveEquipMark");
            equipObjs[slotIdx] = GameObjectUtils.AttatchObject(parent, prefabPath);
            equipObjs[slotIdx].GetComponent<UIGloveEquipMark>().Init(slotIdx, -1);
        }


    }

    /// <summary>
    /// Hides every equip mark currently parented to the given row, so a recycled row shows no stale
    /// mark.
    /// </summary>
    private void SetDeactiveEquipMark(Transform targetObj)
    {
        if (equipObjs != null && equipObjs.Length > 0)
        {
            for (int i = 0; i < equipObjs.Length; i++)
            {
                if (equipObjs[i] == null)
                {
                    continue;
                }
                if (equipObjs[i].transform.parent.Equals(targetObj))
                {
                    equipObjs[i].SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 인벤토리 확장시
    /// </summary>
    public void OnInventoryExpansion(UIGloveShopListItem clickObject)
    {
        // The expansion purchase itself is handled by the root tab.
        _rootPanel.PurchaseInventory();
    }
    /// <summary>
    /// 리스트안의 버튼을 눌렀을때 불리는 부분, 
    /// </summary>
    /// <param name="clickObject"></param>
    public void OnListItemClick(UIGloveShopListItem clickObject)
    {
        // Order of steps: set the selection, refresh the tab's new-item markers, handle the click
        // for the current mode, then apply the glove to the player.
        if (clickObject == null)
            return;
        currentItem = clickObject.Item;

        _rootPanel.RefreshNewIcon();
        _rootPanel.RefreshNewItemCount();
        if (_rootPanel.ManageMode == UIGloveShopTap.eManageMode.MANAGE_MODE)
        {
            UpdateSelectGearItem(clickObject);
        }
        else
        {
            _rootPanel.RightView.OnShow(clickObject.Item.sn, UIGearDetailView.eSelect.LIST_ITEM);
        }
        MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
    }

    private void OnGloveManageQuit()
    {
        MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, currentItem);
    }

    /// <summary>
    /// 판매하기 기어 선택.
    /// </summary>
    /// <param name="listItem"></param>
    private void UpdateSelectGearItem(UIGloveShopListItem listItem)
    {
        {
            // Each click toggles membership: a glove already in the list is removed and its price
            // subtracted, otherwise it is added. Selecting gloves priced 100 and 250 gives 350;
            // clicking the first again leaves 250.
            var gear = GameItemTable.Instance.GetItemData(listItem.Item.id) as GearItemData;
            if (gear == null)
                return;
            if (_sellGloveList.Contains(currentItem))
            {
                listItem.SetSelectMark(false);
                _sellGloveList.Remove(currentItem);
                _sellCostGold -= CommonLogicFunc.GetGloveSellCost(currentItem, gear);
            }
            else
            {
                listItem.SetSelectMark(true);
                _sellGloveList.Add(currentItem);
                _sellCostGold += CommonLogicFunc.GetGloveSellCost(currentItem, gear);
            }
        }

        if (_rootPanel != null)
        {
            // In clan mode the shown cost is the gold total times the rate, truncated: 350 at a
            // rate of 0.5 shows 175. The stored total stays in gold.
            if (IsClanMode)
                _rootPanel.OnChangeSellCost((long)(_sellCostGold * gloveToBlockGoldRate));
            else
                _rootPanel.OnChangeSellCost(_sellCostGold);
        }
    }

    /// <summary>
    /// Rebuilds the manage list, then scrolls back to the current selection if there is one.
    /// </summary>
    private void OnRefreshGloveList()
    {
        RefreshGearItems();

        if (currentItem != null)
            OnAutoScrollAndSelect(currentItem.sn);
    }
}
