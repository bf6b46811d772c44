/*
 * Describes one match's bet results with the same names in XML attributes and JSON keys, and
 * defines integer codes for bet types. Each bet kind has a result, a reward flag and a value, kept
 * separately for the win bet and the round bet.
 */
namespace Evdebex.Tournament
{
	using System.Xml.Serialization;
	using Evdebex.Database;
    using TelteRex.LitJson;

    public class TournamentBettingInfo
    {
        [XmlAttribute("match_seq")]
        [JsonAttrib(Name = "match_seq")]
        public int match_seq { get; set; }

        [XmlAttribute("win_result")]
        [JsonAttrib(Name = "win_result")]
        public int win_result { get; set; }

        [XmlAttribute("win_reward")]
        [JsonAttrib(Name = "win_reward")]
        public bool win_reward { get; set; }

        [XmlAttribute("win_value")]
        [JsonAttrib(Name = "win_value")]
        public int win_value { get; set; }

        [XmlAttribute("round_result")]
        [JsonAttrib(Name = "round_result")]
        public int round_result { get; set; }

        [XmlAttribute("round_reward")]
        [JsonAttrib(Name = "round_reward")]
        public bool round_reward { get; set; }

        [XmlAttribute("round_value")]
        [JsonAttrib(Name = "round_value")]
        public int round_value { get; set; }

    }

    /// <summary>
    /// Each code except NONE is 0x40 for player 1 or 0x80 for player 2, combined with one low bit:
    /// 0x01 for win and 0x02, 0x04 or 0x08 for rounds one to three.
    /// </summary>
    public class TournamentBetType
    {
        public static int NONE = 0x00000000;
        /// <summary>
        /// Example: 0x41 is 0x40 | 0x01, and PLAYER2_3ROUND is 0x88, which is 0x80 | 0x08.
        /// </summary>
        public static readonly int PLAYER1_WIN = 0x00000041;
        public static readonly int PLAYER2_WIN = 0x00000081;
        public static readonly int PLAYER1_1ROUND = 0x00000042;
        public static readonly int PLAYER1_2ROUND = 0x00000044;
        public static readonly int PLAYER1_3ROUND = 0x00000048;
        public static readonly int PLAYER2_1ROUND = 0x00000082;
        public static readonly int PLAYER2_2ROUND = 0x00000084;
        public static readonly int PLAYER2_3ROUND = 0x00000088;
    }
}
