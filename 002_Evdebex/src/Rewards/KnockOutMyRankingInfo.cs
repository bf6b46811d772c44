namespace Evdebex.Rewards
{
	/// <summary>The player's own knock-out ranking (MY_RANK_INFO, PREV_KNOUCK_INFO).</summary>
	public class KnockOutMyRankingInfo
	{
		public int TODAY_RANK;
		public int SCORE;
		public int TOTALCOUNT;
	}
}
