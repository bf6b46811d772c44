/*
 * Seven integer fields for a tournament match bet result, each tagged DatabaseUsing and
 * DatabaseColumn 1 to 7. The first six share names with PlayerBettingData, and the last is a plain
 * flag integer.
 */
using Evdebex.GameItem;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Xml;

namespace Evdebex.Tournament
{
    [DatabaseResult]
    public class TournamentResult
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public int game_idx { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(2)]
        public int match_idx { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(3)]
        public int win_result { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(4)]
        public int win_rewardvalue { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(5)]
        public int round_result { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(6)]
        public int round_rewardvalue { get; set; }
        [DatabaseUsing]
        [DatabaseColumn(7)]
        public int flag { get; set; }
    }
}
