/*
 * Combines a win-bet block and a round-bet block and treats a missing (null) block as zero. The
 * total count adds both blocks, a per-round count or reward reads only the round block, and the
 * reward by player alone reads only the win block.
 */
namespace Evdebex.Tournament
{
	using Evdebex;
	using Evdebex.Database;
    using TelteRex.LitJson;


    public class TournamentBetData
    {
        [JsonAttrib(Name = "Win_Bet_Info")]
        public MatchWinBettingData Win_Bet_Info { get; set; }

        [JsonAttrib(Name = "Round_Bet_Info")]
        public MatchRoundBettingData Round_Bet_Info { get; set; }

        /// <summary>
        /// Example: 4 win bets plus round counts of 1, 2 and 0 give 7; with both blocks null the
        /// result is 0.
        /// </summary>
        public int GetCount(PlayerType playerType)
        {
            int count = 0;
            if (Win_Bet_Info != null)
            {
                count += Win_Bet_Info.GetCount(playerType);
            }
            if (Round_Bet_Info != null)
            {
                count += Round_Bet_Info.GetCount(playerType);
            }
            return count;
        }

		public int GetCount(PlayerType playerType, int roundIndex)
        {
            if (Round_Bet_Info == null)
                return 0;

            return Round_Bet_Info.GetCount(playerType, roundIndex);
        }

        /// <summary>
        /// Only the win-bet reward is returned here; round rewards need the overload that takes a
        /// BettingFlag.
        /// </summary>
        public int GetReward(PlayerType playerType)
        {
            int reward = 0;

            if (Win_Bet_Info != null)
            {
                reward = Win_Bet_Info.GetReward(playerType);
            }
			return reward;
		}

		public int GetReward(PlayerType playerType, BettingFlag round)
		{
			int reward = 0;

			if (Round_Bet_Info != null)
			{
				reward = Round_Bet_Info.GetReward(playerType, round);
			}
			return reward;
		}
	}
}
