/*
 * Four match states: None = 0, then Wait, Search and Complete as 1 to 3.
 */
namespace Evdebex.PromoterMatch
{
	public enum MatchState
	{
		None = 0,
		Wait,
		Search,
		Complete,
	}
}
