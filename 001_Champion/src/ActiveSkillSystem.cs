using System.Collections.Generic;
using Evdebex.Skill;
using Evdebex.Xml;

/// <summary>
/// A boxer's active (punch) skills: found by their attack name, and drawn for a punch of their control type
/// with the appear chance its SPECIFIC_SKILLCONTROL_SKILL_ON ability gives at the skill's level.
/// </summary>
public class ActiveSkillSystem
{
    private readonly Character target;
    private readonly List<BaseSkillItem> skills = new List<BaseSkillItem>();

    public ActiveSkillSystem(Character target)
    {
        this.target = target;
    }

    public void Add(BaseSkillItem skill)
    {
        if (skill != null && !skills.Contains(skill)) skills.Add(skill);
    }

    public void Remove(BaseSkillItem skill)
    {
        skills.Remove(skill);
    }

    public void Clear()
    {
        skills.Clear();
    }

    private static SkillItemData Data(BaseSkillItem skill)
    {
        return BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Get(skill.Skill_ID);
    }

    private static float AppearChance(BaseSkillItem skill)
    {
        SkillItemData data = Data(skill);
        SkillTable table = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance;
        var slots = new[] { data.listAbilityId_1, data.listAbilityId_2, data.listAbilityId_3 };
        var levels = new[] { skill.AbilityLevel_1, skill.AbilityLevel_2, skill.AbilityLevel_3 };
        float chance = 0f;
        for (int i = 0; i < slots.Length; i++)
            if (slots[i] != null)
                foreach (var id in slots[i])
                {
                    SkillAbilityItemData ability = table.GetSkillAbilityItemData((int)id, levels[i]);
                    if (ability != null && ability.AbilityType == SkillAbilityType.SPECIFIC_SKILLCONTROL_SKILL_ON) chance += ability.AbilityValue;
                }
        return chance;
    }

    /// <summary>The skill whose attack has this name (its Skill_Param).</summary>
    public BaseSkillItem Find(string attackName)
    {
        foreach (BaseSkillItem skill in skills)
        {
            SkillItemData data = Data(skill);
            if (data != null && data.Skill_Param == attackName) return skill;
        }
        return null;
    }

    /// <summary>
    /// A skill to fire with a punch of this control type: each skill of the type is rolled with its appear
    /// chance in percent; null when none comes up.
    /// </summary>
    public BaseSkillItem Random(SkillControlType type)
    {
        var candidates = new List<BaseSkillItem>();
        foreach (BaseSkillItem skill in skills)
        {
            SkillItemData data = Data(skill);
            if (data != null && data.Control == type) candidates.Add(skill);
        }
        while (candidates.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, candidates.Count);
            BaseSkillItem skill = candidates[i];
            candidates.RemoveAt(i);
            if (AppearChance(skill).RandomPercent()) return skill;
        }
        return null;
    }
}
