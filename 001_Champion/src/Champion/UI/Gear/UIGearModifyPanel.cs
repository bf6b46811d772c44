/*
 * Drives the gear management screen, where the player browses owned gloves and armor, filters them
 * by category, equips or unequips them and buys inventory space. OnEnter builds the category maps,
 * fills the two sort popups with counted labels and hands an intent to the scrolling gear panel.
 * It then picks the glove or armor tab, optionally preselecting an item passed through the game
 * context. Tab switches, sort changes and several server callbacks end in Refresh, which reads the
 * active popup into currentSortOrder and reloads the gear list with the matching filter. Two
 * detail views are created lazily from a prefab and route their equip and unequip clicks back into
 * this panel.
 */
#region Using
using System;
using System.Collections.Generic;

using UnityEngine;

using Champion;
using Champion.UI;
using Evdebex;
using Evdebex.Constants;
using Evdebex.UserData;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using Champion.UI.Gear;
#endregion

/// <summary>
/// 아이템 UI관리자.
/// </summary>
public class UIGearModifyPanel : UIPanelActivity
{   
    /// <summary>
    /// Handed to the camera as its drag target when the management list is set up; when unassigned,
    /// no drag target is set.
    /// </summary>
    [SerializeField]
    private UIDragView _dragView;

    /// <summary>
    /// Shows the used and maximum inventory counts, rewritten on every Refresh for either tab.
    /// </summary>
    [SerializeField]
    private UILabel _inventoryCount;
#region GloveList

    /// <summary>
    /// Glove category popup; each item's data is its position in the glove map, and Refresh reads
    /// it back as the sort order.
    /// </summary>
    [SerializeField]
    private UIPopupList _sortGloveOrder;

    [SerializeField]
    private UILabel _sortOrderGloveLabel;
#endregion

#region ArmorList

    /// <summary>
    /// Armor category popup; its items carry positions offset by five so they follow the glove
    /// entries.
    /// </summary>
    [SerializeField]
    private UIPopupList _sortArmorOrder;

    [SerializeField]
    private UILabel _sortOrderArmorLabel;
#endregion

#region DetailView
    [Header("Detail View")]
    [SerializeField]
    private GameObject detailViewPrefab;

    /// <summary>
    /// Spawn points for the detail views: index 0 hosts the left view and index 1 the right one.
    /// </summary>
    [SerializeField]
    private Transform[] detailViewSpawns;
#endregion


    /// <summary>
    /// 장갑, 방어구 관리용 패널
    /// </summary>
    [SerializeField]
    private UIGearManagePanel _scrollGearPanel;
#region Menu State

    /// <summary>
    /// Tab buttons indexed by eMenuMode value; SetMenu highlights only the one whose index equals
    /// the chosen mode.
    /// </summary>
    [SerializeField]
    private UIGearMenuButton[] _menuButton;

    /// <summary>
    /// One sort panel per tab, shown only at the index matching the current menu mode.
    /// </summary>
    [SerializeField]
    private GameObject[] _menuSort;
#endregion

    [SerializeField]
    private UINotificationIcon[] newIconMenus;

    [SerializeField]
    private UIButton _inventoryPurchaseButton;

    /// <summary>
    /// Shown by SetGearListCount only when the list reports zero entries.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject _notGearNotice = null;

    /// <summary>
    /// Created on first access through LeftView and RightView; they stay null if the matching spawn
    /// is missing.
    /// </summary>
    private Champion.UI.Gear.UIGearDetailView leftView = null;
    private Champion.UI.Gear.UIGearDetailView rightView = null;

    public Champion.UI.Gear.UIGearDetailView LeftView
    {
        get 
        {
            // Creation is retried on every access while the view is still null, so a missing spawn
            // makes each access return null.
            if (leftView == null)
                leftView = CreateDetailView(0);

            return leftView;
        }
    }

    public Champion.UI.Gear.UIGearDetailView RightView 
    {
        get 
        {
            if (rightView == null)
                rightView = CreateDetailView(1);

            return rightView;
        }
    }

