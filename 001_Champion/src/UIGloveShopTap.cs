/*
 * Runs the glove management screen as a tabbed panel. Entering it builds a sort-order dropdown
 * whose labels carry counts of new gloves, selects the default tab and sets the buttons for either
 * the normal shop or the clan-defence glove mode. Sell mode gathers the gloves in
 * UIGloveManagePanel.GloveSellList, totals their price, confirms through popups and asks
 * GameItemManager to sell them. Equipping checks whether a glove of the same main option type
 * already sits in a slot and asks before swapping. New-item marks on the tabs and counts in the
 * dropdown are rebuilt on every Refresh.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.Clan;
using Evdebex.Common;
using Evdebex.GameCustomData;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.UserData;
using Evdebex.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using TelteRex;

public class UIGloveShopTap : UITabPanelActivity
{
    [SerializeField] private UIDragView _dragView;

    [SerializeField] private UILabel _inventoryCount;
    [SerializeField] private UIPopupList _sortOrder;
    [SerializeField] private UILabel _sortOrderLabel;
    [SerializeField] private GameObject _sellModeUI;
    [SerializeField] private GameObject _normalModeUI;
    [SerializeField] private UIScoringNaturalNumber scoringSellPrice;
    [SerializeField] private UIGearSlot _slot;
    [SerializeField] private UIProfileStatsTabPanel _statListPanel;
    [SerializeField] private Vector3 _newMarkPosition;

    [SerializeField] UIGearDetailView _leftView;
    [SerializeField] UIGearDetailView _rightView;
    [SerializeField] private UISprite _statListArrow;

    [SerializeField] private GameObject _gloveShopBtn;
    [SerializeField] private GameObject _gloveDicBtn;
    [SerializeField] private GameObject _clanDefenseGloveDesc;
    [SerializeField] private GameObject _clanDefenceSkillBtn;

    [SerializeField]
    private UILabel sellBtnText;
    [SerializeField]
    private UILabel sellModeSellBtnText;
    [SerializeField]
    private UISprite[] sellModeMoneyType;

    /// <summary>
    /// Maps each localized dropdown label to its sort order. It is built lazily by
    /// OnSettingCategory, and SortOrderMap builds it on first read.
    /// </summary>
    private Dictionary<string, eSortOrder> _sortOrderMap;
    /// <summary>
    /// Holds one "new" badge per tab, indexed like the tabs. The array is allocated in OnEnter and
    /// its badges are destroyed in OnExit.
    /// </summary>
    private GameObject[] _newMarkInstances;

    public static int lastTab = 1;
	/// <summary>
	/// Passed to tabs through the GLOVE_SHOP_TYPE intent key. It is overwritten by tab clicks and
	/// by Refresh, which derives it from the current sort order.
	/// </summary>
	private eGloveShopType _currentShopType = eGloveShopType.ALL;

	public UIGearDetailView LeftView { get { return _leftView; } }
	public UIGearDetailView RightView { get { return _rightView; } }

	public UIGearSlot GloveSlot { get { return _slot; } }

    /// <summary>
    /// Re-evaluated on every read from the active game mode, so labels and branches follow the mode
    /// at the moment they run, including inside delayed popup callbacks.
    /// </summary>
    private bool IsClanMode
    {
        get { return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanDefenseGloveMode; }
    }

    /// <summary>
    /// Holds GRADE_DESC, the enum default, until Refresh copies the dropdown's data into it.
    /// </summary>
    public eSortOrder currentSortOrder
    {
        get;
        set;
    }

    private Dictionary<string, eSortOrder> SortOrderMap
    {
        get
        {
            if (_sortOrderMap == null)
            {
                OnSettingCategory();
            }
            return _sortOrderMap;
        }
    }

    public eManageMode ManageMode
    {
        get;
        private set;
    }

    /// <summary>
    /// Order matters here: the badge array and the category map must exist before RefreshNewIcon
    /// and the dropdown fill run.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        _newMarkInstances = new GameObject[tabCount];
        _leftView.OnClose();
        _rightView.OnClose();
        _sortOrder.Clear();
        OnSettingCategory();
        OnSettingGloveShop();

        // Without a main glove the panel stops after filling the dropdown, so no mode is set, no
        // tab is selected and the clan-mode buttons are left as they were.
        if (MonoSingleton<GameItemManager>.instance.GetMainGlove() == null)
            return;

        UIModeChange(eManageMode.MANAGE_MODE);
        RefreshNewIcon();

        var intent = new Intent();
        intent["ROOT_PANEL"] = this;
		intent["GLOVE_SHOP_TYPE"] = _currentShopType;

		SetTab(DefaultTab, intent);

        OnSettingClanDefenseGlove();

        sellBtnText.text = IsClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_GlovesPage_Donation") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_Sell");
    }

    /// <summary>
    /// Builds the map only when it is missing or empty, so calling this again keeps the labels from
    /// the first build. The collection initializer uses Add, so two orders whose localized names
    /// are equal would throw.
    /// </summary>
    void OnSettingCategory()
    {
        if(_sortOrderMap == null || _sortOrderMap.Count == 0)
        {
            _sortOrderMap = new Dictionary<string, eSortOrder>()
            {
                {GetCategoryName(eSortOrder.GRADE_DESC), eSortOrder.GRADE_DESC},
                {GetCategoryName(eSortOrder.GRADE_ASC), eSortOrder.GRADE_ASC},
                {GetCategoryName(eSortOrder.GLOVE_MEGAPUNCH), eSortOrder.GLOVE_MEGAPUNCH},
                {GetCategoryName(eSortOrder.GLOVE_JAB), eSortOrder.GLOVE_JAB},
                {GetCategoryName(eSortOrder.GLOVE_HOOK), eSortOrder.GLOVE_HOOK},
                {GetCategoryName(eSortOrder.GLOVE_UPPERCUT), eSortOrder.GLOVE_UPPERCUT},
                {GetCategoryName(eSortOrder.GLOVE_HP), eSortOrder.GLOVE_HP},
        };
        }
    }

    /// <summary>
    /// Fills the dropdown from SortOrderMap, appends a new-item count to each label, points the
    /// camera at the glove-shop setup and, if the manager asks for it, reloads the gloves from the
    /// server and then calls Refresh.
    /// </summary>
    void OnSettingGloveShop()
    {
		var curOrder = 0;
		foreach (var item in SortOrderMap)
		{
			var shopType = MonoSingleton<GameItemManager>.instance.GetGloveShopType(item.Value);
			var text = item.Key;
			var count = CheckNewItemCount(shopType);
			// A label "Jab" with three new jab gloves becomes "Jab(3)". Labels with zero new
			// gloves stay bare.
			if (count > 0) text += string.Format("({0})", count);
			// The data stored with each entry is the running position cast to eSortOrder, not
			// item.Value. Refresh reads this data back as the current order, and the map is filled
			// in the enum's declaration order, 0 through 6.
			_sortOrder.AddItem(text, (eSortOrder) curOrder);
			curOrder++;
		}

        MonoSingleton<GameModeManager>.instance.ApplyCameraMode("GloveShop");

        // set Drag View
        if (_dragView != null)
        {
            MonoSingleton<CameraExtension>.instance.SetCameraDragTarget(_dragView);
        }

        if (MonoSingleton<GameItemManager>.instance.needRefreshGloves)
        {
            MonoSingleton<GameItemManager>.instance.RequestRefreshGloves(() =>
            {
                Refresh();
            });
        }
    }

    /// <summary>
    /// Clan mode hides the shop and dictionary buttons, shows the clan description and skill
    /// buttons, and applies the stored clan-defence gloves to the player.
    /// </summary>
    private void OnSettingClanDefenseGlove()
    {
        _gloveShopBtn.SetActive(!IsClanMode);
        _gloveDicBtn.SetActive(!IsClanMode);
        _clanDefenseGloveDesc.SetActive(IsClanMode);
        _clanDefenceSkillBtn.SetActive(IsClanMode);

        if (IsClanMode)
        {
            OnApplyClanGearItem(0);
        }
    }

    /// <summary>
    /// Re-syncs every part of the view with the dropdown: the label text, the inventory "count/max"
    /// text, the sort order and shop type, the stats panel, the active tab, the tab badges and the
    /// selected entry's new count.
    /// </summary>
    public override void Refresh()
    {
        _sortOrderLabel.text = _sortOrder.value;
		_inventoryCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
			"Scene_GlovesSupervise_GloveInventory_quantity",
			MaldivesInventory.GetItemCount(GameItemCategory.GEAR),
			MonoSingleton<PCDataManager>.instance.InventoryMaxCount);

        // Data is null when nothing has been picked, and currentSortOrder then keeps its previous
        // value.
        if(_sortOrder.data != null)
        {
            currentSortOrder = (eSortOrder)_sortOrder.data;
        }

		_currentShopType = MonoSingleton<GameItemManager>.instance.GetGloveShopType(currentSortOrder);

        if (_statListPanel != null)
        {
            _statListPanel.RefreshItems();
        }
		if (currentTab != null) currentTab.TabPanel.OnRefresh();
        RefreshNewIcon();
        RefreshNewItemCount();
	}

	/// <summary>
	/// Shared by the six tab-button handlers below. The chosen shop type is recorded and handed to
	/// the tab through the intent together with this panel as ROOT_PANEL.
	/// </summary>
	public void OnShowTabPanel(GameObject obj, eGloveShopType shopType)
	{
		_currentShopType = shopType;
		var button = obj.GetComponent<UITabButton>();
		var intent = new Intent();
		intent["ROOT_PANEL"] = this;
		intent["GLOVE_SHOP_TYPE"] = shopType;

		SetTab(button, intent);
	}

	public void OnShowAllPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.ALL); }
	public void OnShowMegapunchPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.MEGA_PUNCH); }
	public void OnShowJabPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.POWER_JAB); }
	public void OnShowHookPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.POWER_HOOK); }
	public void OnShowUppercutPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.POWER_UPPERCUT); }
	public void OnShowHealthPanel(GameObject obj) { OnShowTabPanel(obj, eGloveShopType.HP); }

    /// <summary>
    /// Any open popup is closed before the game mode changes to the glove dictionary.
    /// </summary>
    public void OnGoDictionaryClick()
    {
        if (MonoSingleton<UIPopupManager>.instance.Count > 0)
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GloveDictionary);
    }

    public void OnGloveShopClick()
    {
        UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.GLOVE);
    }

    public void OnChangeSortOrder()
    {
        Refresh();
    }

    public void OnSellMode()
    {
        UIModeChange(eManageMode.SELL_MODE);
        Refresh();
    }

    public void OnNormalMode()
    {
        UIModeChange(eManageMode.MANAGE_MODE);
        Refresh();
    }

    /// <summary>
    /// Both detail views are closed first so that no glove detail from the previous mode stays
    /// open. Then exactly one of the sell or normal UI roots is enabled.
    /// </summary>
    private void UIModeChange(eManageMode mode)
    {
        ManageMode = mode;

        _leftView.OnClose();
        _rightView.OnClose();

        _sellModeUI.SetActive(ManageMode == eManageMode.SELL_MODE);
        _normalModeUI.SetActive(ManageMode == eManageMode.MANAGE_MODE);

        OnRefreshMoneyType();

        switch (mode)
        {
            case eManageMode.SELL_MODE:
                // The animated sell total restarts at zero on every entry into sell mode.
                // OnChangeSellCost then animates it toward the selected total.
                scoringSellPrice.Init(0);
                if(IsClanMode)
                {
                    sellModeSellBtnText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Button");
                }
                else
                {
                    sellModeSellBtnText.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesSupervise_GlovesSell_Button");
                }
                break;

            case eManageMode.MANAGE_MODE:
                _inventoryCount.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                    "Scene_GlovesSupervise_GloveInventory_quantity",
                    MaldivesInventory.GetItemCount(GameItemCategory.GEAR),
                    MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
                break;
        }
    }

    /// <summary>
    /// Every currency icon in sell mode shows black gold in clan mode and gold otherwise. A null
    /// array is skipped.
    /// </summary>
    private void OnRefreshMoneyType()
    {
        if(sellModeMoneyType != null)
        {
            for(int i = 0; i < sellModeMoneyType.Length; i++)
            {
                sellModeMoneyType[i].spriteName = IsClanMode ? "TCH_ClanGUI_ico_BlackGold" : "TCH_CommonGUI_ico_Gold";
            }
        }
    }

    /// <summary>
    /// Assumes OnEnter ran first, because _newMarkInstances is only allocated there. Leaving the
    /// panel also re-applies the player's equipped glove, which clan mode may have replaced for
    /// preview.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        for (int i = 0; i < _newMarkInstances.Length; i++)
        {
            GameObjectUtils.SafeDestroy(_newMarkInstances[i]);
        }

        MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
    }

    public void OnChangeSellCost(long cost)
    {
        if (scoringSellPrice != null)
        {
            // Animates the displayed total to the new cost over 0.5 seconds.
            scoringSellPrice.Play(cost, 0.5f);
        }
    }

    /// <summary>
    /// Toggles the stat list. Closing it calls OnLeavePanel before it is hidden. Opening it passes
    /// the local member index with IS_MY_PROFILE false and then calls OnEnterPanel, and the arrow
    /// sprite flips to match.
    /// </summary>
    public void OnShowEquipDetails()
    {
        if (_statListPanel.gameObject.activeInHierarchy)
        {
            _statListPanel.OnLeavePanel();
            _statListPanel.gameObject.SetActive(false);
            _statListArrow.spriteName = "TCH_SceneGUI_ico_UpArrow";
        }
        else
        {
            var intent = new Intent();
            intent["IS_MY_PROFILE"] = false;
            intent["MEMBER_IDX"] = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;

            _statListPanel.gameObject.SetActive(true);
            _statListPanel.SetParcel(intent);
            _statListPanel.OnEnterPanel();
            _statListArrow.spriteName = "TCH_SceneGUI_ico_DownArrow";
        }
    }

    /// <summary>
    /// Flow: an empty selection shows an info popup and stops. Otherwise the price is summed. If
    /// any selected glove is flagged NotMaterial, a reconfirm popup comes first and its OK opens
    /// the price popup. Cancelling either popup runs onCancel.
    /// </summary>
    public void OnGloveSell(UIPopupActivity.OnClickAction onSellClick, UIPopupActivity.OnClickAction onCancel)
    {
        if (UIGloveManagePanel.GloveSellList.Count <= 0)
        {
            var title = IsClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Title")
                : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellFail_Title");

            var body = IsClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_SelectGloves")
                : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellFail_Des_UnSelect");
            UIPopupUtil.ShowCommonPopup(title, body, true);

            return;
        }

        long price = 0;
        bool isNotMaterial = false;
        for (int i = 0; i < UIGloveManagePanel.GloveSellList.Count; i++)
        {
            var glove = UIGloveManagePanel.GloveSellList[i];
            var gearData = GameItemTable.Instance.GetItemData(glove.id) as GearItemData;

            var basePrice = CommonLogicFunc.GetGloveSellCost(glove, gearData);

            // In clan mode each glove's price is scaled by the table's glove-to-black-gold rate
            // and cast to long one glove at a time, before it is added to the total.
            price += IsClanMode ? (long)(basePrice * BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetGloveToBlackGoldRate()) : basePrice;

            // One flagged glove is enough to require the extra confirmation.
            isNotMaterial |= glove.NotMaterial;
        }

        if (isNotMaterial)
        {
            var title = IsClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Title")
                : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellReconfirm_Title");

            var body = IsClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Confirm_Desc")
                : BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSellReconfirm_Desc");
            UIPopupUtil.ShowCommonPopup(title, body, true, () =>
            {
                ShowGloveSellPopup(price, IsClanMode, onSellClick, onCancel);
            }, onCancel);
        }
        else
        {
            ShowGloveSellPopup(price, IsClanMode, onSellClick, onCancel);
        }
    }

    /// <summary>
    /// Puts the main glove's look back on the player. It does nothing if the item manager is
    /// unavailable or no main glove exists.
    /// </summary>
    private void OnGloveCostume()
    {
        if (!MonoSingleton<GameItemManager>.available)
            return;

        var mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
        if (mainGlove == null)
            return;

        MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, mainGlove);
    }

    /// <summary>
    /// Builds the CommonCostPopup intent. COST_TYPE is "B" in clan mode and "G" otherwise, and
    /// price.ToString("n0") adds group separators, for example 12345 becomes "12,345" under an
    /// English culture.
    /// </summary>
    private void ShowGloveSellPopup(long price, bool isClanMode, UIPopupActivity.OnClickAction onSellClick, UIPopupActivity.OnClickAction onCancel)
    {
        Intent intentPopup = new Intent();
        intentPopup["TITLE"] =  isClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Title") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSell_Title");

        intentPopup["CONTENT"] = isClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Desc") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesSell_Des");

        intentPopup["COST_BTN_NAME"] = isClanMode ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesPage_Donation_Button") :
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesSupervise_Button_Sell");

        intentPopup["COST_VALUE"] = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
			"Popup_SubGlovesEquip_GoldCost_Color", price.ToString("n0"));

        intentPopup["COST_TYPE"] = isClanMode ? "B" : "G";

        // Delegates are immutable, so += builds a new local delegate: the caller's action runs
        // first, then OnMultipleGloveSell. The caller's own delegate is left unchanged. A null
        // onSellClick yields OnMultipleGloveSell alone.
        onSellClick += OnMultipleGloveSell;
        intentPopup["COST_BTN_CLICK"] = onSellClick;
        intentPopup["ON_CANCEL"] = onCancel;
        
        UIPopupUtil.ShowPopup("CommonCostPopup", intentPopup, true);
    }

    /// <summary>
    /// Looks up the next purchasable inventory tier from the current maximum. A null tier means the
    /// cap has been reached and only a limit popup is shown. Otherwise the guide text shows the
    /// slots to be gained, and Refresh runs after the purchase popup's callback.
    /// </summary>
    public void PurchaseInventory()
    {
        var item = BaseTable<byte, InventoryCostItem, InventoryCostContainer, InventoryCostTable>.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);

        if (item == null)
        {
            UIPopupUtil.ShowCommonPopup(
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Title"),
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Desc"));
            return;
        }

        var title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Title");
        var message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
            "Popup_GlovesInvenExpend_PurchaseGuide_Desc", item.DeltaCount);

        UIPopupShortcut.ShowInventoryPurchasePopup(
            title, message, item.Price, () => { Refresh(); });
    }

    /// <summary>
    /// Sends the serial numbers of every selected glove, in list order, to the manager. If
    /// CheckGloveSell returns false, nothing is requested.
    /// </summary>
    private void OnMultipleGloveSell()
    {
        var snList = new List<long>();

        for (int i = 0; i < UIGloveManagePanel.GloveSellList.Count; i++)
        {
            snList.Add(UIGloveManagePanel.GloveSellList[i].sn);
        }

        if (!MonoSingleton<GameItemManager>.instance.CheckGloveSell(snList))
            return;

        // The callback does not inspect result. It always returns to manage mode, re-applies the
        // main glove's look and refreshes.
        MonoSingleton<GameItemManager>.instance.RequestGearSell(snList, (result) =>
        {
            OnNormalMode();

            OnGloveCostume();

            Refresh();
        });
    }

    /// <summary>
    /// The OK action captures the glove and the slot and equips straight into that slot. The popup
    /// gets the glove now in that slot, the candidate glove and the slot index.
    /// </summary>
    private void ShowSameTypeInfoPopup(GearItem curGlove, GearSlotItem slot)
    {
        var intent = new Intent();
        var change = new UIPopupActivity.OnClickAction(() =>
        {
            OnEquipGloveImmediately(curGlove, slot);
        });
        intent["ON_OK"] = change;
        intent["PREV_GLOVE"] = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(slot.GloveSn);
        intent["CUR_GLOVE"] = curGlove;
        intent["SLOT_IDX"] = (int)slot.SlotIdx;
        UIPopupUtil.ShowPopup("GloveSlotChangePopup", intent, true);
    }

    /// <summary>
    /// A glove whose serial number has no gear data in the manager is ignored. If a glove of the
    /// same main option type is already equipped, confirmation is required before swapping.
    /// Otherwise OnEquipGlove only closes the left detail view.
    /// </summary>
    public void EquipGlove(GearItem glove)
    {
        if (glove == null)
            return;

        if (MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(glove.sn) == null)
            return;

        GearSlotItem slot = CheckSameTypeGlove(glove);
        if (slot != null)
        {
            ShowSameTypeInfoPopup(glove, slot);
        }
        else
        {
            OnEquipGlove(glove);
        }
    }

    public void EquipCancel()
    {
        if (GloveSlot == null)
            return;

        GloveSlot.OnSlotMode();
    }

    /// <summary>
    /// The main glove is checked first and reported as slot index 2. The sub-slots are then scanned
    /// from LM to RU, and the first slot whose glove shares the candidate's mainOptionType is
    /// returned. Empty slots are skipped, and null means no match. The main glove is dereferenced
    /// without a null check.
    /// </summary>
    public GearSlotItem CheckSameTypeGlove(GearItem curGlove)
    {
        var curData = GameItemTable.Instance.GetGear(curGlove.id);
        var mainSlotGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
        var mainGloveData = mainSlotGlove.itemData as GearItemData;

        if (curData.mainOptionType == mainGloveData.mainOptionType)
        {
            return new GearSlotItem
            {
                SlotIdx = 2,
                GloveSn = mainSlotGlove.sn
            };
        }

        for (GearSlotType i = GearSlotType.LM; i <= GearSlotType.RU; i++)
        {
            var iter = MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx((byte)i);
            if (iter == null)
                continue;

            var iterData = iter.itemData as GearItemData;

            if (curData.mainOptionType == iterData.mainOptionType)
            {
                return new GearSlotItem
                {
                    GloveSn = iter.sn,
                    SlotIdx = (byte)i
                };
            }
        }

        return null;
    }

    /// <summary>
    /// In clan mode the change only updates the clan-defence slot data locally. Otherwise a server
    /// request is made: error code 45004 is passed to CheckGloveCost with the same glove and slot,
    /// other failures show the generic server error popup, and only success refreshes the panel.
    /// </summary>
    private void OnEquipGloveImmediately(GearItem glove, GearSlotItem slot)
    {
        if (IsClanMode)
        {
            OnUpdateClanDefenceInfo(glove, slot.SlotIdx);
        }
        else
        {
            MonoSingleton<GameItemManager>.instance.RequestEquipGearSlot(slot.SlotIdx, glove.sn, (result, change_slot) =>
            {
                if (!result.isSuccess)
                {
                    if (result.errorCode == 45004)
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
    }

    /// <summary>
    /// Slot indexes 0, 1 and 2 write GloveSn1, GloveSn2 and GloveSn3 on the object from
    /// GetCloneClanWarDefenceInfo. Any other index, or a null info object, changes nothing.
    /// </summary>
    private void OnUpdateClanDefenceInfo(GearItem glove, byte slotIdx)
    {
        if (!IsClanMode)
            return;

        var clanWarDefenceInfo = MonoSingleton<ClanManager>.instance.GetCloneClanWarDefenceInfo();
        if( clanWarDefenceInfo != null)
        {
            switch (slotIdx)
            {
                case 0:
                    clanWarDefenceInfo.GloveSn1 = glove.sn;
                    break;

                case 1:
                    clanWarDefenceInfo.GloveSn2 = glove.sn;
                    break;

                case 2:
                    clanWarDefenceInfo.GloveSn3 = glove.sn;
                    break;
            }
        }
    }

    private void OnEquipGlove(GearItem glove)
    {
        if (_leftView != null)
        {
            _leftView.OnClose();
        }
    }

    /// <summary>
    /// GloveSn1 is treated as the main glove and applied as the player's look, but only when
    /// slotIndex is 0. GloveSn2 and GloveSn3 are looked up in the inventory, missing ones are
    /// skipped, and the rest are applied as gear options together with the player's omegaSet.
    /// </summary>
    private void OnApplyClanGearItem(int slotIndex = 0)
    {
        if(!IsClanMode || MonoSingleton<ClanManager>.instance.clanWarDefenceInfo == null)
        {
            return;
        }

        var mainGear = MaldivesInventory.GetItem(GameItemCategory.GEAR, MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn1) as GearItem;
        var gearList = new List<GearItem>();

        if (slotIndex == 0)
            MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, mainGear);

        var gear = MaldivesInventory.GetItem(GameItemCategory.GEAR, MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn2) as GearItem;
        if (gear != null)
            gearList.Add(gear);

        gear = MaldivesInventory.GetItem(GameItemCategory.GEAR, MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn3) as GearItem;
        if (gear != null)
            gearList.Add(gear);

        MonoSingleton<GameItemManager>.instance.ApplyGearOptions(GameManager.player, gearList, MonoSingleton<PCDataManager>.instance.omegaSet);
    }

    /// <summary>
    /// The main glove can never be unequipped: GloveSn1 in clan mode, and IsMainGlove in the normal
    /// shop. Clan mode clears the matching GloveSn2 or GloveSn3 to 0 on the object from
    /// GetCloneClanWarDefenceInfo, checking slot 2 before slot 3. The normal shop asks the server
    /// to release the glove's slot.
    /// </summary>
    public void UnEquipGlove(GearItem glove)
    {
        if (glove == null)
            return;

        if (IsClanMode)
        {
            if (MonoSingleton<ClanManager>.instance.clanWarDefenceInfo != null)
            {
                if (MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn1 == glove.sn)
                    return;

                var clanWarDefenceInfo = MonoSingleton<ClanManager>.instance.GetCloneClanWarDefenceInfo();
                if (MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn2 == glove.sn)
                {
                    clanWarDefenceInfo.GloveSn2 = 0;
                }
                else if (MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn3 == glove.sn)
                {
                    clanWarDefenceInfo.GloveSn3 = 0;
                }
            }
        }
        else
        {
            if (MonoSingleton<GameItemManager>.instance.IsMainGlove(glove))
                return;

            var gearSlot = MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(glove.sn);
            if (gearSlot == null)
                return;

            MonoSingleton<GameItemManager>.instance.RequestReleaseGloveSlot(gearSlot.SlotIdx, (result, changed_slot) =>
            {
                // Both the detail-view close and the Refresh sit inside this null check, so
                // without a left view the panel is not refreshed after release.
                if (_leftView != null)
                {
                    _leftView.OnClose();
                    Refresh();
                }
            });
        }
    }

    public void OnClanDefenceSkillClick()
    {
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ClanDefenseSkillMode);
    }

    public void OnHelpBtnClick()
    {
        UIPopupUtil.ShowHelpPopup(HelpPopupType.GloveShop, true);
    }

    /// <summary>
    /// Maps each gear item to its serial number, or to -1 when a type filter is set and its main
    /// option differs. ALL passes every item. Returns true at the first new item, so it can stop
    /// early.
    /// </summary>
    public bool CheckNewItem(eGloveShopType type)
    {
        var list = MaldivesInventory.GetItems(GameItemCategory.GEAR).ConvertAll(o =>
        {
            var gloveData = GameItemTable.Instance.GetGear(o.id);
			// The shop type is cast straight to MainOptionType, which relies on the two enums
			// sharing numeric values for the same glove type.
			if (type != eGloveShopType.ALL && gloveData.mainOptionType != (MainOptionType)type) return -1;
            return o.sn;
        });

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == -1)
                continue;

            if (MonoSingleton<GameItemManager>.instance.IsNewGearItem(list[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike CheckNewItem, there is no ALL shortcut: every type, ALL included, is compared by its
    /// numeric value against mainOptionType. Null inventory entries are skipped. Returns the number
    /// of matching gloves the manager marks as new, zero when none are.
    /// </summary>
    public int CheckNewItemCount(eGloveShopType type)
    {
        var list = new List<GearItem>();
        var src = MaldivesInventory.GetItems(GameItemCategory.GEAR);
        for (int i = 0; i < src.Count;i ++)
        {
            if (src[i] == null) continue;
            var gloveData = GameItemTable.Instance.GetGear(src[i].id);
            if (gloveData.mainOptionType == (MainOptionType)type)
            {
                list.Add(src[i] as GearItem);
            }
        }

        var count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (MonoSingleton<GameItemManager>.instance.IsNewGearItem(list[i].sn))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Rewrites only the selected dropdown entry and the visible label with a fresh new-item count.
    /// The other entries keep the counts from OnSettingGloveShop. The entry is located through
    /// itemData, and it is left alone if the order is not found.
    /// </summary>
    public void RefreshNewItemCount()
    {
        var order = _sortOrder.data == null ? currentSortOrder : (eSortOrder)_sortOrder.data;
        var txt = GetCategoryName(order);
        var count = CheckNewItemCount(MonoSingleton<GameItemManager>.instance.GetGloveShopType(order));
        if (count > 0) txt += string.Format("({0})", count);

        var pos = _sortOrder.itemData.IndexOf(order);
        if (pos >= 0 && _sortOrder.items.Count > pos)
        {
            _sortOrder.items[pos] = txt;
        }
        _sortOrderLabel.text = txt;
    }

    /// <summary>
    /// Creates each tab's badge only the first time that tab has new gloves, then only toggles it.
    /// This assumes the tabs run in the order of this array and that tabCount is at most six.
    /// </summary>
    public void RefreshNewIcon()
    {
		var types = new[] { eGloveShopType.ALL, eGloveShopType.MEGA_PUNCH, eGloveShopType.POWER_JAB,
				eGloveShopType.POWER_HOOK, eGloveShopType.POWER_UPPERCUT, eGloveShopType.HP };

		for (var i = 0; i < tabCount; ++i)
		{
            var check = CheckNewItem(types[i]);
			if (_newMarkInstances[i] == null && check)
			{
				var path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "RoundNewIcon");
				var parent = GetTab(i).TabButton.transform;
				// Badges are parented to the tab button and placed at the inspector offset with
				// unit scale, so they do not inherit a prefab scale.
				_newMarkInstances[i] = GameObjectUtils.AttatchObject(parent, path);
                _newMarkInstances[i].transform.localPosition = _newMarkPosition;
                _newMarkInstances[i].transform.localScale = Vector3.one;
			}

			if (_newMarkInstances[i] != null)
            {
                _newMarkInstances[i].SetActive(check);
            }
		}
    }

    /// <summary>
    /// Returns the localized name for a sort order. When no string key exists, the enum's own name
    /// is returned, for example "GLOVE_JAB".
    /// </summary>
    private string GetCategoryName(eSortOrder order)
    {
        string language = string.Empty;
        switch (order)
        {
            case eSortOrder.GRADE_DESC:      language = "Scene_GlovesSupervise_DropDownMenu_Grade_High"; break;
            case eSortOrder.GRADE_ASC:       language = "Scene_GlovesSupervise_DropDownMenu_Grade_Low"; break;
            case eSortOrder.GLOVE_MEGAPUNCH: language = "Scene_GlovesSupervise_DropDownMenu_MegaPunch"; break;
            case eSortOrder.GLOVE_JAB:       language = "Scene_GlovesSupervise_DropDownMenu_Jab"; break;
            case eSortOrder.GLOVE_HOOK:      language = "Scene_GlovesSupervise_DropDownMenu_Hook"; break;
            case eSortOrder.GLOVE_UPPERCUT:  language = "Scene_GlovesSupervise_DropDownMenu_Uppercut"; break;
            case eSortOrder.GLOVE_HP:        language = "Scene_GlovesSupervise_DropDownMenu_Health"; break;
            default: break;
        }

        if(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(language))
        {
            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(language);
        }
        else
        {
            return order.ToString();
        }
    }

    public enum eManageMode
    {
        SELL_MODE,
        MANAGE_MODE,
    }

    /// <summary>
    /// The declaration order, 0 through 6, must match the order in which OnSettingCategory fills
    /// the map, because the dropdown data is the entry's position cast to this enum.
    /// </summary>
    public enum eSortOrder
    {
        GRADE_DESC,
        GRADE_ASC,
        GLOVE_MEGAPUNCH,
        GLOVE_JAB,
        GLOVE_HOOK,
        GLOVE_UPPERCUT,
        GLOVE_HP
    }
}
