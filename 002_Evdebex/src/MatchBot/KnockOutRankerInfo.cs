namespace Evdebex.MatchBot
{
	/// <summary>A top ranker's knock-out likes (TOP_3_RANKER_KNOCKOUTINFO_LIST).</summary>
	public class KnockOutRankerInfo
	{
		public long member_idx;
		public int like_cnt;
	}
}
