/// <summary>
/// Lose guide categories with explicit values; Survival is obsolete and End has value six, one past
/// Common.
/// </summary>
public enum LoseGuideType
{
	[System.ObsoleteAttribute("deprecated")]
	Survival	= 0,
	
	Skill		= 1,
	
	MegaPunch	= 2,
	
	Status		= 3,
	
	Champion	= 4,
	
	Common		= 5,
	
	End			= 6,	
}
