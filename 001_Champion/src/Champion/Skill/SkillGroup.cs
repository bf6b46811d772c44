/*
 * Skill groups: Invalid at zero, then Default, Gear and Vip.
 */
namespace Champion.Skill
{
	public enum SkillGroup
	{
		Invalid = 0,
		Default,
		Gear,
		Vip
	}
}
