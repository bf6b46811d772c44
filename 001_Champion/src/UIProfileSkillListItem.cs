/*
 * One slot button in the profile skill strip. Initialization receives a slot record, the skill
 * equipped in it (either may be null) and the owning panel, and draws the level label, lock
 * marker, caption and icon. Clicks go back to the panel, which decides which buttons to outline
 * through SetOutline. The stored slot index lets the panel identify buttons that have no slot
 * record.
 */
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIProfileSkillListItem : MonoBehaviour
{
	[SerializeField]
	private UITexture iconSkill;

	[SerializeField]
	private UILabel _skillLevel;

	[SerializeField]
	private UISprite _outline;

	[SerializeField]
	private UILabel _slotIdx;

	[SerializeField]
	private UISprite _background;

	[SerializeField]
	private GameObject _lock;

	private SkillSlotItem _skillSlotItem;

	private Evdebex.Skill.BaseSkillItem _skillItem;

	private SkillItemData _skillItemData;

	private UIProfileSkillTabPanel _targetPanel;

	/// <summary>
	/// Stays -1 until Initialization runs. The panel compares it with a clicked index in
	/// SelectSkillSlotItem(int).
	/// </summary>
	private int _cachedSlotIdx = -1;

	public SkillSlotItem skillSlotItem
	{
		get
		{
			return _skillSlotItem;
		}
	}

	public int SlotIdx
	{
		get
		{
			return _cachedSlotIdx;
		}
	}

	public void Initialization(SkillSlotItem slotItem, Evdebex.Skill.BaseSkillItem skillItem, int slotIdx, UIProfileSkillTabPanel targetPanel)
	{
		_skillItem = skillItem;
		_skillSlotItem = slotItem;
		_targetPanel = targetPanel;
		// The level label is hidden when there is no skill or the skill id equals the default id.
		_skillLevel.cachedGameObject.SetActive(skillItem != null && skillItem.Skill_ID != SkillExtension.defaultSkillId);
		// A null slot record marks the slot as locked.
		_lock.SetActive(slotItem == null);
		_background.spriteName = "TCH_CommonGUI_frm_BasicSlot_1";
		if (skillItem != null)
		{
			int skillTotalLevel = skillItem.GetSkillTotalLevel();
			int skillAbilityMaxLv = SkillExtension.GetSkillAbilityMaxLv(skillItem);
			// Only exact equality with the ability max level shows the MAX string. Any other
			// total, including one above the max, shows the display level.
			if (skillTotalLevel == skillAbilityMaxLv)
			{
				_skillLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_SkillIcon_Lv_MAX");
			}
			else
			{
				_skillLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Skill_SkillIcon_Lv", skillItem.GetDisplaySkillLevel());
			}
		}
		// With no slot record this field keeps its earlier value, and that value is what
		// UITextureExtension.Set receives below.
		if (_skillSlotItem != null)
		{
			_skillItemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(_skillSlotItem.EquippedSkillId);
		}
		_cachedSlotIdx = slotIdx;
		// The caption always uses an empty-condition string; the stance slot just gets its own
		// key.
		string key = ((_cachedSlotIdx != SkillManager.StanceSlotIdx) ? "Scene_Skill_EquipSlot_Condition_Empty" : "Scene_Skill_EquipStanceSlot_Condition_Empty");
		_slotIdx.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
		if (iconSkill != null)
		{
			UITextureExtension.Set(iconSkill, _skillItemData);
		}
	}

	public void OnSkillClick()
	{
		if (_targetPanel == null)
		{
			return;
		}
		// A button with a skill is selected by its record, one without by its index. This lets the
		// panel separate a locked slot from an empty one.
		if (_skillItem != null)
		{
			_targetPanel.SelectSkillSlotItem(_skillSlotItem);
		}
		else
		{
			_targetPanel.SelectSkillSlotItem(_cachedSlotIdx);
		}
	}

	public void SetOutline(bool isOn)
	{
		if (_outline != null)
		{
			_outline.cachedGameObject.SetActive(isOn);
		}
	}
}