    /// <summary>
    /// Instantiates the detail view prefab under the spawn at the given index and wires its events
    /// to this panel; returns null when the spawn array is missing, too short or holds null at that
    /// index.
    /// </summary>
    private Champion.UI.Gear.UIGearDetailView CreateDetailView(int index)
    {
        Transform spawn = null;
        if (detailViewSpawns != null && index < detailViewSpawns.Length)
            spawn = detailViewSpawns[index];

        if (spawn == null)
            return null;

        Champion.UI.Gear.UIGearDetailView view = GameObjectUtils.AttatchObject<Champion.UI.Gear.UIGearDetailView>(spawn, detailViewPrefab);
        if (view != null)
        {
            // Removing the handlers before adding them keeps each one subscribed only once, even
            // if the same view were wired again.
            view.Closed -= OnDetailViewClosed;
            view.ClickEquip -= EquipGear;
            view.ClickUnequip -= UnEquipGlove;

            view.Closed += OnDetailViewClosed;
            view.ClickEquip += EquipGear;
            view.ClickUnequip += UnEquipGlove;
        }

        return view;
    }

#region Sort Category
    public eSortOrder currentSortOrder = eSortOrder.GLOVE_ALL;

    /// <summary>
    /// Maps a display name from GetCategoryName to its sort order; it is rebuilt only while it is
    /// null or empty.
    /// </summary>
    private Dictionary<string, eSortOrder> _sortOrderGloveMap;
    private Dictionary<string, eSortOrder> SortOrderGloveMap
    {
        get
        {
            // Built lazily, so OnSettingGearManagementPanel can enumerate it before OnEnter's
            // explicit setup calls run.
            if (_sortOrderGloveMap == null)
                OnSettingGloveCategory();
            return _sortOrderGloveMap;
        }
    }

    private Dictionary<string, eSortOrder> _sortOrderArmorMap;
    private Dictionary<string, eSortOrder> SortOrderArmorMap
    {
        get
        {
            if (_sortOrderArmorMap == null)
                OnSettingArmorCategory();
            return _sortOrderArmorMap;
        }
    }
#endregion

    /// <summary>
    /// Filter derived from currentSortOrder in Refresh and passed to the scroll panel through the
    /// entry intent.
    /// </summary>
    private eGearManagementType _currentShopType = eGearManagementType.ALL;

    private void OnDetailViewClosed(GearItem gear)
    {
        
    }

#region UIPanel 재정의 함수
    /// <summary>
    /// 패널이 진입이벤트시.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        UILayerTextureCache.AddUIPanelLayer(this.name);
        
        // If detail view is still opended, close it.
        CloseDetailViews();

        // The popups are emptied before refilling, because OnSettingGearManagementPanel appends
        // items and each new entry would otherwise add every category a second time.
        this._sortGloveOrder.Clear();
        this._sortArmorOrder.Clear();

        OnSettingGearManagementPanel();
        // By now the maps already exist from the enumeration above, so these calls leave them
        // unchanged.
        OnSettingGloveCategory();
        OnSettingArmorCategory();
        UIGearManagePanel.InitSellCost();
        UIGearManagePanel.InitDecompositionCoast();

        //첫 진입시는 스타리스트부터 로딩을 하게.
        Intent _intent = new Intent();
        _intent["ROOT_PANEL"] = this;
        _intent["GEAR_SHOP_TYPE"] = _currentShopType;
        _intent["IS_MANAGEMENT"] = false;
        // The list starts with IS_MANAGEMENT false and the shop type from the last Refresh, which
        // is ALL on first entry.
        _scrollGearPanel.OnEnterPanel(_intent);

        eMenuMode _mode = eMenuMode.GLOVE_MODE;
        // Expects the current game mode to be a GearModifyMode or null; an explicit cast of any
        // other mode type throws InvalidCastException.
        GearModifyMode _gear = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if (_gear != null)
        {
            _mode = _gear.menuMode;
        }

        GearItem selected_item = null;
        Intent context = MonoSingleton<GameManager>.instance.GetContext();
        // An item serial in the game context overrides the tab: a glove opens the glove tab and an
        // armor piece the armor tab. Any other gear type, or a serial with no matching item, keeps
        // the mode from above.
        if(context != null && context.Contains("ItemSn"))
        {
            long sn = context.GetValue<long>("ItemSn");
            selected_item = MaldivesInventory.GetItem(GameItemCategory.GEAR, sn) as GearItem;
            if(selected_item != null)
            {
                switch (selected_item.GearType)
                {
                case GearItemType.GLOVE:
                    _mode = eMenuMode.GLOVE_MODE;
                    break;
                case GearItemType.ARMOR:
                    _mode = eMenuMode.ARMOR_MODE;
                    break;
                default:
                    break;
                }
            }
        }
        //  Enter시에 로드된 SortOrder는 각각 Glove와 Armor의 All이 해당됨. 
        SetMenu(_mode);
        
