namespace Evdebex.AI.Pattern
{
	/// <summary>
	/// The command of one step of an AI pattern, read by name from the COMMAND attribute.
	/// </summary>
	public enum AiPatternCommandID
	{
		Invalid,
		Idle,
		JabAny,
		Jab_Left,
		Jab_Right,
		HookAny,
		Hook_Left,
		Hook_Right,
		UppercutAny,
		Uppercut_Left,
		Uppercut_Right,
		EvadeAny,
		EvadeLeft,
		EvadeRight,
		Block,
		Clinch,
		MegaPunch,
	}
}
