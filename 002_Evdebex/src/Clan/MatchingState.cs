namespace Evdebex.Clan
{
	/// <summary>
	/// Where a clan stands in war matching.
	/// </summary>
	public enum MatchingState
	{
		Requested,
		Matching,
	}
}
