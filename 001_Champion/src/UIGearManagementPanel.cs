/*
 * Drives the gear management screen: two tabs, for gloves and armor, each with a category popup
 * and equip slots, plus one shared scrolling gear list. OnEnter fills the category popups with
 * per-type item counts and enters the list panel. It then picks the tab from the current game
 * mode, or from an ItemSn in the game context, and selects that item. Equip and unequip start in
 * the lazily created detail views, pass through the slots' equip mode and end in server requests
 * whose replies call Refresh. Refresh reads the active tab's popup into currentSortOrder, which
 * filters the list, and updates the inventory count and purchase button.
 */
using System.Collections.Generic;

using TelteRex;
using Champion.UI;
using Evdebex.UserData;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Constants;
using Evdebex.GearSet;

using UnityEngine;
using Evdebex;
using Champion.UI.Gear;

public class UIGearManagementPanel : UIPanelActivity
{
    [SerializeField]
    UIDragView _dragView = null;

    [SerializeField]
    UILabel _inventoryCount = null;

    [SerializeField]
    UIPopupList _sortGloveOrder = null;

    [SerializeField]
    UILabel _sortOrderGloveLabel = null;

    [SerializeField]
    UIPopupList _sortArmorOrder = null;

    [SerializeField]
    UILabel _sortOrderArmorLabel = null;

    [SerializeField]
    UIGearSlot _gloveSlot = null;

    public UIGearSlot GloveSlot
    {
        get { return _gloveSlot; }
    }

    [SerializeField]
    UIGearSlot _armorSlot = null;

    public UIGearSlot ArmorSlot
    {
        get { return _armorSlot; }
    }

    bool IsClanMode
    {
        get
        {
            return (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanDefenseGloveMode);
        }
    }

    [Header("Detail View")]
    [SerializeField]
    GameObject detailViewPrefab;

    [SerializeField]
    Transform[] detailViewSpawns;

    /// <summary>
    /// Created on first access from spawn point 0. While creation returns null, the getter retries
    /// on every access, so callers null-check the result.
    /// </summary>
    public Champion.UI.Gear.UIGearDetailView LeftView
    {
        get
        {
            if (leftView == null)
            {
                leftView = CreateDetailView(0);
            }
            return leftView;
        }
    }

    /// <summary>
    /// Same lazy creation as LeftView, using spawn point 1.
    /// </summary>
    public Champion.UI.Gear.UIGearDetailView RightView
    {
        get
        {
            if(rightView == null)
            {
                rightView = CreateDetailView(1);
            }
            return rightView;
        }
    }

    Champion.UI.Gear.UIGearDetailView leftView;
    Champion.UI.Gear.UIGearDetailView rightView;

    /// <summary>
    /// Instantiates the detail view prefab under spawn point index (0 left, 1 right). Returns null
    /// when the spawn array is missing, too short, or holds a null entry at that index.
    /// </summary>
    private Champion.UI.Gear.UIGearDetailView CreateDetailView(int index)
    {
        Transform spawnPos = null;
        if(detailViewSpawns != null && index < detailViewSpawns.Length)
        {
            spawnPos = detailViewSpawns[index];
        }
        if(spawnPos == null)
        {
            return null;
        }
        var view = GameObjectUtils.AttatchObject<Champion.UI.Gear.UIGearDetailView>(spawnPos, detailViewPrefab);
        if(view != null)
        {
            // Removing the handlers before adding them keeps each one subscribed once, even if the
            // same view instance is wired again.
            view.Closed -= OnDetailViewClosed;
            view.ClickEquip -= EquipGear;
            view.ClickUnequip -= UnEquipGlove;

            view.Closed += OnDetailViewClosed;
            view.ClickEquip += EquipGear;
            view.ClickUnequip += UnEquipGlove;
        }
        return view;
    }

    [SerializeField]
    UIGearManagePanel _scrollGearPanel = null;

    [SerializeField]
    UIGearMenuButton[] _menuButton = null;

    [SerializeField]
    GameObject[] _menuSlot = null;

    [SerializeField]
    GameObject[] _menuSort = null;

    [SerializeField]
    Champion.UI.UINotificationIcon[] newIconMenus = null;

    
    /// <summary>
    /// Filter handed to the list panel on enter; Refresh recomputes it from currentSortOrder.
    /// </summary>
    eGearManagementType _currentShopType = eGearManagementType.ALL;

    [SerializeField]
    UIButton _inventoryPurchaseButton;