        // The selection is applied only after SetMenu has switched to the item's tab and reloaded
        // its list.
        if(selected_item != null)
        {
            _scrollGearPanel.Select(selected_item.sn);
        }
    }

    public override void OnExit()
    {
        // Removes the layer under gameObject.name, which for a component is the same name that
        // OnEnter registered through this.name.
        MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
        //다른패널 진입전 상태값을 원상복구 시킴.
        UILayerTextureCache.RemoveUIPanelLayer(this.gameObject.name);
    }
#endregion

#region 장갑 리스트 정리
    private void OnSettingGloveCategory()
    {
        if (_sortOrderGloveMap == null || _sortOrderGloveMap.Count == 0)
        {
            // A collection initializer throws ArgumentException on duplicate keys, so each
            // category must yield a distinct display name.
            _sortOrderGloveMap = new Dictionary<string, eSortOrder>()
            {
                {eSortOrder.GLOVE_ALL.GetCategoryName(), eSortOrder.GLOVE_ALL},
                {eSortOrder.GLOVE_MEGAPUNCH.GetCategoryName(), eSortOrder.GLOVE_MEGAPUNCH},
                {eSortOrder.GLOVE_JAB.GetCategoryName(), eSortOrder.GLOVE_JAB},
                {eSortOrder.GLOVE_HOOK.GetCategoryName(), eSortOrder.GLOVE_HOOK},
                {eSortOrder.GLOVE_UPPERCUT.GetCategoryName(), eSortOrder.GLOVE_UPPERCUT},
            };
        }
    }
#endregion

#region 방어구 리스트 정리
    private void OnSettingArmorCategory()
    {
        if (_sortOrderArmorMap == null || _sortOrderArmorMap.Count == 0)
        {
            _sortOrderArmorMap = new Dictionary<string, eSortOrder>()
            {
                {eSortOrder.ARMOR_ALL.GetCategoryName(), eSortOrder.ARMOR_ALL},
                {eSortOrder.ARMOR_HP.GetCategoryName(), eSortOrder.ARMOR_HP},
                {eSortOrder.ARMOR_DEF.GetCategoryName(), eSortOrder.ARMOR_DEF},
            };
        }
    }
#endregion

#region 매니지먼트 관리

    /// <summary>
    /// 장갑, 방어구 매니지먼트 리스팅.
    /// </summary>
    private void OnSettingGearManagementPanel()
    {
        // Each popup item's data is its position in the map's enumeration, not the map's value.
        // Refresh casts that position back to eSortOrder, so a selection reaches the intended
        // category only while the enumeration order and the enum numbering agree.
        int index = 0;
        foreach (var kv in SortOrderGloveMap)
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType(kv.Value);
            string display_name = kv.Key;
            
            // Example: three counted jab gloves turn the label into the category name followed by
            // "(3)", while a count of zero leaves the bare name.
            int count = CheckItemCount(type);
            if(count > 0)
                display_name += string.Format("({0})", count);

            this._sortGloveOrder.AddItem(display_name, (eSortOrder)index);
            index++;
        }

        index = 0;
        foreach (var kv in SortOrderArmorMap) 
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType(kv.Value);
            string display_name = kv.Key;

            int count = CheckItemCount(type);
            if (count > 0)
                display_name += string.Format("({0})", count);

            // The offset of 5 places the armor positions at 5, 6 and 7, after the five glove
            // positions 0 to 4.
            this._sortArmorOrder.AddItem(display_name, (eSortOrder)(index + 5)); //enum형으로 강제해서 등록 했지만 실제 idx값은 int형.
            index++;
        }

        MonoSingleton<GameModeManager>.instance.ApplyCameraMode("GloveShop");
        if (_dragView != null)
            MonoSingleton<CameraExtension>.instance.SetCameraDragTarget(_dragView);
        
        //최초 입장시 글러브 리스트 갱신 요청.
        if (MonoSingleton<GameItemManager>.instance.needRefreshGloves)
        {
            // The callback refreshes the list once the server returns the updated gloves.
            MonoSingleton<GameItemManager>.instance.RequestRefreshGloves(() =>
            {
                Refresh();
            });
        }
    }

    /// <summary>
    /// Asks the cost table for the next expansion tier above the current maximum; null means no
    /// tier is left, so a limit popup is shown instead of the purchase popup.
    /// </summary>
    public void PurchaseInventory()
    {
        InventoryCostItem item = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
        if(item == null)
        {
            UIPopupUtil.ShowCommonPopup(
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Title"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Desc"));
            return;
        }

        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Title");
        // The description is formatted with how many slots this tier adds, and the popup charges
        // its price; the callback then runs Refresh, which updates the count label and the
        // purchase button.
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesInvenExpend_PurchaseGuide_Desc", item.DeltaCount);

        UIPopupShortcut.ShowInventoryPurchasePopup(title, desc, item.Price, () =>
        {
            Refresh();
        });
    }

    /// <summary>
    /// Counts owned gear whose main option type, cast to the management type, equals the given
    /// type, skipping null entries and material items.
    /// </summary>
    private int CheckItemCount(eGearManagementType type)
    {
        List<GearItem> gears = new List<GearItem>();

        List<GameItem> myGears = MaldivesInventory.GetItems(GameItemCategory.GEAR);
        for (int i = 0; i < myGears.Count; i++)
        {
            if (myGears[i] == null)
                continue;

            GearItemData data = GameItemTable.Instance.GetGear(myGears[i].id);
            if ((eGearManagementType)data.mainOptionType != type)
                continue;

            if ((myGears[i] as GearItem).IsMaterialItem)
                continue;

            // Non-hand gear is counted only above rarity 1, while hand gear counts at any rarity;
            // for example, a rarity-1 armor piece is left out but a rarity-1 glove is counted.
            if (data.rarity > 1 || data.mainOptionType == MainOptionType.HAND)// 장갑은 노멀도 보여줘야한다.
                gears.Add(myGears[i] as GearItem);
        }

        return gears.Count;
    }
