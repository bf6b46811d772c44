/*
 * Describes one clan invitation or join record, joining the sending member's details with the
 * target clan's summary. Columns 1 to 4, 7 to 13, 15 and 16 carry DatabaseColumn ordinals.
 * TIER_DATA and the applicant stat and glove fields have no ordinal and start at zero. Callers run
 * CalcTierData after SCORE is known, so the tier sent as JSON matches the score.
 */
using Evdebex.Database;
using Evdebex.MatchRound;
using Evdebex.Xml;
using TelteRex.LitJson;
using System;

namespace Evdebex.Clan
{
    /// <summary>클랜 초대 가입 정보</summary>
    [DatabaseResult]
    public class ClanJoinHistoryInfo
    {
        [DatabaseColumn(1), JsonAttrib(Name = "FromMemberIdx")]
        public long FromMemberIdx { get; set; }

        [DatabaseColumn(2), JsonAttrib(Name = "MemberName")]
        public string MemberName { get; set; }

        [DatabaseColumn(3), JsonAttrib(Name = "ProfileImgUrl")]
        public string ProfileImgUrl { get; set; }

        [DatabaseColumn(4), JsonAttrib(Name = "Country")]
        public string Country { get; set; }
        
        /// <summary>
        /// Database ordinals jump from 4 to 7 here, so result columns 5 and 6 are not mapped to any
        /// property.
        /// </summary>
        [DatabaseColumn(7), JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }

        [DatabaseColumn(8), JsonAttrib(Name = "ClanName")]
        public string ClanName { get; set; }

        [DatabaseColumn(9), JsonAttrib(Name = "SendDate")]
        public DateTime SendDate { get; set; }

        [DatabaseColumn(10), JsonAttrib(Name = "MemberCount")]
        public short MemberCount { get; set; }

        [DatabaseColumn(11), JsonAttrib(Name = "ClanLevel")]
        public short ClanLevel { get; set; }

        [DatabaseColumn(12), JsonAttrib(Name = "SymbolMarkId")]
        public string SymbolMarkId { get; set; }

        // 공개 설정(1)/ 비공개 설정(2)
        [DatabaseColumn(13), JsonAttrib(Name = "ClanJoinType")]
        public ClanJoinType ClanJoinType { get; set; }

        /// <summary>
        /// TIER_DATA has no DatabaseColumn, so it stays 0 until CalcTierData fills it from SCORE.
        /// </summary>
        [JsonAttrib(Name = "TIER_DATA")]
        public int TIER_DATA { get; set; }
        [DatabaseColumn(15), JsonAttrib(Name = "SCORE")]
        public long SCORE { get; set; }

        [DatabaseColumn(16), JsonAttrib(Name = "Introduction")]
        public string Introduction { get; set; }

        /// <summary>The applicant's stat level total and equipped glove.</summary>
        [JsonAttrib(Name = "AllStatLevel")]
        public int AllStatLevel { get; set; }
        /// <summary>
        /// Like AllStatLevel, the glove fields are JSON-only and stay at zero unless code assigns
        /// them.
        /// </summary>
        [JsonAttrib(Name = "GloveItemId")]
        public int GloveItemId { get; set; }
        [JsonAttrib(Name = "GloveItemLevel")]
        public byte GloveItemLevel { get; set; }

        /// <summary>
        /// Turns SCORE into a tier through TierTable.Instance.GetMyTier. The cast to int is
        /// unchecked by default, so a SCORE outside the int range wraps before the lookup.
        /// </summary>
        public void CalcTierData()
        {
            this.TIER_DATA = TierTable.Instance.GetMyTier((int)this.SCORE);
        }
    }
}
