/*
 * A player's bet on one tournament match, with DatabaseColumn and JSON tags. matchBettingFlag
 * stores a BettingFlag as an int: bettingDone casts it both ways, IsBetted is true for any flag
 * but None, and IsValid needs both game_idx and match_idx nonzero.
 */
using Evdebex.GameItem;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.Tournament
{
    [DatabaseResult]
    public class PlayerBettingData
    {
        [DatabaseColumn(1)]
        [JsonAttrib(Name = "game_idx")]
        public int game_idx { get; set; }
        [DatabaseColumn(2)]
        [JsonAttrib(Name = "match_idx")]
        public int match_idx { get; set; }
        [DatabaseColumn(3)]
        public int win_result { get; set; }
        /// <summary>
        /// win_rewardvalue and round_rewardvalue have JSON keys but no DatabaseColumn, while
        /// win_result and round_result have the reverse.
        /// </summary>
        [JsonAttrib(Name = "win_rewardvalue")]
        public int win_rewardvalue { get; set; }
        [DatabaseColumn(4)]
        public int round_result { get; set; }
        [JsonAttrib(Name = "round_rewardvalue")]
        public int round_rewardvalue { get; set; }
        [DatabaseColumn(5)]
        [JsonAttrib(Name = "matchBettingFlag")]
        public int matchBettingFlag { get; set; }


        public bool IsValid { get { return game_idx != 0 && match_idx != 0; } }
        public BettingFlag bettingDone { get { return (BettingFlag)matchBettingFlag; } set { matchBettingFlag = (int)value; } }
        public bool IsBetted { get { return bettingDone != BettingFlag.None; } }
    }
}
