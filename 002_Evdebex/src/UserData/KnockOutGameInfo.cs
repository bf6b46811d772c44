namespace Evdebex.UserData
{
	/// <summary>One of the player's knock-out characters and its remaining DP (KNOCKOUT_PLAYER).</summary>
	public class KnockOutGameInfo
	{
		public int character_id;
		public int current_dp;
		public int current_rp;
	}
}
