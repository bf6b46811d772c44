using System.Collections.Generic;
using Evdebex.StringTable;

namespace Evdebex.Skill
{
    /// <summary>
    /// Skill rules over the skill table: a skill's buff (its SKILL_BUFF ability's value is the buff id) and the
    /// buff's sub-abilities, which punch a skill's control type goes with, levels and ability descriptions.
    /// </summary>
    public static class SkillExtension
    {
        /// <summary>An ability slot or skill slot with nothing in it.</summary>
        public const int defaultSkillAbilityId = 0;
        public const int defaultSkillId = 0;

        private static SkillTable table { get { return SkillTable.Instance; } }

        /// <summary>The skill's ability of a type at the skill's level in that slot, with the slot's level.</summary>
        private static SkillAbilityItemData FindAbility(BaseSkillItem item, SkillItemData data, SkillAbilityType type, out int level)
        {
            var slots = new[] { data.listAbilityId_1, data.listAbilityId_2, data.listAbilityId_3 };
            var levels = new[] { item.AbilityLevel_1, item.AbilityLevel_2, item.AbilityLevel_3 };
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] == null) continue;
                foreach (var id in slots[i])
                {
                    SkillAbilityItemData ability = table.GetSkillAbilityItemData((int)id, levels[i]);
                    if (ability != null && ability.AbilityType == type)
                    {
                        level = levels[i];
                        return ability;
                    }
                }
            }
            level = 0;
            return null;
        }

        /// <summary>The buff a skill sets off: the given SKILL_BUFF ability's, else the skill's own.</summary>
        public static bool TryGetBuffItemData(ref BuffItemData buff, BaseSkillItem item, SkillItemData data, SkillAbilityItemData ability)
        {
            int level;
            if (ability == null || ability.AbilityType != SkillAbilityType.SKILL_BUFF)
                ability = item != null && data != null ? FindAbility(item, data, SkillAbilityType.SKILL_BUFF, out level) : null;
            buff = ability != null ? table.GetBuffItemData((int)ability.AbilityValue) : null;
            return buff != null;
        }

        /// <summary>The buff's sub-abilities ("id,id,...") at the level of the skill's buff ability.</summary>
        public static List<SkillAbilityItemData> GetBuffAbilityList(this BaseSkillItem item, SkillItemData data, BuffItemData buff)
        {
            var list = new List<SkillAbilityItemData>();
            if (item == null || data == null || buff == null || string.IsNullOrEmpty(buff.SubAbilityIDs))
                return list;
            int level;
            if (FindAbility(item, data, SkillAbilityType.SKILL_BUFF, out level) == null)
                level = item.AbilityLevel_1;
            foreach (string part in buff.SubAbilityIDs.Split(','))
            {
                int id;
                SkillAbilityItemData ability = int.TryParse(part.Trim(), out id) ? table.GetSkillAbilityItemData(id, level) : null;
                if (ability != null) list.Add(ability);
            }
            return list;
        }

        /// <summary>Whether some buff has this ability type as its main ability.</summary>
        public static bool CheckBuffAbility(SkillAbilityType type)
        {
            return table.Buffs != null && table.Buffs.Exists(b => b.MainAbilityType == type);
        }

        /// <summary>A jab, hook or uppercut skill goes only with that punch; other control types with any.</summary>
        public static bool CheckSkillControlType(SkillControlType control, AttackType attack)
        {
            switch (control)
            {
                case SkillControlType.JAB: return attack == AttackType.Jab;
                case SkillControlType.HOOK: return attack == AttackType.Hook;
                case SkillControlType.UPPERCUT: return attack == AttackType.Uppercut;
                default: return true;
            }
        }

        public static int GetSkillAbilityMaxLv(this BaseSkillItem item)
        {
            SkillItemData data = item != null ? table.Get(item.Skill_ID) : null;
            return data != null ? data.MaxLevel : 0;
        }

        /// <summary>Levels count from 0 in the data and from 1 on screen.</summary>
        public static int GetDisplaySkillLevel(this BaseSkillItem item)
        {
            return item != null ? item.GetSkillTotalLevel() + 1 : 0;
        }

        /// <summary>The level of the player's own copy of a skill, 0 when not owned.</summary>
        public static int GetGloveSkillCurLv(int skillId)
        {
            SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill(skillId);
            return skill != null ? skill.GetSkillTotalLevel() : 0;
        }

        public static bool IsStanceSkill(this int skillId)
        {
            SkillItemData data = table.Get(skillId);
            return data != null && data.Skill_Type == SkillType.STANCE;
        }

        /// <summary>Whether a skill list holds a stance skill.</summary>
        public static bool IsStanceSkillExist(this List<BaseSkillItem> skills)
        {
            return skills != null && skills.Exists(s => s != null && s.Skill_ID.IsStanceSkill());
        }

        /// <summary>The ability row's value as it is shown and applied.</summary>
        public static float GetAbilityValue(this SkillAbilityItemData ability)
        {
            return ability != null ? ability.AbilityValue : 0f;
        }

        /// <summary>The description of a skill's ability (0-based slot) at a level, uncoloured; empty when out of range.</summary>
        public static string GetSkillAbilityDesc(this int skillId, int abilityIndex, int level)
        {
            SkillItemData data = table.Get(skillId);
            List<SkillAbilityItemData> list = data != null ? data.GetAbilityData(abilityIndex + 1) : null;
            return list != null && level >= 0 && level < list.Count ? GetSkillAbilityDesc(skillId, list[level], (string)null) : string.Empty;
        }

        /// <summary>The ability's description with its value put in, the value coloured when a colour code is given.</summary>
        public static string GetSkillAbilityDesc(int skillId, SkillAbilityItemData ability, string colorCode)
        {
            if (ability == null)
                return string.Empty;
            string value = ability.AbilityValue.ToString("0.##");
            if (!string.IsNullOrEmpty(colorCode))
                value = string.Format("[{0}]{1}[-]", colorCode, value);
            string desc = string.IsNullOrEmpty(ability.DescStringID) ? "{0}" : StringTable.StringTable.Instance.GetItem(ability.DescStringID);
            try { return string.Format(desc, value); }
            catch (System.FormatException) { return desc; }
        }

        /// <summary>As above, the value in the highlight colour when colored.</summary>
        public static string GetSkillAbilityDesc(int skillId, SkillAbilityItemData ability, bool colored)
        {
            return GetSkillAbilityDesc(skillId, ability, colored ? "FFD200" : null);
        }
    }
}
