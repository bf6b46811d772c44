using Evdebex.Skill;
using Evdebex.Xml;

/// <summary>
/// The player's skills as the skill screens and logs see them: skill data, points spent and owned,
/// training in progress, and the stance synergy of a skill.
/// </summary>
public class SkillManager : MonoSingleton<SkillManager>
{
    /// <summary>The slot that holds the stance skill.</summary>
    public static readonly byte StanceSlotIdx = SkillSlotItem.StanceSkillSlotIdx;
    /// <summary>The preset the player fights with (the one the match data equips, index 2).</summary>
    public static readonly byte DefaultPresetId = 2;

    public SkillItemData GetSkillItemData(int skillId)
    {
        return BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData(skillId);
    }

    /// <summary>Points put into skills: a point for each ability level of each owned skill.</summary>
    public int GetUseSkillPoint()
    {
        int used = 0;
        foreach (int id in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.Keys)
        {
            SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill(id);
            if (skill != null) used += skill.GetSkillTotalLevel();
        }
        return used;
    }

    /// <summary>Points spent plus points still to spend.</summary>
    public int GetTotalSkillPoint()
    {
        return GetUseSkillPoint() + MonoSingleton<PCDataManager>.instance.SkillPoint;
    }

    /// <summary>Whether an owned skill is being upgraded now.</summary>
    public bool IsTraining()
    {
        foreach (int id in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.Keys)
        {
            SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill(id);
            if (skill != null && skill.UpgradeStatus == SkillUpgradeStatus.Upgrading) return true;
        }
        return false;
    }

    /// <summary>Whether the skill links with the stance skill equipped in the player's fighting preset.</summary>
    public bool IsActiveSynergy(int skillId)
    {
        var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
        SkillSlotItem stance = preset != null ? preset.Get(StanceSlotIdx) : null;
        return stance != null && stance.EquippedSkillId != 0
            && BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsLinkType(stance.EquippedSkillId, skillId);
    }
}