    /// <summary>
    /// Sort order of the active tab, taken from that tab's popup data. Refresh keeps the old value
    /// when the popup has no data.
    /// </summary>
    public eSortOrder currentSortOrder;
    Dictionary<string, eSortOrder> _sortOrderGloveMap;
    /// <summary>
    /// Builds the map lazily, so OnSettingGearManagementPanel can read it before OnEnter's explicit
    /// setup calls run.
    /// </summary>
    Dictionary<string, eSortOrder> SortOrderGloveMap
    {
        get
        {
            if(_sortOrderGloveMap == null)
            {
                OnSettingGloveCategory();
            }
            return _sortOrderGloveMap;
        }
    }

    Dictionary<string, eSortOrder> _sortOrderArmorMap;
    Dictionary<string, eSortOrder> SortOrderArmorMap
    {
        get
        {
            if(_sortOrderArmorMap == null)
            {
                OnSettingArmorCategory();
            }
            return _sortOrderArmorMap;
        }
    }

    /// <summary>
    /// Returns the slot row matching the closed gear to plain slot mode. Any gear type other than
    /// glove maps to the armor slots.
    /// </summary>
    void OnDetailViewClosed(GearItem gear)
    {
        if (gear == null) return;

        UIGearSlot slot = gear.GearType == GearItemType.GLOVE ? GloveSlot : ArmorSlot;
        if (slot != null)
        {
            slot.OnSlotMode();
        }
    }

    void OnEnable()
    {
        // Paired with RemoveUIPanelLayer in OnExit, under the same object name.
        UILayerTextureCache.AddUIPanelLayer(this.name);
    }

    public override void OnEnter()
    {

        base.OnEnter();

        // Reading the view properties here also creates both detail views on the first entry.
        CloseDetailViews();

        // Clearing first keeps each re-entry from appending the categories a second time.
        _sortGloveOrder.Clear();
        _sortArmorOrder.Clear();

        OnSettingGearManagementPanel();

        // The getters used above have already built both maps, so these calls only rebuild a map
        // that is empty.
        OnSettingGloveCategory();
        OnSettingArmorCategory();

        UIGearManagePanel.InitSellCost();
        UIGearManagePanel.InitDecompositionCoast();
        Intent intent = new Intent();
        intent["ROOT_PANEL"] = this;
        // The list panel receives the previous filter; SetMenu later calls Refresh, which derives
        // the current one.
        intent["GEAR_SHOP_TYPE"] = _currentShopType;
        intent["IS_MANAGEMENT"] = true;
        _scrollGearPanel.OnEnterPanel(intent);

        intent = new Intent();
        intent["ROOT_PANEL"] = this;

        // The glove tab is the fallback when there is no current gear management mode.
        eMenuMode mode = eMenuMode.GLOVE_MODE;
        var curMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if(curMode != null)
        {
            mode = curMode.menuMode;
        }


        var context = GameManager.instance.GetContext();
        GearItem gear = null;
        // An ItemSn in the game context overrides the tab with that item's own gear type, and the
        // item is selected once the list is built.
        if(context != null && context.Contains("ItemSn"))
        {
            long sn = context.GetValue<long>("ItemSn");

            gear = MaldivesInventory.GetItem(GameItemCategory.GEAR, sn) as GearItem;
            if(gear != null)
            {
                switch (gear.GearType)
                {
                case GearItemType.GLOVE: mode = eMenuMode.GLOVE_MODE; break;
                case GearItemType.ARMOR: mode = eMenuMode.ARMOR_MODE; break;
                }
            }
        }


        SetMenu(mode);

        if (gear != null)
        {
            // Selecting after SetMenu means the list has already been refreshed for the chosen
            // tab.
            _scrollGearPanel.Select(gear.sn);
        }
    }

    public override void OnExit()
    {
        // Applies the equipped glove as the screen is left.
        GameItemManager.instance.ApplyMyEquipGlove();

        UILayerTextureCache.RemoveUIPanelLayer(gameObject.name);
    }

