namespace Evdebex.UserData
{
	/// <summary>The player's knock-out state as the server sends it (KNOCKOUT_INFO).</summary>
	public class KnockOutPlayerInfo
	{
		public int current_character_id;
		public int current_opidx;
		/// <summary>The like flag given to today's top rankers.</summary>
		public int like_value;
	}
}
