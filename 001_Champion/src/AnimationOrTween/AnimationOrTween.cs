/*
 * Three int-backed enums for play direction and enable or disable conditions; in the first two, -1
 * pairs with reverse and 1 with forward.
 */
namespace AnimationOrTween {
	public enum Direction : int {
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	public enum DisableCondition : int {
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	public enum EnableCondition : int {
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2
	}
}
