namespace Evdebex.DivisionLeague
{
	/// <summary>A player's league top record (TOP_RECORD_INFO2, by member); no member is read.</summary>
	public class TotalWinCnt
	{
	}
}
