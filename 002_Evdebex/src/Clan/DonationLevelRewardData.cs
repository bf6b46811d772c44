using System.Xml.Serialization;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>
    /// 클랜리그 기부 레벨별 보상 데이터.
    /// </summary>
    public class DonationLevelRewardData
    {
        /// <summary>
        /// 기부 레벨.
        /// </summary>
        [XmlAttribute("DonationLV")]
        [DatabaseUsing]
        public int DonationLV { get; set; }

        /// <summary>
        /// 클랜리그.
        /// </summary>
        [XmlAttribute("League")]
        [DatabaseUsing]
        public int League { get; set; }

        /// <summary>
        /// 보상 id.
        /// </summary>
        [XmlAttribute("PackageID")]
        [DatabaseUsing]
        public int PackageID { get; set; }
    }
}
