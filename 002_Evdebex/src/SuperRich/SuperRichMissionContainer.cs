/*
 * XML root SuperRichMissionTable with two lists: SuperRichStaffList entries read as
 * SuperRichMissionData into items, and SuperRichMissionList entries read as SuperRichMission into
 * mitems, both using Data as the element name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    [XmlRoot("SuperRichMissionTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SuperRichMissionContainer
    {
        [XmlArray("SuperRichStaffList")]
        [XmlArrayItem("Data", typeof(SuperRichMissionData))]
        public List<SuperRichMissionData> items { get; set; }

        [XmlArray("SuperRichMissionList")]
        [XmlArrayItem("Data", typeof(SuperRichMission))]
        public List<SuperRichMission> mitems { get; set; }
    }
}
