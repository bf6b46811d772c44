/*
 * One mission row read by XmlSerializer from the SuperRichMissionList element of
 * SuperRichMissionContainer. MissionKind is parsed into eSuperRichMissionKind, while RewardType
 * and BetType stay raw strings beside their integer amounts Reward and BetValue; ParentID and
 * Order are plain integers read as given.
 */
using System;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    public class SuperRichMission
    {
        [XmlAttribute("ID")]
        public int Id { get; set; }    
        [XmlAttribute("ParentID")]
        public int ParentID { get; set; }
        [XmlAttribute("Order")]
        public int Order { get; set; }
        [XmlAttribute("MissionKind")]
        public eSuperRichMissionKind MissionKind { get; set; }
        [XmlAttribute("MissionValue")]
        public int MissionValue { get; set; }
        [XmlAttribute("MissionName")]
        public string MissionName { get; set; }
        [XmlAttribute("RewardType")]
        public string RewardType { get; set; }
        [XmlAttribute("Reward")]
        public Int32 Reward { get; set; }
        [XmlAttribute("BetType")]
        public string BetType { get; set; }
        [XmlAttribute("BetValue")]
        public Int32 BetValue { get; set; }
    }
}