#endregion

#region NewIcon

    public void RefreshNewIcon()
    {
    }
#endregion

#region 외부이벤트 연결
    /// <summary>
    /// Switches to the sell game mode, passing IS_SELL as false in the intent.
    /// </summary>
    public void OnSell()
    {
        Intent _intent = new Intent();
        _intent["IS_SELL"] = false;
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearSellMode, _intent);
    }

    public void OnGearMaterial()
    {
        Intent _intent = new Intent();
        UIPopupUtil.ShowPopup("GradeUpMaterialPopup", _intent, true);
    }

    public void EquipGear(GearItem gear)
    {
        if (gear == null)
            return;
        
        if (MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(gear.sn) == null)
            return;

        GearModifyMode _mode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        // The active tab, not the gear's own type, decides whether glove or armor slots are
        // searched.
        bool glove_or_armor = _mode.menuMode == eMenuMode.GLOVE_MODE;
        //동일타입이 있는지 체크.
        GearSlotItem same_glove = CheckSameTypeGear(gear, glove_or_armor);
    }

    /// <summary>
    /// 장착 중인 장비 중 같은 장비가 있는지 반환, 없으면 null
    /// </summary>
    /// <param name="target"></param>
    /// <param name="glove"></param>
    /// <returns></returns>
    public GearSlotItem CheckSameTypeGear(GearItem target, bool glove)
    {
        // Searches the three glove slots or the two armor slots in order and returns the first
        // slot holding a different item with the same main option type, so the lowest matching
        // slot wins. Example: the target is a jab glove, GLOVE_1 is empty and GLOVE_2 holds
        // another jab glove, so the GLOVE_2 slot is returned.
        GearItemData target_data = GameItemTable.Instance.GetGear(target.id);
        GearSlotType[] all_slot = null;
        if (glove)
        { 
            all_slot = new GearSlotType[] { GearSlotType.GLOVE_1, GearSlotType.GLOVE_2, GearSlotType.GLOVE_3 };
        }
        else
        {
            all_slot = new GearSlotType[] { GearSlotType.ARMOR_1, GearSlotType.ARMOR_2 };
        }

        foreach (var slot_idx in all_slot)
        {
            //현재 슬롯에 착용중인 장갑
            //Fix: 메모리값으로만 조회하면 슬롯에 착용중인 아이템을 체크하지 못하는 경우가 생김.
            GearSlotItem cur_slot = MonoSingleton<GameItemManager>.instance.GetGearSlot((byte)slot_idx);
            if (cur_slot == null)
                continue;

            GearItem cur_glove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(cur_slot.GloveSn);
            if (cur_glove == null)
                continue;
            
            // The target may already sit in one of these slots; it is skipped so it never counts
            // as its own duplicate.
            if(cur_glove.sn == target.sn)
            {
                continue;
            }
            
            GearItemData cur_glove_data = GameItemTable.Instance.GetItemData(cur_glove.id) as GearItemData;
            if (target_data.mainOptionType == cur_glove_data.mainOptionType)
            {
                return cur_slot;
            }
        }

        return null;
    }

    private void OnEquipGear(GearItem glove, bool gloveMenu, GearSlotItem sameItem)
    {
    }

    private void ShowSameTypeInfoPopup(GearItem curGlove, GearSlotItem slot)
    {
        Intent _intent = new Intent();
        // Confirming the popup equips the new glove directly into the conflicting slot; the popup
        // also gets the slot's current item as PREV_GLOVE and the slot index as an int.
        UIPopupActivity.OnClickAction _action = () =>
        {
            this.OnEquipGloveImmediately(curGlove, slot);
        };

        _intent["ON_OK"] = _action;
        _intent["PREV_GLOVE"] = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(slot.GloveSn);
        _intent["CUR_GLOVE"] = curGlove;
        _intent["SLOT_IDX"] = (int)slot.SlotIdx;
        UIPopupUtil.ShowPopup("GloveSlotChangePopup", _intent, true);
    }

    /// <summary>
    /// 기본 장갑이면 해제 불가 안내 팝업을 띄우고 false를 반환.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool CheckEquipSubGlove(GearItem item)
    {
        // The default glove id is read from the constant table and cast to int before it is
        // compared with the item id.
        if (item.id == (int)ConstantTable.Instance[ConstantsType.DEFAULT_GLOVE_ID])
        {
            UIPopupUtil.ShowCommonPopup(
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DefaultGlovesUnEquip_Title"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DefaultGlovesUnEquip_Des"),
                true, null);
            return false;
        }
        
        return true;
    }

    private void OnEquipGloveImmediately(GearItem glove, GearSlotItem slot)
    {
        // Asks the server to put the item into the given slot; only success leads to Refresh, and
        // both failure branches return without reloading the list.
        MonoSingleton<GameItemManager>.instance.RequestEquipGearSlot(slot.SlotIdx, glove.sn, (result, change_slot) =>
        {
            // Error 45004 is handed to CheckGloveCost with the same serial and slot, and every
            // other error shows the generic server failure popup.
            if(result.isSuccess == false)
            {
                if(result.errorCode == 45004)
                {
                    //교체중인 장갑이 슬롯이 이미 차었으면 장착중인 장갑과 교체
                    MonoSingleton<GameItemManager>.instance.CheckGloveCost(glove.sn, slot.SlotIdx);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result, null, 0);
                }
                return;
            }

            Refresh();
        });
    }

    /// <summary>
    /// Does nothing for null, for the main glove, or for gear that is not found in any slot;
    /// otherwise asks the server to empty that slot.
    /// </summary>
    public void UnEquipGlove(GearItem glove)
    {
        if (glove == null)
            return;
        
        if (MonoSingleton<GameItemManager>.instance.IsMainGlove(glove))
            return;

        GearSlotItem cur_slot = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(glove.sn);
        if (cur_slot == null)
            return;
        
        MonoSingleton<GameItemManager>.instance.RequestReleaseGloveSlot(cur_slot.SlotIdx, (result, changed_slot) =>
        {
            // The callback does not look at the result. Reading LeftView here can create that view
            // if it did not exist yet, and Refresh runs only when a left view exists.
            if (LeftView != null)
            {
                LeftView.Close();
                Refresh();
            }
        });
    }
