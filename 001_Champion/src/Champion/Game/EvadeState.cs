/*
 * Phases of an evade, Begin through End, with Invalid as zero.
 */
namespace Champion.Game
{
	public enum EvadeState
	{
		Invalid = 0,
		Begin,
		Evading,
		End,
	}
}
