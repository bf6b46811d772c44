/*
 * Full profile of a clan for display. Properties 1 to 11 carry DatabaseColumn ordinals: master
 * member identity, name, notice, level, symbol mark, member count and master introduction.
 * Everything from ClanPoint down has no ordinal, so it holds default values (0 or null) until code
 * or JSON supplies it. Read-side code that needs rank, division, war record or share cash must
 * fill those separately.
 */
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
    /// <summary>클랜 프로필 정보</summary>
    [DatabaseResult]
    public class ClanProfileInfo
    {
        /// <summary>클랜 IDX</summary>
        [DatabaseColumn(1), JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }

        /// <summary>마스터 멤버 IDX</summary>
        [DatabaseColumn(2), JsonAttrib(Name = "MasterMemberIdx")]
        public long MasterMemberIdx { get; set; }

        /// <summary>마스터 멤버 이름</summary>
        [DatabaseColumn(3), JsonAttrib(Name = "MasterMemberName")]
        public string MasterMemberName { get; set; }

        /// <summary>마스터 멤버 프로필 이미지 URL</summary>
        [DatabaseColumn(4), JsonAttrib(Name = "MasterMemberThumbnailUrl")]
        public string MasterMemberThumbnailUrl { get; set; }

        /// <summary>
        /// The master's country is mapped in the database result like the other master fields, even
        /// though it lacks a summary.
        /// </summary>
        [DatabaseColumn(5), JsonAttrib(Name = "MasterMemberCountry")]
        public string MasterMemberCountry { get; set; }

        /// <summary>클랜 이름</summary>
        [DatabaseColumn(6), JsonAttrib(Name = "ClanName")]
        public string ClanName { get; set; }

        /// <summary>클랜 공지</summary>
        [DatabaseColumn(7), JsonAttrib(Name = "Notice")]
        public string Notice { get; set; }

        /// <summary>
        /// Level is a short here but an int elsewhere, as with Division below, so casts are needed
        /// when copying between them.
        /// </summary>
        [DatabaseColumn(8), JsonAttrib(Name = "Level")]
        public short Level { get; set; }

        /// <summary>심볼 마크 ID</summary>
        [DatabaseColumn(9), JsonAttrib(Name = "SymbolMarkId")]
        public string SymbolMarkId { get; set; }

        /// <summary>클랜 인원 수</summary>
        [DatabaseColumn(10), JsonAttrib(Name = "MemberCount")]
        public short MemberCount { get; set; }

        /// <summary>마스터 자기소개 글</summary>
        [DatabaseColumn(11), JsonAttrib(Name = "MasterIntroduction")]
        public string MasterIntroduction { get; set; }

        /// <summary>클랜 경기 승점</summary>
        [JsonAttrib(Name = "ClanPoint")]
        public long ClanPoint { get; set; }

        /// <summary>클랜 순위</summary>
        [JsonAttrib(Name = "ClanRank")]
        public long ClanRank { get; set; }
        /// <summary>Greeting, division and best division, war record and funds of the clan.</summary>
        [JsonAttrib(Name = "Introduction")]
        public string Introduction { get; set; }
        /// <summary>
        /// AccrueExp and every property after it carry only JSON names. They stay at zero after a
        /// database read until assigned.
        /// </summary>
        [JsonAttrib(Name = "AccrueExp")]
        public int AccrueExp { get; set; }
        /// <summary>
        /// Division and DivisionRank describe the current standing. TopDivision and TopDivisionRank
        /// hold the best one, and each pair is set separately.
        /// </summary>
        [JsonAttrib(Name = "Division")]
        public int Division { get; set; }
        [JsonAttrib(Name = "DivisionRank")]
        public int DivisionRank { get; set; }
        [JsonAttrib(Name = "TopDivision")]
        public int TopDivision { get; set; }
        [JsonAttrib(Name = "TopDivisionRank")]
        public int TopDivisionRank { get; set; }
        /// <summary>
        /// Win, lose and draw counts are independent totals. Nothing here keeps them consistent
        /// with the success or clear counts below.
        /// </summary>
        [JsonAttrib(Name = "TotalWinCount")]
        public int TotalWinCount { get; set; }
        [JsonAttrib(Name = "TotalLoseCount")]
        public int TotalLoseCount { get; set; }
        [JsonAttrib(Name = "TotalDrawCount")]
        public int TotalDrawCount { get; set; }
        [JsonAttrib(Name = "AttackSuccessCount")]
        public int AttackSuccessCount { get; set; }
        [JsonAttrib(Name = "DefenceSuccessCount")]
        public int DefenceSuccessCount { get; set; }
        [JsonAttrib(Name = "PerfectClearCount")]
        public int PerfectClearCount { get; set; }
        [JsonAttrib(Name = "ChainBonusCount")]
        public int ChainBonusCount { get; set; }
        /// <summary>
        /// ShareCash is a long like TopAccrueShareCash, unlike the int counters above it.
        /// </summary>
        [JsonAttrib(Name = "ShareCash")]
        public long ShareCash { get; set; }
        [JsonAttrib(Name = "TopAccrueShareCash")]
        public long TopAccrueShareCash { get; set; }
        /// <summary>
        /// The master's stat level total is JSON-only and is not part of the database-mapped master
        /// fields.
        /// </summary>
        [JsonAttrib(Name = "MasterMemberAllStatLevel")]
        public int MasterMemberAllStatLevel { get; set; }
    }
}
