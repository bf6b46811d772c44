/// <summary>One row of the knock-out ranking (TOP_RANK_LIST, TOP_3_RANKER_KNOCKOUTDATA_LIST).</summary>
public class KnockOutRankingInfo
{
	public long MEMBER_IDX;
	public int TODAY_RANK;
	public string NAME;
	public string NATION_ID;
	public int SCORE;
	public int TOTALCOUNT;
}
