/*
 * One season reward row for the clan league, pairing a season cycle and rank with a PackageID and
 * its display data. Each property is read from the XML attribute of the same name and marked
 * DatabaseUsing. The banner image, mail subtype, three reward images and three reward strings
 * carry presentation values alongside the package.
 */
using System.Xml.Serialization;
using Evdebex.Database;

namespace Evdebex.Clan
{
    /// <summary>
    /// 클랜리그 시즌 순위 보상 데이터
    /// </summary>
    public class SeasonCycleRewardData
    {
        [XmlAttribute("SeasonCycle")]
        [DatabaseUsing]
        public int SeasonCycle { get; set; }

        [XmlAttribute("SeasonRank")]
        [DatabaseUsing]
        public int SeasonRank { get; set; }

        [XmlAttribute("PackageID")]
        [DatabaseUsing]
        public int PackageID { get; set; }

        [XmlAttribute("BannerImg")]
        [DatabaseUsing]
        public string BannerImg { get; set; }

        /// <summary>
        /// A short, so an XML value outside -32768 to 32767 makes deserialization fail.
        /// </summary>
        [XmlAttribute("MailSubTypeNum")]
        [DatabaseUsing]
        public short MailSubTypeNum { get; set; }

        [XmlAttribute("RewardImg1")]
        [DatabaseUsing]
        public string RewardImg1 { get; set; }

        [XmlAttribute("RewardImg2")]
        [DatabaseUsing]
        public string RewardImg2 { get; set; }

        [XmlAttribute("RewardImg3")]
        [DatabaseUsing]
        public string RewardImg3 { get; set; }

        [XmlAttribute("RewardString1")]
        [DatabaseUsing]
        public string RewardString1 { get; set; }

        [XmlAttribute("RewardString2")]
        [DatabaseUsing]
        public string RewardString2 { get; set; }

        [XmlAttribute("RewardString3")]
        [DatabaseUsing]
        public string RewardString3 { get; set; }
    }
}
