/*
 * One tournament match row plus both players' profiles. The flat column properties for each side
 * store nothing themselves. They forward to Player1 and Player2, whose getters create an empty
 * TournamentUserProfile on first use, so name_1 can be set before any profile exists. MatchResult
 * holds BettingFlag bits read by IsFinished and IsWin, while GetPlayerType maps a member id to a
 * side and GetUserProfile maps a side to its profile.
 */
using System;
using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.UserData;

namespace Evdebex.Tournament
{
    [DatabaseResult]
    public class TournamentMatchInfo
    {
        [DatabaseUsing]
        [DatabaseColumn(1)]
        public int gameidx { get; set; }
        [DatabaseColumn(2)]
        [JsonAttrib(Name = "MatchSeq")]
        public int MatchSeq { get; set; }
        [DatabaseColumn(3)]
        [JsonAttrib(Name = "bet_start_date")]
        public DateTime bet_start_date { get; set; }
        [JsonAttrib(Name = "match_time")]
        public DateTime match_time { get; set; }
        [JsonAttrib(Name = "pay_time")]
        public DateTime pay_time { get; set; }
        [DatabaseColumn(4)]
        public DateTime show_start_date { get; set; }
        [JsonAttrib(Name = "MatchResult")]
        public BettingFlag MatchResult { get; set; }

        /// <summary>
        /// Both ids must be nonzero; IsFinished is true once MatchResult is anything but None.
        /// </summary>
        public bool IsValid { get { return gameidx != 0 && MatchSeq != 0; } }
        public bool IsFinished { get { return MatchResult != BettingFlag.None; } }

        [DatabaseColumn(10)]
        public long MemberIdx_1
        {
            get { return Player1.MemberIdx; }
            set { Player1.MemberIdx = value; }
        }
        [DatabaseColumn(11)]
        public string name_1
        {
            get { return Player1.UserName; }
            set { Player1.UserName = value; }
        }
        [DatabaseColumn(12)]
        [JsonAttrib(Name = "score_1")]
        public int score_1
        {
            // Score is Int64 in the profile, and the int cast keeps only its low 32 bits.
            get { return (int)Player1.Score; }
            set { Player1.Score = value; }
        }
        [DatabaseColumn(13)]
        public string NationID_1
        {
            get { return Player1.Country; }
            set { Player1.Country = value; }
        }
        [DatabaseColumn(14)]
        public string profile_img_url_1
        {
            get { return Player1.ProfileImageUrl; }
            set { Player1.ProfileImageUrl = value; }
        }
        [DatabaseColumn(15)]
        [JsonAttrib(Name = "count_1")]
        public int count_1 { get; set; }

        [DatabaseColumn(20)]
        public long MemberIdx_2
        {
            get { return Player2.MemberIdx; }
            set { Player2.MemberIdx = value; }
        }
        [DatabaseColumn(21)]
        public string name_2
        {
            get { return Player2.UserName; }
            set { Player2.UserName = value; }
        }
        [DatabaseColumn(22)]
        public int score_2
        {
            get { return (int)Player2.Score; }
            set { Player2.Score = value; }
        }
        [DatabaseColumn(23)]
        public string NationID_2
        {
            get { return Player2.Country; }
            set { Player2.Country = value; }
        }
        [DatabaseColumn(24)]
        public string profile_img_url_2
        {
            get { return Player2.ProfileImageUrl; }
            set { Player2.ProfileImageUrl = value; }
        }
        [DatabaseColumn(25)]
        [JsonAttrib(Name = "count_2")]
        public int count_2 { get; set; }

        /// <summary>
        /// These backing fields may be null. Player1 and Player2 create them on demand, and a null
        /// set is replaced by a new profile on the next get.
        /// </summary>
        private TournamentUserProfile player1;
        private TournamentUserProfile player2;
        [JsonAttrib(Name = "Player1")]
        public TournamentUserProfile Player1
        {
            get
            {
                if (player1 == null)
                    player1 = new TournamentUserProfile();
                return player1;
            }
            set { player1 = value; }
        }
        [JsonAttrib(Name = "Player2")]
        public TournamentUserProfile Player2
        {
            get
            {
                if (player2 == null)
                    player2 = new TournamentUserProfile();
                return player2;
            }
            set { player2 = value; }
        }
        public TournamentUserProfile GetUserProfile(PlayerType target)
        {
            switch (target)
            {
                case PlayerType.Player1:    return Player1;
                case PlayerType.Player2:    return Player2;
                // Any PlayerType other than Player1 or Player2 returns null.
                default:                    return null;
            }
        }

        public PlayerType GetPlayerType(long memberIdx)
        {
            // A memberIdx of 0 always yields Invalid, so an unfilled side whose MemberIdx is 0 is
            // never matched; if both sides hold the same id, Player1 is returned.
            if (memberIdx != 0)
            {
                if (MemberIdx_1 == memberIdx)   return PlayerType.Player1;
                if (MemberIdx_2 == memberIdx)   return PlayerType.Player2;
            }
            return PlayerType.Invalid;
        }

        public bool IsWin(PlayerType target)
        {
            // Tests bit 0x40 of MatchResult for Player1 and bit 0x80 for any other target,
            // including Invalid. For example, MatchResult 0x40 makes IsWin(Player1) true and
            // IsWin(Player2) false.
            return ((target == PlayerType.Player1 ? 0x40 : 0x80) & ((int)MatchResult)) != 0;
        }
    }
}