#endregion

#region 리프레시.
    public override void Refresh()
    {
        // The mode is looked up by type instead of being taken as the current mode; when none is
        // found, the labels, count text and sort order stay as they were.
        GearModifyMode _gear = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode);
        if (_gear != null)
        {
            if (_gear.menuMode == eMenuMode.GLOVE_MODE)
            {
                _sortOrderGloveLabel.text = this._sortGloveOrder.value;
                // Counts every gear item in the inventory, unlike the filtered counts of
                // CheckItemCount; for example, 42 items and a maximum of 50 go into the rate
                // format as 42 and 50.
                _inventoryCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount(GameItemCategory.GEAR), MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                // A popup with no data leaves currentSortOrder at its previous value, which is
                // GLOVE_ALL on first use.
                if (_sortGloveOrder.data != null)
                    currentSortOrder = (eSortOrder)_sortGloveOrder.data;
            }
            else if (_gear.menuMode == eMenuMode.ARMOR_MODE)
            {
                _sortOrderArmorLabel.text = this._sortArmorOrder.value;
                _inventoryCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount(GameItemCategory.GEAR), MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                if (_sortArmorOrder.data != null)
                    currentSortOrder = (eSortOrder)_sortArmorOrder.data;
            }            
        }
        // The shop type derived here is what the next OnEnter passes to the scroll panel.
        _currentShopType = MonoSingleton<GameItemManager>.instance.GetGearShopType(currentSortOrder);

        //신규아이템 갱신.
        RefreshNewIcon();

        // After the list reload, the purchase button is enabled only while the cost table has a
        // tier above the current maximum.
        RefreshRightPanel(currentSortOrder);

        //창고갯수 제한에 Purchase버튼 노출 유무.
        if (_inventoryPurchaseButton != null)
            _inventoryPurchaseButton.isEnabled = (BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount) != null);
    }

    /// <summary>
    /// Maps a sort order to a scroll panel filter; both ALL orders, and any value outside the
    /// listed ones, reload without a filter.
    /// </summary>
    private void RefreshRightPanel(eSortOrder sort)
    {
        switch (sort)
        {
            case eSortOrder.GLOVE_ALL:
                _scrollGearPanel.RefreshGearItems();
                break;
            case eSortOrder.GLOVE_MEGAPUNCH:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.MEGA_PUNCH);
                break;
            case eSortOrder.GLOVE_UPPERCUT:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_UPPERCUT);
                break;
            case eSortOrder.GLOVE_JAB:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_JAB);
                break;
            case eSortOrder.GLOVE_HOOK:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_HOOK);
                break;
            //방어구
            case eSortOrder.ARMOR_ALL:
                _scrollGearPanel.RefreshGearItems();
                break;
            case eSortOrder.ARMOR_HP:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.HP);
                break;
            case eSortOrder.ARMOR_DEF:
                _scrollGearPanel.RefreshGearItems(eGearManagementType.DEF);
                break;
            default:
                _scrollGearPanel.RefreshGearItems();
                break;
        }
    }