    void OnSettingGloveCategory()
    {
        // Keys are the categories' display names and become the popup entries. Two orders sharing
        // a name would make the initializer throw ArgumentException.
        if (_sortOrderGloveMap == null || _sortOrderGloveMap.Count == 0)
        {
            _sortOrderGloveMap = new Dictionary<string, eSortOrder>()
            {
                { eSortOrder.GLOVE_ALL.GetCategoryName(), eSortOrder.GLOVE_ALL },
                { eSortOrder.GLOVE_MEGAPUNCH.GetCategoryName(), eSortOrder.GLOVE_MEGAPUNCH },
                { eSortOrder.GLOVE_JAB.GetCategoryName(), eSortOrder.GLOVE_JAB },
                { eSortOrder.GLOVE_HOOK.GetCategoryName(), eSortOrder.GLOVE_HOOK },
                { eSortOrder.GLOVE_UPPERCUT.GetCategoryName(), eSortOrder.GLOVE_UPPERCUT },
            };
        }
    }

    void OnSettingArmorCategory()
    {
        if(_sortOrderArmorMap == null || _sortOrderArmorMap.Count == 0)
        {
            _sortOrderArmorMap = new Dictionary<string, eSortOrder>()
            {
                { eSortOrder.ARMOR_ALL.GetCategoryName(), eSortOrder.ARMOR_ALL },
                { eSortOrder.ARMOR_HP.GetCategoryName(), eSortOrder.ARMOR_HP },
                { eSortOrder.ARMOR_DEF.GetCategoryName(), eSortOrder.ARMOR_DEF },
            };
        }
    }

    void OnSettingGearManagementPanel()
    {
        // Popup data comes from the enumeration position, not from map.Value: glove entries get 0
        // to 4, and armor entries are offset by 5, giving 5 to 7.
        int index = 0;
        foreach (var map in SortOrderGloveMap)
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType(map.Value);
            string name = map.Key;
            // A category with three matching items shows its name followed by (3); a count of zero
            // adds nothing.
            int count = CheckItemCount(type);
            if (count > 0)
            {
                name += string.Format("({0})", count);
            }

            _sortGloveOrder.AddItem(name, (eSortOrder)index);
            index++;
        }

        index = 0;
        foreach (var map in SortOrderArmorMap)
        {
            eGearManagementType type = MonoSingleton<GameItemManager>.instance.GetGearShopType(map.Value);
            string name = map.Key;
            int count = CheckItemCount(type);
            if (count > 0)
            {
                name += string.Format("({0})", count);
            }

            _sortArmorOrder.AddItem(name, (eSortOrder)(index + 5));
            index++;
        }

        // Switches the camera to the glove shop setup and, when a drag view is assigned, lets that
        // view drag the camera.
        MonoSingleton<GameModeManager>.instance.ApplyCameraMode("GloveShop");

        if(_dragView != null)
        {
            MonoSingleton<CameraExtension>.instance.SetCameraDragTarget(_dragView);
        }

