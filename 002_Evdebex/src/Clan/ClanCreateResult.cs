/*
 * Result of creating a clan. Only ClanIdx has a DatabaseColumn ordinal, so the gold and cash spent
 * and the balances left stay zero unless they are set after the read.
 */
using Evdebex.Database;
using TelteRex.LitJson;

namespace Evdebex.Clan
{
    /// <summary>클랜 생성 결과</summary>
    [DatabaseResult]
    public class ClanCreateResult
    {
        /// <summary>만든 클랜 IDX</summary>
        [DatabaseColumn(1), JsonAttrib(Name = "ClanIdx")]
        public long ClanIdx { get; set; }
        [JsonAttrib(Name = "ConsumeGold")]
        public int ConsumeGold { get; set; }
        [JsonAttrib(Name = "ResultGold")]
        public long ResultGold { get; set; }
        [JsonAttrib(Name = "ConsumeCash")]
        public int ConsumeCash { get; set; }
        [JsonAttrib(Name = "ResultCash")]
        public long ResultCash { get; set; }
    }
}