#endregion
	
    public void OnClickLeftGloves()
    {
        SetMenu(eMenuMode.GLOVE_MODE);
    }

    public void OnClickLeftGears()
    {
        SetMenu(eMenuMode.ARMOR_MODE);
    }

    /// <summary>
    /// Reading LeftView and RightView creates any view not made yet, so the first call builds both
    /// views before closing them.
    /// </summary>
    public void CloseDetailViews()
    {
        if (LeftView != null)
        {
            LeftView.Close();
        }

        if (RightView != null)
        {
            RightView.Close();
        }
    }

    /// <summary>
    /// Closes the detail views and marks the tab button and sort panel whose index equals the mode
    /// value. It then records the mode on the current GearModifyMode, reloads the list and calls
    /// Refresh, so the newly visible popup's selection drives the filter.
    /// </summary>
    public void SetMenu(eMenuMode menu)
    {
        CloseDetailViews();
        
        // Tab names in button order; button i takes entry i, so the list needs at least as many
        // entries as _menuButton has buttons.
        List<string> strings = new List<string>();

        strings.Add("Common_EquipType_Glove");
        strings.Add("Common_EquipType_Armor");
        strings.Add("Common_EquipType_VIP");


        for (int i = 0; i < this._menuButton.Length; i++)
        {
            bool on = i == (int)menu ? true : false;
            this._menuButton[i]._background.SetActive(on);

            if (on)
            {
                // The active tab uses the On format and every other tab the Off format, each
                // wrapping the localized tab name.
                this._menuButton[i]._label.text =  BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipManage_On_TabButton", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(strings[i]));
            }
            else
            {
                this._menuButton[i]._label.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_EquipManage_Off_TabButton", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(strings[i]));
            }
        }

        for (int i = 0; i < this._menuSort.Length; i++)
        {
            this._menuSort[i].SetActive(i == (int)menu ? true : false);
        }

        GearModifyMode _mode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if (_mode != null)
        {
            _mode.SetMenuMode(menu);
        }
        this._scrollGearPanel.OnRefreshGearList();
        //정렬을 초기화해줌.
        Refresh();
    }

    public void OnChangeSortOrder()
    {
        Refresh();
    }

    /// <summary>
    /// Takes the number of list entries; zero shows the empty notice and any other count hides it.
    /// </summary>
    public void SetGearListCount(int count)
    {


        this._notGearNotice.SetActive(count == 0);
    }

}

namespace Champion.UI.Gear
{
    /// <summary>
    /// Groups a duration with an effect object and an option object.
    /// </summary>
    public class GearOptionResult
    {
        public float duration;
        public GameObject effect;
        public GameObject option;
    }
}
