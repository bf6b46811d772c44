/*
 * Holds each player's bet count and reward for the match-win bet, read from JSON, and returns them
 * by player, with 0 for any player value other than Player1 or Player2.
 */
namespace Evdebex.Tournament
{
    using Evdebex;
    using Evdebex.Database;
    using TelteRex.LitJson;


    public class MatchWinBettingData
    {
        [JsonAttrib(Name = "player1_bet_win_count")]
        public int player1_bet_win_count { get; set; }

        [JsonAttrib(Name = "player1_bet_win_reward")]
        public int player1_bet_win_reward { get; set; }

        [JsonAttrib(Name = "player2_bet_win_count")]
        public int player2_bet_win_count { get; set; }

        [JsonAttrib(Name = "player2_bet_win_reward")]
        public int player2_bet_win_reward { get; set; }

        /// <summary>
        /// Unlike the round data, there is a single win bet per player, so no summing is needed.
        /// </summary>
        public int GetCount(PlayerType playerType)
        {
            switch (playerType)
            {
                case PlayerType.Player1:
                    return player1_bet_win_count;
                case PlayerType.Player2:
                    return player2_bet_win_count;
                default:
                    return 0;
            }
        }

		public int GetReward(PlayerType playerType)
		{
			switch (playerType)
			{
				case PlayerType.Player1:
					return player1_bet_win_reward;
				case PlayerType.Player2:
					return player2_bet_win_reward;
				default:
					return 0;
			}
		}
	}
}
