/*
 * Fills one ability row in a skill's detail view. It takes a skill item and an ability slot number
 * from 1 to 3, looks up the skill's table data, and picks that slot's per-level ability list and
 * the skill's level in it. It then shows the icon, a level label and a description for that
 * level's entry. Nothing changes if the skill item is null, its data is missing, or the level is
 * not a valid index into the list.
 */
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIProfileSkillAbilityItem : MonoBehaviour
{
	[SerializeField]
	private UISprite _abilityIcon;

	[SerializeField]
	private UILabel _abilityDesc;

	[SerializeField]
	private UILabel _abilityLevel;

	private Evdebex.Skill.BaseSkillItem _skillItem;

	private SkillItemData _skillItemData;

	private int _abilityId;

	public void Initialization(Evdebex.Skill.BaseSkillItem skillItem, int ability_index)
	{
		if (skillItem == null)
		{
			return;
		}
		_skillItem = skillItem;
		_skillItemData = MonoSingleton<SkillManager>.instance.GetSkillItemData(skillItem.Skill_ID);
		if (_skillItemData == null)
		{
			return;
		}
		// The default id stays when ability_index is not 1, 2 or 3, and the list then stays null,
		// so no label is updated.
		_abilityId = SkillExtension.defaultSkillAbilityId;
		int abilityLevel = 0;
		List<SkillAbilityItemData> list = null;
		switch (ability_index)
		{
		case 1:
			_abilityId = _skillItemData.AbilityId_01(0);
			abilityLevel = ((skillItem == null) ? 0 : skillItem.AbilityLevel_1);
			list = _skillItemData.Ability_01;
			break;
		case 2:
			abilityLevel = ((skillItem == null) ? 0 : skillItem.AbilityLevel_2);
			_abilityId = _skillItemData.AbilityId_02(0);
			list = _skillItemData.Ability_02;
			break;
		case 3:
			abilityLevel = ((skillItem == null) ? 0 : skillItem.AbilityLevel_3);
			_abilityId = _skillItemData.AbilityId_03(0);
			list = _skillItemData.Ability_03;
			break;
		}
		// For the three critical skill types, the level comes from GetGloveSkillCurLv instead of
		// the skill item, clamped to the last index. For example, a returned 7 with a five-entry
		// list uses index 4.
		if (_skillItemData.Skill_Type == SkillType.SKILL_TYPE_CRITICAL || _skillItemData.Skill_Type == SkillType.SKILL_TYPE_CRITICAL_DMG || _skillItemData.Skill_Type == SkillType.SKILL_TYPE_INCREASE_CRITICAL_DMG)
		{
			if (list != null && list.Count > 0)
			{
				abilityLevel = Mathf.Min(SkillExtension.GetGloveSkillCurLv(_skillItem.Skill_ID), list.Count - 1);
			}
		}
		// abilityLevel is used directly as a list index, so entry 0 is level 0. A level at or
		// above Count leaves the previous icon, level text and description untouched.
		if (list != null && list.Count > 0 && list.Count > abilityLevel)
		{
			if (!string.IsNullOrEmpty(list[abilityLevel].Ability_ImgName))
			{
				_abilityIcon.spriteName = list[abilityLevel].Ability_ImgName;
			}
			int abilityMaxLevel = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetAbilityMaxLevel(_abilityId);
			// A max level of zero or less shows the fixed-level string instead of the current and
			// maximum level.
			if (abilityMaxLevel <= 0)
			{
				_abilityLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillInfo_AbilityLv_Fix");
			}
			else
			{
				_abilityLevel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_SkillInfo_AbilityLv", abilityLevel, abilityMaxLevel);
			}
			_abilityDesc.text = SkillExtension.GetSkillAbilityDesc(_skillItem.Skill_ID, list[abilityLevel], null);
		}
	}
}
