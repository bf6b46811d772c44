/*
 * Opponent search modes; Invalid is zero, followed by Default, Blind and Free.
 */
namespace Champion.Game
{
	public enum OpponentSearchType
	{
		Invalid = 0,
		Default,
		Blind,
		Free,
	}
}
