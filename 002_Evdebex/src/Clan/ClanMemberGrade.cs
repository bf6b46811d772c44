namespace Evdebex.Clan
{
	/// <summary>
	/// A member's rank in the clan.
	/// </summary>
	public enum ClanMemberGrade
	{
		Normal,
		Executive,
		Master,
	}
}
