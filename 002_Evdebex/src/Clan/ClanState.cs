namespace Evdebex.Clan
{
	/// <summary>
	/// The stage of the clan war: None (no war), Ready (matched, not begun), Start (fighting), End.
	/// Invalid marks "not known yet".
	/// </summary>
	public enum ClanState
	{
		Invalid = -1,
		None = 0,
		Ready,
		Start,
		End,
	}
}
