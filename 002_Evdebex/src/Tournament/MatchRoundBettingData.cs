/*
 * Holds each player's bet count and reward for each of three rounds, read from JSON under fixed
 * key names, and answers lookups by player and round. Counts can be summed over all rounds or read
 * for one zero-based round index, while rewards are picked by a BettingFlag value.
 */
namespace Evdebex.Tournament
{
	using Evdebex;
	using Evdebex.Database;
    using TelteRex.LitJson;

    public class MatchRoundBettingData
    {
        [JsonAttrib(Name = "player1_bet_round1_count")]
        public int player1_bet_round1_count { get; set; }

        [JsonAttrib(Name = "player1_bet_round1_reward")]
        public int player1_bet_round1_reward { get; set; }

        [JsonAttrib(Name = "player1_bet_round2_count")]
        public int player1_bet_round2_count { get; set; }

        [JsonAttrib(Name = "player1_bet_round2_reward")]
        public int player1_bet_round2_reward { get; set; }

        [JsonAttrib(Name = "player1_bet_round3_count")]
        public int player1_bet_round3_count { get; set; }

        [JsonAttrib(Name = "player1_bet_round3_reward")]
        public int player1_bet_round3_reward { get; set; }

        [JsonAttrib(Name = "player2_bet_round1_count")]
        public int player2_bet_round1_count { get; set; }

        [JsonAttrib(Name = "player2_bet_round1_reward")]
        public int player2_bet_round1_reward { get; set; }

        [JsonAttrib(Name = "player2_bet_round2_count")]
        public int player2_bet_round2_count { get; set; }

        [JsonAttrib(Name = "player2_bet_round2_reward")]
        public int player2_bet_round2_reward { get; set; }

        [JsonAttrib(Name = "player2_bet_round3_count")]
        public int player2_bet_round3_count { get; set; }

        [JsonAttrib(Name = "player2_bet_round3_reward")]
        public int player2_bet_round3_reward { get; set; }

        /// <summary>
        /// Adds the player's three round counts, so counts of 2, 0 and 5 give 7; any player value
        /// other than Player1 or Player2 gives 0.
        /// </summary>
        public int GetCount(PlayerType playerType)
        {
            switch (playerType)
            {
                case PlayerType.Player1:
                    return (player1_bet_round1_count)  + (player1_bet_round2_count) + (player1_bet_round3_count);
                case PlayerType.Player2:
                    return (player2_bet_round1_count ) + (player2_bet_round2_count) + (player2_bet_round3_count);
                default:
                    return 0;
            }
        }

		/// <summary>
		/// roundIndex is zero-based, so 0 reads the round1 field and 2 reads the round3 field; an
		/// index outside 0 to 2 or an unknown player gives 0, the same as a round with no bets.
		/// </summary>
		public int GetCount(PlayerType playerType, int roundIndex)
		{
			switch (playerType)
			{
				case PlayerType.Player1:
					{
						switch (roundIndex)
						{
							case 0:
								return player1_bet_round1_count;
							case 1:
								return player1_bet_round2_count;
							case 2:
								return player1_bet_round3_count;
						}						
					}
					// Reached only when the inner switch matched no index, so control falls
					// through to the final return 0.
					break;
				case PlayerType.Player2:
					{
						switch (roundIndex)
						{
							case 0:
								return player2_bet_round1_count;
							case 1:
								return player2_bet_round2_count;
							case 2:
								return player2_bet_round3_count;
						}						
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Tests the round bits in the order Round1, Round2, Round3 and returns the first match, so
		/// a value with both Round1 and Round3 set yields only the round1 reward; a value with none
		/// of the three bits gives 0.
		/// </summary>
		public int GetReward(PlayerType playerType, BettingFlag round)
		{
			switch (playerType)
			{
				case PlayerType.Player1:
				{
					if((round & BettingFlag.Round1) != 0)
					{
						return player1_bet_round1_reward;
					}
					else if ((round & BettingFlag.Round2) != 0)
					{
						return player1_bet_round2_reward;
					}
					else if ((round & BettingFlag.Round3) != 0)
					{
						return player1_bet_round3_reward;
					}
					return 0;
				}
				case PlayerType.Player2:
				{
					if ((round & BettingFlag.Round1) != 0)
					{
						return player2_bet_round1_reward;
					}
					else if ((round & BettingFlag.Round2) != 0)
					{
						return player2_bet_round2_reward;
					}
					else if ((round & BettingFlag.Round3) != 0)
					{
						return player2_bet_round3_reward;
					}
					return 0;
				}

				default:
					{
						return 0;
					}
			}		
		}
    }
}
