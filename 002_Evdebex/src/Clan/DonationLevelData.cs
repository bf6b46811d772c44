using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Xml;
using Evdebex.Rewards;
using Evdebex.Constants;

namespace Evdebex.Clan
{
    /// <summary>
    /// 클랜리그 기부 레벨 데이터
    /// </summary>
    public class DonationLevelData
    {
        /// <summary>
        /// 기부 레벨.
        /// </summary>
        [XmlAttribute("DonationLV")]
        [DatabaseUsing]
        public int DonationLV { get; set; }

        /// <summary>
        /// 필요 기부 포인트.
        /// </summary>
        [XmlAttribute("RequirementPoint")]
        [DatabaseUsing]
        public long RequirementPoint { get; set; }
    }
}
