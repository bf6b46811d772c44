/*
 * Drives the skill tree screen: it builds the equip slots from the skill table, lists the skill
 * tree items, switches category tabs and opens the detail or purchase popup for the chosen skill.
 * Taps on items and slots lead to SkillService requests for equipping, unequipping, buying slots
 * and resetting points, and each success callback re-runs the Refresh methods so slots, items, tab
 * point totals and New icons match the player data again. Selection state is shared through
 * _curMenu, currentSkillTreeItem and isSelectSkillSlot, and OnEnter sets them up in order before a
 * category is chosen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Evdebex;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.Skill;
using Evdebex.Rewards;
using TelteRex;
using Champion;
using Champion.Skill;
using Champion.UI;
using Champion.Game;

public class UISkillTreePanel : UIPanelActivity
{
	/// <summary>
	/// Remembers the shown category across OnEnter calls, so ChoiceMenu can tell whether the
	/// category really changed.
	/// </summary>
	private SkillCategoryType _curMenu = SkillCategoryType.NONE; // Left Menu 에서 지정됨.

	/// <summary>
	/// Set in Awake, so it points at the panel that woke most recently.
	/// </summary>
	private static UISkillTreePanel _instance;
	public static UISkillTreePanel instance { get { return _instance; } }

	/// <summary>
	/// Built once by CreateSkillSlot. Hidden non-stance slots are left out, so a list index does
	/// not have to match a SlotIdx.
	/// </summary>
	protected List<UISkillTreeSlot> skillSlotList;

    [SerializeField]
	private TabInfo[] tabItems;

    [SerializeField]
    protected UISkillTreeSlot stanceSkillSlot;

    [SerializeField]
    private UIGrid skillGrid;

    [SerializeField]
    public UISkillDetailPopup    _upgradePopup;

    [SerializeField]
    public UIPurchaseSkillPopup _purchasePopup;

    [SerializeField]
    private GameObject _skillActionEffect;
    
    [HideInInspector]
    public bool isSelectSkillSlot = false;

	[SerializeField]
	private GameObject	_skillLevelUpEffect;

	[SerializeField]
	private UIScrollView scrollView;

    public GameObject skillLevelUpEffect { get { return _skillLevelUpEffect; } }

    public override void OnEnter()
    {
        // Deselect runs before ChoiceMenu, so no earlier selection or popup carries over into the
        // new visit.
        base.OnEnter();
        
		Deselect();

        // CreateSkillSlot does nothing after the first time, so entering the panel again reuses
        // the same slots.
        CreateSkillSlot();
        RefreshSkillSlot();
        RefreshSkillList();
        RefreshTabPoint();
        RefreshNewSkill();
		RefreshTabNewSkill();
		// If _curMenu is already JAB from an earlier visit, ChoiceMenu only updates the tab
		// visuals and does not deselect or reset the scroll again. The ResetScroll call below
		// covers that case.
		ChoiceMenu(SkillCategoryType.JAB);
        ResetScroll ();
    }

	private void Awake()
	{
		// Passing true also collects inactive children, so items under tabs that are hidden right
		// now are still indexed.
		var list = GetComponentsInChildren<UISkillTreeItem>(true);
		_instance = this;
		
		if (list != null)
		{
			// Items are keyed by skill_ID. If two items share an ID, ToDictionary throws an
			// ArgumentException and the table is never built.
			tableTreeItems = list.ToDictionary(p => p.skill_ID, p => p);
		}
	}

	private void OnDestroy ()
    {
        // Frees the SkillShop object pool along with the panel.
        PoolExtension.DestroyPool (PoolExtension.PoolName.SkillShop); 
    }

	#region Back-up Implementation

	private class BackupData : IBackup
	{
		public SkillCategoryType	tab;
		public int?					skillID;
	}

	public override IBackup Backup()
	{
		var data = new BackupData();
		// Saves the open tab and, if a skill is selected, its ID, so Restore can reopen the same
		// view.
		data.tab = _curMenu;
		if (currentSkillTreeItem != null)
			data.skillID = currentSkillTreeItem.skill_ID;
		return data;
	}

	public override void Restore(IBackup backup)
	{
		var data = backup as BackupData;

		if (data == null)
			return;

		// The tab is restored before the skill, because ChoiceMenu deselects when the category
		// changes and would otherwise clear the restored selection.
		ChoiceMenu(data.tab);

		if (data.skillID != null)
		{
			var skillID = (int)data.skillID;
			// Scrolls the list to the item, then selects it so its popup opens again.
			MoveSkillTreeItem(skillID);

			var item = GetSelectGameObject(skillID).GetComponent<UISkillTreeItem>();
			if (item)
				OnClickSkillTreeItem(item);
		}
	}

	#endregion //Back-up Implementation
	
	/// <summary>
	/// Skill Tree 리스트 갱신 함수
	/// </summary>
	public void RefreshSkillList()
	{
		if (tableTreeItems == null)
			return;

		foreach (var item in tableTreeItems.Values)
			item.Refresh();
	}

	public GameObject GetSelectGameObject(int skillID)
	{
		UISkillTreeItem outItem = null;
		if (tableTreeItems != null)
			tableTreeItems.TryGetValue(skillID, out outItem);

		// Returns null when the item table is not built yet or the ID has no item.
		return outItem != null ? outItem.gameObject : null;
	}

	[System.Serializable]
	private class TabInfo
	{
		public UISkillTreeTab tabItem = null;
		public UIWidget tabDragItem = null;
		/// <summary>
		/// When this tab becomes current, this value is written to tabDragItem.width to set the
		/// draggable area for that category.
		/// </summary>
		public int ScrollViewWidth = 0;
	}

    #region Skill Slot
    public void ChoiceMenu(SkillCategoryType category)
    {
        // Refresh work only runs on a real change. For example, calling ChoiceMenu(HOOK) while
        // HOOK is shown only resets the tab visuals and keeps the current selection.
        bool refresh = _curMenu != category;
		TabInfo	selected = null;
        
		_curMenu = category; // 마지막으로 선택한 메뉴 타입을 기억.

		if (tabItems != null)
		{
			foreach (var tab in tabItems)
			{
				if (tab == null)
					continue;

				if (tab.tabItem.Category == category)
					selected = tab;

				// Every tab gets the category, so exactly the matching tab turns on and all the
				// others turn off.
				tab.tabItem.SetSelected(category);
			}
		}

		if (refresh)
		{
			Deselect ();
      ResetScroll ();
			
			if (selected != null)
				selected.tabDragItem.width = selected.ScrollViewWidth;
		}
    }

    private void CreateSkillSlot()
    {
        if (skillSlotList == null)
        {
            skillSlotList = new List<UISkillTreeSlot>();
        
            // Walks the table's slot definitions in order. The stance slot reuses the serialized
            // stanceSkillSlot, a shown slot gets a new prefab under skillGrid, and any other slot
            // gets no UI.
            for (int i = 0; i < BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots.Count; ++i)
            {
                SkillSlotItemData data = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots[i];

                UISkillTreeSlot skillSlot = null;
                if (data.SlotIdx == SkillManager.StanceSlotIdx)
                {
                    skillSlot = stanceSkillSlot;
                }
                else if (data.IsShow)
                {
                    string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "SkillTreeSlot");
                    skillSlot = GameObjectUtils.AttatchObject<UISkillTreeSlot>(skillGrid.transform, path);
                }

                if (skillSlot == null)
                    continue;

                // Init gives each slot its table SlotIdx and a back reference to this panel, which
                // SelectedSkillSlot relies on.
                skillSlot.Init(data.SlotIdx, this);

                skillSlotList.Add(skillSlot);
            }
        }
    }

    public void RefreshSkillSlot()
    {
        if (skillSlotList == null)
            return;

        // Only the first slot that can be bought has a price. For example, if slot 2 is the first
        // empty one and costs 50, every slot is told 50. When all slots are owned, every slot gets
        // 0.
        SkillSlotItemData purchasableSlot = GetPurchasableSlot();

        int price = 0;
        if (purchasableSlot != null)
            price = purchasableSlot.Price;

        foreach (var skillslot in skillSlotList)
        {
            if (skillslot == null)
                continue;

            skillslot.Refresh();

            skillslot.SetUnlockPrice(price);
        }
    }

	private SkillSlotItemData GetPurchasableSlot()
	{
		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		if (preset != null)
		{
		    foreach (SkillSlotItemData data in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots)
			{
				// A slot counts as owned when the preset has an entry for its index. The first
				// table slot without one is the slot to buy next, so slots must be bought in table
				// order.
				bool exsitSlotData = preset.Get((byte)data.SlotIdx) != null;
				if (exsitSlotData == false)
					return data;
			}
		}

		// Returns null when there is no preset or when every slot already exists.
		return null;
	}

    public void SelectedSkillSlot(UISkillTreeSlot slot)
    {
        if (slot == null)
            return;

		byte slotIndex = (byte)slot.slotIndex;
        // In select mode the stance slot cannot be chosen, and the tap is ignored without leaving
        // select mode.
        if (isSelectSkillSlot && slotIndex == SkillManager.StanceSlotIdx)
            return;

        // In select mode, a tap on an unlocked slot equips the selected skill there, unless the
        // preset already has it equipped. Either way the method returns here and select mode stays
        // on until the equip succeeds.
        if (isSelectSkillSlot && slot.isLock == false && currentSkillTreeItem != null)
        {
            SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
			int skillId = currentSkillTreeItem.skill_ID;
			
            if (preset != null && preset.IsEquipped(skillId) == false)
            {
                SkillService.EquipSkill(skillId, slotIndex, preset.presetIdx,
                    (result, result_slot) => {
                        if (result.isSuccess == true)
                            OnSkillEquipChanged();
                        else
                            UIPopupShortcut.CreateServerRequestFailed(result);
                    });
            }

			return;
		}

        // select mode 끔.
        SetSelectSkillSlot(false);

        if (slot.isLock)
        {
            // 뷸확성 : 잠겨 있는 퍼스트 슬롯을 찾음.
            //			이미 한 상황에서는 첫 시트만 떠야 함.
            SkillSlotItemData purchaseData = GetPurchasableSlot();

            // [ 20140314 ] 현재 All 잠김 상태 일 수 없는 시스템.
            // [ 20170925 ] 실제 UI 에서는 클릭 불가능 해도 테스트팀에서 클릭 테스트 중 NRE Crash 발생.
            if (purchaseData != null)
                UIPopupUtil.ShowSkillSlotPurchasePopup(purchaseData, OnPurchaseClick);
        }
        else if(slot.SlotSkill != null)
        {
            // A tap on a filled slot jumps to that skill's category tab, scrolls to the skill and
            // opens its popup.
            SkillCategoryType category = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(slot.SlotSkill.Skill_ID).Category;
            ChoiceMenu(category);
			MoveSkillTreeItem(slot.SlotSkill.Skill_ID);
            var iitem = GetSelectGameObject(slot.SlotSkill.Skill_ID).GetComponent<UISkillTreeItem>(); 
            if(iitem) OnClickSkillTreeItem(iitem);
        }
    }

    private void SetSelectSkillSlot(bool on)
    {
        isSelectSkillSlot = on;

        List<UISkillTreeSlot> list = skillSlotList;
        if (list == null) return;

		for (int i = 0; i < list.Count; ++i)
        {
            UISkillTreeSlot skillslot = list[i];

            // Only unlocked, non-stance slots show a select button, and only while select mode is
            // on.
            bool activeSelectBtn = !skillslot.isLock && !skillslot.stance && on;

            skillslot.SetSelectable(activeSelectBtn);
        }
    }

    public void OnPurchaseClick()
    {
        // The slot is looked up again here rather than passed in, so the purchase always targets
        // the first slot that can still be bought.
        SkillSlotItemData purchaseSlot = GetPurchasableSlot();

        // 이론 상 있을 수 없음. 이전 구현에서 dangling code 에서 여기가 시작.
        if (purchaseSlot == null)
            return;

        bool usePoint = RewardTypes.IsCash(purchaseSlot.PriceType);
        // The purchase request is sent only after the hard-currency check for the slot price runs
        // its callback. The first ClosePopup closes the purchase popup.
        ResourceShortage.CheckHardCurrency(purchaseSlot.Price, () =>
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();

            SkillService.PurchaseSlot ((byte)purchaseSlot.SlotIdx, result =>
            {
                // The gameObject check keeps a late reply from updating a panel that is no longer
                // there. On success the effect plays on the new slot and one more popup is closed.
                if (result.isSuccess && gameObject != null)
                {
					NewSkillSlotEffect(purchaseSlot.SlotIdx, false);
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
                }
            });
        });
    }
	
	public void NewSkillSlotEffect(int slotIndex, bool isClanSkillSlot)
	{
		UISkillTreeSlot slot = null;
        if (skillSlotList != null)
            slot = skillSlotList.Find(x => x.slotIndex == slotIndex);
		if (slot != null)
			GameObjectUtils.AttatchObject(slot.transform, _skillActionEffect);
		
		RefreshSkillSlot ();
	}
    #endregion
    #region Skill Tree Item

	/// <summary>
	/// Each of these handlers switches to one fixed category.
	/// </summary>
	public void OnJabSkill() { ChoiceMenu(SkillCategoryType.JAB); }
	public void OnHookSkill() { ChoiceMenu(SkillCategoryType.HOOK); }
    public void OnUpperSkill() { ChoiceMenu(SkillCategoryType.UPPER); }
    public void OnSpecialSkill() { ChoiceMenu(SkillCategoryType.SPECIAL); }
    public void OnStanceSkill() 
	{
		ChoiceMenu (SkillCategoryType.STANCE);
	}

	[System.ObsoleteAttribute("폐기된 기능입니다.", false)]
	public void OnChangePreset()
	{
		// Clears any open popup, then redraws slots and items from the current preset.
		HidePopup ();
		RefreshSkillSlot();
		RefreshSkillList();
	}

	private void OnHelpBtnClick()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.SkillShop);
	}

	private void OnHelpPresetBtn()
	{
		UIPopupUtil.ShowHelpPopup(HelpPopupType.SkillPreset);
	}

    // equip_ID 가 동일한 슬롯에 장착된 스킬을 찾음.
    private SkillSlotItem FindSlotWithEquipID(int equipId)
    {
        // Returns the first preset slot whose equipped skill has the given equipID. This lets a
        // restricted skill replace its counterpart instead of being equipped twice.
        SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		if (preset != null)
		{
	        foreach (SkillSlotItem slot in preset)
	        {
				SkillItemData data = null;
				// Slots whose equipped ID is not in the skill table give null data and are
				// skipped.
				BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.TryGetValue ((int)slot.EquippedSkillId, out data);

				// 스킬이 세팅 되어 있고;
	            if (data != null)
	            {
	                // 이미 같은 스킬을 착용 중이면, 해당 착용중인 슬롯을 조회함.
	                if (data.equipID == equipId)
	                    return slot;
	            }
	        }
		}
		

        return null;
    }

    // preset 에서 스킬이 장착되지 않은 첫 번째 슬롯을 찾음.
	private SkillSlotItem GetEmptySlot(bool includeStanceSlot = false)
    {
		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();

		if (preset != null)
		{
			foreach (SkillSlotItem slot in preset)
			{
				// The stance slot is skipped unless the caller asks for it, so normal skills never
				// land there.
				if (includeStanceSlot == false && slot.SlotIdx == SkillManager.StanceSlotIdx)
					continue;

                // A slot whose equipped ID is not in the skill table counts as empty. This
                // includes an invalid placeholder ID.
                int skillID = (int)slot.EquippedSkillId;

                // INVALID_ID 사용시, Equip Request 까지 하게 됨.
                if (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Exists(skillID) == false)
					return slot;
			}
		}

		return null;
    }

	// 스탠스 스킬을 장착할 수 없는 경우, 장착되어 있는 슬롯중 첫번째 슬롯을 찾음.
	private SkillSlotItem GetFirstSlot(bool includeStanceSlot = false)
	{
		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		List<SkillSlotItemData> list = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots;		

		// Goes by table slot order rather than preset order and returns the first slot that exists
		// in the preset, even when it is occupied.
		for (int i = 0; i < list.Count; ++i)
		{
			byte slotID = (byte)list[i].SlotIdx;

			if (includeStanceSlot == false && slotID == SkillManager.StanceSlotIdx)
				continue;

			SkillSlotItem slot = preset.Get((byte)list[i].SlotIdx);
			if (slot != null)
				return slot;
		}

		return null;
    }

    private void OnSkillEquipChanged()
    {
        // Turns select mode off first, then updates the open detail popup and redraws the whole
        // panel after a confirmed equip change.
        SetSelectSkillSlot(false);
        _upgradePopup.OnEquipChanged();
        RefreshUI();
    }

    // 스킬 생성시에 슬롯이 하나도 없을 시는 NotifyBasketManager 에 의하여 영향을 받는 곳은 여기 밖에 없음.
    public void OnSkillEquip (Evdebex.Skill.BaseSkillItem skill)
    {
		if (skill == null)
			return;

		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		if (preset == null)
			return;

		// Works as a toggle. An equipped skill is removed from the slot it sits in. An unequipped
		// skill is placed in a slot chosen by FindSlotToEquip.
		bool isEquip = preset.IsEquipped(skill.Skill_ID);

		if (isEquip)
		{
			SkillSlotItem foundSlot = preset.Find(skill.Skill_ID);
			if (foundSlot != null)
			{
				SkillService.UnEquipSkill(foundSlot.SlotIdx, preset.presetIdx,
					(result, slot) =>
					{
						if (result.isSuccess == true)
							OnSkillEquipChanged();
						else
							UIPopupShortcut.CreateServerRequestFailed(result);
					});
			}
		}
		else
		{
			SkillSlotItem slot = FindSlotToEquip(skill);

			// slot 이 없을 경우(동일 스킬 슬롯 중복 착용, 모든 슬롯 착용)에는 서버에 요청하지 않음.
			if (slot == null)
			{
				// When no slot can be chosen automatically, select mode lets the player tap the
				// target slot. SelectedSkillSlot then sends the equip request.
				SetSelectSkillSlot(true);
				return;
			}

			SkillService.EquipSkill (skill.Skill_ID, slot.SlotIdx, preset.presetIdx,
                    (result, slot_comeback) =>
				{
					if (result.isSuccess == true)
						OnSkillEquipChanged();
					else
						UIPopupShortcut.CreateServerRequestFailed(result);
				});
		}
	}

	private SkillSlotItem FindSlotToEquip(BaseSkillItem skill)
	{
		SkillPreset preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
		bool isStanceSkill = SkillExtension.IsStanceSkill(skill.Skill_ID);
		SkillSlotItem foundSlot = null;

		// A stance skill can only go into the stance slot, whether that slot is filled or not.
		if (isStanceSkill)
		{
			foundSlot = preset.Get((byte)SkillManager.StanceSlotIdx);
			return foundSlot;
		}

		// A restricted skill first looks for a slot holding a skill with the same equipID and
		// takes that slot, so the two are swapped rather than both equipped.
		if (skill.data.equipRestricted)
		{
			foundSlot = FindSlotWithEquipID(skill.data.equipID);
			if (foundSlot != null)
				return foundSlot;
		}

		// 스킬을 장착할 빈 슬롯을 찾음.
		foundSlot = GetEmptySlot();
		// When no slot is empty and the preset has exactly two entries, the first non-stance slot
		// in table order is overwritten. Otherwise null is returned, which starts select mode.
		if (foundSlot == null && preset.Count == 2)
			foundSlot = GetFirstSlot();

		return foundSlot;
	}

    #endregion

    #region Refresh
    public void RefreshUI()
    {
		// Runs every refresh step that depends on equipped and owned skills.
		RefreshTabPoint();
        RefreshSkillSlot();
        RefreshSkillList();
        RefreshNewSkill();
        RefreshTabNewSkill();
    }

	public void RefreshTabPoint()
	{
		if (tabItems == null)
			return;

		foreach (var tab in tabItems)
		{
			if (tab == null)
				continue;

			// Each tab shows the points spent in its category, and SetPoint turns that tab's reset
			// button on only for a positive total.
			int point = GetTabUsePoint(tab.tabItem.Category);
			tab.tabItem.SetPoint(point);
		}
	}

	public int GetTabUsePoint(SkillCategoryType category)
	{
		int point = 0;

		// Sums, over every skill in the category, the purchase price when the skill is owned and
		// the upgrade price of each level reached on its three abilities. For example, an owned
		// skill with price 3 and ability 1 at level 2 with upgrade prices 1 and 2 adds 3 + 1 + 2 =
		// 6.
		foreach (SkillItemData itemData in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.Values)
		{
			if (itemData.Category != category)
				continue;

			bool ownSkill = MonoSingleton<PCDataManager>.instance.IsOwnSkill(itemData.Skill_ID);
			if (ownSkill == true)
			{
				point += itemData.PurchasePriceValue;
			}

			SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill (itemData.Skill_ID);
			if (skill != null)
			{
				// A level of N adds the prices of entries 0 to N-1, so each ability array needs at
				// least as many entries as its level.
				for (int i = 0; i < skill.AbilityLevel_1; ++i)
					point += itemData.Ability_01[i].UpgradePriceValue;

				for (int i = 0; i < skill.AbilityLevel_2; ++i)
					point += itemData.Ability_02[i].UpgradePriceValue;

				for (int i = 0; i < skill.AbilityLevel_3; ++i)
					point += itemData.Ability_03[i].UpgradePriceValue;
			}
		}

		return point;
	}

    /// <summary>
    /// 모든 스킬에 대한 New 아이콘 갱신.
    /// </summary>
    public void RefreshNewSkill()
    {
        if (tableTreeItems == null) return;

        foreach (var item in tableTreeItems.Values)
        {
            if (item != null)
                item.RefreshNewIcon();
        }
    }

    /// <summary>
    /// Recalculates the New icon on every tab. The overload below updates only the tab for one
    /// category.
    /// </summary>
    public void RefreshTabNewSkill()
    {
        if (tabItems == null) return;

        foreach (var tab in tabItems)
        {
            if (tab == null)
                continue;

            tab.tabItem.RefreshNewIcon();
        }
    }

	public void RefreshTabNewSkill(SkillCategoryType category)
	{
		if (tabItems == null) return;

		foreach (var tab in tabItems)
		{
			if (tab == null)
				continue;

			if (tab.tabItem.Category != category)
				continue;

			tab.tabItem.RefreshNewIcon();
		}
	}
	
    public void OnDetailPopupExit()
    {
        SetSelectSkillSlot(false); // 스킬 장착 선택모드 취소
    }
    #endregion

    #region Reset

    /// <summary>
    /// Each button opens the reset confirmation for one fixed category.
    /// </summary>
    public void OnJabResetPoint()	{	OnResetPopup (SkillCategoryType.JAB);	}
	public void OnHookResetPoint()	{	OnResetPopup (SkillCategoryType.HOOK);	}
	public void OnUpperResetPoint() {	OnResetPopup (SkillCategoryType.UPPER);	}
	public void OnSpecialResetPoint() {	OnResetPopup (SkillCategoryType.SPECIAL);	}
	public void OnStanceResetPoint() { OnResetPopup(SkillCategoryType.STANCE); }

    /// <summary>
    /// 상세 팝업을 모두 끔.
    /// </summary>
    public void Deselect()
    {
        // Clears the highlight on the old item before dropping the reference, then closes both
        // popups.
        if (currentSkillTreeItem != null) 
            currentSkillTreeItem.OnDeselectItem();

        currentSkillTreeItem = null;
        
        HidePopup();
    }

	private UISkillTreeItem currentSkillTreeItem;
	private Dictionary<int, UISkillTreeItem> tableTreeItems;

	public void OnClickSkillTreeItem(UISkillTreeItem selected)
	{
		// Deselecting is skipped when the same item is tapped again, so its popup is shown again
		// without clearing it first.
		if (currentSkillTreeItem != selected)
			Deselect();

		currentSkillTreeItem = selected;

		if (currentSkillTreeItem != null)
		{
			// The New state is read before the popup opens and the item is selected, so the tab
			// icons can be refreshed if the skill was new at the moment it was tapped.
			bool isNewSkill = NotificationExtension.IsNewSkill(currentSkillTreeItem.skill_ID);

			ShowPopup(currentSkillTreeItem.skill_ID);
			currentSkillTreeItem.OnSelectItem();

            // Level up 이면 new_skill_history 에서 이 스킬은 제외됨.
			if (isNewSkill == true)
				RefreshTabNewSkill();
		}
	}
	
    private void ShowPopup(int skillId)
    {
        Intent parameters = new Intent();

        UISkillPopupBase popup = null;
        UISkillPopupBase other = null;

        // An owned and unlocked skill shows _upgradePopup with the effect parameters. Any other
        // skill shows _purchasePopup. In each case the other popup is hidden first.
        bool skillOwned = MonoSingleton<PCDataManager>.instance.IsOwnSkill(skillId);

        if (skillOwned == true)
        {
            bool unlocked = MonoSingleton<PCDataManager>.instance.IsUnlockSkill(skillId);
            if (unlocked == true)
            {
                parameters["EFFECT_PLAY"] = false;
                parameters["EFFECT_POSITION"] = gameObject;
                popup = _purchasePopup;
                other = _upgradePopup;
            }
            else
            {
                popup = _upgradePopup;
                other = _purchasePopup;
            }
        }
        else
        {
            popup = _upgradePopup;
            other = _purchasePopup;
        }

        if (popup != null)
        {
            popup.gameObject.SetActive(false);
        }
        if (other != null)
        {
            // The shown popup gets the skill ID and this panel through the Intent before OnCreate
            // runs.
            parameters["SKILL_ID"] = skillId;
            parameters["SKILL_TREE_PANEL"] = this;
            other.gameObject.SetActive(true);
            other.OnCreate(parameters);
        }
    }

    private void HidePopup()
    {
        // 팝업 리셋
        if (_upgradePopup != null)
            _upgradePopup.gameObject.SetActive(false);

        if (_purchasePopup != null)
            _purchasePopup.gameObject.SetActive(false);
    }

	private void OnResetPopup(SkillCategoryType category)
	{
		HidePopup();

		// 레벨업 스킬 포인트 초기화 팝업에 보내지는 카테고리(찍은 스킬 종류) 글자
		string popupTitle = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_Reset_Title");
		// This key is a format string. Below it is filled with the localized name of the category
		// tab.
		string popupBodyFormat2 = "Popup_Skill_Management_Reset_Desc";
		string strCategory = string.Empty;

		switch (category)
		{
		case SkillCategoryType.JAB:
			strCategory = "Scene_Skill_Management_TabBtn_Jab";
			break;

		case SkillCategoryType.HOOK:
			strCategory = "Scene_Skill_Management_TabBtn_Hook";
			break;

		case SkillCategoryType.UPPER:
			strCategory = "Scene_Skill_Management_TabBtn_Uppercut";
			break;

		case SkillCategoryType.SPECIAL:
			strCategory = "Scene_Skill_Management_TabBtn_Special";
			break;
		
		case SkillCategoryType.STANCE:
			strCategory = "Scene_Skill_Management_TabBtn_Stance";
			break;
		}

		// A category that is not listed in the switch leaves strCategory empty before this lookup.
		string popupBody = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(popupBodyFormat2, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(strCategory));
		

		// 레벨업 스킬 포인트 초기화 팝업에 출력될 가격 값 문자열
		string priceString = Constants.instance.ResetSkillPointString;
		string strBtnNo = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_Reset");
		
		// 팝업의 예 버튼 델리게이트
		UIPopupActivity.OnClickAction onClickYesBtn = () => 
		{
			// Only after the hard-currency check for the reset cost runs its callback is the
			// confirmation popup closed and the reset request sent.
			ResourceShortage.CheckHardCurrency(Constants.instance.ResetSkillPoint, () =>
			{ 
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
				OnResetPoint(category); 
			});
		};

		// The popup shows the reset price string, and the confirm button runs onClickYesBtn.
		UIPopupUtil.ShowCommonCostPopup(popupTitle, popupBody, priceString, "C", strBtnNo, onClickYesBtn, false, null);
	}

	private void OnResetPoint(SkillCategoryType category)
	{
		SkillService.RequestResetSkillPoint ((int)category,
			result =>
			{
				if (result.isSuccess == true)
				{
					foreach (SkillItemData itemData in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.Values)
					{
						// 리셋되는 카테고리의 스킬만 갱신
						if (itemData.Category != category) 
							continue;

						// In the reset category, a skill whose parent ID is not in the table is a
						// root of the tree and is marked as newly unlocked. Every other skill has
						// its New state cleared.
						if (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.ContainsKey (itemData.Parent_Skill_ID) == false)
						{
                            
							NotificationExtension.SetUnlockNewSkill(itemData.Skill_ID);
						}
                        else
                        {
							NotificationExtension.ResetNewSkill(itemData.Skill_ID);
						}
					}

					// The redraw happens only after the server confirms the reset, and only the
					// reset category's tab icon is recalculated.
					RefreshSkillSlot();
					RefreshSkillList();
					RefreshTabPoint();
					RefreshNewSkill();
					RefreshTabNewSkill(category);
				}
				else
					UIPopupShortcut.CreateServerRequestFailed(result);
			});
	}

	private void MoveSkillTreeItem(int skill_ID)
	{
		UISkillTreeItem outItem = null;
		
		if (tableTreeItems != null)
			tableTreeItems.TryGetValue(skill_ID, out outItem);

		if (outItem != null)
		{
			// Scrolling uses the item's UIScrollButton. Items without one are not scrolled.
			var smoothBtn = outItem.GetComponent<UIScrollButton>();
			if (smoothBtn != null)
				smoothBtn.OnClick();
		}
	}

    public void OnSkillTipButton()
    {
        Intent parameters = new Intent();
        parameters["POPUP_TYPE"] = CommonImagePopupType.CANCEL;
        UIPopupUtil.ShowPopup("SkillTipPopup", parameters);

        // Logs the first four slot entries in list order: -1 for a locked slot, 0 for an empty
        // one, otherwise the equipped skill ID. This needs at least four built slots.
        LogManager.instance.UserAction(LogBase.ActionName.SKILL_HELP,
            MonoSingleton<PCDataManager>.instance.level.ToString(),
            MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString(),
            MonoSingleton<PCDataManager>.instance.LeaderScore.ToString(),
            (skillSlotList[0].isLock) ? "-1" : (skillSlotList[0].SlotSkill == null) ? "0" : skillSlotList[0].SlotSkill.Skill_ID.ToString(),
            (skillSlotList[1].isLock) ? "-1" : (skillSlotList[1].SlotSkill == null) ? "0" : skillSlotList[1].SlotSkill.Skill_ID.ToString(),
            (skillSlotList[2].isLock) ? "-1" : (skillSlotList[2].SlotSkill == null) ? "0" : skillSlotList[2].SlotSkill.Skill_ID.ToString(),
            (skillSlotList[3].isLock) ? "-1" : (skillSlotList[3].SlotSkill == null) ? "0" : skillSlotList[3].SlotSkill.Skill_ID.ToString(),
            MonoSingleton<PCDataManager>.instance.SkillPoint.ToString(),
            MonoSingleton<SkillManager>.instance.GetUseSkillPoint().ToString()
        );
    }
    #endregion

    public void ResetScroll ()
    {
        // Resets the skill list scroll view to its starting position.
        if (scrollView != null)
            scrollView.ResetPosition ();
    }
}
