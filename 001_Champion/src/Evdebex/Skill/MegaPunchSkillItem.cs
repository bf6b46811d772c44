/*
 * Holds a mega-punch skill's id, level and maximum level, all filled by one Set call. Level reads
 * AbilityLevel_1 but writes the same value to all three ability fields.
 */
namespace Evdebex.Skill
{
    public class MegaPunchSkillItem : BaseSkillItem
    {
        public MegaPunchSkillItem()
        {
        }

        #region Ability

        public int Level
        {
            get { return this.AbilityLevel_1; }
            private set
            {
                AbilityLevel_1 = value;
                AbilityLevel_2 = value;
                AbilityLevel_3 = value;
            }
        }

        public int MaxLevel { get; private set; }

        #endregion

        public override bool IsMaxLevel
        {
            // For example, level 5 with max 5 gives true, and so does any level above the max.
            get { return Level >= MaxLevel; }
        }

        public void Set(int skillId, int level, int maxLevel)
        {
            Skill_ID = skillId;
            Level = level;
            MaxLevel = maxLevel;
        }
    }
}
