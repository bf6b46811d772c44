/*
 * Enums for a boxer's fight state, its commands and its side; zero is None or Invalid in each.
 */
namespace Evdebex.InGame
{
	public enum BoxerState
	{
		Invalid = 0,
		Idle,
		Attack,
		Evade,
		Block,
		BlockBroken,
		Down,
		Stand,
		Hit,
		Groggy,
		ClinchTry,
		Recovery,
		Clinch,
		WeavingSuccess,
		Count,
		AvoidIdle,
	}

	public enum BoxerCommandType
	{
		None = 0,
		Attack,
		GuardOn,
		GuardOff,
		Weaving,
		Clinch,
		MegaPunch,
		Count
	}

	public enum SideType
	{
		None = 0,
		Left,
		Right,
		Any
	}
}
