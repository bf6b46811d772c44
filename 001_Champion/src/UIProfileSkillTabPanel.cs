/*
 * Skill tab of a profile screen. OnEnterPanel reads the profile's flags, skills and slot records
 * from Parcel and picks which preset to show. It then counts visible slots, groups records by
 * preset and fills the four slot buttons. That order matters because the refresh reads both the
 * preset map and the slot total. Selecting a slot, either from the refresh or from a button click,
 * switches the detail area between the skill description with up to three ability rows, an
 * empty-slot note and a locked-slot note. On one's own profile the preset follows a radio group,
 * and OnPresetChangedCallback refreshes the buttons when it changes.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIProfileSkillTabPanel : UITabActivity
{
	[SerializeField]
	private UILabel _skillTitle;

	[SerializeField]
	private GameObject _skillShopBtn;

	[SerializeField]
	private UILabel _skillName;

	[SerializeField]
	private UILabel _skillDesc;

	[SerializeField]
	private UITable _skillDetailTable;

	[SerializeField]
	private UITable _skillListItemTable;

	[SerializeField]
	private UITable _skillAbilityTable;

	[SerializeField]
	private GameObject _skillDescParentObj;

	[SerializeField]
	private RadioButtonGroup _presetRadioGroup;

	[SerializeField]
	private GameObject _emptySlotDesc;

	[SerializeField]
	private GameObject _lockSlotDesc;

	[SerializeField]
	private List<UIProfileSkillAbilityItem> abilityItemList = new List<UIProfileSkillAbilityItem>();

	private List<SkillSlotItem> _skillSlotList;

	/// <summary>
	/// Slot records keyed by SkillPresetIdx, rebuilt from _skillSlotList by OnRefreshSkillSlotList.
	/// </summary>
	private Dictionary<int, List<SkillSlotItem>> _skillPresetSlots = new Dictionary<int, List<SkillSlotItem>>();

	private List<Evdebex.Skill.BaseSkillItem> _skillList;

	private List<UIProfileSkillListItem> _currentPresetSkillList = new List<UIProfileSkillListItem>();

	/// <summary>
	/// The record whose details are shown. SelectSkillSlotItem returns early when the same record
	/// is picked again, and the empty and locked states reset it to null.
	/// </summary>
	private SkillSlotItem _clickedSelectSlotItem;

	private Evdebex.Skill.BaseSkillItem _selectedSkillItem;

	private bool _isMyProfile;

	private int _totalSkillSlotCount;

	/// <summary>
	/// Number of buttons that found a skill in the last refresh; it is the first count in the
	/// title.
	/// </summary>
	private int _currentSkillSlotCount;

	/// <summary>
	/// Used until OnEnterPanel picks a preset. OnRefreshSkillTitle treats preset 1 as defence and
	/// any other value as offence.
	/// </summary>
	private int _currentSelectedPresetIdx = 2;

	private bool isClanMode;

	public override void OnEnterPanel()
	{
		if (Parcel.Contains("IS_MY_PROFILE"))
		{
			_isMyProfile = (bool)Parcel["IS_MY_PROFILE"];
			_skillShopBtn.gameObject.SetActive(_isMyProfile);
			_presetRadioGroup.gameObject.SetActive(_isMyProfile);
		}
		if (Parcel.Contains("IS_CLAN_MODE"))
		{
			isClanMode = (bool)Parcel["IS_CLAN_MODE"];
		}
		if (Parcel.Contains("SKILL_LIST"))
		{
			_skillList = (List<Evdebex.Skill.BaseSkillItem>)Parcel["SKILL_LIST"];
		}
		if (Parcel.Contains("SKILL_SLOT_ITEM_LIST"))
		{
			_skillSlotList = (List<SkillSlotItem>)Parcel["SKILL_SLOT_ITEM_LIST"];
		}
		// On one's own profile the radio group's current id is read, and Value must be set here.
		// On another player's profile the table's absence preset is used when a record belongs to
		// it, otherwise the preset of the first equipped record, otherwise the absence preset
		// index anyway. With no records the previous index stays.
		if (_isMyProfile)
		{
			_currentSelectedPresetIdx = _presetRadioGroup.currentID.Value;
		}
		else if (_skillSlotList != null && _skillSlotList.Count > 0)
		{
			SkillSlotItem skillSlotItem = _skillSlotList.Find((SkillSlotItem o) => o.SkillPresetIdx == BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.AbsensePreset.PresetIdx);
			if (skillSlotItem != null)
			{
				_currentSelectedPresetIdx = skillSlotItem.SkillPresetIdx;
			}
			else
			{
				skillSlotItem = _skillSlotList.Find((SkillSlotItem o) => o.IsEquipped);
				if (skillSlotItem != null)
				{
					_currentSelectedPresetIdx = skillSlotItem.SkillPresetIdx;
				}
				else
				{
					_currentSelectedPresetIdx = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.AbsensePreset.PresetIdx;
				}
			}
		}
		InitTotalSkillSlotCount();
		OnRefreshSkillSlotList();
		OnRefreshProfileSkillItems();
	}

	private void InitTotalSkillSlotCount()
	{
		_totalSkillSlotCount = 0;
		// Counts only table slots flagged IsShow; this is the total in the title's
		// equipped-out-of-total text.
		for (int i = 0; i < BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots.Count; i++)
		{
			SkillSlotItemData skillSlotItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots[i];
			if (skillSlotItemData != null && skillSlotItemData.IsShow)
			{
				_totalSkillSlotCount++;
			}
		}
	}

	private void OnRefreshSkillSlotList()
	{
		_skillPresetSlots.Clear();
		if (_skillSlotList == null || _skillSlotList.Count <= 0)
		{
			return;
		}
		// Records keep their _skillSlotList order within each preset, and each preset's list holds
		// at least one record.
		for (int i = 0; i < _skillSlotList.Count; i++)
		{
			int skillPresetIdx = _skillSlotList[i].SkillPresetIdx;
			if (_skillPresetSlots.ContainsKey(skillPresetIdx))
			{
				_skillPresetSlots[skillPresetIdx].Add(_skillSlotList[i]);
				continue;
			}
			List<SkillSlotItem> presetSlots = new List<SkillSlotItem>();
			presetSlots.Add(_skillSlotList[i]);
			_skillPresetSlots.Add(skillPresetIdx, presetSlots);
		}
	}

	private void OnRefreshSkillTitle()
	{
		if (isClanMode)
		{
			_skillTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Clan_DefencePage_DefenceSkill_Desc");
			return;
		}
		_skillTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem((_currentSelectedPresetIdx == 1) ? "Scene_Profile_SkillTap_Defense_EquipSkillGuide" : "Scene_Profile_SkillTap_Offense_EquipSkillGuide") + " " + BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_SkillTap_EquipSkillCountGuide", _currentSkillSlotCount, _totalSkillSlotCount);
	}

	private void OnCreateSkillListItems()
	{
		// The four buttons are created once and reused by later refreshes.
		if (_currentPresetSkillList.Count <= 0)
		{
			for (int i = 0; i < 4; i++)
			{
				UIProfileSkillListItem skillListItem = GameObjectUtils.AttatchObject<UIProfileSkillListItem>(_skillListItemTable.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "ProfileSkillListItem"));
				if (skillListItem != null)
				{
					_currentPresetSkillList.Add(skillListItem);
				}
			}
		}
	}

	private void OnRefreshProfileSkillItems()
	{
		if (_skillPresetSlots == null || _skillPresetSlots.Count <= 0)
		{
			OnRefreshSkillTitle();
			OnSelectedEmptySkillSlot();
			return;
		}
		_currentSkillSlotCount = 0;
		if (_skillPresetSlots.TryGetValue(_currentSelectedPresetIdx, out var presetSlots))
		{
			OnCreateSkillListItems();
			// The copy is reordered and padded without touching the stored preset list. Padding
			// grows the list to the button count: two records give Count 3 after i=0 and 4 after
			// i=1, then stop.
			List<SkillSlotItem> slots = new List<SkillSlotItem>(presetSlots);
			for (int i = 0; i < slots.Count; i++)
			{
				if (slots.Count < _currentPresetSkillList.Count)
				{
					slots.Add(null);
				}
			}
			// The first equipped record of berserk type is moved to the end so it lands on the
			// last button. Indexes in presetSlots match slots because slots began as a copy. For
			// example, [A, B] padded to [A, B, null, null] becomes [A, null, null, B].
			int berserkIndex = -1;
			for (int j = 0; j < presetSlots.Count; j++)
			{
				if (presetSlots[j].IsEquipped)
				{
					SkillItemData skillItemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(presetSlots[j].EquippedSkillId);
					if (skillItemData != null && skillItemData.Skill_Type == SkillType.SKILL_TYPE_BERSERK)
					{
						berserkIndex = j;
						break;
					}
				}
			}
			if (berserkIndex != -1)
			{
				slots.RemoveAt(berserkIndex);
				slots.Add(presetSlots[berserkIndex]);
			}
			// The first entry after reordering is auto-selected. It can be null, for example when
			// the only record is berserk: [B, null, null, null] becomes [null, null, null, B], and
			// the empty-slot note is shown.
			SkillSlotItem skillSlotItem = slots[0];
			// Expects slots to be at least as long as the item list. A preset with more than four
			// slots shows only the first four.
			for (int k = 0; k < _currentPresetSkillList.Count; k++)
			{
				_currentPresetSkillList[k].gameObject.SetActive(true);
				// Buttons without a record look up the default id. Any button for which
				// GetSkillItem finds an item adds to _currentSkillSlotCount.
				Evdebex.Skill.BaseSkillItem skillItem = GetSkillItem((slots[k] != null) ? slots[k].EquippedSkillId : SkillExtension.defaultSkillId);
				// A button without a record is given k + 2 as its index, so button 0 gets 2.
				_currentPresetSkillList[k].Initialization(slots[k], skillItem, (slots[k] != null) ? slots[k].SlotIdx : (k + 2), this);
				if (skillItem != null)
				{
					_currentSkillSlotCount++;
				}
			}
			if (skillSlotItem != null)
			{
				// Cleared first so SelectSkillSlotItem does not return early when the same record
				// was already shown before the refresh.
				_clickedSelectSlotItem = null;
				SelectSkillSlotItem(skillSlotItem);
			}
			else
			{
				OnSelectedEmptySkillSlot();
			}
		}
		else
		{
			OnSelectedEmptySkillSlot();
		}
		_skillListItemTable.Reposition();
		OnRefreshSkillTitle();
	}

	private Evdebex.Skill.BaseSkillItem GetSkillItem(int skill_id)
	{
		if (_skillList == null || _skillList.Count <= 0)
		{
			return null;
		}
		// Returns the first skill with a matching id, or null.
		return _skillList.Find((Evdebex.Skill.BaseSkillItem x) => x.Skill_ID == skill_id);
	}

	private void OnSelectedEmptySkillSlot()
	{
		_clickedSelectSlotItem = null;
		_skillDescParentObj.SetActive(false);
		_emptySlotDesc.SetActive(true);
		_lockSlotDesc.SetActive(false);
	}

	private void OnSelectedLockSkillSlot()
	{
		_clickedSelectSlotItem = null;
		_skillDescParentObj.SetActive(false);
		_emptySlotDesc.SetActive(false);
		_lockSlotDesc.SetActive(true);
	}

	/// <summary>
	/// Called for buttons without a skill. An index with no record in the current preset shows the
	/// locked note, and one with a record shows the empty note. The detail area is unchanged when
	/// the preset has no map entry.
	/// </summary>
	public void SelectSkillSlotItem(int slotIdx)
	{
		for (int i = 0; i < _currentPresetSkillList.Count; i++)
		{
			if (_currentPresetSkillList[i] != null)
			{
				_currentPresetSkillList[i].SetOutline(slotIdx == _currentPresetSkillList[i].SlotIdx);
			}
		}
		if (_skillPresetSlots.ContainsKey(_currentSelectedPresetIdx))
		{
			List<SkillSlotItem> presetSlots = _skillPresetSlots[_currentSelectedPresetIdx];
			SkillSlotItem skillSlotItem = presetSlots.Find((SkillSlotItem o) => o.SlotIdx == slotIdx);
			if (skillSlotItem == null)
			{
				OnSelectedLockSkillSlot();
			}
			else
			{
				OnSelectedEmptySkillSlot();
			}
		}
	}

	public void SelectSkillSlotItem(SkillSlotItem selectedSlotItem)
	{
		// Outlines are set before the early return, so clicking the shown slot again still
		// highlights it. The comparison is by reference, and a null argument outlines every button
		// that has no record.
		for (int i = 0; i < _currentPresetSkillList.Count; i++)
		{
			_currentPresetSkillList[i].SetOutline(_currentPresetSkillList[i].skillSlotItem == selectedSlotItem);
		}
		if (_clickedSelectSlotItem == selectedSlotItem)
		{
			return;
		}
		// Null means locked. The default id, or a skill missing from _skillList, means empty.
		if (selectedSlotItem == null)
		{
			OnSelectedLockSkillSlot();
			return;
		}
		if (selectedSlotItem.EquippedSkillId == SkillExtension.defaultSkillId)
		{
			OnSelectedEmptySkillSlot();
			return;
		}
		_selectedSkillItem = GetSkillItem(selectedSlotItem.EquippedSkillId);
		if (_selectedSkillItem == null)
		{
			OnSelectedEmptySkillSlot();
			return;
		}
		_skillDescParentObj.SetActive(true);
		_emptySlotDesc.SetActive(false);
		_lockSlotDesc.SetActive(false);
		_clickedSelectSlotItem = selectedSlotItem;
		int skillTotalLevel = _selectedSkillItem.GetSkillTotalLevel();
		int skillAbilityMaxLv = SkillExtension.GetSkillAbilityMaxLv(_selectedSkillItem);
		// At or above the ability max level, the name uses the max-level format without a level
		// number.
		if (skillTotalLevel >= skillAbilityMaxLv)
		{
			_skillName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_SkillTap_SkillName_MaxLv_Color", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(selectedSlotItem.EquippedSkillId));
		}
		else
		{
			_skillName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_SkillTap_SkillName_Color", _selectedSkillItem.GetDisplaySkillLevel(), BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillName(selectedSlotItem.EquippedSkillId));
		}
		_skillDesc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Profile_SkillTap_SkillDesc_Color", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetSkillDesc(selectedSlotItem.EquippedSkillId));
		// abilityItemList needs at least three entries, and each row shows only when its ability
		// list is non-empty. If the data is null, the rows keep whatever the previous selection
		// set.
		SkillItemData skillItemData = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(_selectedSkillItem.Skill_ID);
		if (skillItemData == null)
		{
			return;
		}
		if (skillItemData.Ability_01 != null && skillItemData.Ability_01.Count > 0)
		{
			abilityItemList[0].gameObject.SetActive(true);
			abilityItemList[0].Initialization(_selectedSkillItem, 1);
		}
		else
		{
			abilityItemList[0].gameObject.SetActive(false);
		}
		if (skillItemData.Ability_02 != null && skillItemData.Ability_02.Count > 0)
		{
			abilityItemList[1].gameObject.SetActive(true);
			abilityItemList[1].Initialization(_selectedSkillItem, 2);
		}
		else
		{
			abilityItemList[1].gameObject.SetActive(false);
		}
		if (skillItemData.Ability_03 != null && skillItemData.Ability_03.Count > 0)
		{
			abilityItemList[2].gameObject.SetActive(true);
			abilityItemList[2].Initialization(_selectedSkillItem, 3);
		}
		else
		{
			abilityItemList[2].gameObject.SetActive(false);
		}
		_skillAbilityTable.Reposition();
	}

	public void OnPresetChangedCallback()
	{
		// Ignored while the radio group has no current id.
		if (_presetRadioGroup.currentID.HasValue)
		{
			_currentSelectedPresetIdx = _presetRadioGroup.currentID.Value;
			OnRefreshProfileSkillItems();
		}
	}

	public override void OnLeavePanel()
	{
	}

	public override void OnClose()
	{
	}
}
