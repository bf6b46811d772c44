namespace Evdebex.DivisionLeague
{
	/// <summary>A player's top records as game data sends them by member (TOP_RECORD_INFO2): wins in
	/// the division league and in the knock-out game.</summary>
	public class TotalWinCnt
	{
		public int div_win_cnt;
		public int knock_win_cnt;
	}
}
