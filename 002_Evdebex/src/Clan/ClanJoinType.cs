namespace Evdebex.Clan
{
	/// <summary>
	/// What a clan join history row records.
	/// </summary>
	public enum ClanJoinType
	{
		JOIN,
		INVITE,
		DISMISS_RESULT,
	}
}
