/*
 * Describes one sponsor set entry read from XML attributes; VipTable groups these by sponsor and
 * grade and sorts each group by Order.
 */
using System.Xml.Serialization;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.Vip
{
    public class SponsorSetData
    {
        [XmlAttribute("Sponsor")]
        public int SponsorId { get; set; }
        [XmlAttribute("Grade")]
        public VipGradeType Grade { get; set; }
        [XmlAttribute("Achv")]
        public int AchievementId { get; set; }
        [XmlAttribute("Icon")]
        public string IconName { get; set; }
        [XmlAttribute("Title")]
        public string TitleId { get; set; }
        [XmlAttribute("Desc")]
        public string DescId { get; set; }
        [XmlAttribute("Order")]
        public int Order { get; set; }
    }
}
