/*
 * Jab, Hook and Uppercut targets, numbered 1 to 3; zero is Invalid.
 */
namespace Evdebex.GearSet
{
	public enum TargetCategory
	{
		Invalid = 0,
		Jab		= 1,
		Hook	= 2,
		Uppercut = 3,
		NONE = 4,
	}
}