        // When gloves are flagged for refresh they are requested again, and the screen refreshes
        // when the reply arrives.
        if(GameItemManager.instance.needRefreshGloves)
        {
            GameItemManager.instance.RequestRefreshGloves(()=>
            {
                Refresh();
            });
        }
    }

    public void PurchaseInventory()
    {
        // The next expansion tier is looked up from the current maximum. Null means no tier
        // remains, so only the limit popup is shown.
        var inventoryData = InventoryCostTable.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);

        if (inventoryData == null)
        {
            UIPopupUtil.ShowCommonPopup(
                StringTable.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Title"),
                StringTable.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Desc"));
            return;
        }

        string title = StringTable.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Title");
        // The description shows how many slots the tier adds, and the popup charges its price.
        // After the purchase, Refresh updates the count and the button.
        string desc = StringTable.Instance.Format("Popup_GlovesInvenExpend_PurchaseGuide_Desc", inventoryData.DeltaCount);
        UIPopupShortcut.ShowInventoryPurchasePopup(title, desc, inventoryData.Price, () =>
        {
            Refresh();
        });
    }

    /// <summary>
    /// Counts inventory gears whose table main option equals the given management type cast to
    /// MainOptionType. Null entries are skipped, and the list is used only for its Count.
    /// </summary>
    int CheckItemCount(eGearManagementType type)
    {
        List<GearItem> list = new List<GearItem>();
        var gears = MaldivesInventory.GetItems(GameItemCategory.GEAR);
        for (int i = 0; i < gears.Count; i++)
        {
            if (gears[i] == null)
                continue;
            GearItemData temp_data = GameItemTable.Instance.GetGear(gears[i].id);
            if (temp_data.mainOptionType == (MainOptionType)type)
                list.Add(gears[i] as GearItem);
        }
        
        return list.Count;
    }

    /// <summary>
    /// Refreshes every new-mark icon; does nothing when the array is unassigned.
    /// </summary>
    public void RefreshNewIcon()
    {
        if (newIconMenus == null)
            return;

        for(int i = 0; i < newIconMenus.Length; i++)
        {
            newIconMenus[i].Refresh();
        }
    }

    /// <summary>
    /// Leaves this screen for sell mode with IS_SELL set.
    /// </summary>
    public void OnSell()
    {
        Intent intent = new Intent();
        intent["IS_SELL"] = true;

        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearSellMode, intent);
    }

    public void OnGearMaterial()
    {
        Intent intent = new Intent();
        UIPopupUtil.ShowPopup("GradeUpMaterialPopup", intent, true);
    }

    /// <summary>
    /// Returns quietly when the gear is null or has no item data. The glove flag follows the active
    /// tab, not the gear's own type, so the item goes to the slot row shown on screen.
    /// </summary>
    public void EquipGear(GearItem gear)
    {
        if(gear == null)
        {
            return;
        }

        var gearData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(gear.sn);
        if (gearData == null)
            return;

        var curMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        bool glove = curMode.menuMode == eMenuMode.GLOVE_MODE;
        GearSlotItem findItem = CheckSameTypeGear(gear, glove);

        OnEquipGear(gear, glove, findItem);
    }
    
	// glove check when use sub glove
	public GearSlotItem CheckSameTypeGear(GearItem target, bool glove)
	{
		// Scans only the sub slots: GLOVE_2 to GLOVE_4, or ARMOR_2 and ARMOR_3. Returns the first
		// slot whose equipped gear is a different item with the target's main option type.
		// Example: if gear A is equipped in GLOVE_3 and shares B's main option, equipping B
		// returns GLOVE_3's slot item. Null means no such slot.
		GearItemData target_data = GameItemTable.Instance.GetGear(target.id);

		GearSlotType[] gearSlots = null;

		if (glove == true)
		{
			gearSlots = new GearSlotType[] { GearSlotType.GLOVE_2, GearSlotType.GLOVE_3, GearSlotType.GLOVE_4 };
		}
		else
		{
			gearSlots = new GearSlotType[] { GearSlotType.ARMOR_2, GearSlotType.ARMOR_3 };
		}

		for (int i = 0; i < gearSlots.Length; ++i)
		{
			// 서브 슬롯 확인
			GearSlotType slotType = gearSlots[i];

			// 슬롯의 정보 가져오기
			GearSlotItem slot_item = MonoSingleton<GameItemManager>.instance.GetGearSlot((byte)slotType);
			if (slot_item == null) { continue; }
			
			// 글러브 정보 가져오기
			GearItem slot_gear = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(slot_item.GloveSn);
			if (slot_gear == null) { continue; }

			// 글러브가 같은 글러브면 무시
			if (slot_gear.sn == target.sn) { continue; }

			// 글러브 데이터 가져오기
			GearItemData slot_gear_data = GameItemTable.Instance.GetItemData(slot_gear.id) as GearItemData;
			if (target_data.mainOptionType == slot_gear_data.mainOptionType)
			{
				return slot_item;
			}
		}

		return null;
	}

    /// <summary>
    /// Closes the left view and puts the matching slot row into equip mode. The server request is
    /// made only after the player picks a slot.
    /// </summary>
    void OnEquipGear(GearItem glove, bool gloveMenu, GearSlotItem sameItem)
    {
        if (LeftView != null)
        {
            LeftView.Close();
        }

        var gear = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(glove.sn);

        UIGearSlot slot = gloveMenu ? GloveSlot : ArmorSlot;

        slot.OnEquipMode(gloveMenu, gear, sameItem, (seleted_slot) =>
        {
            // Captured before the request, so the reply can tell whether this equip completed a
            // gear set.
            var currentSet = GameManager.player.GearSet;
            MonoSingleton<GameItemManager>.instance.RequestEquipGearSlot((byte)seleted_slot.SlotIndex, glove.sn, (result, change_slot) =>
            {
                if (!result.isSuccess)
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                    return;
                }

                Refresh();

                // tutorial
                MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("TutorialRefresh");
                // True only when the player had no set before and has one now; swapping from one
                // set to another stays false.
                bool gearSetChanged = (currentSet == null && GameManager.player.GearSet != null);
                slot.OnEquipSetGear(gearSetChanged);
            });
        });
    }

    /// <summary>
    /// OK in the popup equips the new glove into this slot directly, replacing PREV_GLOVE.
    /// </summary>
    void ShowSameTypeInfoPopup(GearItem curGlove, GearSlotItem slot)
    {
        Intent intent = new Intent();
        UIPopupActivity.OnClickAction onClick = () =>
        {
            OnEquipGloveImmediately(curGlove, slot);
        };

        intent["ON_OK"] = onClick;
        intent["PREV_GLOVE"] = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(slot.GloveSn);
        intent["CUR_GLOVE"] = curGlove;
        intent["SLOT_IDX"] = (int)slot.SlotIdx;

        UIPopupUtil.ShowPopup("GloveSlotChangePopup", intent, true);
    }

    /// <summary>
    /// Returns false and shows a popup for the default glove, whose id comes from the constant
    /// table; any other glove passes.
    /// </summary>
    bool CheckEquipSubGlove(GearItem item)
    {
        var constValue = ConstantTable.Instance;
        // 기본 글러브 무시
        if (item.id == (int)constValue[ConstantsType.IL_Glove_Default])
        {
            UIPopupUtil.ShowCommonPopup(
                StringTable.Instance.GetItem("Popup_DefaultGlovesUnEquip_Title"), 
                StringTable.Instance.GetItem("Popup_DefaultGlovesUnEquip_Des"));

            return false; // 기본 글러브는 타입 장착 불가능
        }

        return true;
    }

    void OnEquipGloveImmediately(GearItem glove, GearSlotItem slot)
    {
        MonoSingleton<GameItemManager>.instance.RequestEquipGearSlot((byte)slot.SlotIdx, glove.sn, (result, change_slot) =>
        {
            if (!result.isSuccess)
            {
                // This error code routes to CheckGloveCost with the glove and slot index, instead
                // of to the generic failure popup.
                if(result.errorCode == 45004)
                {
                    MonoSingleton<GameItemManager>.instance.CheckGloveCost(glove.sn, slot.SlotIdx);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }

                return;
            }

            Refresh();
        });
    }

    /// <summary>Leaves the glove slots' equip mode (a pending equip is dropped).</summary>
    public void GloveEquipCancel() { GloveSlot.onEquipSlotListener = null; GloveSlot.OnSlotMode(); }

    /// <summary>Leaves the armor slots' equip mode (a pending equip is dropped).</summary>
    public void ArmorEquipCancel() { ArmorSlot.onEquipSlotListener = null; ArmorSlot.OnSlotMode(); }

    /// <summary>
    /// Returns without a request for a null glove, the main glove, or a glove not found in any
    /// slot.
    /// </summary>
    public void UnEquipGlove(GearItem glove)
    {
        if(glove == null)
        {
            return;
        }

        if(MonoSingleton<GameItemManager>.instance.IsMainGlove(glove))
        {
            return;
        }

        var slot = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(glove.sn);
        if(slot == null)
        {
            return;
        }

        // 장착해제할 때 가끔 글러브가 다른 캐릭터에 장착될 때가 있으므로
        // 장착해제할 때 임시로 OnEquipSlotListener를 null로 셋팅한다.
        GloveSlot.onEquipSlotListener = null;
        ArmorSlot.onEquipSlotListener = null;

        // Closing and refreshing both sit inside the LeftView check, so without spawn point 0
        // neither runs.
        MonoSingleton<GameItemManager>.instance.RequestReleaseGloveSlot(slot.SlotIdx, (result, changed_slot) =>
        {
            if (LeftView != null)
            {
                LeftView.Close();
                Refresh();
            }
        });
    }

    public override void Refresh()
    {
        // Finds the gear management mode by type instead of taking the current game mode. Only the
        // active tab's popup updates currentSortOrder; when no mode is found, the previous value
        // stays.
        var curMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
        if(curMode != null)
        {
            switch (curMode.menuMode)
            {
                case eMenuMode.GLOVE_MODE:
                    _sortOrderGloveLabel.text = _sortGloveOrder.value;
                    // Shows the gear count against the inventory maximum, for example 42 and 60,
                    // through the string table format.
                    _inventoryCount.text = StringTable.Instance.Format("Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount(GameItemCategory.GEAR), MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                    if (_sortGloveOrder.data != null)
                        currentSortOrder = (eSortOrder)_sortGloveOrder.data;
                    break;
                case eMenuMode.ARMOR_MODE:
                    _sortOrderArmorLabel.text = _sortArmorOrder.value;
                    _inventoryCount.text = StringTable.Instance.Format("Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount(GameItemCategory.GEAR), MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                    if (_sortArmorOrder.data != null)
                        currentSortOrder = (eSortOrder)_sortArmorOrder.data;
                    break;
            }
        }


        // The filter, new marks, list and glove slots all follow from the sort order settled
        // above.
        _currentShopType = MonoSingleton<GameItemManager>.instance.GetGearShopType(currentSortOrder);

        RefreshNewIcon();
        RefreshRightPanel(currentSortOrder);

        GloveSlot.OnRefresh();

        if(_inventoryPurchaseButton != null)
        {
			// Enabled only while a further inventory tier exists, which is the same test
			// PurchaseInventory makes.
			_inventoryPurchaseButton.isEnabled = ( InventoryCostTable.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount) != null );
        }
    }

    /// <summary>
    /// Maps each sort order to a list filter. Both ALL orders and any unlisted value show the
    /// unfiltered list.
    /// </summary>
    void RefreshRightPanel(eSortOrder sort)
    {
        switch (sort)
        {
            case eSortOrder.GLOVE_ALL: _scrollGearPanel.RefreshGearItems(); break;
            case eSortOrder.GLOVE_MEGAPUNCH: _scrollGearPanel.RefreshGearItems(eGearManagementType.MEGA_PUNCH); break;
            case eSortOrder.GLOVE_UPPERCUT: _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_UPPERCUT); break;
            case eSortOrder.GLOVE_JAB: _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_JAB); break;
            case eSortOrder.GLOVE_HOOK: _scrollGearPanel.RefreshGearItems(eGearManagementType.POWER_HOOK); break;

            case eSortOrder.ARMOR_ALL: _scrollGearPanel.RefreshGearItems(); break;
            case eSortOrder.ARMOR_HP: _scrollGearPanel.RefreshGearItems(eGearManagementType.HP); break;
            case eSortOrder.ARMOR_DEF: _scrollGearPanel.RefreshGearItems(eGearManagementType.DEF); break;
            default: _scrollGearPanel.RefreshGearItems(); break;
        }
    }


    public void OnClickLeftGloves()
    {
        SetMenu(eMenuMode.GLOVE_MODE);
    }

    public void OnClickLeftGears()
    {
        SetMenu(eMenuMode.ARMOR_MODE);
    }

    public void CloseDetailViews()
    {
        if(LeftView != null)
        {
            LeftView.Close();
        }

        if(RightView != null)
        {
            RightView.Close();
        }
    }

    /// <summary>
    /// The menu's integer value indexes the tab buttons, slot groups and sort groups, so each array
    /// lists tabs in the enum's order. Names has three entries, so more than three buttons would
    /// overrun it.
    /// </summary>
    public void SetMenu(eMenuMode menu)
    {
        CloseDetailViews();

        List<string> names = new List<string>();
        names.Add("Common_EquipType_Glove");
        names.Add("Common_EquipType_Armor");
        names.Add("Common_EquipType_VIP");

        for (int i = 0; i < _menuButton.Length; ++i)
        {
            bool action = (i == (int)menu);
            _menuButton[i]._background.SetActive(action);

            if (action)
                _menuButton[i]._label.text = StringTable.Instance.Format("Scene_EquipManage_On_TabButton", StringTable.Instance.GetItem(names[i]));
            else
                _menuButton[i]._label.text = StringTable.Instance.Format("Scene_EquipManage_Off_TabButton", StringTable.Instance.GetItem(names[i]));
        }

        for (int i = 0; i < _menuSlot.Length; ++i)
            _menuSlot[i].SetActive(i == (int)menu);

        for (int i = 0; i < _menuSort.Length; ++i)
            _menuSort[i].SetActive(i == (int)menu);

        // The mode's menu is set before Refresh, because Refresh reads it to choose the active
        // popup.
        var curMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.curGameMode;
        if (curMode != null)
        {
            curMode.SetMenuMode(menu);
        }

        _scrollGearPanel.OnRefreshGearList();

        Refresh();

    }

    /// <summary>
    /// Called when a sort popup changes; Refresh copies the new popup data into currentSortOrder.
    /// </summary>
    public void OnChangeSortOrder()
    {
        Refresh();
    }

    [SerializeField]
    GameObject _notGearNotice = null;

    /// <summary>
    /// Shows the empty-list notice only when the count is zero.
    /// </summary>
    public void SetGearListCount(int count)
    {
        _notGearNotice.SetActive(count == 0);
    }
}
