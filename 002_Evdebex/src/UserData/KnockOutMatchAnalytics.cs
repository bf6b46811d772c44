using Evdebex.MatchRound;
using Evdebex.NewReplay;
using TelteRex.LitJson;

namespace Evdebex.UserData
{
	/// <summary>A knock-out match's result sent to the server (KOUT_RESULT); the winner and the round
	/// time go by the names MatchAnalytics gives them.</summary>
	public class KnockOutMatchAnalytics
	{
		[JsonAttrib(Name = "WINNER")] public eWinnerType Winner { get; set; }
		[JsonAttrib(Name = "PLAYED_ROUND_TIME")] public int PlayedRoundTime { get; set; }
		public long EnemyMemberIdx { get; set; }
		public int PLAYER_CURRENT_DP { get; set; }
		public int PLAYER_CURRENT_RP { get; set; }
		public int PLAYER_MEGA_COUNT { get; set; }
		public NewReplayData NewReplayData { get; set; }
		public int ENEMY_CURRENT_DP { get; set; }
		public int ENEMY_CURRENT_RP { get; set; }
	}
}
