/*
 * One SuperRichStaffList row of the mission XML table, with each condition value read from the
 * attribute of the same name.
 */
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.SuperRich
{
    public class SuperRichMissionData
    {
        [XmlAttribute("ID")]
        public int Id { get; set; }    
        [XmlAttribute("Condition_SuperRichID")]
        public int Condition_SuperRichID { get; set; }
        [XmlAttribute("Condition_LimitStarPoint_Min")]
        public int Condition_LimitStarPoint_Min { get; set; }
        [XmlAttribute("Condition_LimitStarPoint_Max")]
        public int Condition_LimitStarPoint_Max { get; set; }
        [XmlAttribute("Condition_ChanceWeight")]
        public int Condition_ChanceWeight { get; set; }
        [XmlAttribute("StorytellingID")]
        public int StorytellingID { get; set; }

        /// <summary>
        /// Private fields are not serialized by XmlSerializer, so this array is never filled from
        /// the XML.
        /// </summary>
        private SuperRichMission[] groups = null;
    }
}
