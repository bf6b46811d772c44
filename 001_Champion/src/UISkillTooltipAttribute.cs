/*
 * Fills one ability row of a skill tooltip. ability_index (1 to 3) picks which of the skill's
 * three ability lists to read. The player's level in that ability, or 0 when skillItem is null,
 * then selects the entry used for the icon, name and description.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.Skill;
using Evdebex.StringTable;
using UnityEngine;

public class UISkillTooltipAttribute : MonoBehaviour
{
    [SerializeField] private UISprite _attributeSprite;
    [SerializeField] private UILabel _attributeTitle; //스킬 명
    [SerializeField] private UILabel _attributeValue; //스킬 상세 설명
    [SerializeField] private int ability_index = 1;

    public void SetAttribute(SkillItem skillItem, SkillItemData skillItemData)
    {
        var skill_id = SkillExtension.defaultSkillAbilityId;
        var level = 0;
        List<SkillAbilityItemData> list = null;

        switch (ability_index)
        {
            case 1:
                // The level indexes the list directly, so the list needs level + 1 entries; e.g.
                // ability level 2 reads the third entry.
                level = skillItem?.AbilityLevel_1 ?? 0;
                skill_id = skillItemData.AbilityId_01(0);
                list = skillItemData.Ability_01;
                break;
            case 2:
                level = skillItem?.AbilityLevel_2 ?? 0;
                skill_id = skillItemData.AbilityId_02(0);
                list = skillItemData.Ability_02;
                break;
            case 3:
                level = skillItem?.AbilityLevel_3 ?? 0;
                skill_id = skillItemData.AbilityId_03(0);
                list = skillItemData.Ability_03;
                break;
        }

        // The sprite changes only when an image name is set; otherwise the previous sprite stays.
        if (string.IsNullOrEmpty(list[level].Ability_ImgName) == false)
        {
            _attributeSprite.spriteName = list[level].Ability_ImgName;
        }

        _attributeTitle.text = StringTable.Instance.GetSkillAbilityName(list[level]);
        _attributeValue.text = SkillExtension.GetSkillAbilityDesc(skillItemData.Skill_ID, list[level], null);
    }
}
