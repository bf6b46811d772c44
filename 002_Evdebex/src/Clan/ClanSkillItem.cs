/*
 * A database-bound skill item that reports the CLAN class type. All other behaviour is inherited
 * from BaseSkillItem.
 */
using Evdebex.Database;
using Evdebex.Skill;

namespace Evdebex.Clan
{
    [DatabaseResult]
    public class ClanSkillItem : Evdebex.Skill.BaseSkillItem
    {
        // 사용 할 스킬의 종류를 나타낸다.
        public override SkillClassType GetSkillClassType()
        {
            return SkillClassType.CLAN;
        }
    }
}
