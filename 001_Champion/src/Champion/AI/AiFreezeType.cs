/*
 * AI freeze kinds; Invalid is zero, and the rest count up from 1 in declared order.
 */
namespace Champion.AI {
	public enum AiFreezeType {
		Invalid = 0,

		Defensive,
		Penalty,

		EnableClinch,
		Clinch,
		Clinching,

		DisableAttack,
		DisableWeaving,

		BlockBreak,

		PatternPlay,

		Groggy,
		MegaPunch,

		StaminaWarning,

		SuperArmor,
	}
}
